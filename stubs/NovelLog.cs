// 替身：工作站日志库 NovelLogManagement，经 log4net 写到控制台
using log4net;
using log4net.Config;

namespace NovelLogManagement
{
    public enum Log4NetLevel
    {
        Error
    }

    public static class NovelLog
    {
        static NovelLog()
        {
            BasicConfigurator.Configure();
        }

        public static void WriteLog(Log4NetLevel level, string app, string module, string format, params object[] args)
        {
            LogManager.GetLogger(app + "." + module).ErrorFormat(format, args);
        }
    }
}

// 替身：工作站辅助库 NovelHelper 的按键名等待事件
using System.Collections.Generic;
using System.Threading;

namespace NovelHelper
{
    public class EventHandleHelper
    {
        private static readonly EventHandleHelper instance = new EventHandleHelper();
        private readonly Dictionary<string, ManualResetEvent> events = new Dictionary<string, ManualResetEvent>();

        public static EventHandleHelper Instance()
        {
            return instance;
        }

        private ManualResetEvent GetEvent(string key)
        {
            lock (events)
            {
                ManualResetEvent handle;
                if (!events.TryGetValue(key, out handle))
                {
                    handle = new ManualResetEvent(false);
                    events[key] = handle;
                }
                return handle;
            }
        }

        public void SetEvent(string key)
        {
            GetEvent(key).Set();
        }

        // 等到该键被置位或超时；先于等待的 SetEvent 同样算数；remove 为 true 时等待后忘掉该键
        public bool WaitSingleEvents(string key, int timeoutMs, bool remove = false)
        {
            bool isSet = GetEvent(key).WaitOne(timeoutMs);
            if (remove)
            {
                lock (events)
                {
                    events.Remove(key);
                }
            }
            return isSet;
        }
    }
}

// 替身：工作站的工作区 NovelBase.IWorkspace；模块不调用它的任何成员
namespace NovelBase
{
    public interface IWorkspace
    {
    }
}

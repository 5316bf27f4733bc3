// 替身：工作站的模块契约 NovelModuleBaseNS.NovelModuleBase（工作站本身不在此处）
using NovelBase;
using NovelBusInterface;
using NovelBusNodeCS;
using System.Windows.Controls;

namespace NovelModuleBaseNS
{
    public abstract class NovelModuleBase
    {
        protected IWorkspace Workspace;

        public NovelBusNodeAd BusNode { get; private set; }

        public abstract string ModelName { get; }

        public abstract string ModelDisplayText { get; }

        public abstract string ModuleIconFile { get; }

        public abstract bool StartOnLoad { get; }

        public abstract UserControl CreateConfigurationPanel();

        public abstract UserControl CreateView();

        public abstract bool DestroyView(string workflowUID);

        public abstract void OnRegistResult(INovelBusNode busNode, bool bSuccess, string strErrorInfo);

        public abstract void OnReceiveMessage(INovelBusNode busNode, BusMessage busMessage);

        public virtual bool Init(IWorkspace workspace, BusController busCtrl)
        {
            Workspace = workspace;
            BusNode = busCtrl.CreateNode(ModelName, OnReceiveMessage);
            OnRegistResult(BusNode, true, "");
            return true;
        }
    }
}

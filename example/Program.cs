// 示例宿主：代替加载本模块的工作站（工作站本身不在此处），只做宿主的那部分
using NovelBusNodeCS;
using NovelRightsMgrServer;
using NovelUserLogin;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace NovelUserLoginExample
{
    public static class Program
    {
        /// <summary>
        /// WPF needs a single-threaded apartment thread; creating WPF windows and controls on
        /// another thread throws.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The process ends only when the workstation window closes. The login module hides and
            // shows that window, and hiding it does not end the process.
            Application app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            BusController bus = new BusController();
            // This node never subscribes to any message, so its empty handler is never called; it
            // is used only to broadcast.
            NovelBusNodeAd busNode = bus.CreateNode("NovelMedicalStation", (node, message) => { });
            StackPanel panel = new StackPanel();
            panel.Children.Add(CreateButton("注销", "UserLoginModule_Logout_Command", busNode));
            panel.Children.Add(CreateButton("锁定", "UserLoginModule_LockUser_Command", busNode));
            app.MainWindow = new Window { Title = "工作站", Content = panel };
            // The server is not stored in a variable, but it stays reachable because the bus keeps
            // its node and the node keeps its callback.
            new RightsMgrServer(bus, new Dictionary<string, string> { { "doctor", "123456" } });
            NovelUserLoginModule.GetInstance().Init(null, bus);
            app.Run();
        }

        private static Button CreateButton(string text, string messageID, NovelBusNodeAd busNode)
        {
            Button button = new Button { Content = text };
            // Each click broadcasts the command ID with an empty payload. Only nodes that
            // subscribed to that ID receive it.
            button.Click += (sender, e) => busNode.BroadcastMessage(messageID, busNode.BusNodeName, new byte[0]);
            return button;
        }
    }
}

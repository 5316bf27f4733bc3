// 替身：工作站消息总线 NovelBusNodeCS，进程内实现；每次投递都在线程池线程上，如同网络总线
using NovelBusInterface;
using System;
using System.Collections.Generic;
using System.Threading;

namespace NovelBusNodeCS
{
    public class BusController
    {
        private readonly List<NovelBusNodeAd> nodes = new List<NovelBusNodeAd>();

        public NovelBusNodeAd CreateNode(string name, Action<INovelBusNode, BusMessage> onReceive)
        {
            NovelBusNodeAd node = new NovelBusNodeAd(this, name, onReceive);
            lock (nodes)
            {
                nodes.Add(node);
            }
            return node;
        }

        internal void Deliver(BusMessage message)
        {
            lock (nodes)
            {
                foreach (NovelBusNodeAd node in nodes)
                {
                    node.Deliver(message);
                }
            }
        }
    }

    public class NovelBusNodeAd : INovelBusNode
    {
        private readonly BusController busCtrl;
        private readonly Action<INovelBusNode, BusMessage> onReceive;
        private readonly HashSet<string> messageIDs = new HashSet<string>();

        public string BusNodeName { get; }

        internal NovelBusNodeAd(BusController busCtrl, string name, Action<INovelBusNode, BusMessage> onReceive)
        {
            this.busCtrl = busCtrl;
            this.onReceive = onReceive;
            BusNodeName = name;
        }

        public int SubscribeMessage(List<string> subscribeMessageIDs)
        {
            lock (messageIDs)
            {
                messageIDs.UnionWith(subscribeMessageIDs);
            }
            return 0;
        }

        public int BroadcastMessage(string messageID, string sender, byte[] data)
        {
            busCtrl.Deliver(new BusMessage { sMessageID = messageID, pData = data });
            return 0;
        }

        internal void Deliver(BusMessage message)
        {
            lock (messageIDs)
            {
                if (!messageIDs.Contains(message.sMessageID))
                {
                    return;
                }
            }
            ThreadPool.QueueUserWorkItem(_ => onReceive(this, message));
        }
    }
}

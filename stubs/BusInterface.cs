// 替身：工作站消息总线的接口库 NovelBusInterface
namespace NovelBusInterface
{
    // 回调所见的总线节点
    public interface INovelBusNode
    {
    }

    public class BusMessage
    {
        public string sMessageID;
        public byte[] pData;
    }
}

// 替身：权限管理服务器（登录服务）的简单实现，在自己的总线节点上，用户（用户名与密码）由创建者给出
using Google.Protobuf;
using NovelBusInterface;
using NovelBusNodeCS;
using System;
using System.Collections.Generic;

namespace NovelRightsMgrServer
{
    public class RightsMgrServer
    {
        private readonly Dictionary<string, string> users;
        private readonly Dictionary<string, string> tokenUsers = new Dictionary<string, string>();
        private readonly NovelBusNodeAd busNode;

        public RightsMgrServer(BusController busCtrl, Dictionary<string, string> users)
        {
            this.users = users;
            busNode = busCtrl.CreateNode("RightsMgrServer", OnReceiveMessage);
            busNode.SubscribeMessage(new List<string> { "RightsMgrServer_Login_Command", "RightsMgrServer_Logout_Command" });
        }

        private void OnReceiveMessage(INovelBusNode node, BusMessage busMessage)
        {
            if (busMessage.sMessageID == "RightsMgrServer_Login_Command")
            {
                msgRightsMgrServer_Login_Command command = msgRightsMgrServer_Login_Command.Parser.ParseFrom(busMessage.pData);
                msgRightsMgrServer_LoginResult_Event result = new msgRightsMgrServer_LoginResult_Event { RequestID = command.RequestID };
                string password;
                if (users.TryGetValue(command.UserName, out password)
                    && password == NovelCrypto.NovelCrypto.Decryption(command.Password, command.PublicKey))
                {
                    result.LoginResult = true;
                    result.UserToken = Guid.NewGuid().ToString();
                    lock (tokenUsers)
                    {
                        tokenUsers[result.UserToken] = command.UserName;
                    }
                }
                else
                {
                    result.ErrorInfo = "用户名或密码错误";
                }
                busNode.BroadcastMessage("RightsMgrServer_LoginResult_Event", busNode.BusNodeName, result.ToByteArray());
            }
            else
            {
                msgRightsMgrServer_Logout_Command command = msgRightsMgrServer_Logout_Command.Parser.ParseFrom(busMessage.pData);
                msgRightsMgrServer_LogoutResult_Event result = new msgRightsMgrServer_LogoutResult_Event { UserToken = command.UserToken };
                string user;
                lock (tokenUsers)
                {
                    result.LogoutResult = tokenUsers.TryGetValue(command.UserToken, out user) && user == command.UserName
                        && tokenUsers.Remove(command.UserToken);
                }
                if (!result.LogoutResult)
                {
                    result.ErrorInfo = "用户令牌无效";
                }
                busNode.BroadcastMessage("RightsMgrServer_LogoutResult_Event", busNode.BusNodeName, result.ToByteArray());
            }
        }
    }
}

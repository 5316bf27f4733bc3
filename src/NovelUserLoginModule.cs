/*
 * Runs user login, logout and lock over the message bus. Login, Logout and LockUser each broadcast
 * a command to the rights server and then block on EventHandleHelper until the matching result
 * handler, reached through OnReceiveMessage, signals the same key or the wait times out. The
 * handlers write userToken, errorMsg and UserName, and the released caller reads them to decide
 * success. Init hands the module to a login window that replaces the main window, and
 * OnRegistResult subscribes to the result events and the logout and lock commands once bus
 * registration succeeds.
 */
using Google.Protobuf;
using NovelBase;
using NovelBusInterface;
using NovelBusNodeCS;
using NovelHelper;
using NovelLogManagement;
using NovelModuleBaseNS;
using NovelTransMessage;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Controls;
using NovelLoginUserInfoHelper;

namespace NovelUserLogin
{
    public class NovelUserLoginModule : NovelModuleBase
    {
        /// <summary>
        /// The constructor overwrites this, so a module built by the host becomes the shared
        /// instance returned by GetInstance.
        /// </summary>
        private static NovelUserLoginModule _instance = null;
        private LoginViewModel _loginViewModel = new LoginViewModel();
        /// <summary>
        /// Set by each Login call; bus-driven logout and lock commands act on it, and a confirmed
        /// logout clears it.
        /// </summary>
        private string UserName = "";

        internal Window loginWindow;
        public LoginViewModel LoginViewModel => _loginViewModel;

        /// <summary>
        /// A fresh key pair is generated on every Login; only the public key is sent.
        /// </summary>
        private string publicKey;
        private string privateKey;

        /// <summary>
        /// Ties a login to its result event; it is also copied into logout commands.
        /// </summary>
        private string requestID;

        public static NovelUserLoginModule GetInstance()
        {
            if (_instance == null)
            {
                _instance = new NovelUserLoginModule();
            }
            return _instance;
        }

        public NovelUserLoginModule()
        { 
            _instance = this;
        }

        public override string ModelName
        {
            get
            {
                return "NovelUserLoginModule";
            }
        }

        public override string ModelDisplayText
        {
            get
            {
                return "用户登录";
            }
        }

        public override string ModuleIconFile
        {
            get;
        }

        public override bool StartOnLoad
        {
            get
            {
                return false;
            }
        }

        public override UserControl CreateConfigurationPanel()
        {
            throw new NotSupportedException();
        }

        public override UserControl CreateView()
        {
            return null;
        }

        public override bool DestroyView(string workflowUID)
        {
            return true;
        }
        /// <summary>
        /// Written only by a successful login result and cleared only by a confirmed logout, so a
        /// non-empty value means logged in.
        /// </summary>
        string userToken;
        /// <summary>
        /// Error text from the latest login or logout result, copied into the caller's errMsg on
        /// failure.
        /// </summary>
        string errorMsg;
        public override void OnRegistResult(INovelBusNode busNode, bool bSuccess, string strErrorInfo)
        {
            // 这个通道下，需要订阅 “服务器发送的登录结果”
            if (bSuccess)
            {
                // Keep this list in step with the cases handled in OnReceiveMessage.
                List<string> subscribeMessageIDs = new List<string> {
                    "RightsMgrServer_LoginResult_Event",
                    "RightsMgrServer_LogoutResult_Event",
                    "UserLoginModule_Logout_Command",
                    "UserLoginModule_LockUser_Command" };
                int iResult = this.BusNode.SubscribeMessage(subscribeMessageIDs);
                // Any nonzero result counts as a failed subscription.
                if (iResult != 0)
                {
                    MessageBox.Show("订阅消息失败");                    
                }
            }
        }

        public void SendLoginInfo(string token)
        {
            // Broadcasts the token as the single JsonRsp entry, with Status true, under
            // SendMgrServer_LoginUserInfo_Event.
            msgDataServerRsp loginEvent = new msgDataServerRsp();
            loginEvent.Status = true;
            loginEvent.JsonRsp.Add(token);
            this.BusNode.BroadcastMessage("SendMgrServer_LoginUserInfo_Event", BusNode.BusNodeName,
                loginEvent.ToByteArray());
        }

        public override void OnReceiveMessage(INovelBusNode busNode, BusMessage busMessage)
        {
            switch (busMessage.sMessageID)
            {
                case "RightsMgrServer_LoginResult_Event":
                    __OnRevLoginResultEventMsg(this.BusNode, busMessage);
                    break;
                case "RightsMgrServer_LogoutResult_Event":
                    __OnRevLogoutResultEventMsg(this.BusNode, busMessage);
                    break;
                case "UserLoginModule_Logout_Command":
                    string errMsg = "";
                    // Bus-driven logout and lock use the stored UserName, and their error text is
                    // discarded.
                    Logout(UserName, ref errMsg);
                    break;
                case "UserLoginModule_LockUser_Command":
                    string lockErrMsg = "";
                    LockUser(UserName, ref lockErrMsg);
                    break;
            }
        }

        public override bool Init(IWorkspace workspace, BusController busCtrl)
        {
            base.Init(workspace, busCtrl);

            NovelLoginWindow newWindow = new NovelLoginWindow();
            newWindow.SetModule(this);
            newWindow.WindowState = WindowState.Maximized;
            newWindow.WindowStyle = WindowStyle.None;
            // The main window stays hidden while the maximized, borderless login window is shown.
            Application.Current.MainWindow.Hide();
            loginWindow = newWindow;
            newWindow.Show();

            return true;
        }

        public bool Login(string user, string pwd, ref string errMsg)
        {
            bool ret = false;
            
            publicKey = NovelCrypto.NovelCrypto.GetKey(out privateKey);
            // A new GUID per attempt lets the result handler ignore results from earlier requests.
            requestID = Guid.NewGuid().ToString();

            UserName = user;

            NovelRightsMgrServer.msgRightsMgrServer_Login_Command loginMsg = new NovelRightsMgrServer.msgRightsMgrServer_Login_Command();

            loginMsg.UserName = user;
            // The password is encrypted with the private key, and the matching public key travels
            // in the same command.
            loginMsg.Password = NovelCrypto.NovelCrypto.Encryption(pwd, privateKey);
            loginMsg.RequestID = requestID;
            loginMsg.PublicKey = publicKey;

            int retSend = this.BusNode.BroadcastMessage("RightsMgrServer_Login_Command", BusNode.BusNodeName, loginMsg.ToByteArray());
            if (retSend == 0)
            {
                // Blocks until __OnRevLoginResultEventMsg calls SetEvent with this requestID or
                // the 5000 limit passes; if the send fails there is no wait.
                EventHandleHelper.Instance().WaitSingleEvents(requestID, 5000);
            }

            // Success is judged by userToken rather than by the send result; otherwise errMsg
            // receives the current errorMsg.
            if (!string.IsNullOrEmpty(userToken))
            {
                ret = true;
            }
            else
            {
                errMsg = errorMsg;
            }

            return ret;
        }


        public bool Logout(string user, ref string errMsg)
        {
            bool ret = false;

            // With no token there is nothing to log out, so no command is sent.
            if (string.IsNullOrEmpty(userToken))
            {
                errMsg = "用户未启动，不能关闭";
                return false;
            }

            NovelRightsMgrServer.msgRightsMgrServer_Logout_Command logoutMsg = new NovelRightsMgrServer.msgRightsMgrServer_Logout_Command();

            logoutMsg.UserName = user;
            logoutMsg.UserToken = userToken;
            logoutMsg.RequestID = requestID;
            int retSend = this.BusNode.BroadcastMessage("RightsMgrServer_Logout_Command", BusNode.BusNodeName, logoutMsg.ToByteArray());
            if (retSend == 0)
            {
                // Waits on the token key, which pairs with SetEvent(token) in
                // __OnRevLogoutResultEventMsg.
                EventHandleHelper.Instance().WaitSingleEvents(userToken, 5000, true);

                // Broadcast after the wait whenever the send succeeded, whether the server
                // confirmed, refused or did not answer.
                this.BusNode.BroadcastMessage("UserLoginModule_Logout_Event", BusNode.BusNodeName, new byte[] { });
            }

            // Only a confirmed logout clears userToken, so an empty token means success.
            if (string.IsNullOrEmpty(userToken))
            {
                ret = true;
            }
            else
            {
                errMsg = errorMsg;
            }
            return ret;
        }

        public bool LockUser(string user, ref string errMsg)
        {
            bool ret = false;

            if (string.IsNullOrEmpty(userToken))
            {
                errMsg = "用户未登录，不能锁定";
                return false;
            }

            // Sends the same logout command as Logout, but after the wait it calls
            // LoginViewModel.LockUser instead of broadcasting UserLoginModule_Logout_Event.
            NovelRightsMgrServer.msgRightsMgrServer_Logout_Command logoutMsg = new NovelRightsMgrServer.msgRightsMgrServer_Logout_Command();

            logoutMsg.UserName = user;
            logoutMsg.UserToken = userToken;
            logoutMsg.RequestID = requestID;
            int retSend = this.BusNode.BroadcastMessage("RightsMgrServer_Logout_Command", BusNode.BusNodeName, logoutMsg.ToByteArray());
            if (retSend == 0)
            {
                EventHandleHelper.Instance().WaitSingleEvents(userToken, 5000, true);

                LoginViewModel.LockUser();
            }

            if (string.IsNullOrEmpty(userToken))
            {
                ret = true;
            }
            else
            {
                errMsg = errorMsg;
            }
            return ret;
        }

        private void __OnRevLoginResultEventMsg(NovelBusNodeAd BusNode, BusMessage busMessage)
        {
            NovelRightsMgrServer.msgRightsMgrServer_LoginResult_Event loginResult = NovelRightsMgrServer.msgRightsMgrServer_LoginResult_Event.Parser.ParseFrom(busMessage.pData);
            // A result carrying another RequestID is ignored and does not release the waiting
            // Login.
            if (loginResult.RequestID == requestID)
            {
                if (loginResult.LoginResult)
                {
                    // The token is stored before SetEvent below, so Login finds it as soon as it
                    // is released.
                    userToken = loginResult.UserToken;

                    SendLoginInfo(userToken);
                    
                    NovelLoginUserInfo.Instance.UserLogin(UserName, loginResult.UserToken);
                }
                else
                {
                    errorMsg = loginResult.ErrorInfo;
                }

                EventHandleHelper.Instance().SetEvent(requestID);
                errorMsg = loginResult.ErrorInfo;
            }

        }


        private void __OnRevLogoutResultEventMsg(NovelBusNodeAd BusNode, BusMessage busMessage)
        {
            // Captured before a confirmed logout clears userToken, because the waiting Logout or
            // LockUser is keyed on the old value.
            string token = userToken;
            NovelRightsMgrServer.msgRightsMgrServer_LogoutResult_Event logoutResult = NovelRightsMgrServer.msgRightsMgrServer_LogoutResult_Event.Parser.ParseFrom(busMessage.pData);

            // Only results for the current token are handled.
            if (logoutResult.UserToken == userToken)
            {
                if (logoutResult.LogoutResult)
                {
                    NovelLoginUserInfo.Instance.UserLogout(UserName);
                    userToken = "";
                    UserName = "";
                }
                else
                {
                    // On refusal the token stays set, so the caller reports this text as its
                    // error.
                    errorMsg = logoutResult.ErrorInfo;
                    MessageBox.Show(errorMsg);
                }

                EventHandleHelper.Instance().SetEvent(token);
            }
        }
    }
}

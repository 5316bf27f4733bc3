// 替身：工作站登录用户信息库 NovelLoginUserInfoHelper，为其他模块记下当前登录用户与令牌
namespace NovelLoginUserInfoHelper
{
    public class NovelLoginUserInfo
    {
        public static NovelLoginUserInfo Instance { get; } = new NovelLoginUserInfo();

        public string UserName { get; private set; }

        public string UserToken { get; private set; }

        public void UserLogin(string userName, string userToken)
        {
            UserName = userName;
            UserToken = userToken;
        }

        public void UserLogout(string userName)
        {
            UserName = null;
            UserToken = null;
        }
    }
}

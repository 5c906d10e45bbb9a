// Stand-in for the channel SDKs' Java classes com.dalrora.payment.util.HuaweiSDKManager and
// com.melveria.tencent.TencentManager (billing, third-party sign-in, share, exit): no service is reached.
// Billing answers unpaid (Billing.PayNext makes one answer paid), sign-in answers a signed-in user, a share
// answers shared; the answers go as Unity messages to the object named at construction.
using UnityEngine;

namespace JavaSide
{
    public class HuaweiSDKManager
    {
        readonly string objectName;

        public HuaweiSDKManager(UnityActivity activity, UnityActivity context, string objectName)
        {
            this.objectName = objectName;
            activity.UnityObject = objectName;
            Billing.PayNext = false; // a new app start: nothing is armed yet
            Java.UnitySendMessage(objectName, "callbackUserID", Java.Json("UserID", SystemInfo.deviceUniqueIdentifier));
        }

        public void HuaweiDoBilling(string country, string currency, string price, string itemName, string itemId)
        {
            Java.UnitySendMessage(objectName, "callBackAndroid", Java.Json("type", Billing.Paid() ? "1" : "0"));
        }

        /// <summary>WeChat/Alipay payment of a server order.</summary>
        public void ThirdPayDoBilling(string payType, string price, string itemName, string orderId, string orderInfo, string count)
        {
            Java.UnitySendMessage(objectName, "callBackAndroid_Tired", Java.Json("type", Billing.Paid() ? "1" : "0"));
        }

        public void ThirdLogin(int loginType)
        {
            Java.UnitySendMessage(objectName, "callBackLogin", SignedIn(loginType == 1 ? "微信玩家" : "玩家"));
        }

        public void share(string title, string titleUrl, string text, string imageUrl, string imagePath, string url,
            string comment, string site, string siteUrl)
        {
            Java.UnitySendMessage(objectName, "callBackShare", Java.Json("tip", "1"));
        }

        public void TalkingDataTask(string index, string context) { }
        public void ExitGame() { Debug.Log("java: exit dialog (stays in the game)"); }
        public void moveGame() { }
        public void moreGame() { }

        /// <summary>What LoginScene.LoginSuccess and GameSwitch.setUserinfo read from a signed-in user.</summary>
        internal static string SignedIn(string name)
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            return Java.Json("type", "1", "UserId", id, "Token", "token-" + id, "UserGender", "0", "Openid", "openid-" + id,
                "Unionid", "unionid-" + id, "UserIcon", "", "UserName", name);
        }
    }

    public class TencentManager
    {
        readonly string objectName;

        public TencentManager(UnityActivity activity, string objectName) { this.objectName = objectName; }

        public void tenectPay(string buyId, string itemName, string price)
        {
            Java.UnitySendMessage(objectName, "callBackAndroid", Billing.Paid() ? "Success" : "Fail");
        }

        public void ThirdLogin(string loginType)
        {
            Java.UnitySendMessage(objectName, "callBackLogin", HuaweiSDKManager.SignedIn(loginType == "QQ" ? "QQ玩家" : "游客"));
        }

        public void ExitGame() { Debug.Log("java: exit dialog (stays in the game)"); }
        public void moveGame() { }
        public void moreGame() { }
    }
}

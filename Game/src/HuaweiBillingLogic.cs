/*
 * Connects game code to an Android Java helper object for purchases, third-party payment, login,
 * sharing, analytics events and ad events. Direct billing is simple: sendBilling converts a shop
 * index to a channel item id for the current platform and calls the helper, and callBackAndroid
 * reports the result to moneymanager. Third-party payment runs in stages: ThirdPayDoBilling posts
 * order data through MainConnection, NetCallBack receives the order number and starts the Java
 * payment through TirdPay, callBackAndroid_Tired asks the server to confirm, and
 * NetCallBackPay_result reports the outcome. The m_isPay flag is shared by both flows to block a
 * second purchase and drop stray callbacks, while item_id, m_paytype and shopOrderID carry data
 * between stages. Callback methods receive JSON strings and decode them with MiniJSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HuaweiBillingLogic : MonoBehaviour
{
    /// <summary>
    /// Created by initHuaweiSDK, which must run first, since every method except ExitGame, MoveGame
    /// and MoreGame calls it without a null check.
    /// </summary>
    private AndroidJavaObject m_javaObject;
    private string item_id = "";
    /// <summary>
    /// True while a payment is pending; sendBilling returns early while it is set, and
    /// callBackAndroid or callBackAndroid_Tired clears it.
    /// </summary>
    private bool m_isPay;
    private string serverstr = "http://oms.paymenthost.example:10010/omspayment";

    public void initHuaweiSDK(string _objectName)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        Debug.Log("start!!!!");
                 
        // The current activity is passed in two argument slots, followed by the object name given
        // to initHuaweiSDK.
        m_javaObject = new AndroidJavaObject("com.dalrora.payment.util.HuaweiSDKManager", jo, jo, _objectName);


        Debug.Log("end!!!!");
        // Reset here so the first sendBilling after init is not blocked.
        m_isPay = false;
    }

    private string m_paytype = "";
    private string m_rwdCount;
    /// <summary>
    /// Static, so every instance shares it; NetCallBack stores the server order number here and
    /// callBackAndroid_Tired sends it back for confirmation.
    /// </summary>
    private static string shopOrderID = "";
    public void sendBilling(string _idx, string itemid, string _item_name, string _price)
    {
        // Ignores repeated purchase requests until a callback clears the flag.
        if (m_isPay == true) return;
        item_id = itemid;
        Debug.Log("_idx=========" + _idx);
        Debug.Log("itemid=========" + itemid);
        Debug.Log("_item_name=========" + _item_name);
        Debug.Log("_price=========" + _price);
        // KuYu and PUBLIC use changebuy_cps_id, MIGU uses changebuy_id and LenoVo passes the index
        // unchanged; on any other platform nothing is called, yet m_isPay is still set, so later
        // calls return early until a callback clears it.
        if (moneymanager.PLATFORM == moneymanager.PLATFORM_KuYu) {
            m_javaObject.Call("HuaweiDoBilling", new object[5] { "CN", "CNY", _price, _item_name, changebuy_cps_id(_idx) });
        } else if (moneymanager.PLATFORM == moneymanager.PLATFORM_MIGU) {
            m_javaObject.Call("HuaweiDoBilling", new object[5] { "CN", "CNY", _price, _item_name, changebuy_id(_idx) });
        } else if (moneymanager.PLATFORM == moneymanager.PLATFORM_PUBLIC) {
            m_javaObject.Call("HuaweiDoBilling", new object[5] { "CN", "CNY", _price, _item_name, changebuy_cps_id(_idx) });
        } else if (moneymanager.PLATFORM == moneymanager.PLATFORM_LenoVo) {
            m_javaObject.Call("HuaweiDoBilling", new object[5] { "CN", "CNY", _price, _item_name, _idx});
        }
        m_isPay = true;
    }
    /// <summary>
    /// Maps indexes "1" to "9" to three-digit codes, e.g. "3" gives "014"; any other value, null
    /// included, gives an empty string.
    /// </summary>
    public string changebuy_id(string _id) {
        string channelItemid="";
        if (_id == "1") {
            channelItemid = "017";
        } else if(_id == "2"){
            channelItemid = "015";
        }else if (_id == "3"){
           channelItemid = "014";
        }else  if(_id == "4"){
            channelItemid ="013";
        }else  if(_id == "5"){
            channelItemid ="012";
        }else  if(_id == "6"){
            channelItemid ="010";
        }else  if(_id == "7"){
            channelItemid ="009";
        }else  if(_id == "8"){
            channelItemid ="018";
        }else  if(_id == "9"){
            channelItemid ="019";
        }
        return channelItemid;
    
    }
  /// <summary>
  /// Returns the index minus one as text, e.g. "1" gives "0" and "9" gives "8"; any other value
  /// gives an empty string.
  /// </summary>
  public string changebuy_cps_id(string _id) {
      string channelItemid = "";
        if (_id == "1"){
            channelItemid = "0";
        }else if (_id == "2") {
            channelItemid = "1";
        } else if (_id == "3") {
            channelItemid = "2";
        } else if (_id == "4") {
            channelItemid = "3";
        } else if (_id == "5") {
            channelItemid = "4";
        } else if (_id == "6") {
            channelItemid = "5";
        } else if (_id == "7") {
            channelItemid = "6";
        } else if (_id == "8") {
            channelItemid = "7";
        } else if (_id == "9") {
            channelItemid =  "8";
        }
      return channelItemid;
    }
    public void callBackAndroid(string context)
    {
        Debug.Log("callBackAndroid=" + context);
                
        // Cleared before decoding, so a new purchase can start even when the context cannot be
        // parsed.
        m_isPay = false;
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(context);
        // If decoding yields null, moneymanager is told nothing.
        if (res != null)
        {
            // Type 1 reports success for the item_id saved by sendBilling; any other value ends
            // the purchase.
            int type = System.Convert.ToInt32(res["type"]);
            if (type == 1)
            {
                moneymanager.instance.onPurchased_success(item_id);
            }
            else
            {
                moneymanager.instance.OnPurchaseEnd();
            }
            
        }
    }

    /// <summary>
    /// 支付类
    /// </summary>
    private string m_item_name="";
    private string m_price="";
    public void ThirdPayDoBilling(string paytype, string _idx, string _item_name, string _price,string count)
    {
        // Set before the request so callBackAndroid_Tired accepts the later payment callback.
        m_isPay = true;
        m_paytype = paytype;
        m_item_name = _item_name;
        m_price = _price;
        m_rwdCount = count;
        item_id = _idx;

        Dictionary<string, string> m_postData = new Dictionary<string, string>();
        m_postData.Add("platform_name", moneymanager.channelCode);
        m_postData.Add("game_name", "小小富翁");
        m_postData.Add("user_id", NetworkConstant.GetUserID());
        m_postData.Add("pay_type", paytype);
        m_postData.Add("shop_describe", _item_name);

        // The second pay type sends request code 0 with no price, and the first sends code 2 with
        // total_amount; for any other pay type no request goes out but m_isPay stays true.
        GameObject bkObject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
        MainConnection bk = bkObject.GetComponent<MainConnection>();

        if (paytype.Equals("支付宝"))
        {
            m_postData.Add("total_amount", _price);
            Debug.Log("--- 支付宝-------------------------" + m_postData["total_amount"]);
            bk.NetConnection(2, m_postData);

        }
        else if (paytype.Equals("微信"))
        {
            Debug.Log("--- 微信-------------------------");
    
            bk.NetConnection(0, m_postData);
        } 
    }

    /// <summary>
    /// 网络请求回调
    /// </summary>
    /// <param name="data"></param>
    public void NetCallBack(string data)
    {
        // The response must hold out_trade_no, which is saved for the confirmation step.
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(data);
        shopOrderID = res["out_trade_no"].ToString();
        Debug.Log("服务器返回 --- out_trade_no" + res["out_trade_no"]);
        Debug.Log("服务器返回 --- return_code" + res["return_code"]);

        string orderInfo = "";
        // Only the first pay type reads orderInfo from the response; the second passes an empty
        // string.
        if (m_paytype == "支付宝")
        {
            Debug.Log("服务器返回 --- orderInfo" + res["orderInfo"].ToString());
            orderInfo = res["orderInfo"].ToString();
        }
        else if (m_paytype == "微信")
        {

        }

        TirdPay(m_paytype, res["out_trade_no"].ToString(), m_item_name, m_price, orderInfo);
    }

    public void TirdPay(string pay_type, string m_OrderID, string _item_name, string _price, string orderInfo)
    {
        // Argument order is pay type, price, name, order id, orderInfo, then the reward count
        // saved by ThirdPayDoBilling.
        m_javaObject.Call("ThirdPayDoBilling", new object[6] { pay_type, _price, _item_name, m_OrderID, orderInfo, m_rwdCount });
    }
    /// <summary>
    /// 支付类回调
    /// </summary>
    /// <param name="context"></param>
    public void callBackAndroid_Tired(string context)
    {
        // Drops the callback when no third-party payment is pending, such as a duplicate.
        if (m_isPay == false)
        {
            return;
        }
        m_isPay = false;
        Debug.Log("支付成功------------------------");
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(context);
        if (res != null)
        {
            int type = System.Convert.ToInt32(res["type"]);
            // On success the server is asked to confirm the saved order, with request code 3 for
            // the first pay type and 1 for the second; moneymanager learns the result later in
            // NetCallBackPay_result.
            if (type == 1)
            {
                Debug.Log("支付成功1");
                Dictionary<string, string> m_postData = new Dictionary<string, string>();
                m_postData.Add("out_trade_no", shopOrderID);
                Debug.Log("支付成功1======shopOrderID======== "+shopOrderID);
                GameObject bkObject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
                MainConnection bk = bkObject.GetComponent<MainConnection>();
                if (m_paytype == "支付宝")
                {
                    bk.NetConnection(3, m_postData);
                }
                else if (m_paytype == "微信")
                {
                    bk.NetConnection(1, m_postData);
                }
            }
            else
            {
                moneymanager.instance.OnPurchaseEnd();
            }
        }

    }

    /// <summary>
    /// 支付类，网络返回结果
    /// </summary>
    /// <param name="data"></param>
    public void NetCallBackPay_result(string data)
    {
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(data);
        if (res != null)
        {
            int return_code = System.Convert.ToInt32(res["return_code"]);
            // A return code of 1 reports success for the item_id saved by ThirdPayDoBilling;
            // anything else ends the purchase.
            if (return_code == 1)
            {
                Debug.Log("MMMMMMMMMMMMMMMMMMMM--item_id===================="+item_id);
                moneymanager.instance.onPurchased_success(item_id);
            }
            else
            {
                moneymanager.instance.OnPurchaseEnd();
            }

        }
    }
    
    /// <summary>
    /// 第三方登录方法
    /// </summary>
    /// <param name="LoginType"></param>
    public void TiredLogin(int LoginType) {
        m_javaObject.Call("ThirdLogin", new object[1]{LoginType});
    }
    /// <summary>
    /// 第三方登录回调
    /// </summary>
    /// <param name="context"></param>
    public void callBackLogin(string context)
    {
        // Blocks re-entry only while LoginSuccess is running, since the flag is cleared right
        // after it returns.
        if (m_isLogin)
        {
            return;
        }
        else
        {
            m_isLogin = true;

        }
            Debug.Log("第三方登录返回 ============" + context);
            LoginScene.GetSingle().LoginSuccess(context);
            m_isLogin = false;
            // Set after every handled login callback.
            GameSwitch.isWxLogin = true;
    }

    /// <summary>
    /// 分享sdk
    /// </summary>

    public void share(string Title, string titleUrl, string text, string setImageUrl, string imagePath, string url, string comment, string site, string siteUrl)
                {
        // The nine values are passed in parameter order.
        m_javaObject.Call("share", new object[9]{Title, titleUrl, text, setImageUrl, imagePath, url, comment, site, siteUrl});
    }
    public void callBackShare(string context)
    {
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(context);
        Debug.Log("tip==============="+res["tip"]);
        int tip = System.Convert.ToInt32(res["tip"]);
        // Tip 1 runs the handler for the current GameSwitch.ShareType and clears it; an unknown
        // share type is left as it is.
        if (tip == 1)
        {

            Debug.Log("=====分享成功==========");
            if (GameSwitch.ShareType == "shareCash")
            {

                GameSwitch.shareSuccess();
                GameSwitch.ShareType = "";

            }
            else if (GameSwitch.ShareType == "shareUser")
            {

                GameSwitch.shareReward();
                GameSwitch.ShareType = "";
            }
            else if (GameSwitch.ShareType == "shareRank")
            {

                GameSwitch.shareRank();
                GameSwitch.ShareType = "";
            }
        }
        else
        {
            Debug.Log("=====分享失败==========");
            // On failure only shareCash gets a handler and is cleared.
            if (GameSwitch.ShareType == "shareCash")
            {
                GameSwitch.shareFail();
                GameSwitch.ShareType = "";
            }

        }
    }
    public void TalkingDataTask(string index,string context){
        // Indexes "4" and "5" pass the context unchanged; every other index gets a fixed text
        // prefix.
        if (index.Equals("5"))
        {
            m_javaObject.Call("TalkingDataTask", new object[2] { index, context });
        }
        else if (index.Equals("4")) {
            m_javaObject.Call("TalkingDataTask", new object[2] { index, context });
        }
        else
        {
            m_javaObject.Call("TalkingDataTask", new object[2] { index, "关卡"+context });
        }
    }
    /// <summary>
    /// The body is empty, so calls have no effect.
    /// </summary>
    public void getUIID(string UDID) {
    
    }

    public void callbackUserID(string context){
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(context);
        Debug.Log("用户ID ==="+res["UserID"].ToString());
        // A missing UserID key makes ToString throw before moneymanager.UserID is set.
        moneymanager.UserID = res["UserID"].ToString();
    }
    public void ExitGame() {
        // The null check lets this be called before initHuaweiSDK.
        if (m_javaObject != null)
        {
            m_javaObject.Call("ExitGame");
        }
    }

    public void MoveGame()
    {
        if (m_javaObject != null)
        {
            m_javaObject.Call("moveGame");
        }
    }

    public void MoreGame()
    {
        if (m_javaObject != null)
        {
            m_javaObject.Call("moreGame");
        }
    }

    public void callBackAndroid_AD(string data){
        Hashtable res = (Hashtable)MiniJSON.jsonDecode(data);
        // Type "1" and "2" toggle the ad layer menu on and off, "3" adds an ad jam, and other
        // values are ignored.
        if (res["type"].Equals("1"))
        {
           moneymanager.ADLayerSetMenu(true);
        }
        else if (res["type"].Equals("2"))
        {
            moneymanager.ADLayerSetMenu(false);
        }
        else if (res["type"].Equals("3"))
        {
            moneymanager.addADJam("1");
        }
    }

    /// <summary>
    /// Starts false; only callBackLogin reads and writes it.
    /// </summary>
    private bool m_isLogin;
}

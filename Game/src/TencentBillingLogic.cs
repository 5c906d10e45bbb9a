/*
 * Bridges the game to an Android Java manager object for payments, third-party login and store
 * links. initTencentSDK must run first, since it creates that object from the current Unity
 * activity and a GameObject name, and the other calls go through it. callBackAndroid and
 * callBackLogin receive results as strings; a pay flag allows only one purchase to be pending
 * until its result arrives.
 */
using UnityEngine;

public class TencentBillingLogic : MonoBehaviour {

	private AndroidJavaObject m_javaObject;

	/// <summary>
	/// Set when a purchase is sent and cleared only in callBackAndroid, so further sendBilling
	/// calls are ignored until a result comes back.
	/// </summary>
	private bool m_isPay; 		//是否在加载页面
	private bool m_isLogin;  	// 是否登录

	/// <summary>
	/// Remembered from sendBilling and passed to moneymanager on success, since the result carries
	/// only a status string.
	/// </summary>
	private string item_id="";

	private string m_paytype="";				//支付类型
	private string m_item_name = ""; //道具名字
	private string m_price="";  // 支付金额

	private string serverstr = "http://billing.example:10010/omspayment";			//支付服务器地址
	private static string shopOrderID = "";



	//初始化腾讯的sdk
	public void initTencentSDK(string _objectName)
	{

		AndroidJavaClass activityclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = activityclass.GetStatic<AndroidJavaObject>("currentActivity");

		Debug.Log("start!!!!");

		// create javaObject 
		m_javaObject = new AndroidJavaObject("com.melveria.tencent.TencentManager", activity, _objectName); 
		Debug.Log("end!!!!");
		
         
       m_isPay = false;
      
	}   


	/// <summary>
	/// 点击支付的时候，弹出的方法
	/// </summary>
	/// <param name="_idx">Buyid.</param>
	/// <param name="itemid">Itemid.</param>
	/// <param name="_item_name">Item_name.</param>
	/// <param name="_price">Price.</param>
	public void sendBilling(string _idx,string itemid,string _item_name, string _price)
	{
		if(!m_isPay)
		{	
			Debug.Log("sendBilling==============!!!!"+_price );
			item_id=itemid;
           m_javaObject.Call("tenectPay",changebuy_id(_idx),_item_name,_price);
            
            m_isPay=true;
		}
	}
	/// <summary>
	/// 将道具ID转换成SDK中的道具定义
	/// </summary>
	/// <returns>The buy_id.</returns>
	/// <param name="_id">ID.</param>
	public string changebuy_id(string _id){
		// IDs "1" to "9" map to zero-padded three-digit codes; any other ID yields an empty
		// string.
		string buy_id = "";
		if(_id == "1"){
			buy_id = "001";
		}else if(_id == "2"){
            buy_id = "002";
		}else if(_id == "3"){
            buy_id = "003";
        }else if(_id == "4"){
            buy_id = "004";
		}else if(_id == "5"){
			buy_id = "005";
		}else if(_id == "6"){
			buy_id = "006";
		}else if(_id == "7"){
			buy_id = "007";
		}else if(_id == "8"){
			buy_id = "008";
		}else if(_id == "9"){
			buy_id = "009";
		}
		return buy_id;
	}

	public void callBackAndroid(string context)
	{
		Debug.Log("callBackAndroid=" + context);
		m_isPay = false;


		// Only the exact string "Success" credits the item; every other result ends the purchase
		// without it.
		if(context.Equals("Success"))
		{
			moneymanager.instance.onPurchased_success(item_id);
		}
		else
		{
			moneymanager.instance.OnPurchaseEnd();
		}

	}

	/// <summary>
	/// 腾讯的登录接口
	/// </summary>
	/// <param name="LoginType">Login type.</param>
	public void TiredLogin(string LoginType)
	{
		m_javaObject.Call("ThirdLogin",LoginType);
	}
	
	public void callBackLogin(string context)
	{
		// Drops a login result that arrives while one is still being handled; the flag clears
		// again after LoginSuccess returns.
		if(!m_isLogin){
			m_isLogin=true;
		}else{
			return;
		}
		Debug.Log("第三方登录返回 ============" + context);

		LoginScene.GetSingle().LoginSuccess(context);
        m_isLogin = false;

		GameSwitch.isWxLogin = true;
	}




	///腾讯退出
	public void ExitGame()
	{
		// These calls do nothing if the Java object was never created.
		if(m_javaObject!= null) m_javaObject.Call("ExitGame");
	}
	///调整到应用宝
	public void MoveGame()
	{
        if (m_javaObject!= null) m_javaObject.Call("moveGame");
	}
	//更多游戏（QQ游戏中心）
	public void MoreGame() {
		if(m_javaObject!= null) m_javaObject.Call("moreGame");
	}

}

/*
 * Sends form posts and plain requests to a fixed list of server endpoints and routes each reply to
 * the game component that handles it. A caller picks an endpoint by its position in Urls through
 * NetConnection or ImageNetConnection, and the same number is stored in m_index. When a POST reply
 * arrives, the coroutine reads m_index to decide which handler gets the text: billing, game
 * switch, exchange, rank list, or one of two events. MainErrorDelegate and MainResultDelegate fire
 * on every failed or successful post, before any routing by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainConnection : MonoBehaviour {
	
	/// <summary>
	/// Set by the constructor, so GetSingleton returns the most recently constructed instance, or
	/// null before any exists.
	/// </summary>
	private static MainConnection msThis;

	public delegate void MainConnectionErrorDelegateHandler();
	public MainConnectionErrorDelegateHandler MainErrorDelegate;
	public delegate void MainConnectionCallbackDelegateHandler();
	public MainConnectionCallbackDelegateHandler MainResultDelegate;
    public delegate void OnReceiceCashHander(Hashtable hs);
    /// <summary>
    /// Raised for index 10 replies, and only when the reply decodes to a Hashtable.
    /// </summary>
    public event OnReceiceCashHander OnReceiceCash;

    public delegate void OnReceiveSeverConfirm(Hashtable hs);
    /// <summary>
    /// Raised for index 11 replies under the same condition as OnReceiceCash.
    /// </summary>
    public event OnReceiveSeverConfirm OnReceiveConFirm;

    public RankLayer ranklayer;
	public ingameUI ingameui;
	/// <summary>
	/// An entry's position is the request index. POST routes replies for 0 and 2 to the billing
	/// callback, 1 and 3 to the payment-result callback, 4 to GameSwitch, 5 to LayerSet, 7 to
	/// ranklayer, and 10 and 11 to the events. Other indices only trigger MainResultDelegate.
	/// </summary>
	public string[] Urls = {"http://oms.example:10011/omsweixinpayinfo", "http://oms.example:10011/omspayinfoconfirm","http://oms.example:10011/omsalipayinfo","http://oms.example:10011/omspayinfoconfirm","http://oms.example:10000/api/game/switch/get.do","http://oms.example:10000/api/game/redeem.do","http://oms.example:10000/api/game/redeem/notify.do","http://oms.example:10000/api/user/top/query.do","http://oms.example:10000/api/user/top/save.do","http://oms.example:10011/xiaoxiaoboss","http://oms.example:10011/omsxiaoxiaofuweng","http://oms.example:10011/omsxiaoxiaofuwengconfirm"};
	/// <summary>
	/// Holds the index of the latest request and is shared by all outstanding coroutines. A reply
	/// is routed by whatever value it holds when that reply arrives.
	/// </summary>
	private int m_index = -1;

	public MainConnection()
	{
		msThis = this;
	}
	
	public static MainConnection GetSingleton()
	{
		return msThis;
	}
	
	IEnumerator GET(string url)
	{	
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null)
		{
			Debug.Log("error is :"+www.error);
		}
		else 
		{   
			Debug.Log("request ok :"+www.text);		
		}
	}
	
	/// <summary>
	/// Builds a form from every dictionary pair, so an empty dictionary posts an empty form.
	/// </summary>
	IEnumerator POST(string url, Dictionary<string,string> post)
	{
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string,string> post_arg in post)
		{
			form.AddField(post_arg.Key, post_arg.Value);
		}
		Debug.Log("====-----ddddddddd-- :");
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error != null)
		{
			Debug.Log("当前连接url:" + Urls[m_index]);
			Debug.Log("服务器连接错误:"+www.error);
			// A failed switch request still calls setSwitch, passing null in place of the reply
			// text.
			if(m_index == 4)
			{
				GameSwitch.setSwitch(null);
			}
			if(MainErrorDelegate!=null)
			{
				MainErrorDelegate();
			}
		}
		else 
		{   
			Debug.Log("服务器返回--- :"+www.text);

            if (MainResultDelegate != null)
            {
                MainResultDelegate();
            }
            // The billing component is looked up by object name on each reply, and only index 0 to
            // 3 branches use it.
            GameObject _gameobject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
            if (m_index == 0 || m_index == 2)
            {
                HuaweiBillingLogic _purch = _gameobject.GetComponent<HuaweiBillingLogic>();
                _purch.NetCallBack(www.text);
            }
            else if (m_index == 1 || m_index == 3)
            {
                Debug.Log("支付成功6");
                HuaweiBillingLogic _purch = _gameobject.GetComponent<HuaweiBillingLogic>();
                _purch.NetCallBackPay_result(www.text);
            }
            else if (m_index == 4)
            {
                GameSwitch.setSwitch(www.text);
            }
            else if (m_index == 5)
            {
                LayerSet.GetSingleton().ExchangeResult(www.text);
            }
            else if (m_index == 10)
            {
                print("请求开红包传回数据:" + www.text);
                Hashtable res = MiniJSON.jsonDecode(www.text) as Hashtable;
                if (res != null && OnReceiceCash != null)
                {
                    OnReceiceCash(res);
                }
            }
            else if(m_index == 7)
            {
                ranklayer.ServerRandData(www.text);
            }
            else if(m_index == 11)
            {
                Hashtable res = MiniJSON.jsonDecode(www.text) as Hashtable;
                print("服务器二次确认返回:" + www.text); 
                if (res != null && OnReceiveConFirm != null)
                {
                    print("判断是否成功");
                    OnReceiveConFirm(res);
                }
            }
		}
		// Runs after both the error and success paths, so the request is released whichever way it
		// ends.
		www.Dispose();
	}

	/// <summary>
	/// Stores the index before starting the coroutine, because POST reads m_index only after the
	/// reply comes back.
	/// </summary>
	public void NetConnection(int index, Dictionary<string,string> dic)
	{
		m_index = index;
		print(Urls[index]);
		StartCoroutine(POST(Urls[index], dic));
	}

	/// <summary>
	/// Makes a request without a form and hands the reply text to ingameui. On error it does
	/// nothing, and neither delegate is called.
	/// </summary>
	IEnumerator ImagePOST(int index)
	{
		m_index = index;
		WWW www = new WWW(Urls[index]);
		yield return www;
		if (www.error != null)
		{
		}
		else 
		{   
			Debug.Log("BOSS战开启========" + www.text);
			ingameui.NetWorkToBoss(www.text);
		}
	}
	
	public void ImageNetConnection(int index)
	{
		StartCoroutine(ImagePOST(index));
	}

	/// <summary>
	/// Posts the player's rank entry to index 8. The reply is not routed anywhere beyond
	/// MainResultDelegate.
	/// </summary>
	public void SaveRankData(string RankVi, string dataVal)
	{
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add ("platformId", "1");
		Debug.Log("moneymanager.gameCode====" + moneymanager.gameCode);
		dic.Add ("channelCode", moneymanager.channelCode);
		dic.Add ("gameCode", moneymanager.gameCode);
		dic.Add ("userId", NetworkConstant.GetUserID());
		dic.Add ("nickname", GameSwitch.UserName);
		// PlayerPrefs.GetString returns an empty string for a missing key, so a player with no
		// stored icon gets the default head image name.
		if(PlayerPrefs.GetString(moneymanager.GameIcon).Length > 0)
		{
			dic.Add("headImage",PlayerPrefs.GetString(moneymanager.GameIcon));
		}
		else
		{
			dic.Add ("headImage", "TYPEuserhead001");
		}
		
		dic.Add ("dataVal", dataVal);
		dic.Add ("vi", RankVi);

		NetConnection(8, dic);
	}
	/// <summary>
	/// Asks for the first page of up to 50 rank entries under RankVi. For example, GetRankData("2")
	/// posts to Urls[7], and the reply reaches ranklayer.ServerRandData.
	/// </summary>
	public void GetRankData(string RankVi)
	{
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add ("platformId", "1");
		dic.Add ("channelCode", moneymanager.channelCode);
		dic.Add ("gameCode", moneymanager.gameCode);
		dic.Add ("vi", RankVi);
		dic.Add ("pageNo", "1");
		dic.Add ("pageSize", "50");
		
		NetConnection(7, dic);
	}
	/// <summary>
	/// Posts ten fixed entries twice, for 20 index-8 requests in total.
	/// </summary>
	public void SaveRankDataTest()
	{
		string[] userid = {"1","2","3","4","5","6","7","8","9","10"};
		string[] nickname = {"老干娘","围棋富豪","川普","富二代","真男人","病态富翁","金豆豆","胖大款","机器人","钱多多"};
		string[] headimage = {"http://oms.example:10000/xiaoxiao/rankicon_1.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_2.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_3.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_4.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_5.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_6.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_7.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_8.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_9.jpg",
			                  "http://oms.example:10000/xiaoxiao/rankicon_10.jpg"};

		string[] dataVal = {"6004","3197","3895","5517","5224","5418","5495","3060","8251","6363"};
				
		string[] Money = {"7536","16532","21318","39512","36620","40206","35203","74344","60156","68630"};
		// The first pass sends the Money values under vi "2".
		for(int i=0;i<10;++i)
		{
			Dictionary<string,string> dica = new Dictionary<string,string>();
			dica.Add ("platformId", "1");
			Debug.Log("moneymanager.gameCode====" + moneymanager.gameCode);
			dica.Add ("channelCode", moneymanager.channelCode);
			dica.Add ("gameCode", moneymanager.gameCode);
			dica.Add ("userId", userid[i]);
			dica.Add ("nickname", nickname[i]);
			dica.Add ("headImage", headimage[i]);
			
			dica.Add ("dataVal", Money[i]);
			dica.Add ("vi", "2");
			
			Debug.Log("判断是否是游客登录");
			
			NetConnection(8, dica);
		}

		// The second pass sends the same ten users with the dataVal values under vi "3".
		for(int d=0;d<10;++d)
		{
			Dictionary<string,string> dicb = new Dictionary<string,string>();
			dicb.Add ("platformId", "1");
			Debug.Log("moneymanager.gameCode====" + moneymanager.gameCode);
			dicb.Add ("channelCode", moneymanager.channelCode);
			dicb.Add ("gameCode", moneymanager.gameCode);
			dicb.Add ("userId", userid[d]);
			dicb.Add ("nickname", nickname[d]);
			dicb.Add ("headImage", headimage[d]);
			
			dicb.Add ("dataVal", dataVal[d]);
			dicb.Add ("vi", "3");
			
			Debug.Log("判断是否是游客登录");
			
			NetConnection(8, dicb);
		}
	}
}

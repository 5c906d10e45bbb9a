/*
 * Login screen: Start requests popup notices and sends a server call with the game and channel
 * codes, keeping the start button hidden until getSwitch_Success shows it. onLoginClick maps
 * button names to platform-dependent login panels, native login calls on Android, or a guest flow
 * that loads GameScene with placeholder ids. LoginSuccess loads GameScene when the reply's type is
 * 1. The guest confirmation route into GameScene leaves DataLoadState unchanged, while the other
 * routes here set it to LOADSTATE_LOCAL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class LoginScene : MonoBehaviour {
	public Button btn_start;
	public AudioSource ButtonSound;
	public Button btn_WX;
	public Button btn_QQ;
	public Image pnLoin;
	public Image pnTips;
    public GameObject NoticeWindow;
    public Text NoticeMsg;
    private List<string> mPopupNoticeList = new List<string>();
    public const int LOADSTATE_LOCAL = 0;
    public const int LOADSTATE_SERVER = 1;
    public static int DataLoadState = LOADSTATE_LOCAL;

    /// <summary>
    /// Assigned in the constructor, so GetSingle returns the LoginScene constructed last.
    /// </summary>
    public static LoginScene gLoginScene;
	public static LoginScene GetSingle(){
		return gLoginScene;
	}
	public LoginScene(){
		gLoginScene = this;
	}
	// Use this for initialization
	void Start () {
		StartGame ();
	}

	
	public void onLoginClick(string type){
		print(type);
		if (type.Equals ("startGame")) {		//游戏开始按钮
			// On this platform, start does not load the game; it opens the login panel with btn_QQ
			// shown and btn_WX hidden.
			if(moneymanager.PLATFORM == moneymanager.PLATFORM_Tencent){
				pnLoin.gameObject.SetActive (true);
				btn_WX.gameObject.SetActive (false);
				btn_QQ.gameObject.SetActive (true);
			}
			else {
				if(GameSwitch.login_switch){
                    DataLoadState = LOADSTATE_LOCAL;
                    ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
				}else {
                    DataLoadState = LOADSTATE_LOCAL;
                    ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
				}
			}
		} 
		else if (type.Equals ("btn_wx")) {		//微信登录
			pnLoin.gameObject.SetActive (false);
			// Native login is attempted only on Android; on other platforms the panel just closes.
			if(Application.platform == RuntimePlatform.Android)
			{
				GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
				HuaweiBillingLogic huaweibillinglogic_ = moneyManager.GetComponent<HuaweiBillingLogic>();
				huaweibillinglogic_.TiredLogin(1);
			}
		} 
		else if (type.Equals ("btn_qq")) {		//QQ登录
			if(moneymanager.PLATFORM == moneymanager.PLATFORM_Tencent){
				pnLoin.gameObject.SetActive (false);
				if(Application.platform == RuntimePlatform.Android)
				{
					GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
					TencentBillingLogic TecentBillingLogic = moneyManager.GetComponent<TencentBillingLogic>();
					TecentBillingLogic.TiredLogin( "QQ" );
				}
			}
		} 
		else if (type.Equals ("btn_youke")) {	//游客登录
			if(moneymanager.PLATFORM == moneymanager.PLATFORM_Tencent){
				if(Application.platform == RuntimePlatform.Android)
				{
					GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
					TencentBillingLogic TecentBillingLogic = moneyManager.GetComponent<TencentBillingLogic>();
					TecentBillingLogic.TiredLogin( "Guest" );
				}
            }else {
                    // On other platforms, the guest button swaps the login panel for the
                    // confirmation tips panel, whose btn_ok and btn_cancel are handled below.
                    pnLoin.gameObject.SetActive(false);
				    pnTips.gameObject.SetActive(true);
            }
		} 
		else if (type.Equals ("btn_ok")) {		//游客弹出提示确认界面
            pnTips.gameObject.SetActive(false);
			ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
			// Fixed ids are set after the scene load is requested. The user name takes the first
			// six characters of the device identifier, so Substring needs at least six.
			GameSwitch.Openid = "123456";
			GameSwitch.Unionid = "123456";
			GameSwitch.GameName = "123456";
			GameSwitch.UserName = "游客" + SystemInfo.deviceUniqueIdentifier.Substring(0, 6);
		}
		else if (type.Equals ("btn_cancel")) { //游客弹出提示界面取消
			pnTips.gameObject.SetActive (false);
		}

		print("username:"+GameSwitch.UserName);
	}

	public void StartGame ()
	{
		btn_start.gameObject.SetActive (false);
        SendGetPopupNoticeReq();
        GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
		MainConnection _mainConnection = moneyManager.GetComponent<MainConnection> ();
		Dictionary<string,string> _dic=new Dictionary<string,string>();
		_dic.Add ("gameCode", moneymanager.gameCode);
		_dic.Add ("channelCode",moneymanager.channelCode);

		_mainConnection.NetConnection (4,_dic);
	}
	// Update is called once per frame
	void Update () {
	}

	public void getSwitch_Success(){
        btn_start.gameObject.SetActive(true);
    }

    public void LoginSuccess(string successdata)
    {
        Hashtable jsonObjcet = (Hashtable)MiniJSON.jsonDecode(successdata);
        // Only a type of "1" is acted on; any other type leaves the scene untouched.
        if (jsonObjcet["type"].ToString().Equals("1"))
        {
            GameSwitch.setUserinfo(successdata);
            print(GameSwitch.Openid);
            print(GameSwitch.Unionid);
            DataLoadState = LOADSTATE_LOCAL;
            ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
        }
    }

    //获取公告栏数据
    private void SendGetPopupNoticeReq()
    {
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add("noticeCategory", "1");
        _dic.Add("gameCode", moneymanager.gameCode);
        _dic.Add("channelCode", moneymanager.channelCode);
        // Both handlers are added together, and each of them removes both. Only the first reply to
        // this request is handled, and later NetworkHandler traffic no longer reaches them.
        NetworkHandler.self.ResultDelegate += OnRequestGetPopupNoticeSuccess;
        NetworkHandler.self.ErrorDelegate += OnRequestPopupNoticeFailed;
        NetworkHandler.self.ServerRequestDic(ResourceManager.GET_NOTICE_URL, _dic);
    }

    private void OnRequestGetPopupNoticeSuccess(string _message)
    {
        NetworkHandler.self.ResultDelegate -= OnRequestGetPopupNoticeSuccess;
        NetworkHandler.self.ErrorDelegate -= OnRequestPopupNoticeFailed;
        JSONNode _jsonNode = JSONNode.Parse(_message);
        // A non-200 status returns without touching the existing notice list.
        if (_jsonNode["statusCode"].AsInt != 200)
        {
            Debug.LogWarning("Request get activity failed code:" + _jsonNode["statusCode"].ToString() + ", msg:" + _jsonNode["msg"].ToString());
            return;
        }
        JSONArray _nodes = _jsonNode["notices"].AsArray;
        if (_nodes.Count == 0)
        {
            Debug.LogWarning("Request get activity notices is null.");
            return;
        }
        // Cleared only once a non-empty notices array has arrived.
        mPopupNoticeList.Clear();
        for (int i = 0; i < _nodes.Count; ++i)
        {
            string _activityContent = _nodes[i]["content"].ToString();
            if (_activityContent != string.Empty)
            {
                // SimpleJSON's ToString keeps the JSON quotes, so they are removed first. Literal
                // backslash-n pairs must become newlines before the remaining backslashes are
                // stripped, or each would end up as a bare n. Example: <p>a\nb</p> with a literal
                // backslash gives a, a newline, then b.
                _activityContent = _activityContent.Replace("\"", string.Empty);
                _activityContent = _activityContent.Replace("<p>", string.Empty);
                _activityContent = _activityContent.Replace("</p>", string.Empty);
                _activityContent = _activityContent.Replace("\\n", "\n");
                _activityContent = _activityContent.Replace("\\", string.Empty);
                mPopupNoticeList.Add(_activityContent);
                Debug.Log("Add activity notice :" + _activityContent);
            }
        }
        // Only the first cleaned notice is shown; any others stay in mPopupNoticeList.
        if (mPopupNoticeList.Count != 0 && mPopupNoticeList[0] != string.Empty)
        {
            NoticeMsg.text = mPopupNoticeList[0];
            NoticeWindow.SetActive(true);
        }
    }
    private void OnRequestPopupNoticeFailed(string _message)
    {
        NetworkHandler.self.ResultDelegate -= OnRequestGetPopupNoticeSuccess;
        NetworkHandler.self.ErrorDelegate -= OnRequestPopupNoticeFailed;
        Debug.LogWarning("Read request get activity failed.");
    }

    public void OnNoticeBtnClick()
    {
        NoticeWindow.SetActive(false);
    }
}

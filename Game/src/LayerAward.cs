/*
 * Runs the red-packet reward flow, from opening the packet through claiming and server
 * confirmation to granting the reward. The open button sends a signed request 10 with the player's
 * identity. The reply reaches onReveiveSeverData, which keeps the reply and the item and shows the
 * prop or cash panel chosen by template id. Claim buttons call shareContent. OnShareSuccess, wired
 * to GameSwitch's share event, then sends signed request 11 with the stored order id.
 * onReceiveConfirm grants the reward and closes the layer. setMenu(false) resets every panel, so
 * each showing starts again at the open panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 红包奖励layer类
/// </summary>
public class LayerAward : MonoBehaviour
{

    /// <summary>
    /// Mirrors the active state set by setMenu; isOnUI reads it.
    /// </summary>
    public bool isShow;
    public Image pnOpnen;
    public Button btn_open;

    public Image pnProp;
    public Image propIcon;
    public Text propCount;
    public Button btn_prop;

    public Image pnCash;
    public Image cashIcon;
    public Text cashCount;
    public Button btn_cash;

    public Button btn_how;

    public Image pnPhone;
    public Button m_input;
    public Text input_text;

    public RwdTips tips;
    public MainConnection m_connect;
    /// <summary>
    /// m_item and rwdCount are filled by onReveiveSeverData and read later by btn_prop and
    /// onReceiveConfirm.
    /// </summary>
    public ItemTemplate m_item;
    public string rwdCount;

    public UIHelp uiHelp;
    public TipsShow messTips;

    /// <summary>
    /// OnShareSuccess reads redpackage_return_code and redpackage_orderid from this, so it expects
    /// a server reply to be stored here first.
    /// </summary>
    public Hashtable m_severData;

    /// <summary>
    /// Holds the close request made by ClosePn ("cash_close", "prop_close" or "phone_close") until
    /// OnSureClick acts on it.
    /// </summary>
    public string closeType;

    /// <summary>
    /// Set to true only by a template-8 reply whose wx_mp_openid_state is "1". It decides whether
    /// btn_cash proceeds to share or shows the follow-the-account tip.
    /// </summary>
    public bool ISMPID;

    private TouchScreenKeyboard keyboard;

	// Use this for initialization
	void Start () {
        GameObject obj = GameObject.Find (moneymanager.DYNAIMC_GAMEOBJECT_NAME);
		MainConnection main = obj.GetComponent<MainConnection>();
        m_connect = main;
        // Each handler added here is removed in OnDestroy. Removing a new delegate instance works
        // because delegates match by target and method.
        MainConnection.GetSingleton().OnReceiceCash += new MainConnection.OnReceiceCashHander(onReveiveSeverData);
        MainConnection.GetSingleton().OnReceiveConFirm += new MainConnection.OnReceiveSeverConfirm(onReceiveConfirm);
        GameSwitch.OnshareSuccess += new GameSwitch.OnshareSuccessHander(OnShareSuccess);
        GameSwitch.OnshareFail += new GameSwitch.OnshareFailHander(onShareFail);

        // Starts as an empty table so the field is never null before the first reply.
        m_severData = new Hashtable();
	}

	void OnDestroy () {
        MainConnection.GetSingleton().OnReceiceCash -= new MainConnection.OnReceiceCashHander(onReveiveSeverData);
        MainConnection.GetSingleton().OnReceiveConFirm -= new MainConnection.OnReceiveSeverConfirm(onReceiveConfirm);
        GameSwitch.OnshareSuccess -= new GameSwitch.OnshareSuccessHander(OnShareSuccess);
        GameSwitch.OnshareFail -= new GameSwitch.OnshareFailHander(onShareFail);
	}

    public bool isOnUI()
    {
       return isShow;
    }
     
	// Update is called once per frame
	void Update () {

        // Copies the on-screen keyboard text into the label every frame while the keyboard is
        // open.
        if (keyboard != null && keyboard.active)
        {
            string text = keyboard.text;
            input_text.text = keyboard.text;
        }
	}

    public void setMenu(bool value)
    {
        gameObject.SetActive(value);
        isShow = value;
        // Hiding restores the initial layout: the open panel is shown and every result panel is
        // hidden.
        if (value == false)
        {
            pnOpnen.gameObject.SetActive(true);
            if (pnProp.gameObject.activeSelf)
            {
                pnProp.gameObject.SetActive(false);
            }
            if (pnCash.gameObject.activeSelf)
            {
                pnCash.gameObject.SetActive(false);
            }
            if (pnPhone.gameObject.activeSelf)
            {
                pnPhone.gameObject.SetActive(false);
            }
        }
    }

    public void onButtonClick(string type)
    {
        print("onButtonClick:" + type);
        switch (type)
        {
            case "btn_open":

                // Both maps carry the same pairs. The sorted one fixes key order for GetVerifyKey,
                // and the plain one, with "key" appended when one is produced, is what gets sent.
                SortedDictionary<string, string> mSort = new SortedDictionary<string, string>();
                mSort.Add("platform_name", GameSwitch.PlatName);
                mSort.Add("game_name", GameSwitch.GameName);
                mSort.Add("wx_nike_name", GameSwitch.UserName);
                mSort.Add("wx_open_openid", GameSwitch.Openid);
                mSort.Add("wx_mp_unionid", SystemInfo.deviceUniqueIdentifier);
                string mKey = GlobalObjects.GetSingle().GetVerifyKey(mSort);
                if (mKey != null)
                {
                    mSort.Add("key", mKey);
                }

                Dictionary<string, string> m_mapParam = new Dictionary<string, string>();
                m_mapParam.Add("platform_name", GameSwitch.PlatName);
                m_mapParam.Add("game_name", GameSwitch.GameName);
                m_mapParam.Add("wx_nike_name", GameSwitch.UserName);
                m_mapParam.Add("wx_open_openid", GameSwitch.Openid);
                m_mapParam.Add("wx_mp_unionid", SystemInfo.deviceUniqueIdentifier);
                if (mKey != null)
                {
                    m_mapParam.Add("key", mKey);
                }
                //打开h5打开时添加代理
                MainConnection.GetSingleton().MainResultDelegate += new MainConnection.MainConnectionCallbackDelegateHandler(onMainConnectionCallbackHandler);
                MainConnection.GetSingleton().MainErrorDelegate += new MainConnection.MainConnectionErrorDelegateHandler(onMainConnectionErrorCallbackHandler);
                m_connect.NetConnection(10, m_mapParam);
                // The open panel hides at once; a result panel appears only when
                // onReveiveSeverData shows it.
                pnOpnen.gameObject.SetActive(false);
                break;
            case "btn_cash":
                // Without a confirmed account state, the tip's close callback closes the whole
                // layer and the cash is not claimed here.
                if (ISMPID)
                {
                    pnCash.gameObject.SetActive(false);
                    shareContent();
                    setMenu(false);
                }
                else
                {
                    messTips.ShowTipsOne("请您尽快关注公众号\n领取您的红包\n红包需要1~5分钟到账哦!", CloseMessagetTips);
                    ISMPID = false;
                }
                break;
            case "btn_prop":
                // Template 9 needs a phone number first. The phone panel opens on top of the prop
                // panel, and onPhoneOkClick continues the claim.
                if (m_item.mTemplateId == 9)
                {
                    pnPhone.gameObject.SetActive(true);
                   
                }
                else
                {
                    pnProp.gameObject.SetActive(false);
                   
                    shareContent();
                    setMenu(false);
                }
                break;

            case "btn_how":
                uiHelp.SetMenu(true);
                break;
            default:
                break;

        }

    }

    void onMainConnectionCallbackHandler()
    {
        MainConnection.GetSingleton().MainResultDelegate -= new MainConnection.MainConnectionCallbackDelegateHandler(onMainConnectionCallbackHandler);
        MainConnection.GetSingleton().MainErrorDelegate -= new MainConnection.MainConnectionErrorDelegateHandler(onMainConnectionErrorCallbackHandler);
    }

    void onMainConnectionErrorCallbackHandler()
    {
        MainConnection.GetSingleton().MainResultDelegate -= new MainConnection.MainConnectionCallbackDelegateHandler(onMainConnectionCallbackHandler);
        MainConnection.GetSingleton().MainErrorDelegate -= new MainConnection.MainConnectionErrorDelegateHandler(onMainConnectionErrorCallbackHandler);

        // On a network error the layer closes and its panels reset, so the player must start over.
        TipsShow.GetSingleton().ShowTipsOne("网络连接错误，请检查后再试", null);
        setMenu(false);
    }

    /// <summary>
    /// 收到服务器发送过来的数据
    /// </summary>
    /// <param name="res"></param>
    public void onReveiveSeverData(Hashtable res)
    {

        // The reply is stored before its code is checked, so OnShareSuccess can later read the
        // order id.
        m_severData = res;
         
		print ("收到：onReveiveSeverData：" + res ["redpackage_return_code"].ToString().Equals ("1"));
		if (res ["redpackage_return_code"].ToString().Equals ("1")) {

			string money = res["redpackage_amount"].ToString();
            string itemId = res["redpackage_itemid"].ToString();
            
			print(itemId);

            // uint.Parse throws on a non-numeric item id. A null template shows no result panel.
            ItemTemplate template = ItemTable.GetSingleton().Get(uint.Parse(itemId));

            m_item = template;
			rwdCount = money = res["redpackage_amount"].ToString();
			print("显示红包界面1");

            if (template != null)
            {
				print("显示红包界面2");
                // Template ids choose the panel and suffix. 6 and 1–4 show a count, 7 a
                // multiplier, 8 a cash amount and 9 a phone-credit amount. For example, amount "3"
                // with template 7 shows "X3倍".
                if (template.mTemplateId == 6)
                {
                    
                    pnProp.gameObject.SetActive(true);
                    propCount.text = "X" + money;
                    propIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + template.mIcon,false);
                    
                }
                else if (template.mTemplateId == 7)
                {
                    pnProp.gameObject.SetActive(true);
                    propCount.text = "X" + money+"倍";
                    propIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + template.mIcon, false);
     
                }

                else if (template.mTemplateId == 8)
                {
					print("显示红包界面3");

                    // Only cash rewards read the account state that later gates btn_cash.
                    if(res ["wx_mp_openid_state"].ToString().Equals ("1")){
						ISMPID = true;

                    }
                    pnCash.gameObject.SetActive(true);
                    cashCount.text = money + "元";
                    cashIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + template.mIcon, false);
                }

                else if (template.mTemplateId == 9)
                {
                    pnProp.gameObject.SetActive(true);
                    propCount.text = "X" + money + "元";
                    propIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + template.mIcon, false);
                }

               else if (template.mTemplateId == 1 || template.mTemplateId == 2 || template.mTemplateId == 3 || template.mTemplateId == 4)
                {
                    pnProp.gameObject.SetActive(true);
                    propCount.text = "X" + money;
                    propIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + template.mIcon, false);
                }
				print("显示红包界面5");
            }
        }
        else {
            // Any code other than "1" closes the layer with a failure tip.
            Debug.LogError("数据有误！");
            TipsShow.GetSingleton().ShowTipsOne("很遗憾,本次红包异常!", null);
            setMenu(false);
        
        
        }
		print ("onReveiveSeverData");
    }


    /// <summary>
    /// Used as the close callback for messTips, so dismissing a tip also closes the layer.
    /// </summary>
    public void CloseMessagetTips()
    {
        setMenu(false);
    }

	/// <summary>
	/// Shows the cash panel with a fixed "10元" three times: after one frame, after another frame,
	/// and after one more second. Each time it reapplies the panel, text and icon for the given
	/// item.
	/// </summary>
	IEnumerator setCashOpen(ItemTemplate item){
		yield return null;
		
		pnCash.gameObject.SetActive(true);
		cashCount.text = "10" + "元";
		cashIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + item.mIcon, false);
		print("显示红包界面4");
		
		yield return null;
		pnCash.gameObject.SetActive(true);
		cashCount.text = "10" + "元";
		cashIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + item.mIcon, false);
		print("显示红包界面6");
		
		yield return new WaitForSeconds(1);
		pnCash.gameObject.SetActive(true);
		cashCount.text = "10" + "元";
		cashIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + item.mIcon, false);
		print("显示红包界面7");
	}

    /// <summary>
    /// Only a stored successful reply leads to request 11. Its key comes from the sorted map, as in
    /// btn_open. The phone number is whatever GameSwitch holds, which onPhoneOkClick sets for
    /// template 9.
    /// </summary>
    public void OnShareSuccess()
    {

        if (m_severData["redpackage_return_code"].ToString().Equals("1"))
        {
            SortedDictionary<string, string> mSort = new SortedDictionary<string, string>();
            mSort.Add("redpackage_orderid", m_severData["redpackage_orderid"].ToString());
            mSort.Add("wx_mp_unionid", GameSwitch.Unionid);
            mSort.Add("redpackage_phoneNumber", GameSwitch.PhoneNum);
            string mKey = GlobalObjects.GetSingle().GetVerifyKey(mSort);
            if (mKey != null)
            {
                mSort.Add("key", mKey);
            }

            Dictionary<string, string> m_mapParam = new Dictionary<string, string>();
            m_mapParam.Add("redpackage_orderid", m_severData["redpackage_orderid"].ToString());
            m_mapParam.Add("wx_mp_unionid", GameSwitch.Unionid);
            m_mapParam.Add("redpackage_phoneNumber", GameSwitch.PhoneNum);
            if (mKey != null)
            {
                m_mapParam.Add("key", mKey);
            }
            print("请求服务器二次确认");
            m_connect.NetConnection(11, m_mapParam);
        
        }
    
    }

    public void onReceiveConfirm(Hashtable hs) {
        print("onReceiveConfirm");
        // A result_code of "1" grants the reward matching the template saved from the first reply.
        if (hs["result_code"].ToString().Equals("1"))
        {
           string text1= rwdCount;
            if (m_item != null)
            {
                if (m_item.mTemplateId == 6)
                {                                  
                    text1 = "X" + rwdCount;
                    moneymanager.AddJam(rwdCount);
                    pnProp.gameObject.SetActive(false);
                }
                else if (m_item.mTemplateId == 7)
                {
                    text1 = "X" + rwdCount + "倍";
                    // Adds money × (n − 1) so the total becomes money × n. For example, with n = 3
                    // and money 100, it adds 200 for a total of 300.
                    moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(),(float.Parse(rwdCount) - 1)));
                    pnProp.gameObject.SetActive(false);
              
                }

                else if (m_item.mTemplateId == 8)
                {
                    // Cash and phone-credit rewards only hide their panel here; nothing is added
                    // to in-game balances.
                    text1 = "X" + rwdCount + "元";
                    pnCash.gameObject.SetActive(false);
                }

                else if (m_item.mTemplateId == 9)
                {
                    text1 = "X" + rwdCount + "元";
                    pnPhone.gameObject.SetActive(false);
                }

                else if (m_item.mTemplateId == 1 || m_item.mTemplateId == 2 || m_item.mTemplateId == 3 || m_item.mTemplateId == 4)
                {
                    
                    text1 = "X" + rwdCount;

                    // int.Parse throws if the amount has a fractional part such as "1.5".
                    ChristmasManager.Instance.AddChristmasFromSever((int)m_item.mTemplateId, int.Parse(rwdCount));
                    pnProp.gameObject.SetActive(false);
            
                }
                // Closes the layer and shows the reward tip only when an item is known. With
                // m_item null, the layer is left as it is.
                setMenu(false);
                tips.ShowRwdTip(text1, ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + m_item.mIcon, false));
            
            }
            
        }
        else {
            //失败
            print("二次确认有误");
            messTips.ShowTipsOne("很遗憾,本次红包异常!", CloseMessagetTips);
            setMenu(false);
        }
    
    }

    public void onPhoneOkClick() {

        print("onPhoneOkClick:" + input_text);
        if (input_text.text != null)
        {
            // PhoneNum is stored before validation, so it also keeps a rejected entry.
            GameSwitch.PhoneNum = input_text.text;
        }
        // Only the length is checked: any 11 characters are accepted.
        if (input_text.text.Length != 11)
        {
            TipsShow.GetSingleton().ShowTipsOne("电话号码输入有误,请重新输入!", null);
        }
        else {
            pnPhone.gameObject.SetActive(false);
            setMenu(false);
            shareContent();
        }
    }

    public void onShareFail() {
       
        // On share failure the reward is dropped and the layer closes.
        setMenu(false);
        messTips.ShowTipsOne("很遗憾,无法获取本次奖励!", CloseMessagetTips);
    }
    /// <summary>
	/// 文本输入
	/// </summary>
	public void onBtnInputClick()
	{
        print("onBtnInputClick");
		// Opens a keyboard prefilled with the current text only when none is active, so repeated
		// taps don't reopen it.
		if (keyboard == null || !keyboard.active)
		{
			keyboard = TouchScreenKeyboard.Open(input_text.text);
		}
	}

    //分享文字朋友圈
    public void shareContent()
    {

        GameSwitch.shareSuccess();
    }

    public void ClosePn(string type) {
        // The panel is closed only if the player confirms; OnCancelClick does nothing and leaves
        // it open.
        messTips.ShowTipsTwo("确认关闭红包吗\n关闭后无法再次领取!",OnSureClick,OnCancelClick);
        closeType = type;
    }

    public void OnSureClick()
    {
        // Hides the panel named by the last ClosePn call, then closes the layer.
        if (closeType.Equals("cash_close"))
        {
            pnCash.gameObject.SetActive(false);
        }
        else if (closeType.Equals("prop_close"))
        {
            pnProp.gameObject.SetActive(false);
        }
        else if (closeType.Equals("phone_close"))
        {
            pnPhone.gameObject.SetActive(false);
        }
        setMenu(false);
    }

    public void OnCancelClick()
    {
    }


	//点击授权按钮
	public void authorWeiXin(){
		// Both the authorize and the unfollow buttons just close the layer.
		setMenu (false);
	}

	//点击取消关注
	public void cancelWeiXin(){
		setMenu (false);
	}

}

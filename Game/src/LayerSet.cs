/*
 * Settings panel that lets the player toggle sound, type a redeem code on the touch keyboard and
 * claim the gift it unlocks. touch_exchange posts the code through the MainConnection component on
 * the shared money-manager object and keeps it in ExchangeNum. ExchangeResult takes a JSON reply,
 * grants each good of the first gift package through sendGifts, then ServerConfirm posts the same
 * code back. Update copies the keyboard text into label_input, capped at ten characters, and
 * AddNumString adds two decimal digit strings without converting them to numbers.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
 
public class LayerSet : MonoBehaviour {
	public Button btn_close;
	public Button btn_sound1;
	public Button btn_sound2;
	public Button btn_exchange;
	public Button btn_open;

 	public bool isShow=false;
	public Text label_input;
	public AudioSource sound;
    public Text UserId;
    TouchScreenKeyboard keyboard;
    public RwdTips RwdTipsUI;
    /// <summary>
    /// Static so that the static ServerConfirm can still send the code after label_input has been
    /// cleared.
    /// </summary>
    public static string ExchangeNum = string.Empty;
    public static string GiftInfo = string.Empty;
    private int nickMaxLength = 10;

    /// <summary>
    /// Set by the constructor, so GetSingleton returns whichever LayerSet instance was constructed
    /// last.
    /// </summary>
    static LayerSet msThis;
    public static LayerSet GetSingleton()
    {
        return msThis;
    }

    public LayerSet ()
    {
        msThis = this;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	public void touch_close(){
		SetMenu (false);
		sound.Play ();
	}

	public void touch_exchange(){
        // An empty field sends nothing, but the click sound below still plays.
        if (label_input.text.Length > 0) {
            GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
            MainConnection _mainConnection = moneyManager.GetComponent<MainConnection>();
            Dictionary<string, string> _dic = new Dictionary<string, string>();
            _dic.Add("gameCode", moneymanager.gameCode);
            _dic.Add("channelCode", moneymanager.channelCode);
            _dic.Add("redeemCode", label_input.text);

            //保存此次领取兑换码
            ExchangeNum = label_input.text;
            // Cleared only after ExchangeNum has copied the text; swapping these two lines would
            // store an empty code for ServerConfirm.
            label_input.text = string.Empty;

            foreach(KeyValuePair<string, string> _keyValue in _dic)
            {
                Debug.LogWarning("post key:" + _keyValue.Key + ", value:" + _keyValue.Value);
            }
            _mainConnection.NetConnection(5, _dic);
        }
		sound.Play ();
	}

	public void touch_open(){
        // Opens a keyboard only when none is showing, seeded with the current label text so typing
        // continues from it.
        if (keyboard == null || keyboard.active == false)
        {
            keyboard = TouchScreenKeyboard.Open(label_input.text);
        }
        Debug.Log ("MMMMMMMMMMMMMMMMMMMMMMMMMMM");
		sound.Play ();
	}

	public void touch_sound(){
		btn_sound1.gameObject.SetActive (false);
		btn_sound2.gameObject.SetActive (true);

		// Both keys go to 0 together before SoundManager reads them; SetMenu later picks the
		// visible button from MUSIC alone.
		PlayerPrefs.SetInt ("MUSIC",0);
		PlayerPrefs.SetInt ("EFFECT",0);
		SoundManager.Instance.SetSoundEnable ();

		sound.Play ();
	}

	public void touch_sound2(){
		btn_sound2.gameObject.SetActive (false);
		btn_sound1.gameObject.SetActive (true);

		PlayerPrefs.SetInt ("MUSIC",1);
		PlayerPrefs.SetInt ("EFFECT",1);
		SoundManager.Instance.SetSoundEnable ();

		sound.Play ();
	}

	// Update is called once per frame
	void Update ()
	{
        // For example, typing an eleventh character trims the keyboard text back to ten
        // characters, and the label then mirrors the trimmed text.
        if (keyboard != null && keyboard.active == true)
        {
            string strtext = keyboard.text;
            if (strtext.Length > nickMaxLength)
            {
                keyboard.text = strtext.Substring(0, nickMaxLength);
            }
            label_input.text = keyboard.text;
        }
    }
    
    public bool isOnUI(){
		return isShow;
	}
	public void SetMenu(bool vale){
		// Hiding the panel also clears any half-typed redeem code.
		if (!vale) {
			label_input.text="";
		isShow = vale;
		} else {
			isShow = vale;
		}

        if (moneymanager.PLATFORM == moneymanager.PLATFORM_KuYu)
        {
            UserId.text = "用户ID: " + moneymanager.UserID;
        }
        else
        {
            UserId.text = string.Empty;
        }

        gameObject.SetActive (vale);

		// PlayerPrefs.GetInt returns 0 for a missing key, so before any toggle the sound-off
		// button btn_sound2 is the one shown.
		if(PlayerPrefs.GetInt ("MUSIC")==0){
		btn_sound2.gameObject.SetActive (true);
		btn_sound1.gameObject.SetActive (false);

		}else{
		btn_sound2.gameObject.SetActive (false);
		btn_sound1.gameObject.SetActive (true);
		}
	}

	// 兑换礼包码
    public void ExchangeResult(string data)
    {
        Debug.Log("兑换码返回=====" + data);
        //解析兑换状态码
        Hashtable _hashtable = (Hashtable)MiniJSON.jsonDecode(data);
        // Unparsable JSON or a missing msg or statusCode ends here with a fixed tip, before the
        // status code is read.
        if(_hashtable == null
            || _hashtable["msg"] == null
            || _hashtable["statusCode"] == null)
        {
            Debug.LogWarning("return data is null.");
            TipsShow.GetSingleton().ShowTipsOne("无效的兑换码", null);
            return;
        }
        int _state = int.Parse(_hashtable["statusCode"].ToString());
        if (_state != 200)
        {
            Debug.LogWarning("Exchange result failed:" + _state + ", msg:" + _hashtable["msg"].ToString());
            TipsShow.GetSingleton().ShowTipsOne(_hashtable["msg"].ToString(), null);
            return;
        }
        // A 200 status whose msg is anything other than success falls to the else branch and shows
        // that msg as a tip.
        if (_hashtable["msg"].Equals("success"))
        {
            //获取礼包码
            ArrayList giftPackage = (ArrayList)_hashtable["giftPackageInfos"];
            // Only the first entry of giftPackageInfos is used; each of its goods is granted in
            // list order.
            ArrayList goods = (ArrayList)((Hashtable)giftPackage[0])["goods"];
            for(int i = 0; i < goods.Count; ++i)
            {
                sendGifts((Hashtable)goods[i]);
            }
            // Runs once, after all goods have been granted locally.
            ServerConfirm();
        }
        else if(!_hashtable["msg"].Equals("success"))
        {
            TipsShow.GetSingleton().ShowTipsOne(_hashtable["msg"].ToString(), null);
        }
    }

    /// <summary>
    /// Matches goodsCode against six codes: item001 adds gems, item002 adds money, and item003 to
    /// item006 each add to one of four ChristmasManager server templates, each setting the icon
    /// template and count. A code matching none leaves _templateId at 0, so the panel appears only
    /// if template 0 exists. Each call overwrites the same RwdTipsUI, so with several goods the
    /// panel ends up showing the last one.
    /// </summary>
    public void sendGifts(Hashtable data)
    {
        uint _templateId = 0;
        uint _countNum = 0;
        if (data["goodsCode"].Equals("item001"))
        {
            int gemNum = int.Parse(data["num"].ToString());
            moneymanager.AddJam(gemNum.ToString());
            _templateId = 6;     //钻石图片
            _countNum = (uint)gemNum;
        }

        if (data["goodsCode"].Equals("item002"))
        {
            int goldNum = int.Parse(data["num"].ToString());
            moneymanager.AddMoney(goldNum.ToString());
            _templateId = 7;       //金币图片
            _countNum = (uint)goldNum;
        }

        if (data["goodsCode"].Equals("item003"))//CK糖果
        {
            int CKNum = int.Parse(data["num"].ToString());
            ChristmasManager.Instance.AddChristmasFromSever((int)ChristmasManager.Instance.mSeverTemplateId1, CKNum);
            _templateId = ChristmasManager.Instance.mSeverTemplateId1;
            _countNum = (uint)CKNum;
        }
        if (data["goodsCode"].Equals("item004"))//DH糖果
        {
            int DHNum = int.Parse(data["num"].ToString());
            ChristmasManager.Instance.AddChristmasFromSever((int)ChristmasManager.Instance.mSeverTemplateId2, DHNum);
            _templateId = ChristmasManager.Instance.mSeverTemplateId2;
            _countNum = (uint)DHNum;
        }
        if (data["goodsCode"].Equals("item005"))//ZS糖果
        {
            int ZSNum = int.Parse(data["num"].ToString());
            ChristmasManager.Instance.AddChristmasFromSever((int)ChristmasManager.Instance.mSeverTemplateId3, ZSNum);
            _templateId = ChristmasManager.Instance.mSeverTemplateId3;
            _countNum = (uint)ZSNum;
        }
        if (data["goodsCode"].Equals("item006"))//xtc糖果
        {
            int xtcNum = int.Parse(data["num"].ToString());
            ChristmasManager.Instance.AddChristmasFromSever((int)ChristmasManager.Instance.mSeverTemplateId4, xtcNum);
            _templateId = ChristmasManager.Instance.mSeverTemplateId4;
            _countNum = (uint)xtcNum;
        }

        ItemTemplate itemTemp = ItemTable.GetSingleton().Get(_templateId);
        if (itemTemp == null)
        {
            Debug.LogWarning("Get item template failed templateId:" + _templateId);
            return;
        }

        RwdTipsUI.rwdIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>(
            "UI/items/" + itemTemp.mIcon, false);
        RwdTipsUI.TextCount.text = "X" + _countNum.ToString();
        RwdTipsUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves local data first, then posts gameCode with ExchangeNum, which is whatever code
    /// touch_exchange stored last.
    /// </summary>
    public static void ServerConfirm()
    {
        moneymanager.instance.SaveDate();
        GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
        MainConnection _mainConnection = moneyManager.GetComponent<MainConnection>();
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add("gameCode", moneymanager.gameCode);
        _dic.Add("redeemCode", ExchangeNum);
        _mainConnection.NetConnection(6, _dic);
    }

    /// <summary>
    /// Adds digit by digit from the right over the shorter string's length; the longer string's
    /// extra high digits stay in result and receive carries through AddNumPass. On equal lengths
    /// _val2 becomes result. Digits are read as characters offset by 48, the code of '0'.
    /// </summary>
    public static string AddNumString(string _val1, string _val2)
    {
        char[] result;
        char[] addNum;
        if (_val1.Length > _val2.Length)
        {
            result = _val1.ToCharArray();
            addNum = _val2.ToCharArray();
        }
        else
        {
            result = _val2.ToCharArray();
            addNum = _val1.ToCharArray();
        }

        for (int i = 0; i < Mathf.Min(_val1.Length, _val2.Length); ++i)
        {
            // Indexes count from the end of each array, so they stay aligned even after AddNumPass
            // returns a one-longer array. Example: 95 + 7 gives 5+7=12, writes 2, then the carry
            // turns 9 into 0 and prepends 1, giving 102.
            int val = Convert.ToInt32(result[result.Length - 1 - i] - 48) + Convert.ToInt32(addNum[addNum.Length - 1 - i] - 48);
            if (val >= 10)
            {
                result[result.Length - 1 - i] = Convert.ToChar((val % 10) + 48);
                result = AddNumPass(result, result.Length - 2 - i);
            }
            else
            {
                result[result.Length - 1 - i] = Convert.ToChar(val + 48);
            }
        }
        return new string(result);
    }

    /// <summary>
    /// Adds one to the digit at _index, turning a 9 into 0 and carrying left. Past the first digit
    /// it returns a new array with 1 prepended; otherwise it changes _str in place and returns it.
    /// </summary>
    private static char[] AddNumPass(char[] _str, int _index)
    {
        if(_index < 0)
        {
            string strVal = new string(_str);
            return strVal.Insert(0, "1").ToCharArray();
        }
        char val = _str[_index];
        ushort nextCode = (ushort)(val + 1);
        val = (char)nextCode;     //首先+1
        if(nextCode > 57)     //nums is '0' - '9'
        {
            _str[_index] = '0';
            return AddNumPass(_str, _index = _index - 1);   //本位值已经是9再+1为10此位设为0并递归调用前一位加1
        }
        _str[_index] = val;
        return _str;
    }
}

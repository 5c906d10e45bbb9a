/*
 * Player profile panel: Start hooks the share-reward event and fills in name and avatar, Update
 * refreshes the growth, per-click, play time and floor labels every frame, and touchshare passes
 * share text to a billing component on the money-manager object. onShareReward can grant 5 gems
 * per share when more than a day has passed since the last reward, counting shares in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class LayerUserInfo : MonoBehaviour {
	public bool isShow=false;
	public Button btn_close,btn_share,btn_back;
	public Text label_gametime;
	public Text label_gold;
	public Text label_growth;
	public Text label_snow;
	public AudioSource sound;
	public Image userIcon;
	public Text uerName;
	public TextMesh Label_OutUI_Floor;
	public int shareCount=0;
	public TipsShow tip;

	// Use this for initialization
	void Start () {
		// Subscribed in Start and removed in OnDestroy.
		GameSwitch.OnshareReward += onShareReward;
		updataUserInfo ();
	}

	void OnDestroy () {
		GameSwitch.OnshareReward -= onShareReward;
	}

	public void touchclose(){
		sound.Play ();
		SetMenu (false);
	}
	
	public void touchshare(){
		sound.Play ();
		// Share template 1 supplies the icon, download link and a description formatted with the
		// player name; ShareType is set here and cleared again in onShareReward.
		ShareTemplate SHARE_TEMPLATE=ShareTable.GetSingleton().Get(1);
		string iconUrl=SHARE_TEMPLATE.mIconUrl;
		string des=string.Format(SHARE_TEMPLATE.MDes,GameSwitch.UserName);
		string downUrl=SHARE_TEMPLATE.MDownUrl;
		print ("iconUrl:"+iconUrl);
		print ("des:"+des);
		print ("downUrl:"+downUrl);
		GameSwitch.ShareType = "shareUser";
		GameObject moneyManager = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
		HuaweiBillingLogic huaweibillinglogic_ = moneyManager.GetComponent<HuaweiBillingLogic>();
		huaweibillinglogic_.share("小小富翁", downUrl, des, iconUrl,"",downUrl,"快来一起玩吧","小小富翁",downUrl);
	}
	
	public void touchback(){
		sound.Play ();
	}
	
	// Update is called once per frame
	void Update(){
		label_growth.text = "每秒增长：" + moneymanager.GetNowMPS().ToWon();
		label_gametime.text = "游戏时间：" + timetostring(PlayInfoManager.PlayTime);
		label_gold.text = "每次点击：" + charactercontrol.Instance.GetTotalMPG().ToWon();
		// Floor is multiplied by 10, so a Floor of 3 shows 30.
		label_snow.text = "楼层高度：" + (BuildLayer.Floor*10).ToString()+"层";
	} 
	public bool isOnUI(){
		return isShow;
	}
	public void SetMenu(bool vale){
		if (!vale) {
			isShow = vale;
		} else {
			isShow = vale;
			label_gametime.text="游戏时间："+timetostring(PlayInfoManager.PlayTime);
			label_gold.text="每次点击："+charactercontrol.Instance.GetTotalMPG().ToWon();
			label_growth.text="每秒增长："+moneymanager.GetNowMPS().ToWon();
			label_snow.text = "楼层高度：" + (BuildLayer.Floor*10).ToString()+"层";
		}
		gameObject.SetActive (vale);
	}
	/// <summary>
	/// Integer division keeps whole hours only: 7199 seconds gives 1.
	/// </summary>
	public string timetostring(uint time){
		var val = time / 3600;
		return val+"小时";
	}
	public void updataUserInfo(){
		uerName.text = GameSwitch.UserName;
		// The avatar is downloaded only when a stored icon URL exists, and a non-empty stored name
		// replaces GameSwitch.UserName.
		if (PlayerPrefs.GetString (moneymanager.GameIcon).ToString ().Length != 0) {
			StartCoroutine (ImagePOST ());
		}
		print("个人信息昵称:"+PlayerPrefs.GetString (moneymanager.GameUserName));
		print("个人信息昵称:"+NetworkConstant.GetUserName());
		if (PlayerPrefs.GetString (moneymanager.GameUserName).ToString ().Length != 0) {
			uerName.text = PlayerPrefs.GetString (moneymanager.GameUserName);
		} 
	}

	IEnumerator  ImagePOST()  
	{  
		WWW www =new WWW(PlayerPrefs.GetString (moneymanager.GameIcon));  
		yield return www;  
		// On a download error the current icon stays as it is.
		if (www.error!=null) {  
		} else {  
			Sprite spr = Sprite.Create(www.texture, new Rect(0, 0,www.texture.width,www.texture.height), new Vector2(0.5f, 0.5f));
			userIcon.sprite=spr;
		}  
	}

   //时间戳
	public static int getLocalTime(){
		// Seconds elapsed since the Unix epoch converted to local time; used for the one-day share
		// cooldown.
		DateTime oldTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970,1,1,0,0,0,0));
		return (int)(DateTime.Now - oldTime).TotalSeconds;
	}

	public static void tipSure(){
	}

	public void onShareReward(){
		GameSwitch.ShareType = string.Empty;
		print ("onShareReward");
		print("onShareReward:"+PlayerPrefs.GetInt("shareCount"));
		print ("onShareReward:"+PlayerPrefs.GetInt ("shareCount").ToString());
		if(PlayerPrefs.GetInt ("shareCount").ToString().Length!=0)
		{
			shareCount=PlayerPrefs.GetInt ("shareCount");
		}else
		{
			shareCount=0;
		}
		// Stored counts 0 to 4 are incremented and saved. A missing shareTime reads as 0, so the
		// first share passes the 86400-second check and pays. From count 5 on no gems are paid,
		// and shareTime only moves forward once a day has passed.
		if(shareCount <=4){
			shareCount++;
			if(PlayerPrefs.GetInt ("shareTime").ToString().Length!=0)
			{
				if(getLocalTime()-PlayerPrefs.GetInt("shareTime")>86400)
				{
					moneymanager.AddJam("5");
					PlayerPrefs.SetInt ("shareTime",getLocalTime());
					tip.ShowTipsOne("恭喜您, 获得5钻石", tipSure);
				}
			}else
			{
				moneymanager.AddJam("5");
				PlayerPrefs.SetInt ("shareTime",getLocalTime());
				tip.ShowTipsOne ("恭喜您, 获得5钻石", tipSure);
			}
			PlayerPrefs.SetInt ("shareCount",shareCount);
		}else
		{
			if(getLocalTime()-PlayerPrefs.GetInt("shareTime")>86400)
			{
				PlayerPrefs.SetInt ("shareTime",getLocalTime());
			}
		}
	}
}

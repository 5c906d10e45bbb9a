/*
 * Shows a paged player ranking for one of two kinds, floors or gems, and grants a share reward.
 * Touch_Build, Touch_Diamond and SetMenu set Layertype and call GetRankData, which asks
 * MainConnection for that ranking. The JSON reply goes into ServerRandData, which keeps its "tops"
 * list in dataTable and redraws the current page through UpRankdata. The paging buttons only move
 * currentPage and redraw from dataTable. The share callback registered in Start reads and writes
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class RankLayer : MonoBehaviour
{
	public GameObject[] UserHeads;
	public Text[] Names;
	public Text[] Indexs;
	public Text[] Velues;
	public Text Label_describec;
	
	
	public Button btn_build1;
	public Button btn_build2;
	public Button btn_dia1;
	public Button btn_dia2;
	
	public bool isShow;
	
	public Button btn_last;
	public Button btn_next;
	
	public AudioSource soundbutton;

	public TipsShow tip;          //分享和复活奖励

	
	
	/// <summary>
	/// 0 selects the floor ranking (RankBuildVI, suffix 层); any other value selects the gem ranking
	/// (RankTopVI, suffix 宝石).
	/// </summary>
	public int 	Layertype; 					//배경층, 젬 랭킹 타입
	/// <summary>
	/// Zero-based; page p shows entries starting at p * UserHeads.Length.
	/// </summary>
	public int 	currentPage;				//현재 페이지
	public int 	shareCount;  				//分享获取钻石的总次数
	
	
	// Use this for initialization
	void Start ()
	{
		MainConnection.GetSingleton().ranklayer = this;

		//分享回调   累计含义
		GameSwitch.OnshareRankReward += OnRankShareRwd;
	}

	void OnDestroy ()
	{
		GameSwitch.OnshareRankReward -= OnRankShareRwd;
	}

	//加载服务器头像
	IEnumerator getTexture2d(GameObject image, string url) {
		//图片是头像本地路径
		int typeIndex = url.IndexOf("TYPE");
		// A head string containing "TYPE" names a local sprite. Its first four characters are
		// removed and the rest is loaded from UI/userhead/, so "TYPE3" loads "UI/userhead/3".
		if(typeIndex>=0){
			url = url.Remove(0,4);
			Debug.Log("headImage==11="+url);
			image.transform.GetComponent<Image>().sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/userhead/"+url, false);
		}else{	
			WWW www = new WWW(url);
			yield return www;
			// A download with an error leaves the slot's sprite as it was.
			if (www.isDone && www.error == null) {
				image.transform.GetComponent<Image>().sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	
	

	
	//关闭
	public  void Touch_Close()
	{
		soundbutton.Play ();
		this.SetMenu(false);
	}
	
	//楼层排行
	public void Touch_Build()
	{
		soundbutton.Play ();
		Layertype = 0;
		currentPage = 0;
		GetRankData(moneymanager.RankBuildVI);
		btn_build1.gameObject.SetActive (true);
		btn_build2.gameObject.SetActive (false);
		btn_dia1.gameObject.SetActive (false);
		btn_dia2.gameObject.SetActive (true);
		
	}
	
	//钻石排行
	public void Touch_Diamond()
	{
		soundbutton.Play ();
		Layertype = 1;
		currentPage = 0;
		GetRankData (moneymanager.RankTopVI);
		btn_dia1.gameObject.SetActive (true);
		btn_dia2.gameObject.SetActive (false);
		btn_build1.gameObject.SetActive (false);
		btn_build2.gameObject.SetActive (true);
	}

	
	//当前UI是否显示
	public bool isOnUI()
	{
		return isShow;
	}
	
	//设置菜单状态
	public  void SetMenu(bool value)
	{
		isShow = value;
		
		if (value == true)
		{
			this.gameObject.SetActive (true);
			// Slots and paging buttons stay hidden until the reply comes in and UpRankdata shows
			// them.
			for (int i = 0; i < UserHeads.Length; i++) {
				UserHeads [i].gameObject.SetActive (false);
			}
			btn_last.gameObject.SetActive (false);
			btn_next.gameObject.SetActive (false);
			if (Layertype == 0) {
				GetRankData (moneymanager.RankBuildVI);
			} else {
				GetRankData (moneymanager.RankTopVI);
			}
		}
		else
			this.gameObject.SetActive (false);
	}

	
	public void GetRankData(string RankVi)
	{		
		GameObject dynamicObject = GameObject.Find (moneymanager.DYNAIMC_GAMEOBJECT_NAME);
		MainConnection netConnection = dynamicObject.GetComponent<MainConnection> ();
		netConnection.GetRankData (RankVi);
	}

	public ArrayList dataTable;

	public void ServerRandData(string data){		
		Hashtable hash = (Hashtable)MiniJSON.jsonDecode (data);
		// With any msg other than "success", dataTable keeps its previous list, and the redraw
		// below still uses it.
		if (hash ["msg"].Equals ("success")) {
			ArrayList tops = (ArrayList)hash ["tops"];
			dataTable = tops;
		}
		UpRankdata (currentPage);
	}

	//排行数据刷新
	public void UpRankdata(int index){
		for (int i = 0; i < UserHeads.Length; i++) {
			UserHeads [i].gameObject.SetActive (false);
			// Slot i on page index shows entry index * slots + i. With 5 slots, page 2 and i = 3,
			// that is entry 13, and its rank label reads 14.
			if (dataTable != null && dataTable.Count > 0 && dataTable.Count > ((index * UserHeads.Length) + i)) {

				Hashtable user = (Hashtable)dataTable [((index * UserHeads.Length) + i)];
				Debug.Log ("sprites============" + i);
				UserHeads [i].gameObject.SetActive (true);

				//图片是路径    用url    图片是二进制        进行赋值
				string Headurl = user ["headImage"].ToString ();
				StartCoroutine (getTexture2d (UserHeads [i], Headurl));
			
				// A nickname longer than 10 characters is cut to its first 9 plus "...".
				if(user ["nickname"].ToString().Length>10){
					Names [i].text = user ["nickname"].ToString().Substring(0,9)+"...";
				}else{
					Names [i].text = user ["nickname"].ToString();
				}
				int order = index *UserHeads.Length+i+1 ;
				Indexs[i].text = order.ToString();
				string value="0";
				// A missing or empty topDataVal is shown as "0".
				if(user["topDataVal"] == null || user["topDataVal"] == (object)string.Empty){}else{
					value=ConversionUnit(user["topDataVal"].ToString());
				}
				if (Layertype == 0) {
					Velues [i].text = value + "层";
				} else {
					Velues [i].text = value + "宝石";
				}
			}
		}
		if (currentPage == 0) {
			btn_last.gameObject.SetActive(false);
		} else {
			btn_last.gameObject.SetActive(true);
		}
	
		// Next is hidden once the following page would start past the list. With 12 entries and 5
		// slots, page 1 checks 10 < 12 and shows it; page 2 checks 15 >= 12 and hides it.
		if (dataTable == null || ((currentPage + 1) * UserHeads.Length) >= dataTable.Count) {
			btn_next.gameObject.SetActive(false);
		} else {
			btn_next.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 超过1W转换为万单位，大于1亿，则转换为亿单位
	/// </summary>
	/// <returns>The unit.</returns>
	/// <param name="num">Number.</param>
	public string ConversionUnit(string num)
	{
		// Works on digit count and truncates rather than rounds, so "123456789" becomes "1亿" and
		// "56789" becomes "5万". The input must be a plain digit string.
		if(num.Length>12){
			num=num.Substring(0,num.Length-12)+"兆";
			return num;
		}
		if(num.Length>8){
			num=num.Substring(0,num.Length-8)+"亿";
			return num;
		}
		if(num.Length>4){
			num=num.Substring(0,num.Length-4)+"万";
			return num;
		}
		return num;
	}
	
	//上一页
	public void Touch_Last()
	{		
		soundbutton.Play ();
		if (currentPage > 0) {
			currentPage = currentPage - 1;
			UpRankdata (currentPage);
		}
	}
	
	//下一页
	public void Touch_Next()
	{
		soundbutton.Play ();
		int maxPage = Mathf.CeilToInt (dataTable.Count / UserHeads.Length);
		if (currentPage < maxPage) {
			currentPage = currentPage + 1;
			UpRankdata (currentPage);
		}
	}
	
	//分享排行
	public void OnBtnSahreClick()
	{

		ShareTemplate mShareTemplate = ShareTable.GetSingleton ().Get (1);
		string iconUrl = mShareTemplate.mIconUrl;
		string des = string.Format(mShareTemplate.MDes, GameSwitch.UserName);
		string downUrl = mShareTemplate.MDownUrl;
		print ("iconUrl:" + iconUrl);
		print ("des:" + des);
		print ("downUrl:" + downUrl);

		// Marks the share kind before the share call; OnRankShareRwd clears it when the reward
		// callback arrives.
		GameSwitch.ShareType = "shareRank";
		GameObject dynamicObject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
		HuaweiBillingLogic huaweiBilling = dynamicObject.GetComponent<HuaweiBillingLogic>();
		huaweiBilling.share("小小富翁",downUrl,des,iconUrl,string.Empty,downUrl,"快来一起玩吧","小小富翁",downUrl);

	}
	
	//获取当前系统时间
	public static int getLocalTime()
	{
		// Seconds from the Unix epoch, taken in local time and narrowed to int; stored as
		// shareTime to measure gaps between shares.
		System.DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
		System.DateTime now = System.DateTime.Now;
		
		return (int) (now - time).TotalSeconds;
	}

	public void tipSure(){
	}

	/// <summary>
	/// 分享回调
	/// </summary>
	public void OnRankShareRwd(){
		print ("OnRankShareRwd");
		GameSwitch.ShareType = string.Empty;

		//添加分享时间限制
		print ("onShareReward");
		print ("onShareReward:"+PlayerPrefs.GetInt ("shareCount"));
		print ("onShareReward:"+PlayerPrefs.GetInt ("shareCount").ToString());
		// PlayerPrefs.GetInt returns 0 for a missing key, so a first share starts from a count of
		// 0.
		if (PlayerPrefs.GetInt ("shareCount").ToString().Length != 0) {
			shareCount = PlayerPrefs.GetInt ("shareCount"); 
		} else {
			shareCount = 0;
		}
		// While the stored count is 4 or less, each callback raises and saves it. Jam is granted
		// only if more than 86400 seconds (24 hours) have passed since shareTime. With no stored
		// shareTime, that gap is the full epoch time, so the first share pays.
		if (shareCount <= 4) {
			shareCount ++;
			 if(PlayerPrefs.GetInt ("shareTime").ToString().Length != 0) {
				//判断 时间是不是在24小时以上
				int elapsedSeconds = getLocalTime () - PlayerPrefs.GetInt ("shareTime");
				if (elapsedSeconds > 86400) {
					//若在时间内，则分享获取钻石
					moneymanager.AddJam ("5");
					PlayerPrefs.SetInt ("shareTime", getLocalTime ());
					tip.ShowTipsOne ("恭喜您, 获得5钻石", tipSure);
				}
			}else{
				moneymanager.AddJam ("5");
				PlayerPrefs.SetInt ("shareTime", getLocalTime ());
				tip.ShowTipsOne ("恭喜您, 获得5钻石", tipSure);
			}
			PlayerPrefs.SetInt ("shareCount", shareCount);
		} else {
			// Once the count passes 4 no jam is given; shareTime is only moved forward after a
			// 24-hour gap.
			int elapsedSeconds = getLocalTime () - PlayerPrefs.GetInt ("shareTime");
			if (elapsedSeconds > 86400) {
				PlayerPrefs.SetInt ("shareTime", getLocalTime ());
			}
		}
	}
}

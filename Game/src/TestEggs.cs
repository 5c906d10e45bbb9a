/*
 * Runs a panel where the player picks one of three reward tiers and breaks slots within it for
 * random drops. Each tier keeps a slot dictionary of "normal"/"break" strings in list and an
 * EggState in eggstate. Both are saved to PlayerPrefs under keys prefixed with the tier name.
 * Awake loads them, resetting a tier once its refresh interval has passed since its saved break
 * time, and Start then draws icons and state labels. A break in a free tier is granted directly,
 * while a charged tier asks for gems confirmed through onBtnOkPress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using System.Text;
using System;

using System.Diagnostics;

using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using SimpleJSON;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class TestEggs : MonoBehaviour {

	public ingameUI ui;
	public Image pnHitEgg;
	public Button[] TypeBtn;
	public Button[] BtnItems;
	public Text[] StateText;
	public Image Tips;
	public Button BtnOk;
	public Button BtnCancel;
	public Text Title;
	public RwdTips rwdTips;
	public Texture2D[] Icons;
	
	/// <summary>
	/// Current time in seconds as a string, refreshed every frame by Update and compared with saved
	/// times in isRefresh.
	/// </summary>
	private string mNowTime = "";
	private string timeUrl = "192.168.3.235:10010/xiaoxiaotime";

    /// <summary>
    /// Tier names indexed by currentIndex; they prefix every PlayerPrefs key and icon path, so
    /// TypeBtn must not have more entries than this.
    /// </summary>
    string[] redType = { "copper", "silver", "gold" };

	/// <summary>
	/// One Dictionary&lt;int,string&gt; per tier, appended in tier order by loadDataFromLocal,
	/// mapping slot index to "normal" or "break".
	/// </summary>
	ArrayList list = new ArrayList();
	/// <summary>
	/// Gem price of a paid break, taken from the EggTable row of the selected tier.
	/// </summary>
	int coastJam = 0;
    enum EggState { free,charge }
	EggState[] eggstate = new EggState[3];
	int currentIndex;	//选择那个红包
	int clickIndex;
	
	void Awake () 
	{
		mNowTime = getLocalTime().ToString();
		

        for (int iii = 0; iii < eggstate.Length; iii++)
        {
            eggstate[iii] = EggState.free;
        }
		
		
		StartCoroutine(GET(false));
        // Must run before Start, because UpdateRwdIcon reads list[currentIndex].
        loadDataFromLocal();
	}
	
	
	void Start()
	{
		UpdateRwdIcon();
		UpdateState();
	}
	
	
	void Update () 
	{
		mNowTime = getLocalTime().ToString();
	}
	
	public void OnClosePress()
	{
		SetMenu(false);
		saveData();
	}
	
	bool isShow = false;
	public void SetMenu(bool val)
	{
		isShow = val;
		pnHitEgg.gameObject.SetActive(val);	
	}
	
	public bool isOnUI(){return isShow;}
	
		
	/// <summary>
	/// Subtracts the epoch, shifted to local time, from the local current time, which gives seconds
	/// since the Unix epoch; the int cast drops the fraction.
	/// </summary>
	int getLocalTime()
	{
		DateTime date =  new DateTime(1970, 1, 1, 0, 0, 0, 0);
		DateTime outDate = System.TimeZone.CurrentTimeZone.ToLocalTime(date);
		DateTime nowTime = DateTime.Now;
		return (int)(nowTime - outDate).TotalSeconds;
	}
	
	/// <summary>
	/// Fetches a time stamp from the server, falling back to the local clock on error, and only
	/// logs the result.
	/// </summary>
	IEnumerator GET(bool isSave)
	{
		print("GET GET start:"+isSave);
		string saveTime = "";
		
		WWW www = new WWW(timeUrl);
		yield return www;

		
		if (www.error != null)
		{

			saveTime = getLocalTime().ToString();
			print("本机时间戳:"+saveTime.ToString());
		}
		else
		{
			UnityEngine.Debug.Log("request ok :" + www.text);
			Hashtable res = MiniJSON.jsonDecode(www.text) as Hashtable;
			saveTime = res["time"].ToString();
			print("服务器时间戳:"+saveTime.ToString());
   		}
	}
	
	/// <summary>
	/// Stores the break time only when none is stored or the stored one is older than the tier's
	/// refresh interval. Later breaks within a period therefore keep the first time, and the period
	/// counts from it.
	/// </summary>
	void saveEggBreakTime(string saveTime)
    {
        EggTemplate tmpl = EggTable.GetSingleton().Get((UInt32)(currentIndex+1));
        string str =  PlayerPrefs.GetString(redType[currentIndex] + "Time");
        if (str.Length != 0)
        {

            if (isRefresh(str, tmpl.mRefreshTime))
            {
                PlayerPrefs.SetString(redType[currentIndex] + "Time", saveTime);
            }
        }
        else
        {
            PlayerPrefs.SetString(redType[currentIndex] + "Time", saveTime);
        }
    }
	
	/// <summary>
	/// index is 1-based and used as the EggTable id, while currentIndex is 0-based; if no template
	/// exists, coastJam keeps its previous value.
	/// </summary>
	public void OnTypeBtnClick (int index)
	{
		currentIndex = index-1;
		EggTemplate tmpl = EggTable.GetSingleton().Get((UInt32)index);
		if (tmpl!=null)
		{
			coastJam = (int)tmpl.mCount;
			print("coastJam:"+coastJam);
		}
		UpdateRwdIcon();
	}
	
	
	/// <summary>
	/// Broken slots are ignored. A free tier breaks at once and switches to charge. Otherwise tier
	/// 0 shows a message and other tiers open the gem confirmation.
	/// </summary>
	public void OnItemBtnClick (int index)
	{
		clickIndex = index-1;
		Dictionary<int,string> items= (Dictionary<int, string>)list[currentIndex];
		
		if (items[clickIndex].Equals("break"))
		{
			return;
		}
		EggState state = eggstate[currentIndex];
		
		if (state ==EggState.free)
		{
			HitEggsResult();
			eggstate[currentIndex] = EggState.charge;
			saveEggBreakTime(mNowTime);
		}
		else
		{
			if (currentIndex == 0)
			{
                ui.SetMessage("今天免费抽奖已完成\n明天再来哦!", null, true);
            }
			else
			{
				ShowTips(coastJam.ToString());
			}
		}
		
		UpdateState();
		saveData();
	}
	
	
	/// <summary>
	/// Builds each sprite path from tier and slot state, e.g. tier 1 with "break" loads
	/// "UI/Egg/egg_silver_break". Once every slot is broken it records the break time under
	/// saveEggBreakTime's rule.
	/// </summary>
	void UpdateRwdIcon()
	{
		Dictionary<int,string> items= (Dictionary<int, string>)list[currentIndex];
		
		
		for (int i = 0; i < BtnItems.Length; i++)
		{
			string path = string.Format("UI/Egg/egg_{0}_{1}",redType[currentIndex], items[i]);
			BtnItems[i].image.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>(path, false);
		}
		
		int bregNum = 0;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].Equals("break"))
			{
				bregNum++;
			}
		}
		
		if (bregNum == items.Count)
		{
			saveEggBreakTime(mNowTime);
		}
	}
	
	/// <summary>
	/// Assumes StateText and eggstate are at least as long as TypeBtn; the price label for tier i
	/// reads template i+1, the row OnTypeBtnClick uses.
	/// </summary>
	void UpdateState()
	{
		for (int i = 0; i < TypeBtn.Length; i++)
		{
			if (eggstate[i] == EggState.free)
			{
				if (i==0)
				{
					StateText[i].text = "每日福袋";
				}
				else
				{
					StateText[i].text = "免费福袋";
				}
			}
			else if (eggstate[i] == EggState.charge)
			{
				if (i==0)
				{
					StateText[i].text = "已完成";
				}
				else
				{
					StateText[i].text = "宝石X"+EggTable.GetSingleton().Get((UInt32)i+1).mCount;
				}
				
			}
		}
	}
	
	
	public void ShowTips(string price)
	{
		Tips.gameObject.SetActive(true);
		Title.text = string.Format("使用宝石{0}个\n是否继续？",price);
	}
	
	
	public void HitEggsResult()
	{
		onBtnCancelPress();
		
		string title = string.Empty;
		
		// Drop ranges are offset by two from the tier index, so tier 0 draws from range 2.
		DropsTemplate drop = GlobalObjects.GetSingle().GetDropRandomInWhichRange((uint)(currentIndex+2));
		
		ItemTemplate itemTmpl = ItemTable.GetSingleton().Get(drop.mItemId);
		
		print ("读item表:"+drop.mCount);
		
		// Type 1 adds mCount units of gems (item 6) or money (item 7); item 5 only logs an error
		// and shows no reward tip.
		if (drop.mCountType == 1)
		{
			if (drop.mItemId ==  5)
			{
				Debug.LogError("尼玛。竟然出红包了");
			}
			else if (drop.mItemId == 6)
			{
				moneymanager.AddJam(drop.mCount.ToString());
			}
			else if (drop.mItemId == 7)
			{
				moneymanager.AddMoney(new Money(drop.mCount.ToString()));
			}
			
			title = "X"+ drop.mCount.ToString();
		}
		else if (drop.mCountType == 2)
		{
			if (drop.mItemId == 5)
			{
				Debug.LogError("尼玛。竟然出红包了");
			}
			else if (drop.mItemId == 6)
			{
				string s = ((drop.mCount - 1) * int.Parse(moneymanager.GetJam())).ToString();
				moneymanager.AddJam(s);
			}
			else if (drop.mItemId == 7)
			{
				moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), drop.mCount - 1));
			}
			title = string.Format("恭喜您,获得当前{0}{1}倍",itemTmpl.mName,drop.mCount);
			
			title = "X"+ drop.mCount.ToString();
		}
		
		
		if (drop.mItemId != 5)
		{
			
			print ("加载图片:"+itemTmpl.mIcon);			
			rwdTips.ShowRwdTip(title,ResourceManager.GetSingleton().CreateResource<Sprite>("UI/Egg/"+itemTmpl.mIcon, false));
		}
		
		// The clicked slot becomes "break" so the next click on it is ignored and its icon
		// changes.
		Dictionary<int,string> items= (Dictionary<int, string>)list[currentIndex];
		if (items.ContainsKey(clickIndex))
		{
			items[clickIndex] = "break";
		}
		UpdateRwdIcon();
	}
	
	
	/// <summary>
	/// Requires strictly more gems than the cost, e.g. 10 gems against a cost of 10 is refused. The
	/// drop is applied before the gems are subtracted.
	/// </summary>
	public void onBtnOkPress()
	{
		print("onBtnOkPress");
		if (int.Parse(moneymanager.GetJam())>coastJam)
		{
			HitEggsResult();
			moneymanager.SubJam(coastJam.ToString());
		}
		else
		{
            ui.SetMessage("宝石不足", null, true);
        }
	}
	public void onBtnCancelPress()
	{
		Tips.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Writes slots under tier name plus slot index, e.g. "gold2", relying on keys 0..n-1 from
	/// loadDataFromLocal. States are saved as the enum names that loadDataFromLocal parses back.
	/// </summary>
	public void saveData()
	{
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<int,string> dic = (Dictionary<int,string>)list[i];
			string prefixKey = redType[i];
			
			for (int j = 0; j <dic.Count; j++)
			{
                PlayerPrefs.SetString(prefixKey + j, dic[j]);
			}
		}
		
		for (int i = 0; i < TypeBtn.Length; i++)
        {
            PlayerPrefs.SetString(redType[i] + "State", eggstate[i].ToString());
		}
	}
	
	/// <summary>
	/// True when more than innerTime hours have passed, e.g. innerTime 24 needs a gap above 86400
	/// seconds; int.Parse throws on a non-numeric stored time.
	/// </summary>
	bool isRefresh(string saveTime,uint innerTime)
	{
        print("间隔时间:" + (int.Parse(mNowTime) - int.Parse(saveTime)));
		if (int.Parse(mNowTime) - int.Parse(saveTime) > innerTime * 60 * 60)
		{
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// For each tier, slots start as "normal" when no break time is stored or the interval has
	/// expired; otherwise stored slot strings are restored, with "normal" for missing ones.
	/// </summary>
	public void loadDataFromLocal()
	{
		
		for (int a = 0; a < TypeBtn.Length; a++)
        {
            EggTemplate tmpl = EggTable.GetSingleton().Get((UInt32)(a + 1));
            string prefixKey = redType[a];
            string saveTime = PlayerPrefs.GetString(prefixKey + "Time");


            Dictionary<int, string> dic = new Dictionary<int, string>();
            for (int item = 0; item < BtnItems.Length; item++)
            {

                if (saveTime.Length == 0)
                {
                    dic.Add(item, "normal");
                }
                else {
                    if (isRefresh(saveTime, tmpl.mRefreshTime))
                    {
                        dic.Add(item, "normal");
                        // Resetting the saved state here matters because the second loop reads it
                        // back, so an expired tier loads as free.
                        PlayerPrefs.SetString(prefixKey + "State", EggState.free.ToString());
                    }
                    else
                    {
                        if (PlayerPrefs.GetString(prefixKey + item).Length != 0)
                        {
                            dic.Add(item, PlayerPrefs.GetString(prefixKey + item));
                        }
                        else
                        {
                            dic.Add(item, "normal");
                        }
                    }
                }
            }
			

            list.Add(dic);
        }
		
		for (int b = 0; b < TypeBtn.Length; b++)
        {
            string statestr = PlayerPrefs.GetString(redType[b] + "State").ToString();
            if (statestr.Length == 0)
            {
                eggstate[b] = EggState.free;
            }
            else
            {
                // Any stored value other than "free" loads as charge.
                eggstate[b] = (statestr.Equals("free")) ? EggState.free : EggState.charge ;
            }
		}
	}
}

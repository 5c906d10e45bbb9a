//////////////////////////
//@function:砸蛋活动
/////////////////////////
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class HitEggs : MonoBehaviour {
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
    public LayerAward pnRwd;
    public TipsShow messageTips;
    /// <summary>
    /// Gem price of the selected tier. OnTypeBtnClick sets it from EggTemplate.mCount; ShowTips
    /// displays it and onBtnOkPress charges it.
    /// </summary>
    private int coastJam;
    /// <summary>
    /// free means the tier's next egg costs nothing; charge means it is paid (copper shows a done
    /// message instead). saveData writes the ToString names, and loadDataFromLocal compares them to
    /// "free".
    /// </summary>
    private enum EggState {free,charge};
    private EggState copper;
    private EggState sliver;
    private EggState gold;
    /// <summary>
    /// Zero-based tier: 0 copper, 1 silver, 2 gold. It indexes redType and list; the matching
    /// EggTable id is currentIndex + 1.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Zero-based egg slot inside the current tier, used as the key into that tier's dictionary in
    /// list.
    /// </summary>
    private int clickIndex;
    private bool isShow;
    /// <summary>
    /// Prefix for every PlayerPrefs key ("&lt;type&gt;Time", "&lt;type&gt;State",
    /// "&lt;type&gt;&lt;slot&gt;") and for egg icon paths.
    /// </summary>
    private string[] redType = { "copper", "silver", "gold" };
    /// <summary>
    /// Current time as a decimal string of seconds. isRefresh and the cooldown countdown compare
    /// saved timestamps against it.
    /// </summary>
    private string mNowTime = string.Empty;
    private String timeUrl = "203.0.113.235:10010/xiaoxiaotime";
    /// <summary>
    /// One Dictionary&lt;int,string&gt; per tier, in redType order, mapping slot index to "normal"
    /// or "break". loadDataFromLocal fills it.
    /// </summary>
    private ArrayList list = new ArrayList();
	void Awake(){
        
        
        print("copper: " + PlayerPrefs.GetString("copperState") + "=========" + PlayerPrefs.GetString("copperTime"));
        print("silver: " + PlayerPrefs.GetString("silverState") + "=========" + PlayerPrefs.GetString("silverTime"));
        print("gold: " + PlayerPrefs.GetString("goldState") + "=========" + PlayerPrefs.GetString("goldTime"));
        mNowTime = getLocalTime().ToString();
        // loadDataFromLocal runs synchronously after mNowTime is set, because isRefresh reads
        // mNowTime to decide whether saved eggs have expired.
        StartCoroutine(GET(false));
        
        loadDataFromLocal();
	}
    
	// Use this for initialization
	void Start () {
       // Depends on Awake having filled list; currentIndex starts at 0, so the copper tier is
       // drawn first.
       UpdateRwdIcon();
       UpdateState();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClosePress()  //关闭对话条
    {
        // Hiding the panel also persists slot and state data.
        SetMenu(false);
        saveData();
    }

    public void SetMenu(bool val)
    {
        isShow = val;
        pnHitEgg.gameObject.SetActive(val);
    }

    public bool isOnUI()
    {
        return isShow;
    }

    /// <summary>
    /// 获取时间戳
    /// </summary>
    /// <returns></returns>
    private int getLocalTime()
    {
        // The Unix epoch converted to local time, so subtracting it from local DateTime.Now gives
        // seconds since the epoch, truncated to int.
        DateTime dt_1970 = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));

        System.DateTime currentTime = System.DateTime.Now;

        return (int)(currentTime - dt_1970).TotalSeconds;
    }

    /// <summary>  
    /// 得到时间戳  
    /// </summary>  
    /// <returns></returns>  
    IEnumerator GET(bool isSave) {
        print("GET GET start:" + isSave);
        string saveTime = string.Empty;
        WWW www = new WWW(timeUrl);
        yield return www;
        if (www.error != null) {
            saveTime = getLocalTime().ToString();
            print("本机时间戳:" + saveTime);
        } else {
            Debug.Log("request ok :" + www.text);
            Hashtable res = (Hashtable)MiniJSON.jsonDecode(www.text);
            saveTime = res["time"].ToString();
            print("服务器时间戳:" + saveTime);
        }
        
    }
    
    /// <summary>
    /// Records the start of the tier's refresh window. saveTime is written only when no time is
    /// stored or the stored one is past the refresh interval, so later breaks inside the window
    /// keep the first stamp. Example: 24-hour refresh, stored 1000, mNowTime 90000 gives a gap of
    /// 89000, which is over 86400, so it is overwritten.
    /// </summary>
    private void saveEggBreakTime(string saveTime){

        EggTemplate tmp = EggTable.GetSingleton().Get((uint)(currentIndex + 1));
        if (currentIndex == 0) {
            if (PlayerPrefs.GetString("copperTime").Length != 0) {
                if (isRefresh(PlayerPrefs.GetString("copperTime"),tmp.mRefreshTime)) {
                    PlayerPrefs.SetString("copperTime", saveTime);
                } 
            } else if(PlayerPrefs.GetString("copperTime").Length == 0){
                PlayerPrefs.SetString("copperTime",saveTime);
            }
        } else if (currentIndex == 1) {
            if (PlayerPrefs.GetString("silverTime").Length != 0) {
                if (isRefresh(PlayerPrefs.GetString("silverTime"), tmp.mRefreshTime)) {
                    PlayerPrefs.SetString("silverTime", saveTime);
                }
            } else if (PlayerPrefs.GetString("silverTime").Length == 0) {
                PlayerPrefs.SetString("silverTime", saveTime);
            }
        } else if (currentIndex == 2) {
            if (PlayerPrefs.GetString("goldTime").Length != 0) {
                if (isRefresh(PlayerPrefs.GetString("goldTime"), tmp.mRefreshTime)) {
                    PlayerPrefs.SetString("goldTime", saveTime);
                }
            } else if (PlayerPrefs.GetString("goldTime").Length == 0) {
                PlayerPrefs.SetString("goldTime", saveTime);
            }
        }
    
    
    }

    ///按钮事件 
    public void OnTypeBtnClick(int index) {
        // index comes 1-based from the button and is used directly as the EggTable id. If no
        // template exists, coastJam keeps its previous value.
        currentIndex = index - 1;
        EggTemplate tmp = EggTable.GetSingleton().Get((uint)index);
        if (tmp != null) {
            coastJam = (int)tmp.mCount;
            print("coastJam:" + coastJam);
            
        } 
        UpdateRwdIcon();
    }

    public void OnItemBtnClick(int index) {
        clickIndex = index - 1;
        // The broken eggs are counted first. When every slot is "break", only the refresh
        // countdown is shown.
        Dictionary<int, string> tmp = (Dictionary<int, string>)list[currentIndex];
        int k = 0;
        for (int i = 0; i < tmp.Count;i++) {
            if(tmp[i].Equals("break")){
                k++;
            }
        }

        if(k == tmp.Count){
            string saveTime = PlayerPrefs.GetString(redType[currentIndex]+"Time");
            EggTemplate egtemp = EggTable.GetSingleton().Get((uint)currentIndex+1);
            int count =  (int)egtemp.mRefreshTime;
            mNowTime = getLocalTime().ToString();
            // Remaining cooldown in seconds. Example: saveTime 1000, 24-hour refresh, now 50000
            // gives 1000 + 86400 - 50000 = 37400, which secondsToTime shows as "10:23".
            int secondsLeft = int.Parse(saveTime) + count*3600 - int.Parse(mNowTime);
            print(saveTime);
            messageTips.ShowTipsOne("你好厉害哦,蛋蛋全碎了\n距离下次刷新还有" + secondsToTime(secondsLeft),messageShow);
            return;
        }
        // Clicking an already broken slot does nothing.
        if (tmp[clickIndex].Equals("break")) {
            return;
        }
        

        // A free tier breaks the egg at once, flips to charge and stamps the time. Copper has no
        // paid path; silver and gold open the gem confirmation, and onBtnOkPress finishes the hit
        // from there.
        if(currentIndex ==0){ 
             if (copper == EggState.free) {      
                HitEggsResult();
                copper = EggState.charge;
                saveEggBreakTime(mNowTime);
            } else {
                messageTips.ShowTipsOne("今天免费福袋已完成\n明天再来哦!",  messageShow);
            }
         }else if(currentIndex ==1){
             if (sliver == EggState.free) {
                HitEggsResult();
                sliver = EggState.charge;
                saveEggBreakTime(mNowTime);
            } else {
                ShowTips(coastJam.ToString());
             }
         
         }else if(currentIndex ==2){
            if (gold == EggState.free) {
                HitEggsResult();
                gold = EggState.charge;
                saveEggBreakTime(mNowTime);
            } else {
                ShowTips(coastJam.ToString());
            }

         }
        // Labels are refreshed and everything is saved after every click that reaches here.
        UpdateState();
        saveData();
    }

    /// <summary>
    /// Each slot's sprite path joins the tier and slot state, e.g. "UI/Egg/egg_silver_break". It
    /// needs keys 0..BtnItems.Length-1, which loadDataFromLocal creates.
    /// </summary>
    private void UpdateRwdIcon() {

        Dictionary<int, string> tmp = (Dictionary<int, string>)list[currentIndex];
        for (int i = 0; i < BtnItems.Length;i++ ) {
            
            string egg_icon = string.Format("UI/Egg/egg_{0}_{1}", redType[currentIndex], tmp[i]);
            BtnItems[i].image.sprite =  ResourceManager.GetSingleton().CreateResource<Sprite>(egg_icon);

        }

        int k = 0;
        for (int i = 0; i < tmp.Count; i++) {
            if (tmp[ i ].Equals("break")) {
                k++;
            }
        }
        // Once every egg is broken, the refresh window is started, or restarted if it has lapsed.
        if (k == tmp.Count) {
            saveEggBreakTime(mNowTime);
        }

    }

    /// <summary>
    /// The paid labels read prices from EggTable ids 2 and 3, the silver and gold templates.
    /// </summary>
    private void UpdateState() {
        if (copper == EggState.free) {
            StateText[0].text = "每日福袋";        
        } else {
            StateText[0].text = "已完成";
        }
        if (sliver == EggState.free) {
            StateText[1].text = "免费福袋";
        } else {
            StateText[1].text = "宝石X"+EggTable.GetSingleton().Get(2u).mCount;
        }
        if (gold == EggState.free) {
            StateText[2].text = "免费福袋";
        } else {
            StateText[2].text = "宝石X" + EggTable.GetSingleton().Get(3u).mCount;
        }

    }
    
    public void ShowTips(string price) {
        // Opens the confirmation panel; its buttons lead to onBtnOkPress or onBtnCancelPress.
        Tips.gameObject.SetActive(true);
        Title.text = string.Format("使用宝石{0}个\n是否继续？",price);
    }

    /// <summary>
    /// Shared by the free and paid paths. It bumps the play counter, closes the confirmation,
    /// grants a drop, then marks the clicked slot broken.
    /// </summary>
    public  void HitEggsResult() {
        PlayInfoManager.RulletCount++;
        onBtnCancelPress();
        string rwdMsg = string.Empty;
         // The drop range is currentIndex + 2: copper 2, silver 3, gold 4.
         DropsTemplate tmp = GlobalObjects.GetSingle().GetDropRandomInWhichRange((uint)currentIndex + 2);
        ItemTemplate mItemTmp = ItemTable.GetSingleton().Get(tmp.mItemId);
        print("读item表:" + tmp.mCount);
        // Count type 1 adds a fixed amount. Item 5 opens pnRwd, 6 adds gems, 7 adds money.
        if (tmp.mCountType == 1) {
            if (tmp.mItemId == 5) {
                Debug.LogError("尼玛。竟然出红包了");
                pnRwd.setMenu(true);
            } else if (tmp.mItemId == 6) {
                moneymanager.AddJam(tmp.mCount.ToString());
            } else if (tmp.mItemId == 7) {
                moneymanager.AddMoney(new Money(tmp.mCount.ToString()));
            }
            rwdMsg = "X" + tmp.mCount.ToString();
        } else if (tmp.mCountType == 2) {
            if (tmp.mItemId == 5) {
                Debug.LogError("尼玛。竟然出红包了");
                gameObject.SetActive(false);
                pnRwd.setMenu(true);
                
            }else if (tmp.mItemId == 6) {
                // Count type 2 multiplies the current balance: adding (mCount - 1) × balance
                // leaves mCount times the old amount. Example: 50 gems with mCount 3 adds 100,
                // giving 150.
                String tmpJam = ((tmp.mCount - 1) * int.Parse(moneymanager.GetJam())).ToString() ;
                moneymanager.AddJam(tmpJam);
            }else if (tmp.mItemId == 7) {
                moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), tmp.mCount - 1));
            }
            rwdMsg = string.Format("恭喜您,获得当前{0}{1}倍", mItemTmp.mName,tmp.mCount);
            rwdMsg = "X" + tmp.mCount.ToString()+"倍";

        }
        // Item 5 already showed pnRwd, so the small reward tip is skipped for it.
        if (tmp.mItemId != 5) {

            print("加载图片:" + mItemTmp.mIcon);
            print("弹出tips:" + rwdMsg);
            rwdTips.ShowRwdTip(rwdMsg, ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + mItemTmp.mIcon));
        }
        Dictionary<int, string> tmp1 = (Dictionary<int, string>)list[currentIndex];
        // Marking the slot before UpdateRwdIcon lets the redraw show it broken and detect a fully
        // broken tier.
        if (tmp1.ContainsKey(clickIndex)) {
            tmp1[clickIndex] = "break";
        }
        UpdateRwdIcon();
    }
    public void onBtnOkPress()
    {
        print("onBtnOkPress" + moneymanager.GetJam());
        // The balance must be strictly greater than coastJam. The reward is granted before the
        // gems are subtracted. Otherwise the shop prompt appears, and its OK runs GotoShopOk.
        if (int.Parse(moneymanager.GetJam()) > coastJam) {
           
            HitEggsResult();
            moneymanager.SubJam(coastJam.ToString());
        } else {
            TipsShow.GetSingleton().ShowTipsTwo(TipsShow.GetSingleton().shopTips, GotoShopOk, null);
        }
        Tips.gameObject.SetActive(false);
    }
    public void onBtnCancelPress()
    {
        Tips.gameObject.SetActive(false);
    }
    public void saveData() {
        // Writes one key per slot, e.g. "gold2" = "break". This relies on list being in redType
        // order.
        for (int i = 0; i < list.Count; i++) {
                Dictionary<int, string> temp ;
                string tmpVal;
                temp = (Dictionary<int, string>)list[i];
                tmpVal = redType[i];
                for (int j = 0; j < temp.Count; j++) {
                   
                    PlayerPrefs.SetString(tmpVal + (j), temp[j]);

                }
            }

        PlayerPrefs.SetString("copperState", copper.ToString());
        PlayerPrefs.SetString("silverState", sliver.ToString());
        PlayerPrefs.SetString("goldState", gold.ToString());
    }

    private bool isRefresh(string saveTime,uint innerTime) {
        print("间隔时间:" + (int.Parse(mNowTime) - int.Parse(saveTime)));
        // True only when more than innerTime hours separate saveTime from mNowTime; an exact match
        // returns false. Both strings must parse as int, or int.Parse throws.
        if (int.Parse(mNowTime) - int.Parse(saveTime) > innerTime * 3600) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Builds list once per tier. Without a stored time, slots keep their saved value or start
    /// "normal". With an expired window, every slot resets to "normal" and the state is forced
    /// free. Otherwise saved slots are kept, and a missing slot becomes "normal" and frees the
    /// state. list.Add appends, so calling this twice would push extra tiers past index 2.
    /// </summary>
    public void loadDataFromLocal() {
        
        // TypeBtn.Length must not exceed the three entries of redType.
        for (int j = 0; j < TypeBtn.Length; j++) {
            EggTemplate tmp2 = EggTable.GetSingleton().Get((uint)(j + 1));
             string tmpVal = redType[j];
             print("tmp tmp : "+tmp2.mRefreshTime);
             Dictionary<int, string> list2 = new Dictionary<int, string>();
                for (int i = 0; i < BtnItems.Length; i++) {
                    if (PlayerPrefs.GetString(tmpVal + "Time").Length == 0) {
                        if (PlayerPrefs.GetString(tmpVal + i).Length == 0) {
                            list2.Add(i, "normal");
                        } else {
                            list2.Add(i, PlayerPrefs.GetString(tmpVal + i));
                        }
                    } else {
                        if (isRefresh(PlayerPrefs.GetString(tmpVal + "Time"),tmp2.mRefreshTime)) {
                            list2.Add(i, "normal");
                            PlayerPrefs.SetString(tmpVal + "State", EggState.free.ToString());
                        } else {
                            if (PlayerPrefs.GetString(tmpVal + i).Length != 0) {
                                list2.Add(i, PlayerPrefs.GetString(tmpVal + i));
                            } else {
                                list2.Add(i, "normal");
                                PlayerPrefs.SetString(tmpVal + "State", EggState.free.ToString());
                            }
                        }
                    }
                }
                list.Add(list2);
            
        }

            for (int j = 0; j < TypeBtn.Length; j++) {
                print(PlayerPrefs.GetString(redType[j]+"State"));
            }

            // States are read after the loop, so any free reset written above takes effect. A
            // missing state means free.
            if(PlayerPrefs.GetString("copperState").Length != 0){
                copper = PlayerPrefs.GetString("copperState").Equals("free") ? EggState.free : EggState.charge;
            }else{
                copper = EggState.free;
            }

            if(PlayerPrefs.GetString("silverState").Length != 0){
                sliver = PlayerPrefs.GetString("silverState").Equals("free") ? EggState.free : EggState.charge;
            }else{
                sliver = EggState.free;
            }
         
            if(PlayerPrefs.GetString("goldState").Length != 0){
                gold = PlayerPrefs.GetString("goldState").Equals("free") ? EggState.free : EggState.charge;
            }else{
                gold = EggState.free;
            }

    }
    /// <summary>
    /// Empty callback passed to ShowTipsOne.
    /// </summary>
    public void messageShow() {
    
    }
    void GotoShopOk()
    {
         // Callback for the shop prompt shown when gems are short.
         ui.OpenMenu3();
    }
    /// <summary>
    /// Under an hour it returns minutes only; otherwise "h:m" without zero padding. 1–59 seconds
    /// round up to one minute. Example: 3725 gives "1:2". Zero or negative input gives hour 0, so
    /// only the minute count is returned, e.g. "0".
    /// </summary>
    public string secondsToTime(int time)
    {  
        int hour;   int minute;  
        if (time>0 && time < 60)
        {

            hour = 0;
            minute = 1;
        }else if (time >= 60 && time < 3600)
        {
            hour = 0;
            minute = time / 60;
        }else{
            hour = time / 3600;
            minute = (time % 3600) / 60;
        }
        if (hour == 0)
        {
            return  "" + minute;
        }
        else
        {
            return hour + ":" + minute ;}
        
    }
}

/*
 * Keeps the player's currencies, decimal-string money and shop upgrades in one partial
 * MonoBehaviour, mostly through static state. Save data comes from an encrypted local file, a
 * server string or a rank-war file, and each source is handed to LoadData. If a user ID stored
 * after '@' differs from the current one, a full reset follows. Money values are non-negative
 * integers held as digit strings or Money objects and combined by the AddNumString, SubNumString,
 * MulNumString and CompareStr overloads. The buy methods for three menus spend money or gems,
 * raise node levels and recompute income; real-money items pass through BuyMenu3, the payment UI,
 * OnPurchaseVerifySuccess and finally OnPurchaseEnd.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;

public partial class moneymanager : MonoBehaviour {

    /// <summary>
    /// Clears the pending shop item and the purchase flags, and sets buymenu3_timer to 1.0, the
    /// value BuyMenu3 and isCanBuyMenu3 require before another shop action is accepted.
    /// </summary>
    public void OnPurchaseEnd()
    {
        Purchase_BuyItem = null;
        buymenu3_timer = 1.0f;
        isCharacterPurchasing = false;
        isDailyGiftPurchasing = false;
        isVIP_PassPurchasing = false;
    }

    public void OnCulturelandPurchaseSuccess(string _code)
    {

    }

    /// <summary>
    /// Grants the reward for a verified real-money item, chosen by itemNum, and then saves. The
    /// 110/111 branch, the 120 branch and the fallback all read Purchase_BuyItem, so this must run
    /// before OnPurchaseEnd clears it. Example for the fallback: a node whose state is "100" gives
    /// 100 gems, or 200 for a VIP user unless the node is the first entry of Menu3_Nodes.
    /// </summary>
    private void OnPurchaseVerifySuccess(int itemNum, string _price)
    {
        ingameUI ui = GameObject.Find("UI").GetComponent<ingameUI>();

        if (itemNum == 108)
        {
            // Item 108 grants five units through BuySubRod and 300 gems, records those gems to the
            // rank data and marks the daily gift as bought.
            charactercontrol.Instance.BuySubRod(5);
            AddJam("300");
            SaveRankData("300");
            ui.SetBuyDailyGift();
            ui.SetMessage("购买人物！", ui.Menu2_Characters[6], false, -1, -1);
        }
        else if (itemNum == 109)
        {
            ui.SetBuyDailyGift();
            ui.SetPopup("购买了每日领取宝石道具！!\n每日可以收到100个宝石IDE奖励，一定要确认哦!");
        }
        else if (itemNum == 110 || itemNum == 111)
        {
            // Minigame passes grow by the node's state amount, added as decimal strings, and are
            // saved at once through PlayInfoManager.
            PlayInfoManager.Minigame_Pass = AddNumString(PlayInfoManager.Minigame_Pass, Purchase_BuyItem.state.number);
            ui.SetMessage("小游戏使用券\n" + Purchase_BuyItem.state.number + "购买个！",
                ui.GetMenu3Icon(Menu3_Nodes.IndexOf(Purchase_BuyItem)), false, -1, -1);
            PlayInfoManager.Instance.SaveData();
        }
        else if (itemNum == 112)
        {
            // Item 112 adds 2016 to gems, rank data and minigame passes, then sets
            // PassVIP_Node.level to 1.
            AddJam("2016");
            SaveRankData("2016");
            PlayInfoManager.Minigame_Pass = AddNumString(PlayInfoManager.Minigame_Pass, "2016");
            ui.SetPopup("'我也要成为 VIP' 道具购买成功!\n\n可获取宝石和小游戏使用券 2016个, 以及所有的 VIP 福利!");
            PassVIP_Node.level = 1;
        }
        else if (itemNum == 120)
        {
            // The bundle adds its state amount to gems, adds it once more for VIP users, and also
            // adds it to roulette points and minigame passes.
            AddJam(Purchase_BuyItem.state.number);
            SaveRankData(Purchase_BuyItem.state.number);
            if (ui.IsVIPUser)
            {
                AddJam(Purchase_BuyItem.state.number);
            }

            SaveRankData(Purchase_BuyItem.state.number);
            PlayInfoManager.RulletPoint = AddNumString(PlayInfoManager.RulletPoint, Purchase_BuyItem.state.number);
            PlayInfoManager.Minigame_Pass = AddNumString(PlayInfoManager.Minigame_Pass, Purchase_BuyItem.state.number);
            ui.SetMessage("购买超值套餐！！",
                ui.GetMenu3Icon(Menu3_Nodes.IndexOf(Purchase_BuyItem)), false, -1, -1);
        }
        else
        {
            // MulNumString builds a new Money when doubling, so the node keeps its listed amount.
            Money jamVal = Purchase_BuyItem.state;
            if (ui.IsVIPUser && Menu3_Nodes.IndexOf(Purchase_BuyItem) != 0)
            {
                jamVal = MulNumString(jamVal, 2.0f);
            }
            AddJam(jamVal);
            SaveRankData(jamVal.number);
            ui.SetMessage("购买" + jamVal.number + "个宝石！",
                ui.GetMenu3Icon(Menu3_Nodes.IndexOf(Purchase_BuyItem)), false, -1, -1);
        }

        SaveDate();
    }

    /// <summary>
    /// Adds an ad-reward gem amount and shows a notice; unlike purchases, it neither records rank
    /// data nor saves.
    /// </summary>
    public static void addADJam(string num)
    {
        ingameUI ui = GameObject.Find("UI").GetComponent<ingameUI>();

        AddJam(num);
        ui.SetMessage("获得" + num + "宝石", null, true, -1, -1);

    }

    public static void ADLayerSetMenu(bool isShow){
        ingameUI ui = GameObject.Find("UI").GetComponent<ingameUI>();
        ui.adLayer.SetMenu(isShow);
    }

    /// <summary>
    /// Passes the amount and RankTopVI to the MainConnection component on the object named
    /// DYNAIMC_GAMEOBJECT_NAME, which must exist in the scene for the lookup to succeed.
    /// </summary>
    public void SaveRankData(string num){
        GameObject dynamicObject =  GameObject.Find(DYNAIMC_GAMEOBJECT_NAME);
        MainConnection connection = dynamicObject.GetComponent<MainConnection>();
        connection.SaveRankData(RankTopVI, num);
    }

	/// <summary>
	/// Loads the per-user save file, whose path appends the user ID to persistentDataPath plus
	/// "/SaveData", and decrypts it with the shared des instance. The content is either the data
	/// alone or data@userId. The data is applied first, and a mismatched ID then schedules
	/// WrongDataAlert. A missing file or any exception during reading resets the values with
	/// SetZero.
	/// </summary>
	private void LoadDataFromFile(){
		SaveDataPath = Application.persistentDataPath + "/SaveData" + NetworkConstant.GetUserID();
		if (File.Exists(SaveDataPath)){
			try {
				FileStream fs = File.Open(SaveDataPath, FileMode.Open, FileAccess.Read);
				CryptoStream cs = new CryptoStream(fs, des.CreateDecryptor(),CryptoStreamMode.Read);
				string loaddata = new StreamReader(cs).ReadToEnd();
				cs.Close();
				fs.Close();

				// Without an '@' no user ID is stored, so the data is applied with no ownership
				// check.
				if(loaddata.IndexOf('@') == -1){
					LoadData(loaddata);
				}
				else{
					string[] loadDatas = loaddata.Split('@');
					LoadData(loadDatas[0]);
					if (loadDatas[1] != NetworkConstant.GetUserID()){
					    // StartCoroutine by name only works while the method keeps the name
					    // WrongDataAlert; the reset runs 0.5 s later, after LoadData has already
					    // applied this data.
					    StartCoroutine("WrongDataAlert");
					}
				}
			}
			catch (Exception exception) {
				Debug.LogException(exception);
				SetZero();
			}
		}
		else{
			SetZero();
		}

		SaveDataPath = Application.persistentDataPath + "/SaveData" + NetworkConstant.GetUserID();
	}

    /// <summary>
    /// Loads money data from GameManager.ServerSaveData, whose first '#'-separated field uses the
    /// same data or data@userId format as the local file. An empty server string returns before any
    /// load or reset, so the current values stay in place.
    /// </summary>
    private void LoadDataFromServer()
    {
        SaveDataPath = Application.persistentDataPath + "/SaveData" + NetworkConstant.GetUserID();
        if (GameManager.ServerSaveData == string.Empty)
        {
            return;
        }
        var useDatas = GameManager.ServerSaveData.Split('#');
        var loaddata = useDatas[0];
        if (loaddata.IndexOf('@') != -1)
        {
            string[] loadDatas = loaddata.Split('@');
            LoadData(loadDatas[0]);
            if (loadDatas[1] != NetworkConstant.GetUserID())
            {
                StartCoroutine("WrongDataAlert");
            }
        }
        else
        {
            LoadData(loaddata);
        }
    }

    /// <summary>
    /// Loads money from the rank-war save file, whose '#'-separated fields are located by the
    /// NetworkConstant index constants. The money field is used only if the stored war count equals
    /// RankWarInfoManager.WarCount. A different count, a missing file or a read error resets
    /// through SetZeroForRankWar.
    /// </summary>
    private void LoadDataForRankWar()
    {
        string savePath = NetworkConstant.GetRankWarSavePath();
        if (File.Exists(savePath))
        {
            try
            {
                FileStream fs = File.Open(savePath, FileMode.Open, FileAccess.Read);
                CryptoStream cs = new CryptoStream(fs, des.CreateDecryptor(), CryptoStreamMode.Read);
                string loadData = new StreamReader(cs).ReadToEnd();
                cs.Close();
                fs.Close();

                string[] loadDatas = loadData.Split('#');
                string warCount = loadDatas[NetworkConstant.RankWarDataIdx_WarCount];

                if (warCount == RankWarInfoManager.WarCount)
                {
                    if (loadDatas[NetworkConstant.RankWarDataIdx_Money].IndexOf('@') == -1)
                    {
                        LoadData(loadDatas[NetworkConstant.RankWarDataIdx_Money]);
                    }
                    else
                    {
                        string[] moneyData = loadDatas[NetworkConstant.RankWarDataIdx_Money].Split('@');
                        LoadData(moneyData[0]);
                        if (moneyData[1] != NetworkConstant.GetUserID())
                        {
                            StartCoroutine("WrongDataAlert");
                        }
                    }
                }
                else
                {
                    SetZeroForRankWar();
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                //读取文件出现异常，模拟初始化
                SetZeroForRankWar();
            }
        }
        else
        {
            //游戏文件不存在，模拟初始化
            SetZeroForRankWar();
        }
    }

    /// <summary>
    /// Resets everything SetZero covers but puts the previous gem count back afterwards, so gems
    /// survive the reset.
    /// </summary>
    private void SetZeroForRankWar()
    {
        string jam = Jam;
        SetZero();
        Jam = jam;
    }

    /// <summary>
    /// Runs as a coroutine: after 0.5 s it zeroes this class and the ability, support object, build
    /// floor, play info, character and rank war state, then shows a popup.
    /// </summary>
    private IEnumerator WrongDataAlert()
    {//잘못된 세이브파일 처리
		yield return new WaitForSeconds(0.5f);
		SetZero();
		AbilityManager.SetZero();
		SupportObjManager.SetZero();
        BuildLayer.Floor = 0;
        PlayInfoManager.SetZero();
        charactercontrol.SetZero();
        RankWarInfoManager.SetZero();
		GameObject.Find("UI").GetComponent<ingameUI>().SetPopup("!! 您在使用其他用户存储的数据! 即将进行数据初始化并结束游戏! !!");
	}

	/// <summary>
	/// Normalizes a loaded number string. An empty string becomes "0". When _length is above 20,
	/// zeros are appended until the string has _length digits; for example, "123" with _length "25"
	/// gets 22 zeros. A _length of 20 or less, or one shorter than _num, leaves the string
	/// unchanged. From 1000 up, the zeros are added ten at a time and then the remainder one by
	/// one.
	/// </summary>
	public static void LoadDataNumber(ref string _num, string _length){
	  if (_num.Length <= 0) {
		  _num = "0";
		  return;
	  }

	  int count = Convert.ToInt32(_length);

	  if (count > 20){
		  if (count>=1000){
			  int k = count - _num.Length;
			  for (int m = 0; m < k/10; m++){
				  _num = _num + "0000000000";
			  }
			  for (int s = 0; s < k%10; s++){
				  _num = _num + "0";
			  }
		  }
		  else {
			  int k = count - _num.Length;

			  for (int i = 0; i < k; i++) {
				  _num = _num + "0";
			  }
		  }
	  }
	  return;
	}


	/// <summary>
	/// Hands this instance and the data string to SecureProxyBridge.SecureMethod01. Any exception
	/// is only logged, so a failed load keeps whatever values were set before.
	/// </summary>
	private void LoadData(string loaddata){
        try
        {
            SecureProxyBridge.SecureMethod01(new object[] { this, loaddata });
        }
        catch (Exception exception)
        {
			Debug.Log(exception);
        }
	}

	/// <summary>
	/// Drives the tap bonus: a timer of -1 means idle, and any other value counts down one second.
	/// </summary>
	private void Update(){
		if (addmps_by_click_timer != -1.0f){
			// The clamp makes the timer land exactly on 0.0, which the equality check below
			// depends on.
			addmps_by_click_timer = Mathf.Clamp(addmps_by_click_timer -= Time.deltaTime, 0.0f, 1.0f);
			if (addmps_by_click_timer == 0.0f){
				//플레이어가 마지막으로 클릭을 끝낸 시점을 바탕으로 기본 생산에 클릭 횟수만큼 곱하여 일정 시간동안 생산 기본 시급 증가시키는 기능을 구현
				addmps_by_click = MulNumString(charactercontrol.Instance.GetTotalMPG(), (float)addmps_by_click_counter);
				// If there were no taps during the last second, the bonus has just become MPG
				// times zero, and the timer goes idle until AddMPS_By_Click_Start is called again.
				if (addmps_by_click_counter == 0){
					addmps_by_click_timer = -1;
				}
				else{
					addmps_by_click_counter = 0;
					addmps_by_click_timer =  1.0f;
				}
			}
		}
	}

	/// <summary>
	/// Adds two non-negative decimal digit strings. The longer string is the base, and the shorter
	/// one is added digit by digit from the right, with carries passed to AddNumPass, which may
	/// prepend a '1'. Indexing from the end keeps the digits aligned after that growth. Example:
	/// for "958" + "67", 8+7 writes '5' and bumps 5 to 6; then 6+6 writes '2', and the carry turns
	/// 9 into 0 and prepends '1', giving "1025".
	/// </summary>
	public static string AddNumString(string _val1, string _val2){
	  char[] chrval11;
	  char[] chrval22;

	  if (_val1.Length > _val2.Length){
		  chrval11 = _val1.ToCharArray();
		  chrval22 = _val2.ToCharArray();
	  }
	  else {
		  chrval11 = _val2.ToCharArray();
		  chrval22 = _val1.ToCharArray();
	  }

	  for (int i = 0; i < Mathf.Min(_val1.Length, _val2.Length); i++){
		  int num = Convert.ToInt32(chrval11[chrval11.Length-1-i]-'0') + Convert.ToInt32(chrval22[chrval22.Length-1-i]-'0');

		  if (num >= 10){
			  chrval11[chrval11.Length-1-i] = Convert.ToChar(num%10 + '0');
			  chrval11 = AddNumPass(chrval11, chrval11.Length-2-i);
		  }else {
			  chrval11[chrval11.Length-1-i] = Convert.ToChar(num + '0');
		  }
	  }

	  return new string(chrval11);
	}

	/// <summary>
	/// Adds one at _index and ripples the carry to the left, turning each overflowing '9' into '0'.
	/// Past the first character it prepends "1" and returns a new, longer array.
	/// </summary>
	private static char[] AddNumPass(char[] _str, int _index){
	  if (_index < 0){
		  string str = new string(_str);
		  return str.Insert(0, "1").ToCharArray();
	  }

	  char chr = _str[_index];

	  ushort num = (ushort)(chr + 1);
	  chr = (char)num;

	  if (num > '9'){
		  _str[_index] = '0';
		  return AddNumPass(_str, --_index);
	  }
	  else {
		  _str[_index] = chr;
		  return _str;
	  }
	}

	/// <summary>
	/// Subtracts _val2 from _val1 for non-negative digit strings. If CompareStr finds _val1
	/// smaller, it prints a message and returns _val1 unchanged. A negative digit borrows by
	/// scanning left, turning '0' digits into '9' until one can be lowered. Example: "1000" - "1"
	/// gives "0999", and the leading zero is then cut to give "999". "5" - "5" is empty after
	/// trimming and is returned as "0".
	/// </summary>
	public static string SubNumString(string _val1, string _val2){
	  if (CompareStr(_val1, _val2) == false){
		  print("使用了错误的函数");
		  return _val1;
	  }

	  char[] chrval22 = _val1.ToCharArray();
	  char[] chrval11 = _val2.ToCharArray();

	  for (int i = 0; i < Mathf.Min(_val1.Length, _val2.Length); i++){
		  int num = Convert.ToInt32(chrval22[chrval22.Length-1-i] - '0') - Convert.ToInt32(chrval11[chrval11.Length-1-i]-'0');

		  if (num < 0){
			  chrval22[chrval22.Length-1-i] = Convert.ToChar(10 - Mathf.Abs(num) + '0');
			  for (int j = chrval22.Length-2-i; j >= 0; --j){
				  char chr = chrval22[j];
				  ushort val = (ushort)(chr - 1);
				  chr = (char)val;
				  if (val < 48){
					  chrval22[j] = '9';
				  }
				  else {
					  chrval22[j] = chr;
					  break;
				  }
			  }
		  }
		  else {
			  chrval22[chrval22.Length-1-i] = Convert.ToChar(num + '0');
		  }
	  }

	  string str = new string(chrval22);

	  // 必要なくなった値を修正して返します。

	  int j1 = 0;
	  for (int i = 0; i < str.Length; i++){
		  if (str[i] != '0'){
			  break;
		  }
		  else {
			  ++j1;
		  }
	  }

	  if (j1 != 0){
		  // The length argument equals str.Length - j1, so this keeps everything after the leading
		  // zeros.
		  str = str.Substring(j1, str.Length-1-(j1-1));
	  }

	  if (str == string.Empty){
		  str = "0";
	  }

	  return str;
	}

	/// <summary>
	/// Multiplies a digit string by a float using only additions, keeping two decimals of the
	/// fraction. A factor of 100 or more is split into its decimal digits, and each digit adds
	/// _val, with matching zeros appended, that many times. A smaller factor adds _val (int)_mulval
	/// times. Example: "12" times 230 adds 1200 twice plus 120 three times, giving 2760.
	/// </summary>
	public static string MulNumString(string _val, float _mulval){
	  if (_mulval == 1.0f) {
		  return _val;
	  }
	  if (_mulval == 0.0f || _val == "0"){
		  return "0";
	  }

	  string s = "0";
	  string s2 = "0";
	  string s3 = "0";
	  string s4 = "0";

	  if (_mulval >= 100.0f){
		  string s1 = (_mulval - _mulval % 1.0f).ToString("0");

		  for (int i = 0; i < s1.Length; i++){
			  if (s1[i] == '0'){
				  continue;
			  }

			  string str = _val;

			  for (int j = 1; j < s1.Length - i; j++){
				  str = str.Insert(str.Length, "0");
			  }

			  for (int j = 0; j < Convert.ToInt32(s1[i]-'0'); j++){
				  s2 = AddNumString(s2, str);
			  }
		  }
	  }
	  else {
		  for (int i = 0; i < (int)_mulval; i++){
			  s2 = AddNumString(s2, _val);
		  }
	  }

	  // Here val is the fraction in hundredths, rounded. s3 gathers _val times the tenths digit
	  // and drops its last digit to divide by 10; s4 gathers _val times the hundredths digit and
	  // drops two digits. Each part is truncated on its own, so the result can fall below the
	  // exact product. Example: "12" times 2.5 gives s2 "24" and s3 "60", which becomes 6, for a
	  // total of "30".
	  float val = _mulval % 1.0f;
	  val = Mathf.Round(val * 100.0f);

	  if (val == 0.0f) {
		  return s2;
	  }

	  for (int i = 0; i < (int)(val/10.0f); i++){
		  s3 = AddNumString(s3, _val);
	  }

	  for (int i  = 0; i < (int)(val%10.0f); i++){
		  s4 = AddNumString(s4, _val);
	  }

	  s = AddNumString(s, s2);

	  if (s3.Length >= 2){
		  s = AddNumString(s, s3.Substring(0, s3.Length-1));
	  }

	  if (s4.Length >= 3){
		  s = AddNumString(s, s4.Substring(0, s4.Length-2));
	  }

	  return s;
	}

	/// <summary>
	/// The Money overloads build a new Money from the first argument and apply the operation to it,
	/// so this method does not modify the arguments it is given.
	/// </summary>
	public static Money AddNumString(Money _val1, Money _val2){
	  Money temp = new Money(_val1);
	  temp.AddMoney(_val2);
	  return temp;
	}

	public static Money SubNumString(Money _val1, Money _val2){
	  Money temp = new Money(_val1);
	  temp.SubMoney(_val2);
	  return temp;
	}

	public static Money MulNumString(Money _val1, Money _val2){
	  Money temp = new Money(_val1);
	  temp.MulMoney(_val2);
	  return temp;
	}

	public static Money AddNumString(Money _val1, string _val2){
	  Money temp = new Money(_val1);
	  temp.AddMoney(new Money(_val2));
	  return temp;
	}

	public static Money SubNumString(Money _val1, string _val2){
	  Money temp = new Money(_val1);
	  temp.SubMoney(new Money(_val2));
	  return temp;
	}

	public static Money MulNumString(Money _val1, float _val2){
	  Money temp = new Money(_val1);
	  temp.MulMoney(_val2);
	  return temp;
	}

	/// <summary>
	/// Returns true when _val1 &gt;= _val2, including equal values. Length is compared first, so
	/// both strings must be free of leading zeros. For equal lengths, the first differing character
	/// decides.
	/// </summary>
	public static bool CompareStr(string _val1, string _val2){
	  if (_val1.Length > _val2.Length) {
		  return true;
	  }
	  if (_val1.Length < _val2.Length) {
		  return false;
	  }

	  for (int i = 0; i < _val1.Length; i++){
		  if (Convert.ToInt32(_val1[i]) > Convert.ToInt32(_val2[i])){
			  return true;
		  }
		  else if (Convert.ToInt32(_val1[i]) < Convert.ToInt32(_val2[i])){
			  return false;
		  }
	  }

	  return true;
	}

	public static bool CompareStr(Money _money, string _val){
	  return _money.CompareMoney(new Money(_val));
	}

	public static bool CompareStr(Money _val1, Money _val2){
	  return _val1.CompareMoney(_val2);
	}

	/// <summary>
	/// For values longer than four digits, counts the leading digit and '.' characters of
	/// NumToWon's text for the same value. Every digit of _val from that position on is set to '0',
	/// keeping the length but only the first cutcount digits.
	/// </summary>
	public static void CutPrice(ref string _val){
	  if (_val.Length > 4) {
		  string str = NumToWon(_val);
		  int cutcount = 0;
		  for (int i = 0; i < str.Length; i++, cutcount++) {
			  if (((str[i] >= '0') && (str[i] <= '9')) || (str[i] == '.')) {
				  continue;
			  }
			  break;
		  }

		  char[] chr = _val.ToCharArray();
		  for (int i = cutcount; i < chr.Length; i++){
			  chr[i] = '0';
		  }

		  _val = new string(chr);
	  }
	}

	public static Money GetMoney(){
		return total_money;
	}

	/// <summary>
	/// Earnings also go into RankWarInfoManager.Today_GetMoney, whereas the SubMoney overloads
	/// below change only total_money.
	/// </summary>
	public static void AddMoney(string _val){
		total_money.AddMoney(new Money(_val));
        RankWarInfoManager.Today_GetMoney.AddMoney(new Money(_val));
	}

	public static void AddMoney(Money _val){
		total_money.AddMoney(_val);
        RankWarInfoManager.Today_GetMoney.AddMoney(_val);
	}

	public static void SubMoney(string _val){
		total_money.SubMoney(new Money(_val));
	}

	public static void SubMoney(Money _val){
		total_money.SubMoney(_val);
	}

	public static Money GetRootMPS(){
		return money_per_sec;
	}

	/// <summary>
	/// Returns the base per-second income scaled by AbilityManager.AddMPS; GetRootMPS returns the
	/// unscaled value.
	/// </summary>
	public static Money GetMPS(){
	  return MulNumString(money_per_sec, AbilityManager.AddMPS);
	}

	/// <summary>
	/// Rebuilds money_per_sec from scratch as the sum, over the Menu1 nodes, of state times level,
	/// after refreshing each node with SetPriceByLevel(true). Example: a node at level 3 with state
	/// 5 and a node at level 2 with state 40 give 15 + 80 = 95.
	/// </summary>
	public static void SetMPS(){
	  Money temp1 = new Money("0");
	  Money temp2 = new Money("0");

	  for (int i = 0; i < Menu1_Nodes.Count; i++){
		  Price_Node node = Menu1_Nodes[i];
		  node.SetPriceByLevel(true);
		  for (int j = 1; j <= node.level; j++){
			  temp2 = AddNumString(temp2, node.state);
		  }
		  temp1 = AddNumString(temp1, temp2);
		  temp2 = new Money("0");
	  }

	  money_per_sec = temp1;
	}

	public static void AddMPS(string _val){
		money_per_sec.AddMoney(new Money(_val));
	}

	public static void AddMPS(Money _val){
		money_per_sec.AddMoney(_val);
	}

	/// <summary>
	/// The first tap in an idle period starts the one-second timer with one MPG worth of bonus.
	/// Taps while the timer runs are counted, and Update turns that count into the next second's
	/// bonus.
	/// </summary>
	public static void AddMPS_By_Click_Start(){
	  if (addmps_by_click_timer == -1.0f){
		  addmps_by_click_timer = 1.0f;
		  addmps_by_click = charactercontrol.Instance.GetTotalMPG();
	  }
	  else {
		  addmps_by_click_counter++;
	  }
	}

	/// <summary>
	/// Sets the fever bonus from the current scaled MPS, the ad booster and
	/// AbilityManager.AddFevermoney; it stays part of GetNowMPS until AddMps_Fever_End resets it to
	/// "0".
	/// </summary>
	public static void AddMps_Fever_Start(){
	  addmps_by_fever = MulNumString(GetMPS(), 300 * moneyapear.Instance.GetFeverAdBooster()
									* AbilityManager.AddFevermoney * 1/15 * 1/(0.3f));
	}

	public static void AddMps_Fever_End(){
	  addmps_by_fever = new Money("0");
	}

	/// <summary>
	/// Total income per second right now: the scaled MPS plus the tap bonus plus the fever bonus.
	/// </summary>
	public static Money GetNowMPS(){
		Money temp = AddNumString(GetMPS(), addmps_by_click);
		return AddNumString(temp, addmps_by_fever);
	}

	public static Money GetMPG(){
		return money_per_get;
	}

	/// <summary>
	/// Sets money_per_get from the highest owned Menu2 node, found as the first node whose next
	/// node has level 0, or else the last node. Levels 1, 2 and 3 give 1, 2 and 5 times that node's
	/// state. Level 0 matches no case and leaves money_per_get unchanged. This relies on BuyMenu2
	/// requiring every earlier node to reach level 3 first.
	/// </summary>
	public static void SetMPG(){
	  for (int i = 0; i < Menu2_Nodes.Count; i++){
		  if (i == Menu2_Nodes.Count-1 || Menu2_Nodes[i+1].level == 0){
			  Price_Node node = Menu2_Nodes[i];
			  switch (node.level){
			  case 1:
				  money_per_get = MulNumString(node.state, 1.0f);
				  break;
			  case 2:
				  money_per_get = MulNumString(node.state, 2.0f);
				  break;
			  case 3:
				  money_per_get = MulNumString(node.state, 5.0f);
				  break;
			  }
			  break;
		  }
	  }
	}

	public static void AddMPG(string _val){
	  money_per_get = AddNumString(money_per_get, _val);
	}

	public static string GetJam(){
		return Jam;
	}

	/// <summary>
	/// Every gem gain notifies AbilityManager; Jam is a plain digit string handled by the string
	/// arithmetic above.
	/// </summary>
	public static void AddJam(string _val){
	  Jam = AddNumString(Jam, _val);

	  AbilityManager.OnJamGet();
	}

	public static void AddJam(Money _val){
	  Jam = AddNumString(Jam, _val.number);

	  AbilityManager.OnJamGet();
	}

	/// <summary>
	/// Spending gems also raises PlayInfoManager.UseJamCount and the daily rank war counter. That
	/// counter uses Convert.ToInt32, which throws for amounts outside the int range.
	/// </summary>
	public static void SubJam(string _val){
	  Jam = SubNumString(Jam, _val);
	  PlayInfoManager.UseJamCount = AddNumString(PlayInfoManager.UseJamCount, _val);
	  AbilityManager.OnJamUse(_val);
      RankWarInfoManager.Today_UseJam += Convert.ToInt32(_val);
	}

	/// <summary>
	/// Buys one or ten levels of a Menu1 node. The price is scaled by GetSubBuyPostionBonus and
	/// checked against total_money before the level cap, so a node at the cap only triggers a save.
	/// Per-level price updates happen only up to level 70; SetPrice10 then refreshes the ten-level
	/// price.
	/// </summary>
	public static void BuyMenu1(int _index, bool _isBuy10){
        Price_Node node = Menu1_Nodes[_index];
	  Money price = new Money("0");

	  if (_isBuy10){
		  price = MulNumString(node.price_10, charactercontrol.Instance.GetSubBuyPostionBonus());

		  if (!CompareStr(total_money, price)){
			  GameObject.Find("UI").GetComponent<ingameUI>().SetMessage("金额不足", null, true, -1, -1);
			  return;
		  }

		  // Ten levels are sold only while level + 10 stays below 999, so a node at level 989 or
		  // above can only take single levels.
		  if (node.level+10 < 999){
			  SubMoney(price);

			  for (int i = 0; i < 10; i++){
				  node.level++;
				  if (node.level <= 70){
					  node.SetPriceOnce(true);
				  }
			  }

			  node.SetPrice10();

			  // node.state is read after the levels change, and per-second income grows by ten
			  // times that value.
			  for (int i = 0; i < 10; i++){
				  AddMPS(node.state);
			  }
			  GameObject.Find("UI").GetComponent<ingameUI>().SetMessage(node.name +"购买！", 
			                                                            GameObject.Find("UI").GetComponent<ingameUI>().GetMenu1Icon(_index), false, -1, -1);
					PlayInfoManager.BuyCount++;
		  }
	  }
	  else{
		  price = MulNumString(node.price, charactercontrol.Instance.GetSubBuyPostionBonus());

		  if (!CompareStr(total_money, price)){
			  GameObject.Find("UI").GetComponent<ingameUI>().SetMessage("金额不足", null, true, -1, -1);
			  return;
		  }

		  if (node.level < 999){
			  SubMoney(price);
			  node.level++;
			  if (node.level <= 70){
				  node.SetPriceOnce(true);
			  }
			  node.SetPrice10();
			  AddMPS(node.state);
			  GameObject.Find("UI").GetComponent<ingameUI>().SetMessage(node.name +"购买！",
			                                                            GameObject.Find("UI").GetComponent<ingameUI>().GetMenu1Icon(_index), false, -1, -1);
			  PlayInfoManager.BuyCount++;
		  }
	  }
      instance.SaveDate();
    }

	/// <summary>
	/// Buys as much of a Menu1 node as total_money allows: ten-level batches while level + 10 is
	/// below 999, then single levels up to 999. It stops at the first unaffordable price, shows one
	/// message for the whole run, and does not save.
	/// </summary>
	public static void BuyMenu1Infinity(int _index){
	  Price_Node node = Menu1_Nodes[_index];
	  Money price = new Money("0");
	  bool isBuy = false;

	  while (node.level < 999){
		  if (node.level+10 < 999){
			  price = MulNumString(node.price_10, charactercontrol.Instance.GetSubBuyPostionBonus());

			  if (!CompareStr(total_money, price)){
				  break;
			  }

			  SubMoney(price);

			  for (int i = 0; i < 10; i++){
				  node.level++;
				  if (node.level <= 70){
					  node.SetPriceOnce(true);
				  }
			  }

			  node.SetPrice10();

			  for (int i = 0; i < 10; i++){
				  AddMPS(node.state);
			  }
			  PlayInfoManager.BuyCount++;
			  isBuy = true;
		  }
		  else{
			  price = MulNumString(node.price, charactercontrol.Instance.GetSubBuyPostionBonus());

			  if (!CompareStr(total_money, price)){
				  break;
			  }

			  SubMoney(price);
			  node.level++;
			  if (node.level <= 70){
				  node.SetPriceOnce(true);
			  }
			  node.SetPrice10();
			  AddMPS(node.state);
			  PlayInfoManager.BuyCount++;
			  isBuy = true;
		  }
	  }

	  if (isBuy){
		  GameObject.Find("UI").GetComponent<ingameUI>().SetMessage(node.name +"购买！", 
				                                                    GameObject.Find("UI").GetComponent<ingameUI>().GetMenu1Icon(_index), false, -1, -1);
	  }
	  else{
		  GameObject.Find("UI").GetComponent<ingameUI>().SetMessage("金额不足", null, true, -1, -1);
	  }
	}

	/// <summary>
	/// Returns the index of the last Menu1 node with a non-zero level, or 0 when none is owned,
	/// which is the same result as owning only the first node.
	/// </summary>
	public static int GetMaxItem1(){
	  int index = 0;

	  for (int i = 0; i < Menu1_Nodes.Count; i++){
		  if (Menu1_Nodes[i].level != 0){
			  index = i;
		  }
	  }

	  return index;
	}

	/// <summary>
	/// Raises a Menu2 node by one level, up to 3, but only once the previous node is at level 3.
	/// The price is scaled by GetSubBuyRodBonus. A successful buy recomputes money_per_get and
	/// informs AbilityManager.
	/// </summary>
	public static void BuyMenu2(int _index){
	  Price_Node node = Menu2_Nodes[_index];

	  ingameUI ui = GameObject.Find("UI").GetComponent<ingameUI>();

	  if (_index != 0){
		  Price_Node _node = Menu2_Nodes[_index-1];

		  if (_node.level != 3){
			  ui.SetMessage("请强化全阶段的魔法棒\n", null, true, -1, -1);
			  return;
		  }
	  }

	  Money price = MulNumString(node.price, charactercontrol.Instance.GetSubBuyRodBonus());

	  if (!CompareStr(total_money, price)){
		  ui.SetMessage("金额不足", null, true, -1, -1);
		  return;
	  }

	  if (node.level < 3){
		  SubMoney(price);
		  node.level++;
		  node.SetPriceOnce(false);
		  SetMPG();
		  ui.SetMessage(node.name +"购买！", 
				        GameObject.Find("UI").GetComponent<ingameUI>().GetMenu2Icon(_index), false, -1, -1);
		  PlayInfoManager.BuyCount++;
		  AbilityManager.OnBuyMenu2(_index);
	  }
	  instance.SaveDate();
	}

	/// <summary>
	/// Raises Menu2 levels _val times at no cost, moving on to the next node whenever the current
	/// highest one is at level 3. Returns true once the last node is at level 3. At least the first
	/// node must be owned, because GetMaxItem2 returns -1 otherwise.
	/// </summary>
	public static bool Menu2LevelUp(int _val){
	  for (int i = 0; i < _val; i++){
		  Price_Node node = Menu2_Nodes[GetMaxItem2()];

		  if (node.level == 3){
			  if (GetMaxItem2() == Menu2_Nodes.Count-1){
				  return true;
			  }
			  else{
				  node = Menu2_Nodes[GetMaxItem2()+1];
			  }
		  }

		  node.level++;
		  node.SetPriceOnce(false);
		  SetMPG();

		  charactercontrol.Instance.SetRod();
	  }
	  return false;
	}

	/// <summary>
	/// Returns the index of the last owned node in the unbroken run from the start of Menu2, or -1
	/// if the first node has level 0.
	/// </summary>
	public static int GetMaxItem2(){
	  int index = -1;

	  for (int i = 0; i < Menu2_Nodes.Count; i++){
		  if (Menu2_Nodes[i].level == 0){
			  break;
		  }
		  else{
			  index = i;
		  }
	  }

	  return index;
	}

	public static bool isMaxUpgradeItem2(){
		return (GetMaxItem2() == Menu2_Nodes.Count-1) && (Menu2_Nodes[GetMaxItem2()].level == 3);
	}

	/// <summary>
	/// Maps an index into 0..79 by subtracting the largest multiple of 80 that does not exceed it,
	/// up to 560; for example, 250 gives 10. From 640 upward the result is 80 or more.
	/// </summary>
	public static int GetItem2ImgIndex(int _index){
	  if (_index >= 560){
		  return _index-560;
	  }
	  else if (_index >= 480){
		  return _index-480;
	  }
	  else if (_index >= 400){
		  return _index-400;
	  }
	  else if (_index >= 320){
		  return _index-320;
	  }
	  else if (_index >= 240){
		  return _index-240;
	  }
	  else if (_index >= 160){
		  return _index-160;
	  }
	  else if (_index >= 80){
		  return _index-80;
	  }
	  else{
		  return _index;
	  }
	}

	/// <summary>
	/// Handles a shop entry. templateId is the index plus one and is looked up in the current
	/// platform's shop table to get goodsType. A missing template or an unmatched platform leaves
	/// goodsType at 0, which falls to the default branch. Every path, refusals included, ends with
	/// SaveDate.
	/// </summary>
	public static void BuyMenu3(int _index){
		// Blocks new shop actions until OnPurchaseEnd sets the timer back to 1.0.
		if (buymenu3_timer < 1.0f){
			return;
		}

		Price_Node node = Menu3_Nodes[_index];

		ingameUI ui = GameObject.Find("UI").GetComponent<ingameUI>();
        uint templateId = (uint)(_index + 1);
        uint goodsType = 0;
        uint payType = 0;

        // 获取对应平台商店物品
        if (PLATFORM == PLATFORM_MIGU) {
            Shop_MiGuTemplate template_migu = ShopTable_MiGu.GetSingleton().Get(templateId);
            if (template_migu != null) {
                goodsType = template_migu.mGoodsType;
                payType = template_migu.mType;
            } else {
                Debug.LogWarning("Get shop migu template failed, templateId:" + templateId.ToString());
            }
        } else if (PLATFORM == PLATFORM_PUBLIC || PLATFORM == PLATFORM_Tencent || PLATFORM == PLATFORM_LenoVo) {
            ShopTemplate template = ShopTable.GetSingleton().Get(templateId);
            if (template != null) {
                goodsType = template.mGoodsType;
                payType = template.mType;
            } else {
                Debug.LogWarning("Get shop template failed, templateId:" + templateId.ToString());
            }
        } else if (PLATFORM == PLATFORM_IOS) {
            Shop_IOSTemplate template_ios = ShopTable_IOS.GetSingleton().Get(templateId);
            if (template_ios != null) {
                goodsType = template_ios.mGoodsType;
                payType = template_ios.mType;
            } else {
                Debug.LogWarning("Get shop ios template failed, templateId:" + templateId.ToString());
            }
        } else if(PLATFORM == PLATFORM_KuYu)
        {
            Shop_KuYuTemplate template_migu = ShopTable_KuYu.GetSingleton().Get(templateId);
            if (template_migu != null)
            {
                goodsType = template_migu.mGoodsType;
                payType = template_migu.mType;
            }
            else
            {
                Debug.LogWarning("Get shop kuyu template failed, templateId:" + templateId.ToString());
            }
        }

        switch (goodsType)
        {
            // 实体商品
            case 1:
                {
                    if(GameSwitch.pay_switch)
                    {
                        ui.SetMenuOff();
                    }            
                    
                    Purchase_BuyItem = node;
                    instance.BuyMenu3_RealPurchase();
                    break;
                }
            // 小游戏购买券
            case 2:
                {
                    // Minigame passes, like the default real-money branch, start only when no
                    // purchase is pending.
                    if (Purchase_BuyItem == null)
                    {
                        if(GameSwitch.pay_switch)
                        {
                            ui.SetMenuOff();
                        }                        
                            Purchase_BuyItem = node;
                            
                            instance.BuyMinigamePass();
                    }
                    break;
                }
            // 宝石购买券
            case 3:
                {
                    if (CompareStr(Jam, node.price.number))
                    {
                        SubJam(node.price.number);
                        // Adding total_money to itself doubles the current money, and the added
                        // amount also counts toward today's rank war earnings.
                        AddMoney(new Money(total_money));
						ui.SetMessage("现有金额2倍！！", ui.GetMenu3Icon(9), false, -1, -1);
                    }
                    else
                    {
                        ui.SetMessage("宝石不足！请充值！", null, true, -1, -1);
                    }
                    break;
                }
            // 消耗宝石，秒收入2倍
            case 4:
                {
                    if (CompareStr(Jam, node.price.number))
                    {
                        SubJam(node.price.number);
                        // Adding money_per_sec to itself doubles the unscaled per-second income.
                        AddMPS(money_per_sec);
						ui.SetMessage("每秒增加金额2倍！！", ui.GetMenu3Icon(10), false, -1, -1);
                    }
                    else
                    {
                        ui.SetMessage("宝石不足！请充值！", null, true, -1, -1);
                    }
                    break;
                }
            // 消耗宝石，给玩家3小时的收益
            case 5:
                {
                    if (CompareStr(Jam, node.price.number))
                    {
                        // With zero income the reward would be nothing, so no gems are taken in
                        // that case.
                        if (money_per_sec.number == "0")
                        {
                            ui.SetMessage("当前每秒增加为0元，请购买魔法饮料后，再来尝试！", null, true, -1, -1);
                            break;
                        }
                        SubJam(node.price.number);
						// 10800 seconds is three hours of unscaled per-second income.
						AddMoney(MulNumString(money_per_sec, 10800));
						ui.SetMessage("每秒增加金额\n10800倍，金钱炸弹！！", ui.GetMenu3Icon(11), false, -1, -1);
                    }
                    else
                    {
                        ui.SetMessage("宝石不足！请充值！", null, true, -1, -1);
                    }
                    break;
                }

            // 一鼠标箭头
            case 6:
                {
                    if (SupportObjManager.isMaxActive())
                    {
                        ui.SetMessage("手指已为最大值。", null, true, -1, -1);
                    }
                    else if (CompareStr(Jam, node.price.number))
                    {
                        SubJam(node.price.number);
                        // Adds support objects stamped with the current time until isMaxActive
                        // reports full, at most maxcount times.
                        for (int i = 0; i < SupportObjManager.maxcount; i++)
                        {
                            if (SupportObjManager.isMaxActive())
                            {
                                break;
                            }
                            SupportObjManager.AddSupportObj(DateTime.Now);
                        }
						ui.SetMessage("手指最大值激活！", ui.GetMenu3Icon(12), false, -1, -1);
                    }
                    else
                    {
                        ui.SetMessage("宝石不足！请充值！", null, true, -1, -1);
                    }
                    break;
                }
            default:
                {
                        if (Purchase_BuyItem == null) {
			            if(GameSwitch.pay_switch)
						{
							ui.SetMenuOff();
						}

					    	Purchase_BuyItem = node;
							instance.BuyMenu3_RealPurchase();
						}
				
                    break;
                }
	    }
        instance.SaveDate();
	  
	}

	public static bool isCanBuyMenu3(){
		return buymenu3_timer >= 1.0f;
	}
	
	/// <summary>
	/// Starts payment for Purchase_BuyItem, which must already be set. With pay_switch on, the
	/// uipay screen handles it. Otherwise the platform decides, and any platform not matched here
	/// uses the iOS shop table. On the table lookup paths, tableNum must parse as an integer.
	/// </summary>
	public void BuyMenu3_RealPurchase() {
        string price = Purchase_BuyItem.price.number;
        string tableNum = Purchase_BuyItem.tableNum;
		if (GameSwitch.pay_switch) {        
            uipay.SetMenu(true);
			uipay.show(tableNum, "me.draritro.suddenrich.item" + tableNum, Purchase_BuyItem.name, price, Purchase_BuyItem.state.number);
	    }
	    else if (PLATFORM == PLATFORM_KuYu) {

            uint goods_id = (uint)int.Parse(tableNum);
            Shop_KuYuTemplate shopkuyuTemplate = ShopTable_KuYu.GetSingleton().Get(goods_id);
            string emoney = shopkuyuTemplate.filename;
            
            LPayInfo.SetMenu(true, emoney, price, Purchase_BuyItem.name);
            LPayInfo.show(tableNum, "me.draritro.suddenrich.item" + tableNum, Purchase_BuyItem.name, price, Purchase_BuyItem.state.number);

        } else if (PLATFORM == PLATFORM_Tencent ) {

            // The billing component on the dynamic object receives the item id, name and price.
            GameObject dynamicObject = GameObject.Find(DYNAIMC_GAMEOBJECT_NAME);
            TencentBillingLogic logic = dynamicObject.GetComponent<TencentBillingLogic>();
            logic.sendBilling(tableNum, "me.draritro.suddenrich.item" + tableNum, Purchase_BuyItem.name, price);
        }
        else
        {
            /// PLATFORM_IOS            

            uint goods_id = (uint)int.Parse(tableNum);
            Shop_IOSTemplate shopiosTemplate = ShopTable_IOS.GetSingleton().Get(goods_id);
            string emoney = shopiosTemplate.filename;

            LPayInfo.SetMenu(true, emoney, price, Purchase_BuyItem.name);
            LPayInfo.show(tableNum, "me.draritro.suddenrich.item" + tableNum, Purchase_BuyItem.name, price, Purchase_BuyItem.state.number);
        }
	}
}

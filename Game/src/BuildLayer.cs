/*
 * Keeps the building level and its prices in static fields shared by every instance. Each level
 * raises the single-level price by 10%, and a second price holds the cost of the next ten levels.
 * Purchases deduct money scaled by the character's build bonus, call SetLevelUp, then save money,
 * abilities, this layer's DES-encrypted file and the rank score. Awake resets prices and then
 * loads the saved level from the local file or from the server save string, depending on the login
 * load state.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine.UI;


public class BuildLayer : MonoBehaviour {
	public TextMesh Label_OutUI_Floor;
	public Text Label_Floor;
	public Text Label_money1;
	public Text Label_money2;
	public Button btn_build10;
	public Button btn_build100;
	public Button btn_buildall;
	public Text Label_allmoney;
	public Text Label_money;
	public Button btn_close;
	public bool isShow;
	/// <summary>
	/// One level is shown as 10 floors everywhere (Floor * 10).
	/// </summary>
	public static int Floor = 0;
	/// <summary>
	/// Price of the next single level before the build bonus is applied.
	/// </summary>
	public static Money build_price = new Money("0");
	/// <summary>
	/// Sum of the next ten single-level prices, rebuilt by SetLevelPrice100.
	/// </summary>
	public static Money build_price_100 = new Money("0");
	private	bool isBuildProcess;
	private DESCryptoServiceProvider des;
	public static string SaveDataPath;

	public static  BuildLayer Instance = null;
	
	
	public ingameUI UI;

    //上次上传到服务器的成绩
    public DateTime RankWarPostScoreTimer = DateTime.MinValue;
	
	void Awake(){
		Instance = this;

		des = new System.Security.Cryptography.DESCryptoServiceProvider ();
		
		// The same des object supplies the encryptor in SaveData and the decryptors in the load
		// methods, so saved files only read back with these values.
		des.Key = Encoding.ASCII.GetBytes ("KEY_XXXX");
		des.IV = Encoding.ASCII.GetBytes ("IV_XXXXX");
		
		build_price = new Money ("0");
		build_price_100 = new Money ("0");
		// Prices were just set to "0", so SetLevelAll rebuilds them from 100 for the current
		// static Floor; the loaders below then replace them.
		Instance.SetLevelAll();
		

		if (LoginScene.DataLoadState == LoginScene.LOADSTATE_LOCAL) {
			LoadDataFromLocal ();
		} else {
			LoadDataFromServer ();
		}
	
	}
	void Start () {
	}
	public bool isOnUI(){
		return isShow;
	}
	public void touch_close(){
		SetMenu(false);
	}
	/// <summary>
	/// Buys one level, which the UI shows as 10 floors.
	/// </summary>
	public void touch_build10(){

		var money = moneymanager.MulNumString (build_price,charactercontrol.Instance.GetSubBuildBonus());
		if(moneymanager.CompareStr (moneymanager.GetMoney(),money)){
			moneymanager.SubMoney(money);
			UI.SetMessage (moneymanager.NumToWon(money)+"用\n扩建建筑物！" );
			SetLevelUp(1);
			moneymanager.instance.SaveDate();
            AbilityManager.Instance.SaveData();
			SaveData();
            SaveRankData();
		}else{
			UI.SetMessage ("金额不足",null,true);
		}
		
	}
	/// <summary>
	/// Buys ten levels at the precomputed ten-level price.
	/// </summary>
	public void touch_build100()
	{
		var money = moneymanager.MulNumString
			(build_price_100,charactercontrol.Instance.GetSubBuildBonus());
		if(moneymanager.CompareStr (moneymanager.GetMoney(),money)){
			moneymanager.SubMoney(money);
			UI.SetMessage (moneymanager.NumToWon(money)+"用\n扩建建筑物！" );
			SetLevelUp(10);
			moneymanager.instance.SaveDate();
            AbilityManager.Instance.SaveData();
			SaveData();
            SaveRankData();
		}else{
			UI.SetMessage ("金额不足",null,true);
		}
	}
	public void touch_buildall(){
		StartCoroutine(StartBuild10000());
	}

	/// <summary>
	/// Buys greedily: a ten-level block when affordable, otherwise one level, stopping when neither
	/// is affordable or at least 1000 levels are bought. Prices are recomputed each pass because
	/// SetLevelUp changes them. It yields every 10 purchases to spread the work over frames and
	/// saves once at the end.
	/// </summary>
	private IEnumerator StartBuild10000(){

		int i = 0;
		int count = 0;
		while (true)
		{
			var price = moneymanager.MulNumString (build_price,charactercontrol.Instance.GetSubBuildBonus());
			var price100 = moneymanager.MulNumString 
				(build_price_100,charactercontrol.Instance.GetSubBuildBonus());
			if(moneymanager.CompareStr (moneymanager.GetMoney(),price100)){
				moneymanager.SubMoney(price100);
				SetLevelUp(10);
				i+=10;
			}else if(moneymanager.CompareStr (moneymanager.GetMoney(),price)){
				moneymanager.SubMoney(price);
				SetLevelUp( 1);
				i++;
			}else{
				break;
			}

			if(i>=1000)
			{
				break;
			}

			if(++count%10==0)
			{
				yield return null;
			}

		}
		if(i==0)
		{
			UI.SetMessage ("金额不足",null,true);
		}	
		else
		{
			// Reports floors, so i levels are shown as i*10.
			UI.SetMessage (i*10+"扩建建筑物\n层！" );
		}


		moneymanager.instance.SaveDate();
        AbilityManager.Instance.SaveData();
		SaveData();
			
        SaveRankData();
		isBuildProcess = false;
	}
	/// <summary>
	/// Each level multiplies the price by 1.1 and bumps both daily build counters; 100 becomes 110,
	/// then 121.
	/// </summary>
	public void SetLevelUp(int _up_level){
		
		Floor += _up_level;
		for(int i=0;i<_up_level;i++){
			build_price = moneymanager.MulNumString (build_price,1.1f);
            RankWarInfoManager.Today_BuildCount++;
            RankWarInfoManager.Today_BuildCount2++;

		}


		SetLevelPrice100 ();
	
		SetLevelPriceLabel ();

        AbilityManager.OnBuild();
	}

	/// <summary>
	/// Computes p + 1.1p + … + 1.1^9·p; for p = 100 that is about 1594.
	/// </summary>
	private void SetLevelPrice100()
	{
		build_price_100=new Money("0");
		var temp = new Money (build_price);
		for(int i=0;i<10;i++)
			
		{
			build_price_100 = moneymanager.AddNumString(build_price_100,temp);
			
			temp = moneymanager.MulNumString (temp,1.1f);
		}


	
	}

	void Update () {
		if(isShow){
			Label_allmoney.text = moneymanager.NumToWon(moneymanager.GetMoney());
		}
	}
	/// <summary>
	/// The object is activated briefly so the labels refresh even when closing, then set to the
	/// requested state.
	/// </summary>
	public void SetMenu(bool _val){
        moneyapear.Instance.ClearPlusMoney();
		gameObject.SetActive (true);
  
        SetLevelPriceLabel();

		gameObject.SetActive (_val);
		if(_val){
			isShow = true;
		}else{ 
			isShow = false;
		}
	}

	//远程战斗加载数据
	private void LoadDataForWar()
	{
		string path = NetworkConstant.GetRankWarSavePath();
		
		if (File.Exists(path))
		{
			try
			{
				FileStream file = File.Open(path, FileMode.Open,FileAccess.Read);
				
				CryptoStream cs = new CryptoStream(file, des.CreateDecryptor(),
				                                   CryptoStreamMode.Read);
				
				string data = new StreamReader(cs).ReadToEnd();
				
				cs.Close();
				file.Close();
				
				// The rank-war file is '#'-separated; the builder field is used only when the
				// stored war count matches the current one, otherwise Floor resets to 0.
				string[] rankWarDatas = data.Split('#');
				if(rankWarDatas[NetworkConstant.RankWarDataIdx_WarCount] == RankWarInfoManager.WarCount)
				{
					LoadData(rankWarDatas[NetworkConstant.RankWarDataIdx_Builder]);
				}
				else
				{
					Floor = 0;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}	
		else
		{
			Floor = 0;
		}	
	}

	//本地文件加载数据
	private void LoadDataFromLocal()
	{
		// One file per user ID under the persistent data path; a missing or unreadable file leaves
		// the reset state and logs the exception.
		SaveDataPath = Application.persistentDataPath + @"/" + "BuildData" + NetworkConstant.GetUserID();
		if (File.Exists(SaveDataPath))
		{
			try
			{
				FileStream file = File.Open(SaveDataPath, FileMode.Open,FileAccess.Read);
				
				CryptoStream cs = new CryptoStream(file, des.CreateDecryptor(),
				                                   CryptoStreamMode.Read);
				
				string data = new StreamReader(cs).ReadToEnd();
				
				cs.Close();
				file.Close();
				
				LoadData(data);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}	
		SaveDataPath = Application.persistentDataPath + @"/" + "BuildData" + NetworkConstant.GetUserID();
	}
	//服务器数据加载
	private void LoadDataFromServer()
	{
		SaveDataPath = Application.persistentDataPath + @"/" + "BuildData" + NetworkConstant.GetUserID();
		// An empty server save keeps the reset state; otherwise the third '#'-separated field
		// holds this layer's data.
		if (GameManager.ServerSaveData == string.Empty)
			return;

		LoadData(GameManager.ServerSaveData.Split('#')[2]);
	}
	private void SetLevelPriceLabel(){ 
		TextMesh text = Label_OutUI_Floor;
		string str = (Floor*10).ToString()+"层";
		Label_Floor.text = str;
		text.text =str;
		Label_money.text = moneymanager.NumToWon (
			moneymanager.MulNumString (  build_price,charactercontrol.Instance.GetSubBuildBonus())
			);
		Label_money2.text = string.Format("{0}",
		                                  moneymanager.NumToWon (
			moneymanager.MulNumString (  build_price_100,charactercontrol.Instance.GetSubBuildBonus()))
		                                  );
	}

	private void LoadData(string _data)
	{
		// Accepts "floor/number,length", such as "3/133,3", or a plain floor count, for which the
		// price is rebuilt from 100 by SetLevelAll.
		if(_data.IndexOf('/')!=-1){
			string[] strs = _data.Split('/');
			Floor = System.Convert.ToInt32(strs[0]);
			string[] strs2 = strs[1].Split(',');
			build_price = new Money(strs2[0],System.Convert.ToInt32(strs2[1]));
			
			SetLevelPrice100();
		}else{
			Floor = System.Convert.ToInt32(_data);
			build_price = new Money("0");
			SetLevelAll();
		}
	}
	


	public static string GetSaveData()
	{
		string result = string.Empty;
		// Writes the "floor/number,length" form that LoadData reads back.
		result +=Floor.ToString()+"/";
		result +=	build_price.number+","+build_price.length;
		return result;
	}



	//保存玩家数据到服务器
		public void SaveRankData()
		{
			GameObject dynamicObj = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
			MainConnection mc = dynamicObj.GetComponent<MainConnection>();
			// The rank score is the shown floor count, Floor * 10.
			mc.SaveRankData(moneymanager.RankBuildVI, (Floor * 10).ToString());
		}

	//保存数据
	public void SaveData()
	{
		byte[] totalsave=Encoding.UTF8.GetBytes(GetSaveData());



				//保存路径为本地路径



		if (File.Exists(SaveDataPath))
		{
			File.WriteAllText(SaveDataPath, string.Empty);
		}
		
		try
		{
			// FileMode.Create truncates the file; any write error is only logged.
			FileStream file = File.Open(SaveDataPath, FileMode.Create);
			
			CryptoStream cs = new CryptoStream(file, des.CreateEncryptor(),
			                                   CryptoStreamMode.Write); 
			cs.Write(totalsave, 0, totalsave.Length);

			cs.Close();
			file.Close();
		}
		catch (Exception e)
		{
			Debug.Log(e);
		}
	}

    /// <summary>
    /// 临时添加设置建筑的n次方
    /// </summary>
 
    public void SetLevelAll() {
        // Rebuilds only when the price is "0"; then the price is 100 × 1.1^Floor, so Floor 2 gives
        // 121. Otherwise only the labels refresh.
        if (build_price.number != "0")
        {
            SetLevelPriceLabel();
            return;
        }
        build_price = new Money("100");
        for (int i = 0; i < Floor; i++)
        {
            build_price = moneymanager.MulNumString(build_price, 1.1f);
        }
        SetLevelPrice100();
        SetLevelPriceLabel();
     
    }

    /// <summary>
    /// 充值之前用
    /// </summary>
    public static void SetZero()
    {
        // Resets to level 0 and rebuilds the starting price of 100 through the live Instance.
        Floor = 0;
        build_price = new Money("0");
        build_price_100 = new Money("0");
        Instance.SetLevelAll();
    }
}

using System.Text;
using System.Security.Cryptography;

using UnityEngine;
using System.Globalization;

public class PlayInfoManager : MonoBehaviour
{
	public static uint			ClickCount = 0;						//얼마나 클릭했는가?
	public static uint			GoldCount = 0;						//지금까지 얼마나 벌었는가?
	public static uint			FeverCount = 0;						//피버타임 몇번했는가?
	public static uint			PlayTime = 0;						//플레이시간
	public static uint			WaitTime = 0;						//대기시간
	public static uint			MinigamePlayCount = 0;				//미니게임 횟수
	public static uint			RulletCount = 0;					//룰렛 돌린 횟수
	public static uint			RulletBestCount = 0;				//룰렛 대박 횟수
	public static uint			PlayDay = 0;						//총 접속 일수
	public static uint			BuyCount = 0;						//유료 상품 구매 횟수
	public static string		UseJamCount = "0";					//잼을 얼마나 사용했나?
	public static uint			BingoCount = 0;						//빙고 몇번했나?
	public static uint			FingerTouchCount = 0;				//손가락 터치 얼마나 했나?
	public static System.DateTime	LastSaveTime	= System.DateTime.MinValue;	//마지막 저장일


	public static string		RulletPoint = "0";					// 룰렛 포인트
	public static string		RulletPoint_TodayLeftCount = RulletPoint_MaxCount;	// 룰렛 포인트 오늘 남은 횟수;
	public static System.DateTime	RulletPointRefreshTime = System.DateTime.MinValue;	// 룰렛 포인트 초기화 시간
	public const string		RulletPoint_MaxCount = "99";
	public const uint Minigame_MaxCount = 50;


	public static uint Minigame1_TodayLeftCount = Minigame_MaxCount;
	public static uint Minigame2_TodayLeftCount = Minigame_MaxCount;
	public static uint Minigame3_TodayLeftCount = Minigame_MaxCount;
	public static uint Minigame4_TodayLeftCount = Minigame_MaxCount;
	public static uint Minigame5_TodayLeftCount = Minigame_MaxCount;
	public static uint Minigame6_TodayLeftCount = Minigame_MaxCount;
	public const uint Minigame_MaxBestReward = 5;
	public static uint Minigame1_BestRewardCount = Minigame_MaxBestReward;
	public static uint Minigame2_BestRewardCount = Minigame_MaxBestReward;
	public static uint Minigame3_BestRewardCount = Minigame_MaxBestReward;
	public static uint Minigame4_BestRewardCount = Minigame_MaxBestReward;
	public static uint Minigame6_BestRewardCount = Minigame_MaxBestReward;
	public static string Minigame_Pass = "0";





	DESCryptoServiceProvider des;

	public static string	SaveDataPath;
	public static PlayInfoManager Instance = null;


	void Awake()
	{ 
		Instance = this;

		des = new DESCryptoServiceProvider();   			//声明des对象    用于暗码加密和解密
		des.Key = Encoding.ASCII.GetBytes("KEY_HERE");   	//这个是密钥
		des.IV = Encoding.ASCII.GetBytes("IV__HERE");    	//这个是矢量

		if(LoginScene.DataLoadState == LoginScene.LOADSTATE_LOCAL)	LoadDataFromLocal();
		else								LoadDataFromServer();											//데이터 로드!!!!!!!!
	}
	// The bingo board comes back from its save slot; a save without one starts a new board.
	void Start()
	{
		if(BingoSaveData.Length >= BingoManager.MAX_Number)	BingoManager.Instance.LoadData(BingoSaveData);
		else												BingoManager.Instance.Init();
	}
	
	
	float	input_timer;
	float	timer;
	
	void Update()
	{ 
		if(Input.GetMouseButton(0))
		{
			input_timer = 1;
		}
		if(input_timer > 0)		input_timer -= Time.deltaTime;

		if(Time.realtimeSinceStartup > timer + 1)		//1초마다 갱신
		{
			timer = Time.realtimeSinceStartup;			//1초마다 셋팅
			PlayTime++;
			if(input_timer <= 0)	WaitTime++;			//Time.realtimeSinceStartup--------> Time.time 위험. 조심 
		}
	}
	
	
	public static uint GetMinigameCount(int _index)
	{
		switch(_index)
		{
			case 1:		return	Minigame1_TodayLeftCount;
			case 2:		return	Minigame2_TodayLeftCount;
			case 3:		return	Minigame3_TodayLeftCount;
			case 4:		return	Minigame4_TodayLeftCount;
			case 5:		return	Minigame5_TodayLeftCount;
			case 6:		return	Minigame6_TodayLeftCount;
		}
		return 0;
	}


	public static void SubMinigameCount(int _index)
	{
		switch(_index)
		{
			case 1:		Minigame1_TodayLeftCount--;		break;
			case 2:		Minigame2_TodayLeftCount--;		break;
			case 3:		Minigame3_TodayLeftCount--;		break;
			case 4:		Minigame4_TodayLeftCount--;		break;
			case 5:		Minigame5_TodayLeftCount--;		break;
			case 6:		Minigame6_TodayLeftCount--;		break;
		}
	}


	string	BingoSaveData = string.Empty;





	void LoadDataFromLocal()
	{
		SaveDataPath = Application.persistentDataPath + "/PlayInfoData" + NetworkConstant.GetUserID();	// Current saving path.
		
		if(System.IO.File.Exists (SaveDataPath))			// Check the save file is exist.
		{
			try
			{
				System.IO.FileStream	file = System.IO.File.Open (SaveDataPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				CryptoStream cs = new CryptoStream(file, des.CreateDecryptor(), CryptoStreamMode.Read);
				string str = new System.IO.StreamReader(cs).ReadToEnd();
				cs.Close();
				file.Close();
				LoadData(str);
			}
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
			catch(System.Exception ex)
			{
				print("파일 열기 오류!!!" + ex);
#else
			catch(System.Exception ex)
			{
				Debug.LogException(ex);
#endif
				
				SetZero();
			}
		}
		
		SaveDataPath = Application.persistentDataPath + "/PlayInfoData" + NetworkConstant.GetUserID();	// Current saving path.
	}
	
	void LoadDataFromServer()
	{
		SaveDataPath = Application.persistentDataPath + "/PlayInfoData" + NetworkConstant.GetUserID();	// Current saving path.
		
		if(GameManager.ServerSaveData == string.Empty)	return;

		//한번 더 쪼개서....
		string[] _data_ = GameManager.ServerSaveData.Split('#');
		LoadData(_data_[3]);
	}




	void LoadData(string _data)
	{
		print (_data);
		string[] tmp 		= _data.Split('|');
		ClickCount  		= System.Convert.ToUInt32(tmp[0]);
		GoldCount   		= System.Convert.ToUInt32(tmp[1]);
		FeverCount  		= System.Convert.ToUInt32(tmp[2]);
		PlayTime    		= System.Convert.ToUInt32(tmp[3]);
		WaitTime	  		= System.Convert.ToUInt32(tmp[4]);
		MinigamePlayCount	= System.Convert.ToUInt32(tmp[5]);
		RulletCount			= System.Convert.ToUInt32(tmp[6]);
		RulletBestCount		= System.Convert.ToUInt32(tmp[7]);
		PlayDay				= System.Convert.ToUInt32(tmp[8]);
		BuyCount			= System.Convert.ToUInt32(tmp[9]);
		UseJamCount			= tmp[10];
		BingoCount  		= System.Convert.ToUInt32(tmp[11]);
		FingerTouchCount  	= System.Convert.ToUInt32(tmp[12]);


		if(tmp.Length >= 14 && tmp[13] != string.Empty)								LastSaveTime		= System.DateTime.Parse(tmp[13]);


		if(tmp.Length >= 15 && tmp[14] != string.Empty)								RulletPoint				= tmp[14];
		if(tmp.Length >= 16 && tmp[15] != string.Empty)								RulletPoint_TodayLeftCount	= tmp[15];
		if(tmp.Length >= 17 && tmp[16] != string.Empty)								RulletPointRefreshTime		= System.DateTime.ParseExact(tmp[16], "yyMMdd", CultureInfo.InvariantCulture);

		if(tmp.Length >= 18 && tmp[17] != string.Empty)								Minigame1_TodayLeftCount = System.Convert.ToUInt32(tmp[17]);
		if(tmp.Length >= 19 && tmp[18] != string.Empty)								Minigame2_TodayLeftCount = System.Convert.ToUInt32(tmp[18]);
		if(tmp.Length >= 20 && tmp[19] != string.Empty)								Minigame3_TodayLeftCount = System.Convert.ToUInt32(tmp[19]);
		if(tmp.Length >= 21 && tmp[20] != string.Empty)								Minigame4_TodayLeftCount = System.Convert.ToUInt32(tmp[20]);
		if(tmp.Length >= 22 && tmp[21] != string.Empty)								Minigame5_TodayLeftCount = System.Convert.ToUInt32(tmp[21]);

		if(tmp.Length >= 23 && tmp[22] != string.Empty)								Minigame1_BestRewardCount = System.Convert.ToUInt32(tmp[22]);
		if(tmp.Length >= 24 && tmp[23] != string.Empty)								Minigame2_BestRewardCount = System.Convert.ToUInt32(tmp[23]);
		if(tmp.Length >= 25 && tmp[24] != string.Empty)								Minigame3_BestRewardCount = System.Convert.ToUInt32(tmp[24]);
		if(tmp.Length >= 26 && tmp[25] != string.Empty)								Minigame4_BestRewardCount = System.Convert.ToUInt32(tmp[25]);
		if(tmp.Length >= 27 && tmp[26] != string.Empty)								BingoSaveData			= tmp[26];




		if(tmp.Length >= 28 && tmp[27] != string.Empty)								Minigame6_TodayLeftCount = System.Convert.ToUInt32(tmp[27]);
		if(tmp.Length >= 29 && tmp[28] != string.Empty)								Minigame6_BestRewardCount = System.Convert.ToUInt32(tmp[28]);

		if(tmp.Length >= 30 && tmp[29] != string.Empty)								Minigame_Pass = tmp[29];
	}
	
	
	
	public static string GetSaveData()
	{
		string _data 			= string.Empty;
		_data					+= ClickCount.ToString()  				+ "|";		//0
		_data					+= GoldCount.ToString()   				+ "|";		//1
		_data					+= FeverCount.ToString()  				+ "|";		//2
		_data					+= PlayTime.ToString()    				+ "|";		//3
		_data					+= WaitTime.ToString()    				+ "|";		//4
		_data					+= MinigamePlayCount.ToString()			+ "|";		//5
		_data					+= RulletCount.ToString() 				+ "|";		//6
		_data					+= RulletBestCount.ToString() 			+ "|";		//7
		_data					+= PlayDay.ToString()					+ "|";		//8
		_data					+= BuyCount.ToString()					+ "|";		//9
		_data					+= UseJamCount.ToString()	 			+ "|";		//10
		_data					+= BingoCount.ToString()  				+ "|";		//11
		_data					+= FingerTouchCount.ToString()  		+ "|";		//12
		_data					+= System.DateTime.Now.ToString()		+ "|";		//13
		_data					+= RulletPoint.ToString()				+ "|";		//14
		_data					+= RulletPoint_TodayLeftCount.ToString() + "|";		//15
		_data					+= RulletPointRefreshTime.ToString("yyMMdd") + "|";	//16

		_data					+= Minigame1_TodayLeftCount.ToString() + "|";		//17
		_data					+= Minigame2_TodayLeftCount.ToString() + "|";		//18
		_data					+= Minigame3_TodayLeftCount.ToString() + "|";		//19
		_data					+= Minigame4_TodayLeftCount.ToString() + "|";		//20
		_data					+= Minigame5_TodayLeftCount.ToString() + "|";		//21

		_data					+= Minigame1_BestRewardCount.ToString() + "|";		//22
		_data					+= Minigame2_BestRewardCount.ToString() + "|";		//23
		_data					+= Minigame3_BestRewardCount.ToString() + "|";		//24
		_data					+= Minigame4_BestRewardCount.ToString() + "|";		//25

		_data 					+= BingoManager.GetSaveData();						//26
		_data					+= "|"; 

		_data					+= Minigame6_TodayLeftCount.ToString() + "|";		//27
		_data					+= Minigame6_BestRewardCount.ToString() + "|";		//28

		_data					+= Minigame_Pass + "|";								//29




		return _data;
	}
	
	
	
	
	public static void DeleteData(string _userID)
	{
		if(System.IO.File.Exists (SaveDataPath))
		{
			System.IO.File.Delete(SaveDataPath);		//Remove save file.
		}
	}

	

#if !UNITY_EDITOR
	void OnApplicationFocus()	{		SaveData();		}
	void OnApplicationPause()	{		SaveData();		}
	void OnApplicationQuit()	{		SaveData();		}
#endif

	public void SaveData(){
		


		byte[] bytes = Encoding.UTF8.GetBytes (GetSaveData ());

		if(System.IO.File.Exists (SaveDataPath))
			System.IO.File.WriteAllText(SaveDataPath, string.Empty);


		try
		{

			System.IO.FileStream file = System.IO.File.Open(SaveDataPath, System.IO.FileMode.OpenOrCreate);
			CryptoStream cs = new CryptoStream(file, des.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(bytes, 0, bytes.Length);
			cs.Close();
			file.Close ();
		}
		catch(System.Exception ex)
		{
			Debug.Log(ex);
		}


	}

	
	
	public static void SetZero()
	{
		ClickCount  		= 0;
		GoldCount   		= 0;
		FeverCount  		= 0;
		PlayTime    		= 0;
		WaitTime		   	= 0;
		MinigamePlayCount	= 0;
		RulletCount			= 0;
		RulletBestCount		= 0;
		PlayDay				= 0;
		BuyCount			= 0;
		UseJamCount			= "0";
		BingoCount  		= 0;
		FingerTouchCount  	= 0;

		RulletPoint			= "0";
		RulletPoint_TodayLeftCount = "0";

		

		Minigame_Pass = "0";
	}
}

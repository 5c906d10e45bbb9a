/*
 * Keeps a list of timed helper objects, each stored only as the time it was gained, which earn
 * money on a timer until they expire, and saves them to an encrypted per-user file. Awake sets the
 * static Instance, sets up DES and loads the file, so the static AddSupportObj, which uses
 * Instance, needs Awake to have run first. Each Update pays out moneymanager.GetMPG() at an
 * interval that shrinks as the list grows, starts a short hop coroutine, and drops objects whose
 * time plus 24 hours times AbilityManager.AddSupportAlive has passed. Data is written on focus,
 * pause and quit as a text record that LoadData parses back.
 */
using UnityEngine;

using System;

using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Security.Cryptography;
using System.Text;


public class SupportObjManager : MonoBehaviour
{
    /// <summary>
    /// Holds boxed SupportObj values; Update removes expired ones and GetSaveData writes them in
    /// list order.
    /// </summary>
    public static ArrayList ObjList = new ArrayList();	//支援道具
    /// <summary>
    /// Running total of money earned through helper objects; it is saved after the '@' in the
    /// record and restored by LoadData.
    /// </summary>
    public static Money TotalMoney_bySupport = new Money("0");		//支援道具获取的钱


    public static SupportObjManager Instance = null;	//单例

	public ingameUI UI;
	public SpriteRenderer ObjRender;		//手指图片渲染器
	public TextMesh ObjCountUI;		//支援道具数量UI
	public TextMesh ObjCountUI_Shadow;
	public Animator cloud_anim;


	public moneyapear MoneyAppearManager;	//冒钱单例


    /// <summary>
    /// These timers are static and are reset to zero by AddSupportObj, so a newly added object
    /// starts a fresh interval.
    /// </summary>
    private static float getmoney_timer = 0.0f;		//支援道具获取钱的时间计数器
    private static float objmove_timer = 0.0f;		//支援道具移动时间计数器
    /// <summary>
    /// Base payout interval in seconds for one object; Update divides it by the object count and
    /// AddSupportSpeed, so 5 / 10 objects / speed 1 pays every 0.5 s.
    /// </summary>
    private static float clicktime = 5;

    public static int maxcount = 50;			//道具最大值

    private DESCryptoServiceProvider des;		//加密解密使用的对象
    /// <summary>
    /// Set in LoadDataFromLocal from the persistent data path plus the user ID; it stays empty
    /// until Awake has loaded.
    /// </summary>
    private static string SaveDataPath = "";		//保存路径

	//引用本类的单例，初始化加密解密模块，载入
    void Awake()
    {
        Instance = this;

		// DES takes an 8-byte key and IV, and this one object encrypts in SaveData and decrypts in
		// LoadDataFromLocal.
		des =	new DESCryptoServiceProvider();
        //这是 密钥
        des.Key = ASCIIEncoding.ASCII.GetBytes("KEY_HERE");
        //这是初始向量 
        des.IV = ASCIIEncoding.ASCII.GetBytes("IV__HERE"); 

        // Loading must come after the key and IV are set, since decryption uses them.
        LoadDataFromLocal();
    }


    void Update()
    {
		// With no objects neither timer advances and no payout or hop happens; only the expiry
		// loop below runs.
		if(ObjList.Count==0)		//手指数量为0的情况下，把手指和文本框都禁用。
		{
            ObjRender.enabled = false;
            ObjCountUI.gameObject.SetActive(false);
		}
		else
		{
            ObjRender.enabled = true;
            ObjCountUI.gameObject.SetActive(true);

			string UIString = ObjList.Count+"个手指已激活";
            ObjCountUI.text = ObjCountUI_Shadow.text = UIString;


            // Payout happens when this timer exceeds clicktime / count / AddSupportSpeed; with 5
            // s, 4 objects and speed 2 that is 0.625 s.
            getmoney_timer += Time.deltaTime;			//添加帮手指点击效果的时间




		//当当前时间大于手指点击时间的时候，调用支援道具获取钱
        if (getmoney_timer >  (clicktime / ObjList.Count / AbilityManager.AddSupportSpeed))
        {
            // Resetting to zero instead of subtracting the interval drops the overshoot, so at
            // most one payout happens per frame.
            getmoney_timer = 0;

            Money total = moneymanager.GetMPG();
            moneymanager.AddMoney(total);		//得到每秒钱的值
			
			// Once ability 83 is complete the running total and the ability callback stop
			// updating, but the money itself is still added.
			if(!AbilityManager.Abilitys[83].isComplete())
			{
                TotalMoney_bySupport = moneymanager.AddNumString(TotalMoney_bySupport, total);		//每次获取手指点击的钱
                AbilityManager.OnSurpportobjGetmoney();
			}

            PlayInfoManager.FingerTouchCount++;     //获得点击量的统计

            MoneyAppearManager.MoneyAppearsAtSurpport();	//冒钱的调用
        }

        // The hop timer only advances while no menu is open, while payouts above continue either
        // way.
        if (!UI.isOnMenu())		//当不在打开菜单中
        {
            objmove_timer += Time.deltaTime;		//提升定时器，当到达定时器到达了定值
			
			// While moneyapear.isShow is true the hop follows the payout interval clamped to 0.1–5
			// s (5 / 50 objects / speed 2 = 0.05, raised to 0.1); otherwise it hops every 5 s.
			float moveInterval = moneyapear.isShow ? Mathf.Clamp(clicktime / ObjList.Count / AbilityManager.AddSupportSpeed, 0.1f, clicktime) : 5f;
            if (objmove_timer > moveInterval)
            {

                objmove_timer = 0;
                StartCoroutine(ObjMove());
            }
		}
		}

		// Walks backwards so RemoveAt does not shift entries still to be checked.
		for (int iii = ObjList.Count - 1; iii >= 0; iii--)		//如果得到手指的时间的时间，大于当前的时间，则，手指从表中删除
        {
			SupportObj supportObj = (SupportObj)ObjList[iii];
			// An object expires once the current time is later than its stored time plus the
			// lifetime from GetObjAlivetime.
			if(DateTime.Compare(DateTime.Now, GetObjAlivetime(supportObj.AliveTime)) > 0)
			{
                ObjList.RemoveAt(iii);
			}
		}
    }


    //点击手指以后产生的动画
    IEnumerator ObjMove()
    {
        // Raises the object to y 5.3 for two frames, then sets it to y 5.03, giving a short hop
        // alongside the cloud trigger.
        transform.position = new Vector3(0, 5.3f, 5);

		if(cloud_anim !=null)
		{
            cloud_anim.SetTrigger("click");
		}
        yield return null;
        yield return null;

        transform.position = new Vector3(0, 5.03f, 5);



    }


    DateTime GetObjAlivetime(DateTime _time)
    {
        // Lifetime in hours is 24 times AddSupportAlive; with 1.5, an object gained at 10:00
        // expires at 22:00 the next day.
        return _time.AddHours(24.0f * AbilityManager.AddSupportAlive);		//手指存活的时候加上手指的最大存在时间单位天数

    }

	
	//添加支援道具的时候调用
	public static void AddSupportObj(DateTime _time)
    {
		// At the cap the object is refused with a message and nothing is saved.
		if(ObjList.Count == maxcount)
		{
            Instance.UI.SetMessage("你不能在得到手指了。", null, true);
			return;
		}

        ObjList.Add(new SupportObj(_time));

        getmoney_timer = objmove_timer = 0;

        // Saves at once so a new object survives an exit before the next focus, pause or quit
        // save.
        Instance.SaveData();

	}
	
	//道具数量达到最大值的时候返回 true
    public static bool isMaxActive()
	{
        return (ObjList.Count == maxcount);
	}




    public static string GetSaveDataForKakao()
    {

        return string.Empty;

    }

	//返回存储的数据
    public static string GetSaveData()
    {
        // Builds the record LoadData reads: each object as its time in yyMMddHH followed by ",|",
        // then "@", the money number, "," and its length, e.g. T1,|T2,|@N,L.
        string saveData = "";


        foreach (SupportObj supportobj in ObjList)
        {
            // Only the hour is kept, so after a reload an object's time is rounded down to its
            // hour and it can expire up to an hour sooner.
            saveData += supportobj.AliveTime.ToString("yyMMddHH") + ",|";
        }

        saveData += "@" + TotalMoney_bySupport.number;
        saveData += "," + TotalMoney_bySupport.length.ToString();


        return saveData;

    }

	//游戏结束则保存数据
    void OnApplicationFocus()
    {
        // Each of these three events rewrites the whole file.
        SaveData();
    }
    
    void OnApplicationPause()
    {
        SaveData();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }

	//这里是手指保存的地方，保存数据的加密过程是对这里的数据进行加密
    public void SaveData()
    {
        // Encrypts the UTF-8 record with DES and writes it to SaveDataPath; any error is only
        // logged.
        byte[] inputByteArray = Encoding.UTF8.GetBytes(GetSaveData());


        // Empties an existing file first, because OpenOrCreate does not shorten it and a shorter
        // record would leave old bytes at the end.
        if (File.Exists(SaveDataPath))
            File.WriteAllText(SaveDataPath, string.Empty);
        try
        {
            FileStream file = File.Open(SaveDataPath, FileMode.OpenOrCreate);
            CryptoStream cs = new CryptoStream(file, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Closing the CryptoStream writes the final padded block before the file handle is
            // released.
            cs.Close();
            file.Close();

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }


    void LoadDataFromLocal()
    {
		// Clears the list and total first, so a missing or unreadable file leaves an empty state.
		SetZero();
        // The path includes the user ID, so each account keeps its own file.
        SaveDataPath = Application.persistentDataPath + "/SupportObjData" + NetworkConstant.GetUserID();

        if (File.Exists(SaveDataPath))
        {
            try
            {
                FileStream file = File.Open(SaveDataPath, FileMode.Open, FileAccess.Read);
                CryptoStream cs = new CryptoStream(file, des.CreateDecryptor(), CryptoStreamMode.Read);
                // Decrypts the whole file into one string; a wrong key or damaged file throws and
                // is only logged, leaving the cleared state.
                string readData = new StreamReader(cs).ReadToEnd();
                cs.Close();
                file.Close();
                LoadData(readData);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }


        SaveDataPath = Application.persistentDataPath + "/SupportObjData" + NetworkConstant.GetUserID();
    }

    //解析解密后的存储数据
    void LoadData(string loaddata)
    {
		// Scans the text before '@' as a small state machine: time characters until ',', then any
		// text until '|', where one object is added and the state resets.
		string tempTime = string.Empty;
		string tempText = string.Empty;
		bool isTimeMode = true;

		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;

		// Without '@' the whole string is read as object entries.
		int temp = loaddata.IndexOf('@');		//如果没有

		if(temp == -1)
			temp = loaddata.Length;
		

		for(int iii=0 ; iii<temp ; iii++)		//当没有到达 @ 的时候，遍历
		{
			if(isTimeMode)						//当时间条件还存在的时候
			{
				if(loaddata[iii] == ',')
				{
					isTimeMode = false;
				}
				else
				{
                    tempTime += loaddata[iii];
				}
			}
			else
			{
				if(loaddata[iii] == '|')
				{
					// With nothing between ',' and '|' the time is parsed as yyMMddHH, or as
					// MMddHH when shorter than 7 characters; any text there switches to
					// DateTime.Parse.
					if (tempText == string.Empty)
					{
						if(tempTime.Length>=7)
						{
							ObjList.Add(new SupportObj(DateTime.ParseExact(tempTime, "yyMMddHH", culture)));
						}
						else
						{
							ObjList.Add(new SupportObj(DateTime.ParseExact(tempTime, "MMddHH",  culture)));
						}
					}
					else
					{
						ObjList.Add(new SupportObj(DateTime.Parse(tempTime)));
					}


					tempTime = string.Empty;
					tempText = string.Empty;
					isTimeMode = true;
				}
				else
				{
					tempText += loaddata[iii];
				}
			}
		}
		
		if(temp != -1)
		{
			string moneydata = string.Empty;
			string kandata = string.Empty;
			bool iskanMode = false;


			// After '@', characters before the first ',' form the money number and the rest form
			// the length; later commas are dropped.
			for(int iii=temp+1 ; iii<loaddata.Length ; iii++)
			{
				if(loaddata[iii] == ',')
				{
					iskanMode = true;
				}
				else if(iskanMode)
				{
					kandata += loaddata[iii];
				}
				else
				{
					moneydata += loaddata[iii];
				}
			}

			// Both parts must be present to replace the total; Int32.Parse throws on a non-number
			// length, which the catch in LoadDataFromLocal logs.
			if(kandata != string.Empty && moneydata != string.Empty)
			{
                TotalMoney_bySupport = new Money(moneydata, Int32.Parse(kandata));
				
			}
		}



	}


	//删除手指
    public static void SetZero()
    {
        // Resets only the in-memory list and total; the file stays until the next save overwrites
        // it.
        ObjList.Clear();
        TotalMoney_bySupport = new Money("0");
    }


    //删除支援道具的存档文件
    public static void DeleteData(string _userID)
    {    
		if(File.Exists(SaveDataPath))
        File.Delete(SaveDataPath);
    }


    /// <summary>
    /// A value type holding only the time the object was gained; expiry is worked out from it every
    /// frame.
    /// </summary>
    public struct SupportObj
    {
        public DateTime AliveTime;

        public SupportObj(DateTime _time)
        {
            AliveTime = _time;
        }
    }
    
}

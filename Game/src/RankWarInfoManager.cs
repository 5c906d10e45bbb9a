/*
 * Keeps the daily rank-war counters and bonus stacks in static fields. LoadDataOnStart loads them
 * either from a DES-encrypted local file or from one segment of the server save string, and
 * SaveData writes them back to the file whenever the app changes focus, pauses or quits. Both load
 * paths set SaveDataPath, which SaveData and DeleteData then use, so a load has to run before a
 * save can reach the right file. GetSaveData and LoadData share one '|'-separated layout of
 * fifteen fields, with Money values written as "number,length". The bonus-stack methods change
 * nothing outside a rank-war scene.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class RankWarInfoManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance; it holds whichever component was found or created first.
	/// </summary>
	private static RankWarInfoManager _instance;

	/// <summary>
	/// One cipher object, set up in Awake, is used both to encrypt in SaveData and to decrypt in
	/// LoadDataFromLocal, so the file round-trips with the same key and IV.
	/// </summary>
	private DESCryptoServiceProvider des;

	public static Money Today_GetMoney = new Money("0");

	public static Money Today_RootMPS = new Money("0");

	public static int Today_BuildCount = 0;

	public static Money Today_RootMPG = new Money("0");

	public static int Today_UseJam = 0;

	public static int Today_UseRP = 0;

	public static int Today_UseMinigame = 0;

	public static string WarCount = string.Empty;

	public static string MoneyWarCount = string.Empty;

	public static bool isWarCountChanged = false;

	public static Money Today_Minigame1 = new Money("1");

	public static Money Today_Minigame2 = new Money("1");

	public static Money Today_Minigame4 = new Money("1");

	public static int Today_Minigame3 = 0;

	public static int Today_Minigame6 = 0;

	public static int Today_BuildCount2 = 0;

	public static Money BonusStack_Money = new Money("1");

	public static Money BonusStack_MPS = new Money("1");

	public static int BonusStack_Rod_Main = 0;

	public static int BonusStack_Rod_Sub1 = 0;

	public static int BonusStack_Rod_Sub2 = 0;

	public static int BonusStack_Rod_Sub3 = 0;

	public static int BonusStack_Rod_Sub4 = 0;

	public static int BonusStack_Rod_Sub5 = 0;

	public static int BonusStack_Rod_Sub6 = 0;

	public static int BonusStack_Rod_Sub7 = 0;

	public static string SaveDataPath;

	public static RankWarInfoManager Instance
	{
		get
		{
			// Lazy lookup: an existing component in the scene is reused first, and a new
			// persistent GameObject is created only when none exists.
			if (!_instance)
			{
				_instance = (UnityEngine.Object.FindObjectOfType(typeof(RankWarInfoManager)) as RankWarInfoManager);
				if (!_instance)
				{
					GameObject gameObject = new GameObject();
					gameObject.name = "RankWarInfoManager";
					_instance = (gameObject.AddComponent(typeof(RankWarInfoManager)) as RankWarInfoManager);
					// Keeps the manager and its save callbacks alive across scene loads.
					UnityEngine.Object.DontDestroyOnLoad(_instance);
				}
			}
			return _instance;
		}
	}

	private void Awake()
	{
		// The cipher is built only once, with a fixed 8-byte ASCII key and IV, the sizes DES
		// requires.
		if (des == null)
		{
			des = new DESCryptoServiceProvider();
			des.Key = Encoding.ASCII.GetBytes("KEY_PHLD");
			des.IV = Encoding.ASCII.GetBytes("IV__PHLD");
		}
	}

	public void LoadDataOnStart()
	{
		// The source is chosen by the login scene's load state: the local file for
		// LOADSTATE_LOCAL, and the server save string otherwise.
		if (LoginScene.DataLoadState == LoginScene.LOADSTATE_LOCAL)
		{
			LoadDataFromLocal();
		}
		else
		{
			LoadDataFromServer();
		}
	}

    private void LoadDataFromLocal()
	{
	    // Each user has their own save file because the user ID is appended to the file name.
	    SaveDataPath = Application.persistentDataPath + "/RankWarInfoData" +
	                        NetworkConstant.GetUserID();
        // When no file exists, the statics keep whatever values they already hold.
        if (File.Exists(SaveDataPath))
        {
            try
            {
                FileStream fileStream = File.Open(SaveDataPath, FileMode.Open, FileAccess.Read);
                CryptoStream cryptoStream = new CryptoStream(fileStream, des.CreateDecryptor(), CryptoStreamMode.Read);
                StreamReader streamReader = new StreamReader(cryptoStream);
                string data = streamReader.ReadToEnd();
                cryptoStream.Close();
                fileStream.Close();
                LoadData(data);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // A file that cannot be read or decrypted resets the counters and bonus stacks to
                // their start values. Failures inside LoadData itself are caught there and do not
                // reach this handler.
                SetZero();
            }
        }

        SaveDataPath = Application.persistentDataPath + "/RankWarInfoData" +
	                        NetworkConstant.GetUserID();
	}

	private void LoadDataFromServer()
	{
		SaveDataPath = Application.persistentDataPath + "/RankWarInfoData" + NetworkConstant.GetUserID();
		// An empty server save leaves the statics untouched, but SaveDataPath is still set, so
		// later saves still work.
		if (!(GameManager.ServerSaveData == string.Empty))
		{
			string[] array = GameManager.ServerSaveData.Split('#');
			// This manager's record is the sixth '#'-separated segment (index 5) of the server
			// save string.
			LoadData(array[5]);
		}
	}

	/// <summary>
	/// Reads fields by fixed index in the order GetSaveData writes them. Any bad number or missing
	/// field throws and stops the parse. Fields read before that point keep their new values, and
	/// later ones keep their old values.
	/// </summary>
	private void LoadData(string _data)
	{
		try
		{
			string[] array = _data.Split('|');
			// Money fields are parsed only when they contain a comma. For example, "5,2" becomes
			// new Money("5", 2), while a field with no comma leaves the current value as it is.
			if (array[0].IndexOf(',') != -1)
			{
				string[] array2 = array[0].Split(',');
				Today_GetMoney = new Money(array2[0], int.Parse(array2[1]));
			}
			if (array[1].IndexOf(',') != -1)
			{
				string[] array3 = array[1].Split(',');
				Today_RootMPS = new Money(array3[0], int.Parse(array3[1]));
			}
		    Today_UseRP = Convert.ToInt32(array[2]);
		    // The build count is read only when its field has no comma.
		    if (array[3].IndexOf(',') == -1)
			{
				Today_BuildCount = Convert.ToInt32(array[3]);
			}
			if (array[4].IndexOf(',') != -1)
			{
				string[] array4 = array[4].Split(',');
				Today_RootMPG = new Money(array4[0], int.Parse(array4[1]));
			}
			Today_UseJam = Convert.ToInt32(array[5]);

			Today_UseMinigame = Convert.ToInt32(array[6]);
			// The war count strings are copied as they are, without parsing.
			WarCount = array[7];
			if (array[8].IndexOf(',') != -1)
			{
				string[] array5 = array[8].Split(',');
				Today_Minigame1 = new Money(array5[0], int.Parse(array5[1]));
			}
			if (array[9].IndexOf(',') != -1)
			{
				string[] array6 = array[9].Split(',');
				Today_Minigame2 = new Money(array6[0], int.Parse(array6[1]));
			}
			if (array[10].IndexOf(',') != -1)
			{
				string[] array7 = array[10].Split(',');
				Today_Minigame4 = new Money(array7[0], int.Parse(array7[1]));
			}
			Today_Minigame3 = Convert.ToInt32(array[11]);

			Today_Minigame6 = Convert.ToInt32(array[12]);
			Today_BuildCount2 = Convert.ToInt32(array[13]);
			MoneyWarCount = array[14];
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, two for each of the 16
	/// hash bytes.
	/// </summary>
	public string getMD5(string input)
	{
		MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		bytes = mD5CryptoServiceProvider.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (byte b in bytes)
		{
			stringBuilder.Append(b.ToString("x2").ToLower());
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The field order must match the indexes in LoadData. The trailing '|' gives a sixteenth,
	/// empty part on split, which LoadData never reads.
	/// </summary>
	public static string GetSaveData()
	{
		string text = string.Empty;
		text = text + Today_GetMoney.number + "," + Today_GetMoney.length + "|";
		text = text + Today_RootMPS.number + "," + Today_RootMPS.length + "|";
		text = text + Today_UseRP + "|";
		text = text + Today_BuildCount + "|";
		text = text + Today_RootMPG.number + "," + Today_RootMPG.length + "|";
		text = text + Today_UseJam + "|";
		text = text + Today_UseMinigame + "|";
		text = text + WarCount + "|";
		text = text + Today_Minigame1.number + "," + Today_Minigame1.length + "|";
		text = text + Today_Minigame2.number + "," + Today_Minigame2.length + "|";
		text = text + Today_Minigame4.number + "," + Today_Minigame4.length + "|";
		text = text + Today_Minigame3 + "|";
		text = text + Today_Minigame6 + "|";
		text = text + Today_BuildCount2 + "|";
		text = text + MoneyWarCount + "|";
		return text;
	}

	/// <summary>
	/// Deletes whatever file SaveDataPath points to from the last load.
	/// </summary>
	public static void DeleteData(string _userID)
	{
		if (File.Exists(SaveDataPath))
		{
			File.Delete(SaveDataPath);
		}
	}

	public static int GetTodayMPSScore()
	{
		// Returns 0 when moneymanager.CompareStr reports true for the stored baseline against the
		// current root MPS. Otherwise the score is the difference in length, for example 12 - 9 =
		// 3.
		if (moneymanager.CompareStr(Today_RootMPS, moneymanager.GetRootMPS()))
		{
			return 0;
		}
		return moneymanager.GetRootMPS().length - Today_RootMPS.length;
	}

	public static int GetTodayMPGScore()
	{
		// Same rule as GetTodayMPSScore, with the character's total MPG measured against the
		// Today_RootMPG baseline.
		if (moneymanager.CompareStr(Today_RootMPG, charactercontrol.Instance.GetTotalMPG()))
		{
			return 0;
		}
		return charactercontrol.Instance.GetTotalMPG().length - Today_RootMPG.length;
	}

	/// <summary>
	/// Each of these three lifecycle callbacks writes the file, so progress is stored before the
	/// app goes to the background or closes.
	/// </summary>
	private void OnApplicationFocus()
	{
		SaveData();
	}

	private void OnApplicationPause()
	{
		SaveData();
	}

	private void OnApplicationQuit()
	{
		SaveData();
	}

	public void SaveData()
	{
	    byte[] bytes = Encoding.UTF8.GetBytes(GetSaveData());
        // The existing file is emptied first. FileMode.OpenOrCreate does not truncate, so a
        // shorter new ciphertext would otherwise leave old bytes at the end and break decryption.
        if (File.Exists(SaveDataPath))
        {
            File.WriteAllText(SaveDataPath, string.Empty);
        }
        try
        {
            // SaveDataPath is null until a load has run; File.Open then throws, and the exception
            // is only logged.
            FileStream fileStream = File.Open(SaveDataPath, FileMode.OpenOrCreate);
            CryptoStream cryptoStream = new CryptoStream(fileStream, des.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(bytes, 0, bytes.Length);
            // Closing the CryptoStream flushes the final padded block. It has to be closed before
            // the file stream.
            cryptoStream.Close();
            fileStream.Close();
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }

	    return;
	}

	/// <summary>
	/// The stack starts at Money("1"), and each call in a rank-war scene passes the factor to
	/// MulMoney.
	/// </summary>
	public static void AddBonunsStackMoney(float _val)
	{
		if (!NetworkConstant.isRankWarScene())
		{
			return;
		}
		BonusStack_Money.MulMoney(_val);
	}

	public static void AddBonunsStackMPS(float _val)
	{
		if (!NetworkConstant.isRankWarScene())
		{
			return;
		}
		BonusStack_MPS.MulMoney(_val);
	}

	/// <summary>
	/// Index 0 adds to the main rod stack, 1 to 6 add to Sub1 to Sub6, and 8 adds to Sub7. Index 7
	/// and any other value change nothing.
	/// </summary>
	public static void AddBonusStackRod(int _index, int _val)
	{
		if (!NetworkConstant.isRankWarScene())
		{
			return;
		}
		switch (_index)
		{
		case 0:
			BonusStack_Rod_Main += _val;
			break;
		case 1:
			BonusStack_Rod_Sub1 += _val;
			break;
		case 2:
			BonusStack_Rod_Sub2 += _val;
			break;
		case 3:
			BonusStack_Rod_Sub3 += _val;
			break;
		case 4:
			BonusStack_Rod_Sub4 += _val;
			break;
		case 5:
			BonusStack_Rod_Sub5 += _val;
			break;
		case 6:
			BonusStack_Rod_Sub6 += _val;
			break;
		case 8:
			BonusStack_Rod_Sub7 += _val;
			break;
		}
	}

	public static void SetZeroStack()
	{
		BonusStack_Money = new Money("1");
		BonusStack_MPS = new Money("1");
		BonusStack_Rod_Main = 0;
		BonusStack_Rod_Sub1 = 0;
		BonusStack_Rod_Sub2 = 0;
		BonusStack_Rod_Sub3 = 0;
		BonusStack_Rod_Sub4 = 0;
		BonusStack_Rod_Sub5 = 0;
		BonusStack_Rod_Sub6 = 0;
		BonusStack_Rod_Sub7 = 0;
	}

	/// <summary>
	/// Resets the minigame fields and the second build count.
	/// </summary>
	public static void SetZeroSingle()
	{
		Today_Minigame1 = new Money("1");
		Today_Minigame2 = new Money("1");
		Today_Minigame4 = new Money("1");
		Today_Minigame3 = 0;
		Today_Minigame6 = 0;
		Today_BuildCount2 = 0;
	}

	/// <summary>
	/// Resets the first seven daily fields and leaves the minigame fields and bonus stacks as they
	/// are.
	/// </summary>
	public static void SetZeroTeam()
	{
		Today_GetMoney = new Money("0");
		Today_RootMPS = new Money("0");
		Today_UseRP = 0;
		Today_BuildCount = 0;
		Today_RootMPG = new Money("0");
		Today_UseJam = 0;
		Today_UseMinigame = 0;
	}

	/// <summary>
	/// Resets every Today_ field except Today_BuildCount2, and all bonus stacks. The two war count
	/// strings are left unchanged.
	/// </summary>
	public static void SetZero()
	{
		Today_GetMoney = new Money("0");
		Today_RootMPS = new Money("0");
		Today_UseRP = 0;
		Today_BuildCount = 0;
		Today_RootMPG = new Money("0");
		Today_UseJam = 0;
		Today_UseMinigame = 0;
		Today_Minigame1 = new Money("1");
		Today_Minigame2 = new Money("1");
		Today_Minigame4 = new Money("1");
		Today_Minigame3 = 0;
		Today_Minigame6 = 0;
		BonusStack_Money = new Money("1");
		BonusStack_MPS = new Money("1");
		BonusStack_Rod_Main = 0;
		BonusStack_Rod_Sub1 = 0;
		BonusStack_Rod_Sub2 = 0;
		BonusStack_Rod_Sub3 = 0;
		BonusStack_Rod_Sub4 = 0;
		BonusStack_Rod_Sub5 = 0;
		BonusStack_Rod_Sub6 = 0;
		BonusStack_Rod_Sub7 = 0;
	}
}

/*
 * Persists ability progress as an encrypted text record per user and restores it. GetSaveData
 * turns the list into one token per ability. SaveData encrypts that text with the DES provider
 * created in Awake and overwrites the file at SaveDataPath. Both loaders call SetZero first and
 * then feed tokens through LoadData. SaveDataPath is set only by the loaders, so saving assumes
 * one has already run; saves also happen on focus, pause and quit.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public partial class AbilityManager : MonoBehaviour
{
	DESCryptoServiceProvider des;

	/// <summary>
	/// Per-user file path under Application.persistentDataPath, static so the static DeleteData can
	/// reach it.
	/// </summary>
	static string SaveDataPath;

	void OnApplicationFocus()
	{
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

	public void SaveData()
	{
		// UTF-8 without a byte-order mark, so the decrypted text begins directly with the first
		// token.
		byte[] writeBytes = new UTF8Encoding(false).GetBytes(GetSaveData() );

		// The file is emptied first because FileMode.OpenOrCreate does not truncate; a shorter new
		// ciphertext would otherwise leave old bytes after it and break decryption.
		if( File.Exists(SaveDataPath) )
		{
			File.WriteAllText(SaveDataPath, string.Empty);
		}
		
		try
		{
			FileStream stream = File.Open( SaveDataPath, FileMode.OpenOrCreate );
			CryptoStream cStream	= new CryptoStream( stream, des.CreateEncryptor(), CryptoStreamMode.Write );
			cStream.Write(writeBytes, 0, writeBytes.Length);
			// Closing the CryptoStream writes the final padded block, so it has to close before
			// the underlying file stream.
			cStream.Close();
			stream.Close();
		}
		catch( Exception e )
		{
			Debug.Log( e );
		}
	}
	public static string GetSaveData()
	{
		string save = string.Empty;
		foreach( Ability ability in Abilitys )
		{
			// Partial rates are written as whole numbers, so a list holding complete, 37.6 and 0
			// saves as "!|38|0|" and the fraction is lost across a save.
			if( ability.isComplete() )		save += "!" + "|";
			else							save += ability.GetComplete_rate().ToString("0") + "|";
		}

		return save;
	}

	private void LoadDataFromLocal()
	{
		// Reset first so that the bonuses LoadData re-adds start from 1.0.
		SetZero();

		// One file per user id; when the file is missing every ability simply stays at zero.
		SaveDataPath = Application.persistentDataPath + "/AbilityData" + NetworkConstant.GetUserID();
		if( true == File.Exists(SaveDataPath) )
		{
			try
			{
				FileStream stream		= File.Open( SaveDataPath, FileMode.Open, FileAccess.Read );
				CryptoStream cStream	= new CryptoStream( stream, des.CreateDecryptor(), CryptoStreamMode.Read);
				string abilityDataString	= new StreamReader(cStream).ReadToEnd();

				cStream.Close();
				stream.Close();

				LoadData(abilityDataString);

			}catch( Exception e ) {
				Debug.LogException(e);
			}
		}

		SaveDataPath = Application.persistentDataPath + "/AbilityData" + NetworkConstant.GetUserID();
	}

	private void LoadDataFromServer()
	{
		SetZero();

		SaveDataPath = Application.persistentDataPath + "/AbilityData" + NetworkConstant.GetUserID();

		// An empty server record leaves every ability at zero, with SaveDataPath already set for
		// later saves.
		if( GameManager.ServerSaveData == string.Empty )
		{
			return;
		}

		// Expects at least one '#' in ServerSaveData; the ability record is the text between the
		// first '#' and the next one.
		string data = GameManager.ServerSaveData.Split('#')[1];

		LoadData(data);
	}

	/// <summary>
	/// Tokens map to abilities by position, and text after the last '|' is ignored: "!|38|5" loads
	/// 100 and 38 and drops the 5. An exception from a bad number or from more tokens than
	/// abilities is logged, and the loop moves on to the next character.
	/// </summary>
	private void LoadData( string _data )
	{
		string val = string.Empty;
		int index = 0;
		for( int i = 0; i < _data.Length; i++ )
		{
			try
			{
				if( _data[i] == '|' )
				{
					if( val == "!" )
					{
						Abilitys[index].LoadData( 100.0f );
					}
					else
					{
						Abilitys[index].LoadData( Convert.ToSingle(val) );
					}
					val = string.Empty;
					index++;
				}
				else
				{
					val += _data[i];
				}
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
	}
		
	/// <summary>
	/// Loading zero never triggers AddAbility, so after this call every ability is incomplete and
	/// each multiplier is back at its 1.0 base.
	/// </summary>
	public static void SetZero()
	{
		foreach( Ability each in Abilitys )
		{
			each.LoadData( 0 );
		}

		AddFevermoney		= 1.0f;
		AddFevergauge		= 1.0f;
		AddMPS				= 1.0f;
		AddMPG				= 1.0f;
		AddInterestTime		= 1.0f;
		AddInterestMoney	= 1.0f;
		AddGoldmoneyRate	= 1.0f;
		AddSupportAlive		= 1.0f;
		AddSupportSpeed		= 1.0f;
	}

	/// <summary>
	/// Deletes the file at the current SaveDataPath, if there is one.
	/// </summary>
	public static void DeleteData( string _userID )
	{
		if( true == File.Exists(SaveDataPath) )
		{
			File.Delete(SaveDataPath);
		}
	}
}

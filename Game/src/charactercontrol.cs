/*
 * Drives the main tapping character and keeps the progress of its sub characters. A tap inside a
 * screen rectangle starts the click animation on the main character, the cloud and each active sub
 * character. HitCloud then spawns money scaled by the main clone count. Rod, level and clone
 * levels for each sub character live in static arrays that outlast scene reloads, and the rank-war
 * scene swaps in separate rod and clone arrays whenever NetworkConstant.isRankWarScene is true. An
 * auto gauge drains while the button is held and refills after a timed recovery. Awake allocates
 * the arrays and applies the skin, Start loads saved data before the UI refreshes levels, and
 * focus changes write the state to a DES-encrypted file.
 */
using UnityEngine;
using System.Collections.Generic;
using ExcelInfo;
using System.Collections;
using System;
using System.IO;
using System.Text;
using UnityEngine.UI;
using System.Globalization;
using System.Security.Cryptography;

public class charactercontrol : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key holding the selected skin name; the Skinset values below are the names
	/// SkinChange matches on.
	/// </summary>
	public const string SkinSaveKey = "Skin";
	public const string Skinset_Money = "SkinMoney";
	public const string Skinset_Ice = "SkinIce";
	public const string Skinset_Flower = "SkinFlower";
	public const string Skinset_Fruit = "SkinFruit";
	public const string Skinset_Fall = "SkinFall";
	public const string Skinset_Winter = "SkinWinter";
	public const string Skinset_Coupon = "SkinCoupon";
	public const string Skinset_Chicken = "SkinChicken";

	public const string SkinRodKey = "SkinRod";
	/// <summary>
	/// PlayerPrefs flag; the auto button is shown only while this reads 0 and AutoUseLevel is
	/// nonzero.
	/// </summary>
	public const string UseAutoKey = "UseAuto";

	public Animator anim;
	public Animator cloud_anim;
    public SpriteRenderer Rod;
	public SpriteRenderer Rod_Extra;
	public TextMesh FeverLabel;
	public AudioSource HitCloudSound;

	//char skin
	public Sprite Aniset_Cloud_Money;
	public Sprite Aniset_Cloud_Coupon;
	public Sprite Aniset_Cloud_Chicken;

	public Sprite Aniset_Cloud_Ice;
	public Sprite Aniset_Cloud_Flower;
	public Sprite Aniset_Cloud_Fruit;
	public Sprite Aniset_Cloud_Fall;
	public Sprite Aniset_Cloud_Winter;


	//obj
	public ingameUI UI;
	/// <summary>
	/// Assigned in Awake; the static members (isCanOpenSub, SetZero, SetZeroForWar, GetSaveData)
	/// reach instance state through it.
	/// </summary>
	public static charactercontrol Instance;

	/// <summary>
	/// Seconds of held auto tapping left; Update drains it by frame time and it is reset to
	/// GetMaxAutoGauge when recovery ends.
	/// </summary>
	private float AutoGauge;
	public GameObject AutoObject;
	public Animator AutoObj_anim;
	public TextMesh AutoGauge_Recover_TimeLabel;
	public Transform AutoGauge_Img;
	public TextMesh ItemReceiveTime_Label;
	public GameObject ItemReceive_Complete_Obj;
	public TextMesh MainCloneCount_Label;
	public GameObject MainClone_Max_Effect;
	/// <summary>
	/// Screen-pixel area where taps count, in Input.mousePosition coordinates (origin bottom-left),
	/// built in Awake.
	/// </summary>
	private Rect TouchRect;
    /// <summary>
    /// Recovery clock, advanced by frame time in Update and resynced to DateTime.Now in
    /// RecoverTimeCheck; DateTime.MaxValue means no recovery is running.
    /// </summary>
    private DateTime AutoGauge_Recover_Timer = DateTime.MaxValue;
	/// <summary>
	/// Moment the recovery clock must pass for the gauge to refill; DateTime.MaxValue is the idle
	/// sentinel every check compares against.
	/// </summary>
	private DateTime AutoGauge_Recover_MaxTime = DateTime.MaxValue;
	public SubCharacter[] SubCharacters;
	// Sub-character slots the menus single out; Yellow is the golden chicken.
	public enum CharacterColor { Paper = 5, Yellow = 6, Pink = 7 }

	/// <summary>
	/// Index i matches SubCharacters[i]; a rod level of -1 means the sub character is not owned, as
	/// set by SetZero and tested before activation.
	/// </summary>
	private static int[] SubRodLevels; //Sub Characters Rod Level
	private static int[] SubCharLevels; //Sub Characters Level

	/// <summary>
	/// Clone level per sub character, kept at 1 or more on load and purchase, and passed to
	/// SubCharacter.SetCloneCount.
	/// </summary>
	private static int[] SubCloneLevels; //Sub Characters Clone Level

	/// <summary>
	/// 0 means the auto feature is not owned; each level above 1 adds 5 seconds to the max gauge.
	/// </summary>
	private static int AutoUseLevel;
	private static int AutoRecoverLevel;

	/// <summary>
	/// Used in place of SubRodLevels whenever the rank-war scene is active; character levels have
	/// no war copy.
	/// </summary>
	private static int[] SubRodLevelsWar; //Sub Characters Rod Level For RankWar

	private static int[] SubCloneLevelsWar; //Sub Characters Clone Level For RankWar

	private DESCryptoServiceProvider des;
    public static string SaveDataPath;
	private static DateTime JamReceive_Time;
	public static DateTime ItemReceive_Time;
	public static string Receive_EndTime = "Receive_EndTime";
	/// <summary>
	/// End of the item timer as a moneymanager timestamp; Update compares it with the current
	/// stamp, and 0 or less hides the timer.
	/// </summary>
	public static int ItemReceive_EndTime;
	private DateTime ItemReceive_Timer;
	/// <summary>
	/// Multiplier on money per cloud hit, clamped to 1..100 by BuySubClone.
	/// </summary>
	public static int MainCloneLevel;
	public static int MainCloneLevelWar;

	static Dictionary<string,int> db;

    void Awake()
    {
		// Drops any stored rod skin each time this component wakes.
		PlayerPrefs.DeleteKey(SkinRodKey);

		Instance = this;
		// The level arrays exist from Awake on, since other layers read them before Start.
		if (SubRodLevels == null)
		{
			// Arrays are only allocated while null, so their length comes from the first
			// instance's SubCharacters count and values survive later scene loads.
			SubRodLevels = new int[GetMaxSubCharacter()];
		}

		if (SubCharLevels == null)
		{
			SubCharLevels = new int[GetMaxSubCharacter()];
		}

		if (SubCloneLevels == null)
		{
			SubCloneLevels = new int[GetMaxSubCharacter()];
		}

		if (SubRodLevelsWar == null)
		{
			SubRodLevelsWar = new int[GetMaxSubCharacter()];
		}

		if (SubCloneLevelsWar == null)
		{
			SubCloneLevelsWar = new int[GetMaxSubCharacter()];
		}

		// An empty stored skin falls back by platform, Money on Google and Coupon on Cultureland;
		// on other platforms it stays empty, SkinChange matches no case and the scene's cloud
		// sprite remains.
		string _selectSkin = PlayerPrefs.GetString(SkinSaveKey);
		if(_selectSkin == string.Empty){
			if(NetworkConstant.PLATFORM == NetworkConstant.PLATFORM_GOOGLE){
				_selectSkin = Skinset_Money;
			}
			else if(NetworkConstant.PLATFORM == NetworkConstant.PLATFORM_CULTURELAND){
				_selectSkin = Skinset_Coupon;
			}
		}
		
        SkinChange(_selectSkin);

	  	// The rectangle starts at the scaled point (75, 110) and runs to the top of the screen and
	  	// past its right edge, so taps in the left strip and bottom band are ignored.
	  	float Height = ScreenRateUI.GetY(110);
		float Width = ScreenRateUI.GetX(75);
        TouchRect = new Rect(Width, Height, Screen.width, Screen.height - Height);

		// Restores the item timer end; GetInt yields 0 when the key was never saved.
		ItemReceive_EndTime = PlayerPrefs.GetInt(Receive_EndTime);
    }

	void Start()
	{
		// SubCharactersInit must run before SetMainCloneCount and the builder refresh because it
		// loads the levels they read; it also reads DataLoadState, which is only set to local
		// afterwards, so later loads this session read the local file.
		SetRod();
		SubCharactersInit();
		SetMainCloneCount();
		UI.builder.SetLevelAll();
		LoginScene.DataLoadState = LoginScene.LOADSTATE_LOCAL;
	}

    void Update()
    {
		// A press taps once; holding the button with auto active taps again every frame in the
		// branch below.
		if (Input.GetMouseButtonDown(0))
		{
			OnTouch();
		}

		if (AutoUseLevel != 0)
		{
			if (AutoGauge > 0)
			{
				if (AutoObject.activeSelf)
				{
					// Each frame that OnTouch accepts a held tap costs Time.deltaTime, so the
					// gauge is seconds of held tapping: 10 s at auto level 1.
					if (Input.GetMouseButton(0))
					{
                        if(OnTouch()){
							AutoGauge -= Time.deltaTime;
						    AutoObj_anim.SetBool("down", true);
						}

						// On emptying, the coroutine runs next frame, sees a zero gauge and no
						// recovery, and sets the end time to now plus GetAutoGaugeRecoverTime.
						if (AutoGauge < 0)
						{
							StartCoroutine(RecoverTimeCheck());
							AutoGauge = 0;
						}
					}
					else
					{
						// Releasing lifts the button animation, but not while a menu is open.
						if(!UI.isOnMenu() && AutoObj_anim.GetBool("down")){
							AutoObj_anim.SetBool("down", false);
						}
					}

					AutoGauge_Recover_TimeLabel.text = AutoGauge.ToString("0.0");
				}
			}
			else
			{
				if (AutoObj_anim.GetBool("down"))
				{
					AutoObj_anim.SetBool("down", false);
				}

				// The refill check runs before the clock advances, so the gauge refills on the
				// first frame after the clock has passed the end time.
				if (AutoGauge_Recover_MaxTime != DateTime.MaxValue)
				{
					if (DateTime.Compare(AutoGauge_Recover_Timer, AutoGauge_Recover_MaxTime) > 0)
					{
						AutoGauge = GetMaxAutoGauge();
                        AutoGauge_Recover_MaxTime = DateTime.MaxValue;
					}

					AutoGauge_Recover_Timer = AutoGauge_Recover_Timer.AddSeconds(Time.deltaTime);
                }

				TimeSpan LeftTime = AutoGauge_Recover_MaxTime - AutoGauge_Recover_Timer;
				// Shows minutes and seconds left while recovering, and an empty label when idle.
				AutoGauge_Recover_TimeLabel.text = AutoGauge_Recover_MaxTime == DateTime.MaxValue ? "" : string.Format("距离充值 - {0}:{1}", LeftTime.Minutes, (LeftTime.Seconds % 60).ToString("0"));
			}

			// Bar width is the gauge fraction, for example 5 of a 15 second max gives 0.333.
			AutoGauge_Img.localScale = new Vector3(AutoGauge / GetMaxAutoGauge(), 1, 1);
        }

		// _gap is seconds until the item timer ends; positive shows a countdown, zero or below
		// shows "00:00" and the completion object.
		if (ItemReceive_EndTime > 0)
		{
			int _now = moneymanager.get_time_stamp(DateTime.Now);
			int _gap = ItemReceive_EndTime - _now;
			if (_gap > 0)
			{
				string Timer = moneymanager.get_time_string(_gap);
				ItemReceiveTime_Label.text = Timer;
				ItemReceive_Complete_Obj.SetActive(false);
			} 
			else if (_gap <= 0)
			{
				ItemReceiveTime_Label.text = "00:00";
				ItemReceive_Complete_Obj.SetActive(true);
			}
		}
		else
		{
			ItemReceiveTime_Label.text = "";
			ItemReceive_Complete_Obj.SetActive(false);
		}
    }

    bool OnTouch()
    {
        // Taps are refused while a menu is open or fever plays; the return value tells the auto
        // branch whether to charge the gauge.
        if (TouchRect.Contains(Input.mousePosition) && !UI.isOnMenu() && !anim.GetBool("fever"))
		{
			anim.SetBool("click", true);

			cloud_anim.SetTrigger("click");
			for (int i = 0; i < GetMaxSubCharacter(); ++i)
			{
				if (SubCharacters[i].gameObject.activeSelf)
				{
					SubCharacters[i].OnTouch();
				}
			}
			return true;
		}
		return false;
    }
	
	public void HitCloud()
    {
		// Money per hit is GetMPG multiplied by the main clone count, so clone level 3 triples the
		// amount.
		moneyapear.Instance.MoneyAppearsAtHit(moneymanager.MulNumString(moneymanager.GetMPG(), GetMainCloneCount()), base.transform.position, true);
		UI.AddFeverGauge();
        moneymanager.AddMPS_By_Click_Start();
        // Clears the click flag that OnTouch set, so the next tap can raise it again.
        anim.SetBool("click",false);

		HitCloudSound.Play();

		// The same hit is forwarded to the Christmas manager and the bingo UI.
		ChristmasManager.Instance.OnTouch();
		UI.bingo.OnTouch();
    }

	/// <summary>
	/// Fever hides the auto button, and with the fever flag on OnTouch refuses taps; active sub
	/// characters also receive the fever flag.
	/// </summary>
	public void SetFever()
	{
		anim.SetBool("fever", true);
		StartCoroutine("LabelFever");
		AutoObject.SetActive(false);

		for (int i = 0; i < GetMaxSubCharacter(); ++i)
		{
			if (SubCharacters[i].gameObject.activeSelf)
			{
				SubCharacters[i].GetComponent<Animator>().SetBool("fever", true);
			}
		}
	}

	/// <summary>
	/// Started by name in SetFever; waits until the label is shown, then picks a random bright
	/// colour every 0.1 s until it is hidden.
	/// </summary>
	IEnumerator LabelFever()
	{
		while (!FeverLabel.gameObject.activeSelf)
		{
			yield return null;
		}

		while (FeverLabel.gameObject.activeSelf)
		{
			FeverLabel.color = new Color(UnityEngine.Random.Range(0.5f, 1), UnityEngine.Random.Range(0.5f, 1), UnityEngine.Random.Range(0.5f, 1), 1);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void EndFever()
	{
		// Brings the auto button back under the same condition SubCharactersInit uses.
		anim.SetBool("fever", false);

		if (AutoUseLevel != 0 && PlayerPrefs.GetInt(UseAutoKey) == 0)
		{
			AutoObject.SetActive(true);
		}

		UI.SetFeverEnd();
	}

    public void SetRod()
    {
		// Sprite path uses the image index of the max item2 level plus one, for example index 2
		// loads "Character/Rod/item_2_3_0".
		Rod.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("Character/Rod/item_2_" + (moneymanager.GetItem2ImgIndex(moneymanager.GetMaxItem2()) + 1) + "_0", false);

		// The extra rod overlay appears from level 80; from 161 a tier digit is added every 80
		// levels up to 7 at 561, while 80 to 160 loads the path with no digit.
		if(moneymanager.GetMaxItem2() >= 80){
			Rod_Extra.gameObject.SetActive(true);
            
			string _extra_img_path = "Character/Rod/item_2_EX";
            if(moneymanager.GetMaxItem2() >= 561){
                _extra_img_path += "7";
			} else if(moneymanager.GetMaxItem2() >= 481){
                _extra_img_path += "6";
            } else if(moneymanager.GetMaxItem2() >= 401){
				_extra_img_path += "5";
			} else if(moneymanager.GetMaxItem2() >= 321){
                _extra_img_path += "4";
            } else if(moneymanager.GetMaxItem2() >= 241){
                _extra_img_path += "3";
            } else if(moneymanager.GetMaxItem2() >= 161){
                _extra_img_path += "2";
            }

			Rod_Extra.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>(_extra_img_path, false);
		} else {
			Rod_Extra.gameObject.SetActive(false);
        }
	}
     
	public void SkinChange(string _skin)
	{
        //char skin
        switch(_skin){
            case Skinset_Money:
				cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Money;
				break;
            case Skinset_Coupon:
				cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Coupon;
				break;
			case Skinset_Chicken:
                cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Chicken;
                break;
            case Skinset_Ice:
                cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Ice;
                break;
            case Skinset_Flower:
                cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Flower;
                break;
            case Skinset_Fruit:
                cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Fruit;
                break;
            case Skinset_Fall:
                cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Fall;
                break;
            case Skinset_Winter:
                cloud_anim.GetComponent<SpriteRenderer>().sprite = Aniset_Cloud_Winter;
                break;
        }
        // Runs whether or not a case matched, so the money effects get the skin name even when the
        // cloud sprite was left alone.
        GameObject.Find("MoneyApearManager").GetComponent<moneyapear>().SkinChange(_skin);
	}

	private void SubCharactersInit()
	{
		// The same key and IV decrypt the local and war files and encrypt in SaveData, so des must
		// exist before any load or save.
		des = new DESCryptoServiceProvider();
		des.Key = Encoding.ASCII.GetBytes("KEY00000");
		des.IV = Encoding.ASCII.GetBytes("IV000000");
        
		if(LoginScene.DataLoadState == LoginScene.LOADSTATE_LOCAL){
			//-Local
			LoadDataFromLocal();
		}else{
			//-Server
			LoadDataFromServer();
		}

		// War data loads after farm data because LoadDataForWar and SetZeroForWar read
		// SubRodLevels.
		if (NetworkConstant.isRankWarScene())
		{
			LoadDataForWar();
		}

		// With auto owned and enabled, the coroutine restarts recovery from the wall clock.
		if (AutoUseLevel != 0 && PlayerPrefs.GetInt(UseAutoKey) == 0)
		{
			AutoObject.SetActive(true);
			StartCoroutine(RecoverTimeCheck());
		}
	}

	public int GetMaxSubCharacter()
	{
		return SubCharacters.Length;
	}

	public int GetSubRodLevel(int _char_index)
	{
		if (NetworkConstant.isRankWarScene())
		{
			return SubRodLevelsWar[_char_index]; //RankWar Scene
		}
		else
		{
			return SubRodLevels[_char_index]; //Farm Scene
		}
	}

	public int GetSubCharLevel(int _char_index)
	{
		return SubCharLevels[_char_index];
	}

	public int GetSubCloneLevel(int _char_index)
	{
		if (NetworkConstant.isRankWarScene())
		{
			return SubCloneLevelsWar[_char_index];
		}
		else
		{
			return SubCloneLevels[_char_index];
		}
	}

	/// <summary>
	/// The rod cap is Menu2_Nodes.Count * 3 - 1 (20 nodes give 59); buying from -1 gives 0 and
	/// activates an unowned sub character.
	/// </summary>
	public void BuySubRod(int _char_index)
	{
		if (NetworkConstant.isRankWarScene())
		{
			SubRodLevelsWar[_char_index] = Mathf.Clamp(SubRodLevelsWar[_char_index] + 1, 0, moneymanager.Menu2_Nodes.Count * 3 - 1);
		}
		else
		{
			SubRodLevels[_char_index] = Mathf.Clamp(SubRodLevels[_char_index] + 1, 0, moneymanager.Menu2_Nodes.Count * 3 - 1);
		}

		if (!SubCharacters[_char_index].gameObject.activeSelf)
		{
			SubCharacters[_char_index].gameObject.SetActive(true);
		}

		SetSubRod(_char_index);
	}

	public void SetSubRod(int _char_index)
	{
		// The rod comes from the war array in the rank-war scene and from the farm array
		// otherwise.
		SubCharacters[_char_index].SetRod(NetworkConstant.isRankWarScene() ? SubRodLevelsWar[_char_index] : SubRodLevels[_char_index]);
	}

	public void SetSubRodAll()
	{
		for (int i = 0; i < GetMaxSubCharacter(); ++i)
		{
			if (SubCharacters[i].gameObject.activeSelf)
			{
				SubCharacters[i].SetRod(NetworkConstant.isRankWarScene() ? SubRodLevelsWar[i] : SubRodLevels[i]);
			}
		}
	}

	public void BuySubLevel(int _char_index)
	{
		// Character level is capped at 200 and has no war copy.
		SubCharLevels[_char_index] = Mathf.Clamp(SubCharLevels[_char_index] + 1, 0, 200);
	}

    /// <summary>
    /// Compares against the same cap BuySubRod clamps to, so a full rod reports true.
    /// </summary>
    public bool isSubRodMaxLevel(int _char_index)
    {
		if (NetworkConstant.isRankWarScene())
		{
			return SubRodLevelsWar[_char_index] == moneymanager.Menu2_Nodes.Count * 3 - 1;
		}
		else
		{
			return SubRodLevels[_char_index] == moneymanager.Menu2_Nodes.Count * 3 - 1;
		}
    }

    /// <summary>
    /// True while the player's own rod is not maxed; once it is, true only if some owned sub
    /// character other than Yellow still has rod levels left.
    /// </summary>
    public bool isCanRodLevelup()
    {
		bool _isMaxMy = moneymanager.isMaxUpgradeItem2();
		if (_isMaxMy)
		{
			for(int i = 0; i < GetMaxSubCharacter(); ++i){
				if( (!NetworkConstant.isRankWarScene() && SubRodLevels[i] == -1) || (NetworkConstant.isRankWarScene() && SubRodLevelsWar[i] == -1) ){
					continue;
				}
				if(i == (int)CharacterColor.Yellow){
					continue;
				}

				if( !isSubRodMaxLevel(i) ){
					return true;
				}
			}
		}
		return !_isMaxMy;
    }

	//open
	public static bool isCanOpenSub(int _char_index)
	{
		// Unlock rule per sub character index; index 5 is always open, index 6 needs rods 0 to 5
		// owned, and any unlisted index is open.
		switch (_char_index)
		{
			case 0:
				return AbilityManager.Abilitys[71].isComplete();
			case 1:
				return moneymanager.GetMaxItem2() >= 29;
			case 2:
				return BuildLayer.Floor >= 100;
			case 3:
				return PlayInfoManager.RulletCount >= 10;
			case 4:
				return PlayInfoManager.GoldCount >= 100;
			case 5:
				return true;
			case 6:
				return Instance.GetSubRodLevel(0) >= 0
					&& Instance.GetSubRodLevel(1) >= 0
					&& Instance.GetSubRodLevel(2) >= 0
					&& Instance.GetSubRodLevel(3) >= 0
					&& Instance.GetSubRodLevel(4) >= 0
					&& Instance.GetSubRodLevel(5) >= 0;
			case 7:
				return PlayInfoManager.PlayTime >= 3600;
			case -1:
				return PlayInfoManager.ClickCount >= 10000;
		}
		return true;
	}

	/// <summary>
	/// Prices as decimal digit strings for indexes 0 and 1; other indexes get an empty string.
	/// </summary>
	public static string GetCharacterMoneyPrice(int _char_index)
	{
		switch (_char_index)
		{
			case 0:
				return "1000000000000000000000000";
			case 1:
				return "300000000000000000000000000000000000";
		}
		return string.Empty;
	}

	public static bool isPurchaseCharater(int _char_index)
	{
		// Only index 5 counts as a purchasable character.
		if (_char_index == 5)
		{
			return true;
		}
		return false;
	}

	public void BuySubClone(int _char_index)
	{
		// Index 0 is the main character; index n from 1 up maps to sub character n - 1.
		if(_char_index == 0)
        {
			if(NetworkConstant.isRankWarScene())
			{
				MainCloneLevelWar = Mathf.Clamp(MainCloneLevelWar + 1, 1, 100);
			}
			else
			{
				MainCloneLevel = Mathf.Clamp(MainCloneLevel + 1, 1, 100);
			}
			SetMainCloneCount();
		}
		else
		{
			if (NetworkConstant.isRankWarScene())
			{
				SubCloneLevelsWar[_char_index - 1] = Mathf.Clamp(SubCloneLevelsWar[_char_index - 1] + 1, 1, 100);
				SubCharacters[_char_index - 1].SetCloneCount(SubCloneLevelsWar[_char_index - 1]);
			}
			else
			{
				SubCloneLevels[_char_index - 1] = Mathf.Clamp(SubCloneLevels[_char_index - 1] + 1, 1, 100);
				SubCharacters[_char_index - 1].SetCloneCount(SubCloneLevels[_char_index - 1]);
			}
		}
	}

	//구매 비용 C10,20,30
	public static string GetSubClonePrice(int _char_index)
	{
		if (_char_index == 0)
		{
            // The price is ten times the current clone count, for example level 3 costs "30"; the
            // same index shift as BuySubClone applies below.
            return (GetMainCloneCount() * 10).ToString();
		}

		if (NetworkConstant.isRankWarScene())
		{
			return (SubCloneLevelsWar[_char_index - 1] * 10).ToString();
		}
		else
		{
			return (SubCloneLevels[_char_index - 1]  * 10).ToString();
		}
	}

    //cloud 터치시 돈이 몇배나 나오는지 여부 - main char에서 사용

	public static int GetMainCloneCount()
    {
		if (NetworkConstant.isRankWarScene())
		{
			return MainCloneLevelWar;
		}
		else
		{
			return MainCloneLevel;
		}
    }
    
	void SetMainCloneCount()
    {
        // The multiplier label is hidden at 1; at 100 the max effect shows only when the
        // LowQuality pref is 0.
        if(GetMainCloneCount() <= 1){
			MainCloneCount_Label.gameObject.SetActive(false);
			MainClone_Max_Effect.SetActive(false);
        }else{
            MainCloneCount_Label.gameObject.SetActive(true);
			MainCloneCount_Label.text = "x" + GetMainCloneCount().ToString();
        	if(GetMainCloneCount() >= 100){
                MainClone_Max_Effect.SetActive(PlayerPrefs.GetInt("LowQuality") == 0);
        	}
        }
    }

    /// <summary>
    /// Pushes clone counts to every sub character, active or not.
    /// </summary>
    public void SetAllCloneCount()
    {
		SetMainCloneCount();
		for (int i = 0; i < GetMaxSubCharacter(); ++i)
		{
			if (NetworkConstant.isRankWarScene())
			{
				SubCharacters[i].SetCloneCount(SubCloneLevelsWar[i]);
			}
			else
			{
				SubCharacters[i].SetCloneCount(SubCloneLevels[i]);
			}
		}
    }

	public Money GetTotalMPG()
	{
		// Main MPG plus the MPG of each active sub character, then multiplied by
		// AbilityManager.AddMPG.
		Money _total = moneymanager.GetMPG();
		for (int i = 0; i < GetMaxSubCharacter(); ++i)
		{
			if (SubCharacters[i].gameObject.activeSelf)
			{
				_total = moneymanager.AddNumString(_total, SubCharacters[i].MPG);
			}
		}

		//skill
		_total = moneymanager.MulNumString(_total, AbilityManager.AddMPG);
		return _total;
	}

	public float GetSubFeverBonus()
	{
		// Each active slot adds a fixed share; all eight active give 1 + 1.5 = 2.5, and the method
		// needs at least eight SubCharacters.
		float _bonus = 1;
		if (SubCharacters[0].gameObject.activeSelf)
		{
			_bonus += 0.05f;
		}

		if (SubCharacters[1].gameObject.activeSelf)
		{
			_bonus += 0.1f;
		}

		if (SubCharacters[2].gameObject.activeSelf)
		{
			_bonus += 0.15f;
		}

		if (SubCharacters[3].gameObject.activeSelf)
		{
			_bonus += 0.2f;
		}

		if (SubCharacters[4].gameObject.activeSelf)
		{
			_bonus += 0.25f;
		}

		if (SubCharacters[5].gameObject.activeSelf)
		{
			_bonus += 0.25f;
		}

		if (SubCharacters[6].gameObject.activeSelf)
		{
			_bonus += 0.2f;
		}

		if (SubCharacters[7].gameObject.activeSelf)
		{
			_bonus += 0.3f;
		}

        return _bonus;
    }

    public float GetSubBuyPostionBonus()
    {
        float _bonus = 1;
        int _level = Mathf.Clamp(SubCharLevels[0], 0, 200);
        if (SubCharacters[0].gameObject.activeSelf)
        {
            // Cost factor 0.95 at level 0, falling 0.25 per 100 levels to 0.45 at level 200; 1
            // while this sub character is inactive.
            _bonus = 0.95f - 0.25f * _level / 100;
        }
        return _bonus;
    }

    public float GetSubBuyRodBonus()
    {
        float _bonus = 1;
        int _level = Mathf.Clamp(SubCharLevels[1], 0, 200);
        if (SubCharacters[1].gameObject.activeSelf)
        {
            _bonus = 0.95f - 0.25f * _level / 100;
        }
        return _bonus;
    }

    public float GetSubBuildBonus()
    {
        float _bonus = 1;
        int _level = Mathf.Clamp(SubCharLevels[2], 0, 200);
        if (SubCharacters[2].gameObject.activeSelf)
        {
            _bonus = 0.95f - 0.25f * _level / 100;
        }
        return _bonus;
    }

    public float GetSubRulletResultBonus()
    {
        float _bonus = 0;
        int _level = Mathf.Clamp(SubCharLevels[3], 0, 200);
        if (SubCharacters[3].gameObject.activeSelf)
        {
            // Additive bonus from 0 up to 50 at level 200; 0 while inactive.
            _bonus = 50.0f * _level / 200.0f;
        }
        return _bonus;
    }

    public float GetSubGoldMoneyPowerBonus()
    {
        float _bonus = 1;
        int _level = Mathf.Clamp(SubCharLevels[4], 0, 200);
        if (SubCharacters[4].gameObject.activeSelf)
        {
            // 2 plus 0.08 per level: level 50 gives 6, level 200 gives 18; 1 while inactive.
            _bonus = 2.0f + 8 * _level / 100f;
        }
        return _bonus;
    }

    public int GetSubBonusItemReceiveTime()
    {
        int _bonus = 1;
        // Seconds: 3600 minus 30 per level, and the clamp at 100 sets a floor of 600; inactive
        // returns 1.
        int _level = Mathf.Clamp(SubCharLevels[6], 0, 100);
        if (SubCharacters[6].gameObject.activeSelf)
        {
            _bonus = 60 * 60 - 30 * _level;
        }
		return _bonus;
    }

	public void SetSubBonusItemReceiveTimer(DateTime _time)
	{
		ItemReceive_Timer = _time;
	}

	public int GetAutoUseLevel()
	{
		return AutoUseLevel;
	}

	public int GetAutoRecoverLevel()
	{
		return AutoRecoverLevel;
	}

	public void SetAutoLevelOnRebirth(int _uselevel, int _recoverlevel)
	{
		AutoUseLevel = _uselevel;
		AutoRecoverLevel = _recoverlevel;
	}

	public float GetAutoGauge()
	{
		return AutoGauge;
	}

	public float GetMaxAutoGauge()
	{
		// Level 1 gives 10 s and level 2 gives 15 s; Update does nothing with the gauge while the
		// level is 0.
		return 10 + (AutoUseLevel - 1) * 5;
	}

	public float GetAutoGaugeRecoverTime()
	{
		// Equals max × (1 − 0.9 × level / 100) with level clamped to 0..110; a 10 s max at level
		// 50 recovers in 5.5 s, at 110 in 0.1 s.
		return GetMaxAutoGauge() - GetMaxAutoGauge() * (90 * Mathf.Clamp(AutoRecoverLevel, 0, 110) / 100f) / 100f;
	}

	/// <summary>
	/// A first purchase fills the gauge; later ones keep the spent amount, so a max of 10 with 4
	/// left becomes 15 with 9 left, and any pending recovery is cancelled.
	/// </summary>
	public void UpgradeMaxAutoGauge()
	{
		//오토 게이지를 이미 보유중일 경우 => 현재 게이지 저장금액 후 set
		if(AutoUseLevel == 0){
			AutoUseLevel = Mathf.Clamp(AutoUseLevel + 1, 0, 500);
			AutoGauge = GetMaxAutoGauge();
			AutoGauge_Recover_MaxTime = DateTime.MaxValue;
		} else {
			float _keep_autogauge = GetMaxAutoGauge() - AutoGauge;
            AutoUseLevel = Mathf.Clamp(AutoUseLevel + 1, 0, 500);
			AutoGauge = GetMaxAutoGauge() - _keep_autogauge;
			if (AutoGauge_Recover_MaxTime != DateTime.MaxValue)
			{
				AutoGauge_Recover_MaxTime = DateTime.MaxValue;
			}
		}
	
		if (!AutoObject.activeSelf)
		{
			AutoObject.SetActive(true);
		}
	}

	public void UpgradeAutoGaugeRecoverTime()
	{
		// While recovering, the old duration is removed from the end time to get the start, then
		// the duration for the new level is added from that same start.
		if (AutoGauge_Recover_MaxTime != DateTime.MaxValue)
		{
			DateTime NewEndTime = AutoGauge_Recover_MaxTime.AddSeconds(0 - GetAutoGaugeRecoverTime());

            AutoRecoverLevel = Mathf.Clamp(AutoRecoverLevel + 1, 0, 110);

			AutoGauge_Recover_MaxTime = NewEndTime.AddSeconds(GetAutoGaugeRecoverTime());
		}
		else
		{
			AutoRecoverLevel = Mathf.Clamp(AutoRecoverLevel + 1, 0, 110);
		}

		if(!AutoObject.activeSelf){
			AutoObject.SetActive(true);
		}
	}

    public void RechargeAutoGauge()
    {
		AutoGauge = GetMaxAutoGauge();
		// Both timers go back to the idle sentinel so Update stops the countdown.
		AutoGauge_Recover_Timer = AutoGauge_Recover_MaxTime = DateTime.MaxValue;
    }

	public static DateTime GetJamReceiveTime() {
		return JamReceive_Time;
	}

	public static void SetJamReceiveTime(DateTime _now) {
		JamReceive_Time = _now;
	}


	//---------------------------------------------------------------------------
	//- Save & Load
	//---------------------------------------------------------------------------

	private void LoadDataFromLocal()
	{
		// One file per user ID under the persistent data path.
		SaveDataPath = Application.persistentDataPath + "/SubCharacterData" + NetworkConstant.GetUserID();
		if (File.Exists(SaveDataPath))
		{
			try
			{
				FileStream stream = File.Open(SaveDataPath, FileMode.Open, FileAccess.Read);
				CryptoStream crypStream = new CryptoStream(stream, des.CreateDecryptor(), CryptoStreamMode.Read);
				StreamReader reader = new StreamReader(crypStream);
				string data = reader.ReadToEnd();
				crypStream.Close();
				stream.Close();

				// Text after '@' is the user ID that saved it; a different ID still loads first
				// and then resets everything with SetZero.
				if (data.IndexOf('@') == -1)
				{
					LoadData(data);
				}
				else
				{
					string[] Data = data.Split('@');
					LoadData(Data[0]);

					if (Data[1] != NetworkConstant.GetUserID()) SetZero();
				}

				return;
			}
			catch (Exception e)
			{
				// Any read, decrypt or parse error resets to defaults.
				Debug.LogException(e);
				SetZero();
				return;
			}
		}

		SetZero();
		
		SaveDataPath = Application.persistentDataPath + "/SubCharacterData" + NetworkConstant.GetUserID();
	}

	private void LoadDataFromServer()
	{
		SaveDataPath = Application.persistentDataPath + "/SubCharacterData" + NetworkConstant.GetUserID();

		// With no server data the static arrays keep whatever they already hold.
		if( GameManager.ServerSaveData == string.Empty ){
			return;
		}

		// The fifth '#' field of the server string holds the same format LoadData reads.
		string data = GameManager.ServerSaveData.Split('#')[4];
		if (data.IndexOf('@') != -1)
		{
			string[] Data = data.Split('@');
			LoadData(Data[0]);

			if (Data[1] != NetworkConstant.GetUserID()) SetZero();
		}
		else
		{
			LoadData(data);
		}
	}

	private void LoadDataForWar()
	{
		string _strPath = NetworkConstant.GetRankWarSavePath();
		if (File.Exists(_strPath))
		{
			try
			{
				FileStream _stream = File.Open(_strPath, FileMode.Open, FileAccess.Read);
				CryptoStream _crypStream = new CryptoStream(_stream, des.CreateDecryptor(), CryptoStreamMode.Read);
				StreamReader _reader = new StreamReader(_crypStream);
				string _strData = _reader.ReadToEnd();
				_crypStream.Close();
				_stream.Close();
                
				string[] _arrData = _strData.Split('#');
				// War data counts only when its stored war count matches the current one;
				// otherwise war levels reset.
				if(_arrData[NetworkConstant.RankWarDataIdx_WarCount] == RankWarInfoManager.WarCount)
				{
					string[] _arrCharData = _arrData[NetworkConstant.RankWarDataIdx_Character].Split('@');
					LoadDataForWar(_arrCharData[0]);
					if (_arrCharData[1] != NetworkConstant.GetUserID())
					{
						SetZeroForWar();
					}
				}
				else
				{
					SetZeroForWar();
				}

				return;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				SetZeroForWar();
				return;
			}
		}

		SetZeroForWar();
	}

	private void LoadData(string _data)
    {
		// Format: "rod,level,clone|" per sub character, then "/use|recover|gauge|timer|maxtime",
		// then optional "/jam time", "/item time" and "/main clone"; without '/' only the list is
		// present.
		string[] Datas;
		if (_data.IndexOf('/') != -1)
		{
			// 서브 캐릭터 오토 저장 시작 /

			string[] Spilts = _data.Split('/');
			Datas = Spilts[0].Split('|');

			string[] Auto = Spilts[1].Split('|');
			AutoUseLevel = Convert.ToInt32(Auto[0]);
			AutoRecoverLevel = Convert.ToInt32(Auto[1]);

			AutoGauge = Convert.ToSingle(Auto[2]);
			AutoGauge_Recover_Timer = DateTime.ParseExact(Auto[3], "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			AutoGauge_Recover_MaxTime = DateTime.ParseExact(Auto[4], "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			// MaxValue saved to the second comes back as a year-9999 date, so it is mapped back to
			// the exact sentinel that the equality checks expect.
			if (AutoGauge_Recover_MaxTime.Year == 9999)
			{
				AutoGauge_Recover_MaxTime = DateTime.MaxValue;
			}
			// 서브 캐릭터 오토 저장 끝 /

			// 서브 캐릭터 주스 리시브 저장 시작 /
			if(Spilts.Length >= 3)
			{
				JamReceive_Time = DateTime.ParseExact(Spilts[2], "yyyyMMddHH", CultureInfo.InvariantCulture);
	
				if(JamReceive_Time.Year == 0){
					JamReceive_Time = DateTime.MinValue;
				}
			}

			if(Spilts.Length >= 4){
				ItemReceive_Time = DateTime.ParseExact(Spilts[3], "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				if(ItemReceive_Time.Year == 0){
					ItemReceive_Time = DateTime.MinValue;
				}
			}

			if(Spilts.Length >= 5 && Spilts[4] != string.Empty){
				int _value = Convert.ToInt32(Spilts[4]);
				// A missing or non-positive main clone level is loaded as 1.
				if(_value <= 0){
					_value = 1;
				}
                MainCloneLevel = _value;
			}
			// 서브 캐릭터 주스 리시브 저장 끝 /
		} else {
			Datas = _data.Split('|');
		}

		// Stops at the shorter of array and entries; the empty entry after the trailing '|' fails
		// Level.Length > 1 and is skipped.
		for (int i = 0; i < Mathf.Min(SubRodLevels.Length, Datas.Length); ++i)
        {
			string[] Level = Datas[i].Split(',');
			if (Level.Length > 1)
			{
				SubRodLevels[i] = Convert.ToInt32(Level[0]); // SubRodLevel;
				// Owned sub characters are activated with their rod; -1 entries are left as they
				// are.
				if(SubRodLevels[i] != -1){
					SubCharacters[i].gameObject.SetActive(true);
					SetSubRod(i);
				}


				SubCharLevels[i] = Convert.ToInt32(Level[1]); // SubLevel;

				if (Level.Length > 2 && Level[2] != string.Empty)
				{
					int _value = Convert.ToInt32(Level[2]);
					if (_value <= 0)
					{
						_value = 1;
					}
					SubCloneLevels[i] = _value; // SubCloneLevel;
					SubCharacters[i].SetCloneCount(SubCloneLevels[i]);
				}
			}
        }
    }

	private void LoadDataForWar(string _data)
	{
		// War format is "rod,level,clone|" per sub character then "/main clone"; the level field
		// is not read.
		string[] Spilts = _data.Split('/');
        string[] Datas = Spilts[0].Split('|');

		for (int i = 0; i < Mathf.Min(SubRodLevelsWar.Length, Datas.Length); ++i)
		{
			string[] Level = Datas[i].Split(',');
			if (Level.Length > 1)
			{
				SubRodLevelsWar[i] = Convert.ToInt32(Level[0]); // SubRodLevel;
				if(SubRodLevelsWar[i] == -1 && SubRodLevels[i] != -1) //data null인데 farm데이터가 존재하면 부캐 활성화 
				{
					SubRodLevelsWar[i] = 0;
				}

				if (SubRodLevelsWar[i] != -1)
				{
					// Index 5 gets its rod but is neither activated nor given a clone count here.
					if(i != 5){
						SubCharacters[i].gameObject.SetActive(true);
					}
					SetSubRod(i);
				}

				if (Level.Length > 2 && Level[2] != string.Empty)
				{
					SubCloneLevelsWar[i] = Convert.ToInt32(Level[2]); // SubCloneLevel;
					if(i != 5){
						SubCharacters[i].SetCloneCount(SubCloneLevelsWar[i]);
					}

				}
			}
		}

		// A missing second part throws, and the caller then resets war data.
		MainCloneLevelWar = Convert.ToInt32(Spilts[1]);
	}

	/// <summary>
	/// Static so it can run before Instance exists, but the arrays must already be allocated; the
	/// Instance part resets sub character visuals, the gauge and the jam time.
	/// </summary>
	public static void SetZero()
	{
		for (int i = 0; i < SubRodLevels.Length; ++i)
		{
			SubRodLevels[i] = -1;
		}

		for (int i = 0; i < SubCharLevels.Length; ++i)
		{
			SubCharLevels[i] = 0;
		}

		for (int i = 0; i < SubCloneLevels.Length; ++i)
		{
			SubCloneLevels[i] = 1;
		}

		AutoUseLevel = 0;
		AutoRecoverLevel = 0;
        
        MainCloneLevel = 1;

		if (Instance != null)
		{
			for (int i = 0; i < Instance.SubCharacters.Length; ++i)
			{
				Instance.SubCharacters[i].SetRod(0);
				Instance.SubCharacters[i].SetCloneCount(1);
			}
			Instance.AutoGauge = 0;
			Instance.AutoGauge_Recover_Timer = DateTime.MaxValue;
			Instance.AutoGauge_Recover_MaxTime = DateTime.MaxValue;
			JamReceive_Time = DateTime.MinValue;
		}
	}

	/// <summary>
	/// Each farm-owned sub character is bought once from -1, giving war rod 0 and activation; needs
	/// Instance to be set.
	/// </summary>
	private static void SetZeroForWar()
	{
		for (int i = 0; i < SubRodLevelsWar.Length; ++i)
		{
			SubRodLevelsWar[i] = -1;

			if (SubRodLevels[i] >= 0)
			{
				Instance.BuySubRod(i);
			}
		}

		for (int i = 0; i < SubCloneLevelsWar.Length; ++i)
		{
			SubCloneLevelsWar[i] = 1;
			Instance.SubCharacters[i].SetCloneCount(1);
		}
        
		MainCloneLevelWar = 1;
	}

	/// <summary>
	/// Writes the format LoadData reads; times use yyyyMMddHHmmss, so the MaxValue sentinel is
	/// written as year 9999.
	/// </summary>
	public static string GetSaveData()
	{
		string _data = string.Empty;
		for (int i = 0; i < Instance.GetMaxSubCharacter(); ++i)
		{
			_data += SubRodLevels[i].ToString() + "," + SubCharLevels[i].ToString() + "," + SubCloneLevels[i].ToString() + "|";
        }

		_data += "/";
		_data += AutoUseLevel.ToString() + "|";
		_data += AutoRecoverLevel.ToString() + "|";
		_data += Instance.AutoGauge.ToString("0.00") + "|";
		_data += Instance.AutoGauge_Recover_Timer.ToString("yyyyMMddHHmmss") + "|";
		_data += Instance.AutoGauge_Recover_MaxTime.ToString("yyyyMMddHHmmss");

		//ItemReceive last save
		_data += "/";
		_data += JamReceive_Time.ToString("yyyyMMddHH");

		_data += "/";
		_data += ItemReceive_Time.ToString("yyyyMMddHHmmss");

		_data += "/" + MainCloneLevel;
		return _data;
	}

	/// <summary>
	/// Character levels here come from the farm array, since there is no war copy.
	/// </summary>
	public static string GetSaveDataForWar()
	{
		string _data = string.Empty;
		for (int i = 0; i < Instance.GetMaxSubCharacter(); ++i)
		{
            _data += SubRodLevelsWar[i].ToString() + "," + SubCharLevels[i].ToString() + "," + SubCloneLevelsWar[i].ToString() + "|";
		}

		_data += "/" + MainCloneLevelWar;
		return _data;
	}

	public static void DeleteData(string _userID)
	{
		if (File.Exists(SaveDataPath))
		{
			File.Delete(SaveDataPath);
		}
	}

	/// <summary>
	/// Saves on both gaining and losing focus; regaining focus checks recovery against the wall
	/// clock so time away counts.
	/// </summary>
	void OnApplicationFocus(bool _isFocus)
	{
		SaveData();

		if (_isFocus)
		{
			StartCoroutine(RecoverTimeCheck());
		}
	}

	public void SaveData()
    {
		// Nothing to save before Awake has allocated the arrays.
		if (SubRodLevels == null)
		{
			return;
		}

		// Appends '@' and the user ID, which LoadDataFromLocal compares on load.
		byte[] save = Encoding.UTF8.GetBytes(GetSaveData() + '@' + NetworkConstant.GetUserID());

        //초기화
		if (File.Exists(SaveDataPath))
        {
			// Truncation is needed because OpenOrCreate does not shorten the file, and a shorter
			// ciphertext would otherwise leave old trailing bytes.
			File.WriteAllText(SaveDataPath, string.Empty);
        }

        //데이터 삽입
        try
        {
			FileStream stream;
			stream = File.Open(SaveDataPath, FileMode.OpenOrCreate);
			CryptoStream crypStream = new CryptoStream(stream, des.CreateEncryptor(), CryptoStreamMode.Write);
			crypStream.Write(save, 0, save.Length);
			crypStream.Close();
			stream.Close();
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }
    }

	IEnumerator RecoverTimeCheck()
	{
		// Waits one frame, then uses the wall clock.
		yield return null;

		DateTime ServerNow = DateTime.Now;
		// When idle with an empty gauge it starts recovery now; when recovery passed its end while
		// away it refills, and in both running cases the clock is resynced to now for Update to
		// continue.
		if (AutoGauge_Recover_MaxTime == DateTime.MaxValue)
		{
			if (AutoGauge <= 0)
			{
				AutoGauge_Recover_Timer = ServerNow;
                AutoGauge_Recover_MaxTime = AutoGauge_Recover_Timer.AddSeconds(GetAutoGaugeRecoverTime());
			}
		}
		else
		{
			if (DateTime.Compare(ServerNow, AutoGauge_Recover_MaxTime) > 0)
			{
				AutoGauge = GetMaxAutoGauge();
                AutoGauge_Recover_MaxTime = DateTime.MaxValue;
			}
			AutoGauge_Recover_Timer = ServerNow;
		}
	}
}

/*
 * Drives the in-game overlay for the fever gauge, the pop-up dialogs and the gem-use confirm
 * dialog, and keeps the fever gauge between sessions. AddFeverGauge fills the shared fevergauge
 * field. When the gauge is full it alternates between starting a random minigame and entering
 * MenuState.Fever, whose coroutine drains the gauge each frame until SetFeverEnd resets the state.
 * The Popup_Message string drives pop-ups: SetPopup sets it, isOnPopup tests it, and GUI_Exit
 * draws the dialog it names on each OnGUI pass and clears it to close. isOnMenu and
 * isMenuChangeable poll every sub-UI, and SetMenuOff returns to MenuState.None only when no locked
 * process is running. LoadDataFromFile and SaveData keep the gauge in a DES-encrypted file named
 * per user id.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

using com.jaltano.net;

public partial class ingameUI : MonoBehaviour {
	/// <summary>
	/// Which main overlay is active. None means no menu, and isOnMenu, isMenuChangeable and
	/// SetMenuOff all test against None. Fever is also a value here, so a running fever counts as
	/// an open menu.
	/// </summary>
	public enum MenuState {
		None,
		Menu1,
		Menu2_Sub,
		Menu2,
		Menu3,
		Menu4,
		Rullet,
		RulletToday,
		RulletPoint,
		Fever,
		PlayInfo,
		Notice,
		Skin,
		OfferWall,
		OfferWall_Shock,
		VIP,
		RulletVIP,
		GiftBox,
		DailyGift,
		DailyMission,
		ToVipShop,
		Rate,
		Rebirth,
	}

	private delegate void RebirthProcess();

	/// <summary>
	/// Callback type run by the gem-use dialog's confirm button; SetJamUsePopup stores it in
	/// OnUseJamCallback.
	/// </summary>
	public delegate void OnUseJamItemBuyDelegate();

	/// <summary>
	/// Compares a server war count with the stored one. When they differ, it refills every daily
	/// minigame and point-roulette allowance, zeroes the single war data and flags the change.
	/// refresh_warcount_process blocks an overlapping second run and is cleared on both exits.
	/// </summary>
	private IEnumerator RefreshWarCount(string _warcount) {
		if (!Rank.enabled || refresh_warcount_process) {
			yield break;
		}

		refresh_warcount_process = true;
		// Any difference between the strings means a new round; equal strings skip all the resets.
		if (RankWarInfoManager.MoneyWarCount != _warcount) {
			PlayInfoManager.RulletPoint_TodayLeftCount = PlayInfoManager.RulletPoint_MaxCount;
			PlayInfoManager.Minigame1_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
			PlayInfoManager.Minigame2_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
			PlayInfoManager.Minigame3_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
			PlayInfoManager.Minigame4_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
			PlayInfoManager.Minigame5_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
			PlayInfoManager.Minigame6_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
			PlayInfoManager.Minigame1_BestRewardCount = PlayInfoManager.Minigame_MaxBestReward;
			PlayInfoManager.Minigame2_BestRewardCount = PlayInfoManager.Minigame_MaxBestReward;
			PlayInfoManager.Minigame3_BestRewardCount = PlayInfoManager.Minigame_MaxBestReward;
			PlayInfoManager.Minigame4_BestRewardCount = PlayInfoManager.Minigame_MaxBestReward;
			PlayInfoManager.Minigame6_BestRewardCount = PlayInfoManager.Minigame_MaxBestReward;
			RankWarInfoManager.SetZeroSingle();
			RankWarInfoManager.MoneyWarCount = _warcount;
			RankWarInfoManager.isWarCountChanged = true;
		}
		// Checked separately, so a flag left set by an earlier run is still handled even when the
		// counts matched this time.
		if (RankWarInfoManager.isWarCountChanged) {
			// Waits one frame at a time so the notice never lands on an open popup or menu.
			// isOnMenu also returns true while mState is not None, for example during fever.
			while (isOnMenu()) {
				yield return null;
			}

			SetMenuOff ();
			message.ClearUI ();
			Rank.mState = RankUI.State.RankWar;
			Rank.SendMessage("RequestWarRankHistory");
			SetPopup("新一轮的金钱大战已经开始！");
			// Cleared only after the popup is set, so the notice appears once per change.
			RankWarInfoManager.isWarCountChanged = false;

			refresh_warcount_process = false;
			yield break;
		}

		refresh_warcount_process = false;
	}
	
	/// <summary>
	/// Drawn only while the boss, ad and guide layers are hidden, so the gauge never overlaps them.
	/// </summary>
	void GUI_Fever() {
		if (!boss.isOnUI ()
			&& !adLayer.isOnUI ()
			&& !guideUI.isOnUI ()) {
			GUI.DrawTexture(ScreenRateUI.mRect(110, 14, 400, 44), FeverGauge_BG);
			// The group width scales with fevergauge: at 50 the 393-unit bar is clipped to 196.5
			// units. The image inside keeps its full size, so it is cropped rather than stretched.
			GUI.BeginGroup(ScreenRateUI.mRect(113, 19, 393f * (fevergauge / 100f), 33));
			GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, 0, 393, 33), FeverGauge_Img);
			GUI.EndGroup();
		}
	}

	/// <summary>
	/// Each call adds FeverUpRate times the ability and character multipliers; for example, a rate
	/// of 5 with both multipliers at 1.2 adds 7.2. The sum is capped to exactly 100 only once it
	/// reaches that value.
	/// </summary>
	public void AddFeverGauge() {
		fevergauge = fevergauge + FeverUpRate * AbilityManager.AddFevergauge * charactercontrol.Instance.GetSubFeverBonus();
		if (fevergauge >= 100) {
			fevergauge = 100;
			PlayInfoManager.FeverCount ++;

			// FeverCount parity picks the reward. Odd counts start fever and even counts start a
			// minigame, so the first full gauge gives fever and the second gives a minigame.
			if (PlayInfoManager.FeverCount % 2 == 0) {
				fevergauge = 0;
				mState = MenuState.None;

				// The integer overload of Random.Range excludes its upper bound, so value is 1, 2,
				// 3 or 4, cast straight to MinigameManager.MinigameState.
				int value = UnityEngine.Random.Range(1, 5);
				minigame.SetState((MinigameManager.MinigameState)value);
			} else {
				mState = MenuState.Fever;

				SetMessage("无敌！！", null, false);
				FeverSound.Play ();

				// Starting by name lets StopCoroutine("StartFever") stop it.
				StartCoroutine("StartFever");
			}
		}
	}

	/// <summary>
	/// Waits until the gem-use dialog is closed and the ad-booster choice is no longer -1. It then
	/// fires the cloud animation and the ability hook, pauses 0.85 seconds, and starts the money,
	/// character and roulette fever effects.
	/// </summary>
	private IEnumerator StartFever() {
		while (isOnJamusePopup () || moneyapear.Instance.FeverAdBooster == -1) {
			yield return null;
		}

		GameObject.Find ("Cloud").GetComponent<Animator> ().SetTrigger ("FeverExplo");

		AbilityManager.OnFever ();

		yield return new WaitForSeconds(0.85f);

		moneyapear.Instance.StartFever ();
		charactercontrol.Instance.SetFever ();
		rulletpoint.SetObject ();

		while (mState == MenuState.Fever) {
			// At 22.222222 per second a full gauge of 100 empties in 4.5 seconds. An empty gauge
			// does not end the loop; only mState leaving Fever does, as SetFeverEnd makes it.
			fevergauge = Mathf.Clamp(fevergauge - 22.222222f * Time.deltaTime, 0, 100);

			yield return null;
		}
	}

	/// <summary>
	/// Every call clears on-screen messages first. The nickname popup is dropped entirely while
	/// Rullet_DateCheck_Today is still DateTime.MaxValue.
	/// </summary>
	public void SetPopup(string _val) {
		message.ClearUI();

		if (_val == Popup_str_SetNickname) {
			if(Rullet_DateCheck_Today == DateTime.MaxValue) {
				return;
			}

			// The nickname popup is allowed if no change was ever recorded (MaxValue) or today is
			// strictly past last change + 30 days. For a change on day 1, day 31 compares equal
			// and gets the limit message, while day 32 opens the editor.
			if(moneymanager.LastChangeNickname == DateTime.MaxValue || DateTime.Compare(Rullet_DateCheck_Today, moneymanager.LastChangeNickname.AddDays(30)) > 0) {
				Popup_Message = _val;
			} else {
				Popup_Message = "昵称每30日可以更换一次";
			}
		} else {
			Popup_Message = _val;
		}
	}
	/// <summary>
	/// An empty string means no popup. Any other value blocks isOnMenu and isMenuChangeable until
	/// GUI_Exit clears it.
	/// </summary>
	public bool isOnPopup() {
		return Popup_Message != string.Empty;
	}
	/// <summary>
	/// Draws the popup named by Popup_Message over a half-transparent backdrop. It uses depth 2 so
	/// the gem-use dialog at depth 1 draws in front of it. Its branches are the nickname editor,
	/// the roulette rebirth input, and a generic message with one or two buttons.
	/// </summary>
	void GUI_Exit() {
		GUI.depth = 2;
		GUI.enabled = true;
		GUI.color = new Color(1, 1, 1, 0.5f);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackBG);
		GUI.color = Color.white;
		GUI.skin.button.normal.textColor = Color.white;
		GUI.skin.button.active.textColor = Color.white;
		GUI.skin.button.hover.textColor = Color.white;
		GUI.skin.button.fontSize = ScreenRateText.FontSize (25);
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;

		if (Popup_Message == Popup_str_SetNickname) {
			GUI.color = new Color(1, 1, 1, 0.5f);
			GUI.DrawTexture(new Rect(0, 0, 2000, 4000), BlackBG);
			GUI.color = Color.white;
			GUI.skin.button.normal.textColor = Color.white;
			GUI.skin.button.active.textColor = Color.white;
			GUI.skin.button.hover.textColor = Color.white;
			GUI.skin.button.fontSize = ScreenRateText.FontSize (25);
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;

			GUI.DrawTexture(ScreenRateUI.mRect(95, 373, 450, 350), Image_Bg);

			GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.Label(ScreenRateUI.mRect(110, 410, 420, 270), Popup_str_SetNickname);

			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);

			GUI.skin.textField.normal.background = (Menu_Node_BG[1] as Texture2D);
			GUI.skin.textField.hover.background = (Menu_Node_BG[1] as Texture2D);
			GUI.skin.textField.active.background = (Menu_Node_BG[1] as Texture2D);
			GUI.skin.textField.fontSize = ScreenRateText.FontSize (25);
			GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
			GUI.skin.textField.normal.textColor = Color.white;
			
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			if (GUI.Button(ScreenRateUI.mRect(164, 643, 138, 66), "设置")) {
				// The popup is cleared before validation; the error dialogs' callbacks reopen it
				// with the typed text still in SetNickname_Label.
				SetPopup(string.Empty);

				if(SetNickname_Label.Length > 10) {
					SetJamUsePopup(delegate() {
						SetPopup(Popup_str_SetNickname);
					}, string.Empty, "昵称需在10字以内", false);
				} else if(SetNickname_Label == string.Empty || SetNickname_Label == "未指定") {
					SetJamUsePopup(delegate() {
						SetPopup(Popup_str_SetNickname);
					}, string.Empty, "请输入昵称", false);
				} else {
					// Stored as Base64 of the UTF-8 bytes, so any characters survive PlayerPrefs.
					// The date is then recorded and saved, so SetPopup's 30-day rule applies from
					// now.
					string encoded_nickname = Convert.ToBase64String(Encoding.UTF8.GetBytes(SetNickname_Label));
					PlayerPrefs.SetString(NetworkConstant.GetNicknameKey(), encoded_nickname);
					moneymanager.LastChangeNickname = Rullet_DateCheck_Today;
					moneymanager.instance.SaveDate ();

					SetJamUsePopup(delegate() {

					}, string.Empty, NetworkConstant.GetUserNickname() + "\n\n设置昵称", false);
				}
			}

			SetNickname_Label = GUI.TextField(ScreenRateUI.mRect(120, 525, 400, 100), SetNickname_Label);

			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			if (GUI.Button(ScreenRateUI.mRect(339, 643, 138, 66), "取消")) {
				Popup_Message = string.Empty;
			}
		} else if (Popup_Message == Popup_str_RulletRebirthCheck) {

			GUI.DrawTexture(ScreenRateUI.mRect(70, 168, 500, 800), Image_Bg);
			
			GUI.skin.label.fontSize = ScreenRateText.FontSize(19);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor = Color.red;

			
			GUI.Label(ScreenRateUI.mRect(100, 188, 440, 400), Popup_Message);

			GUI.skin.textField.normal.background = (Menu_Node_BG[1] as Texture2D);
			GUI.skin.textField.hover.background = (Menu_Node_BG[1] as Texture2D);
			GUI.skin.textField.active.background = (Menu_Node_BG[1] as Texture2D);
			GUI.skin.textField.fontSize = ScreenRateText.FontSize (25);
			GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
			GUI.skin.textField.normal.textColor = Color.white;

			// This branch draws only a cancel button; cancelling restores the field's default
			// prompt and closes menus.
			Popup_RebirthRullet_Input_str = GUI.TextField(ScreenRateUI.mRect(100, 600, 440, 100), Popup_RebirthRullet_Input_str);

			// 취소
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			if (GUI.Button(ScreenRateUI.mRect(251, 740, 138, 66), "取消")) {
				Popup_RebirthRullet_Input_str = "kakao会员编号";
				Popup_Message = string.Empty;
				SetMenuOff ();
			}

			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
		}
		else {
			GUI.DrawTexture(ScreenRateUI.mRect(95, 373, 450, 350), Image_Bg);
			
			// The not-VIP message uses a base font size of 18 instead of 22 before screen scaling.
			GUI.skin.label.fontSize = ScreenRateText.FontSize(22 + (Popup_Message == Popup_str_NotVIP ? -4 : 0));
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.Label(ScreenRateUI.mRect(110, 373, 420, 270), Popup_Message);

			// The wait message draws no buttons, so it stays until other code changes
			// Popup_Message.
			if (Popup_Message != Popup_str_Wait) {
				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.alignment = TextAnchor.MiddleCenter;
				// The confirm button sits at x 164 when a cancel button is also shown, and at 251
				// (centred) otherwise.
				if (GUI.Button(ScreenRateUI.mRect(isCancelabelPopup() ? 164 : 251, 663, 138, 66), "是")) {
					// Each case decides whether to clear the message. Exit and wrong-data quit the
					// app, the review cases open the store page and keep the message, and the item
					// case starts RequestReceiveItem without clearing it here.
					switch(Popup_Message) {
					case Popup_str_CheckNotice : Popup_Message = string.Empty; OpenNotice(); break;
					case Popup_str_Exit :
					case Popup_str_WrongData : Application.Quit(); break;
					case Popup_str_RankWar : Popup_Message = string.Empty; SetMenuOff(); Rank.mState = RankUI.State.RankWar; break;
					case Popup_str_To_Review:
					case Popup_str_To_Review_Event : Application.OpenURL("market://details?id=com.example.moneygame"); break;
					// Clears the warning, then starts whichever roulette matches the current
					// state; in other states it only closes the warning.
					case Popup_str_VIP_RulletWarning:
						Popup_Message = string.Empty;

						if(mState == MenuState.Rullet) {
							OnRulletStartButtonDown();
						} else if(mState == MenuState.RulletVIP) {
							OnRulletVIPStartButtonDown();
						}
						break;
					case Popup_str_Item_Go: StartCoroutine(RequestReceiveItem()); break;
						
					default: Popup_Message = string.Empty; break;
					}
				}

				if (isCancelabelPopup()) {
					GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
					GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
					GUI.skin.button.active.background = Buy_Money_Button_Img[1];
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					if (GUI.Button(ScreenRateUI.mRect(339, 643, 138, 66), "否")) {
						Popup_Message = string.Empty;
					}
				}
			}
		}
	}

	/// <summary>
	/// These popups get a second, cancel button; every other message shows only the confirm button.
	/// </summary>
	private bool isCancelabelPopup() {
		return	Popup_Message == Popup_str_Exit ||
				Popup_Message == Popup_str_RankWar ||
				Popup_Message == Popup_str_To_Review ||
				Popup_Message == Popup_str_To_Review_Event ||
				Popup_Message == Popup_str_VIP_RulletWarning ||
				Popup_Message == Popup_str_Item_Go;
	}

	/// <summary>
	/// Draws above GUI_Exit (depth 1 versus 2). With no custom label it asks to spend
	/// UseJamPopup_Price gems; otherwise it shows the label. Nulling OnUseJamCallback is what
	/// closes it.
	/// </summary>
	void GUI_UseJam() {
		GUI.depth = 1;
		GUI.enabled = true;
		GUI.color = new Color(1, 1, 1, 0.5f);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackBG);
		GUI.color = Color.white;

		if (UseJamPopup_Label == string.Empty) {
			GUI.DrawTexture(ScreenRateUI.mRect(145, 423, 350, 270), Image_Bg);
			
			GUI.skin.label.fontSize = ScreenRateText.FontSize(27);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.Label(ScreenRateUI.mRect(150, 443, 340, 170), string.Format("使用宝石 {0}个.\n是否继续?", UseJamPopup_Price));
		} else {
			GUI.DrawTexture(ScreenRateUI.mRect(145, 423, 350, 270), Image_Bg);
			
			GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.Label(ScreenRateUI.mRect(150, 443, 340, 170), UseJamPopup_Label);
		}
		
		GUI.skin.button.normal.textColor = Color.white;
		GUI.skin.button.active.textColor = Color.white;
		GUI.skin.button.hover.textColor = Color.white;
		GUI.skin.button.fontSize = ScreenRateText.FontSize (25);
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		
		if (isUseJamPopup_Selectable) {
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			if (GUI.Button(ScreenRateUI.mRect(184, 628, 108, 66), "是")) {
				// The callback runs before the field is nulled. A callback cannot chain a new
				// dialog through SetJamUsePopup, since the field is still set during the call.
				OnUseJamCallback();
				OnUseJamCallback = null;
			}
			
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			if (GUI.Button(ScreenRateUI.mRect(339, 628, 108, 66), "否")) {
				OnUseJamCallback = null;
			}
		} else {
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			// A non-selectable dialog still runs the callback on acknowledge, as the nickname
			// error dialogs rely on to reopen their popup.
			if (GUI.Button(ScreenRateUI.mRect(251, 628, 108, 66), "确认")) {
				OnUseJamCallback();
				OnUseJamCallback = null;
			}
		}
	}
	/// <summary>
	/// The first request wins: while a dialog is pending, later calls are dropped along with their
	/// price and label. _price is shown as text, so callers pass it already formatted.
	/// </summary>
	public void SetJamUsePopup(OnUseJamItemBuyDelegate _delegate, string _price, string _label = "", bool _isSelect = true) {
		if (OnUseJamCallback == null) {
			OnUseJamCallback = _delegate;
			UseJamPopup_Price = _price;
			UseJamPopup_Label = _label;
			isUseJamPopup_Selectable = _isSelect;
		}
	}
	public bool isOnJamusePopup() {
		return OnUseJamCallback != null;
	}

	/// <summary>
	/// Forwards to the message component; messages use error styling unless _isError is false.
	/// </summary>
	public void SetMessage(string _message, Texture _img = null, bool _isError = true, float _width = -1, float _height = -1) {
		message.SetMessage(_message, _img, _isError, _width, _height);
	}

	/// <summary>
	/// Darkens a bottom strip and a vertical bar. The bar's x is the bank object's x position taken
	/// as a fraction of screen width, so 0.5 puts it at mid-screen.
	/// </summary>
	public void GUI_MenuBlackout () {
		GUI.color = new Color(1, 1, 1, 0.5f);
		GUI.DrawTexture(ScreenRateUI.mRect(-2000, 1026, 4000, 110), BlackBG);
		Rect rt = ScreenRateUI.mRect(0, 135, 60, 850);
		rt.x = Screen.width * bank.transform.position.x;
		GUI.DrawTexture(rt, BlackBG);
		GUI.color = Color.white;
	}

	/// <summary>
	/// True for the four shop pages, including Menu2_Sub.
	/// </summary>
	public bool isOnShop() {
		return mState == MenuState.Menu1 || mState == MenuState.Menu2_Sub || mState == MenuState.Menu2 || mState == MenuState.Menu3 || mState == MenuState.Menu4 ? true : false;
	}
	
	/// <summary>
	/// True when anything covers play: a popup, any listed sub-UI, or any state other than None.
	/// RefreshWarCount waits on this.
	/// </summary>
	public bool isOnMenu() {
		if(isOnPopup()) {
			return true;
		} else if(bank.isOnUI()) {
			return true;
		} else if(ability.isOnUI()) {
			return true;
		} else if(builder.isOnUI()) {
			return true;
		} else if(Rank.isOnUI()) {
			return true;
		} else if(rulletpoint.IsOnObject()) {
			return true;
		} else if(blessing.isOnUI()) {
			return true;
		} else if(award.isOnUI()) {
			return true;
		} else if(minigame_layer.isOnUI()) {
			return true;
		} else if(layerUserInfo.isOnUI()) {
			return true;
		} else if(layerset.isOnUI()) {
			return true;
		} else if(pnCahsRwd.isOnUI()) {
			return true;
		} else if(rwdtips.isOnUI()) {
			return true;
		} else if(ranklayer.isOnUI()) {
			return true;
		} else if(minigame.isOnUI()) {
			return true;
		} else if(bingo.isOnUI()) {
			return true;
		} else if(boss.isOnUI()) {
			return true;
		} else if(hitEgg.isOnUI()) {
			return true;
		} else if(uipay.isOnUI()) {
			return true;
		} else if(uiHelp.isOnUI()) {
			return true;
		} else if(tipsShowUI.isOnUI()) {
			return true;
		} else if(guideUI.isOnUI()) {
			return true;
		} else if(achievementUI.isOnUI()) {
			return true;
		}

		return mState != MenuState.None;
	}
	/// <summary>
	/// Stricter than isOnMenu: a purchase in progress, a pending restore message or a shop page
	/// also block it, and it is true only when mState is None.
	/// </summary>
	public bool isMenuChangeable() {
		if(isOnPopup()) {
			return false;
		} else if(bank.isOnUI()) {
			return false;
		} else if(ability.isOnUI()) {
			return false;
		} else if(boss.isOnUI()) {
			return false;
		} else if (hitEgg.isOnUI ()) {
			return false;
		} else if(hitEgg.isOnUI()) {
			return false;
		} else if(uipay.isOnUI()) {
			return false;
		} else if(uiHelp.isOnUI()) {
			return false;
		} else if(builder.isOnUI()) {
			return false;
		} else if(tipsShowUI.isOnUI()) {
			return false;
		} else if(guideUI.isOnUI()) {
			return false;
		} else if(achievementUI.isOnUI()) {
			return false;
		} else if(ranklayer.isOnUI()) {
			return false;
		} else if(layerset.isOnUI()) {
			return false;
		} else if(pnCahsRwd.isOnUI()) {
			return false;
		} else if(rwdtips.isOnUI()) {
			return false;
		} else if(layerUserInfo.isOnUI()) {
			return false;
		} else if(minigame_layer.isOnUI()) {
			return false;
		} else if(blessing.isOnUI()) {
			return false;
		} else if(award.isOnUI()) {
			return false;
		} else if(rulletpoint.IsOnObject()) {
			return false;
		} else if(minigame.isOnUI()) {
			return false;
		} else if(bingo.isOnUI()) {
			return false;
		} else if(moneymanager.isPurchasing()) {
			return false;
		} else if(Option_Restore_Message != string.Empty) {
			return false;
		} else if(isOnShop()) {
			return false;
		}
		return mState == MenuState.None;
	}

	/// <summary>
	/// Ignored while the notice's option view is showing. From Menu2 it steps back to Menu2_Sub,
	/// and from a minigame it closes menus and lands on Menu2_Sub.
	/// </summary>
	public void OnBackPress() {
		if (Notice.NoticeView.activeSelf && Notice.Option_Notice.activeSelf) {
			return;
		}
		
		if(mState == MenuState.Menu2) {
			mState = MenuState.Menu2_Sub;
		} else if(minigame.isOnUI()) {
			SetMenuOff ();
			// Set after SetMenuOff, since that call resets mState to None.
			mState = MenuState.Menu2_Sub;
		} else {
			// An unresolved VIP level (-1) means the VIP_Check coroutine may still be pending, so
			// it is stopped before closing.
			if(mState == ingameUI.MenuState.VIP && VIP_Level == -1) {
				StopCoroutine("VIP_Check");
			}
			
			SetMenuOff();
		}
	}
	
	public void test()
	{
		mState = MenuState.None;
	}

	/// <summary>
	/// Returns early while a notice check, wrong-data popup, restore wait, point-roulette object or
	/// minigame is active.
	/// </summary>
	public void SetMenuOff() {
		if (Popup_Message == Popup_str_CheckNotice) {
			return;
		} else if (Popup_Message == Popup_str_WrongData) {
			return;
		} else if (Option_Restore_Message == Option_Restore_Message_Wait) {
			return;
		} else if (rulletpoint.IsOnObject ()) {
			return;
		} else if (minigame.isMinigameProcess) {
			return;
		} else if (!isrullet_on && Rullet_RodLevelup_val == -1 && !isPointRullet_CharLevelup && !isVIPRullet_CharAddClone && mState != MenuState.RulletToday && mState != MenuState.Fever && !moneymanager.isPurchasing()) {
			mState = MenuState.None;
			
			bank.SetMenu (false);
			minigame.SetMenuOff ();
			Rank.SetMenuOff();
			Notice.CloseNotice ();
			SetReadyRullet(false);
			Option_Restore_Message = string.Empty;
			
			if (Option_Restore_Before_HighQuality) {
				SetLowQualityMode (false);
			}
			
			// Scroll momentum stops, and the current offsets are copied into the before_ fields.
			menu1_scroll_speed = 0;
			menu2_scroll_speed = 0;
			menu3_scroll_speed = 0;

			before_menu1_scroll = menu1_scroll;
			before_menu2_scroll = menu2_scroll;
			before_menu3_scroll = menu3_scroll;
			// Closing menus also dismisses any pending gem-use dialog without running its
			// callback, and restores normal time scale.
			OnUseJamCallback = null;
			Time.timeScale = 1;
		}
	}
	/// <summary>
	/// Does nothing unless in fever. Leaving the Fever state is what ends StartFever's drain loop.
	/// </summary>
	public void SetFeverEnd() {
		if (mState == MenuState.Fever) {
			rulletpoint.OnEndFever();
			fevergauge = 0;
			// Daily-mission progress is requested only while a mission is active (level not -1)
			// and fewer than 5 are completed.
			if (moneymanager.DailyMissionLevel != -1 && moneymanager.DailyMissionCompleteCount < 5)
				StartCoroutine(RequestDailyMissionFever());
			mState = ingameUI.MenuState.None;
		}
	}
	
	/// <summary>
	/// Marks the daily item as bought and stores a 30-day window as second timestamps. The start is
	/// today's midnight via get_time_stamp, the end is 30*24*3600 = 2,592,000 seconds later, and
	/// the last-claim value is set to the start.
	/// </summary>
	public void SetBuyDailyGift() {
		moneymanager.isPurchaseDailyItem = true;
		PlayerPrefs.SetInt(moneymanager.ISPurchaseDailyItem, 1);

		int sec = moneymanager.get_time_stamp(DateTime.Today);
		Debug.Log ("开始时间===="+DateTime.Today);
		PlayerPrefs.SetInt (moneymanager.MonthCardStartTime, sec);
		
		int end_sec = sec + 30 * 24 * 3600;
		Debug.Log ("结束时间===="+DateTime.Today);
		SetPopup("恭喜获得300宝石");
		PlayerPrefs.SetInt (moneymanager.MonthCardEndTime, end_sec);
		PlayerPrefs.SetInt (moneymanager.MonthCardLastTime, sec);
	}
	
	/// <summary>
	/// Saves the choice as 1 or 0 under LowQuality, turns moneyapear.isShow off in low quality,
	/// shows the label, and has the character recount its clones.
	/// </summary>
	private void SetLowQualityMode(bool _val) {
		PlayerPrefs.SetInt ("LowQuality", (_val ? 1 : 0));
		
		moneyapear.isShow = !_val;
		LowQualityMode_Label.SetActive (_val);
		
		charactercontrol.Instance.SetAllCloneCount ();
	}
	
	/// <summary>
	/// Each notice opener clears messages and sets the Notice state before handing off to the
	/// notice component.
	/// </summary>
	public void OpenNotice () {
		message.ClearUI ();
		mState = MenuState.Notice;
		Notice.OpenNotice ();
	}
	
	public void OpenNoticeExit() {
		message.ClearUI ();
		mState = MenuState.Notice;
		Notice.OpenNoticeExit();
	}

	public void OpenNoticeCommu() {
		message.ClearUI ();
		mState = MenuState.Notice;
		Notice.OpenNoticeToCommunity ();
	}

	/// <summary>
	/// Restores time scale, as SetMenuOff does, before returning to None.
	/// </summary>
	public void CloseNotice() {
		Time.timeScale = 1;
		Notice.CloseNotice();
		mState = MenuState.None;
	}
	
	public float GetMenu1Scroll() {
		return menu1_scroll;
	}
	public float GetMenu2Scroll() {
		// Returns the scroll of whichever Menu2 page is showing, and 0 on any other state.
		return (mState == MenuState.Menu2 ? menu2_scroll : (mState == MenuState.Menu2_Sub ? menu2_sub_scroll : 0));
	}

	public int GetVIP_Level() {
		return VIP_Level;
	}
	/// <summary>
	/// VIP level times 0.1, so level 3 gives 0.3; non-VIP users get 0.
	/// </summary>
	public float GetBankInterestBonus() {
		if (IsVIPUser) {
			return VIP_Level * 0.1f;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Saves whenever focus changes, whether gained or lost, as well as on pause and quit.
	/// </summary>
	private void OnApplicationFocus() {
		SaveData ();
	}
	private void OnApplicationPause() {
		SaveData ();
	}
	private void OnApplicationQuit() {
		SaveData ();
	}

	/// <summary>
	/// Sets up the DES key and IV that SaveData also uses, and builds the per-user path, so this
	/// must run before any save can succeed.
	/// </summary>
	private void LoadDataFromFile() {
		des = new DESCryptoServiceProvider();
		des.Key = Encoding.ASCII.GetBytes("KEY00000");
		des.IV = Encoding.ASCII.GetBytes("IV000000");
		
		// The file name joins a fixed prefix with the user id, so each account keeps its own
		// gauge.
		SaveDataPath = Application.persistentDataPath + string.Concat("/FeverData" + NetworkConstant.GetUserID());
		
		if (File.Exists (SaveDataPath)) {
			try{
				FileStream fs = File.Open(SaveDataPath, FileMode.Open, FileAccess.Read);
				
				CryptoStream cs = new CryptoStream(fs, des.CreateDecryptor(), CryptoStreamMode.Read);
				StreamReader sr = new StreamReader(cs);
				
				string tmp = sr.ReadToEnd();
				
				cs.Close();
				fs.Close();
				
				// Clamped to 0–99.9, so a loaded gauge is always below the 100 threshold that
				// AddFeverGauge acts on. Read or parse failures are logged and leave the gauge as
				// it was.
				fevergauge = Mathf.Clamp (Convert.ToSingle(tmp), 0, 99.9f);
			}catch(Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
	
	public void SaveData() {
		// Skipped until LoadDataFromFile has built a path.
		if (SaveDataPath == string.Empty) {
			return;
		}
		
		byte[] data = Encoding.UTF8.GetBytes(fevergauge.ToString());
		
		if (File.Exists (SaveDataPath)) {
			// Truncated first because FileMode.OpenOrCreate does not shorten an existing file.
			// Without this, a shorter new ciphertext would leave old bytes at the end.
			File.WriteAllText(SaveDataPath, string.Empty);
		}
		
		try {
			FileStream fs = File.Open(SaveDataPath, FileMode.OpenOrCreate);
			CryptoStream encrypt = new CryptoStream(fs , des.CreateEncryptor() , CryptoStreamMode.Write);
			encrypt.Write(data, 0, data.Length);
			// Closing the CryptoStream writes the final padded block, so it happens before the
			// file is closed.
			encrypt.Close();
			fs.Close();
		}catch(Exception e) {
			Debug.Log(e);
		}
	}
	
	private void GotoShopOk() {
		OpenMenu3();
	}
}

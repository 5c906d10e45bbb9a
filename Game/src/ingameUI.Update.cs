/*
 * Runs the in-game screen once per frame. Update swaps the background on a timer, switches to
 * low-quality mode after a stretch without clicks, and turns button presses into mState changes,
 * popups and layer openings. It then scrolls whichever list the current state shows and handles
 * the roulette tabs. MenuScroll is the shared drag-and-glide routine: each list passes in its own
 * four ref floats, so its scroll state stays in that list's fields. NetWorkToBoss reads a JSON
 * reply carrying Boss_Switch, and the remaining methods set scroll positions and mState for
 * callers.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;
public partial class ingameUI : MonoBehaviour {
	void Update(){
		// redtimer counts down in seconds. At zero, the parity of bg_Level picks the sprite (even
		// shows bg_2, odd shows bg_1), and the increment makes the next swap pick the other one.
		// The reset to 30 * 60 gives 1800 seconds between swaps.
		redtimer -= Time.deltaTime;
		if (redtimer <= 0) {
			if(bg_Level%2 == 0){
				GamebgObject.GetComponent<SpriteRenderer>().sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/MainBG/bg_2", false);
			}else if(bg_Level%2 == 1){
				GamebgObject.GetComponent<SpriteRenderer>().sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/MainBG/bg_1", false);
			}
			bg_Level++;
			redtimer = 30 * 60;
		}
		// Grows until it reaches 1 and then stops; the last frame can push it slightly past 1.
		if (BuyCharLevel_timer < 1f) {
			BuyCharLevel_timer += Time.deltaTime;
		}
        // Any click restarts the idle count. If the idle check below switched to low quality, the
        // click restores high quality and hides the message.
        if (Input.GetMouseButtonDown(0))
        {
            AutoPause_Timer = 0;
            if (AutoPause_Before_High)
            {
				this.SetLowQualityMode(false);
                AutoPause_Before_High = false;
                AutoPause_Message.SetActive(false);
            }
        }
        // After AutoPause_Delay seconds without a click, low quality is forced on unless
        // PlayerPrefs LowQuality is already 1. AutoPause_Before_High marks that this path made the
        // switch, so a click can undo it.
        if (AutoPause_Timer < AutoPause_Delay)
        {
            AutoPause_Timer += Time.deltaTime;
        }
        else
        {
            if (PlayerPrefs.GetInt("LowQuality") != 1)
            {
                AutoPause_Before_High = true;
                AutoPause_Message.SetActive(true);
				this.SetLowQualityMode(true);
            }
        }

		if (this.isMenuChangeable()) {
			ButtonFrontBG.SetActive (false);
		} else {
			ButtonFrontBG.SetActive (true);
		}
		if (this.isMenuChangeable() && Button1.isDown ()) {
			mState = MenuState.Menu1;
			Rank.SetMenuOff();
            // Counts Menu1 nodes in order until CompareStr(money, price) is false, then steps back
            // one. Example: the check passes for nodes 0 and 1 and fails at 2, so the index ends
            // at 1 and scroll is -254. If the first node fails, the index is -1: scroll becomes
            // +254 while the item index clamps to 0. If every node passes, the index equals Count
            // and the item index clamps to Count - 1.
            int targetItemIndex = 0;
            foreach(moneymanager.Price_Node node in moneymanager.Menu1_Nodes)
            {
                if (!moneymanager.CompareStr(moneymanager.GetMoney(), node.price))
                {
                    targetItemIndex--;
                    break;
                }
                targetItemIndex++;
            }
            before_menu1_scroll = menu1_scroll = targetItemIndex * -254;
            Menu1_NowItem_Index = Mathf.Clamp(targetItemIndex, 0, moneymanager.Menu1_Nodes.Count - 1);
		}
		if (this.isMenuChangeable() && Button2.isDown ()) {
			mState = MenuState.Menu2_Sub;
			Rank.SetMenuOff();
		}
		if(this.isMenuChangeable() && Button3.isDown ())
		{
			OpenMenu3 ();
			Rank.SetMenuOff();
		}
		if(this.isMenuChangeable() && ButtonRank.isDown())
		{
			ranklayer.SetMenu (true);
		}
        if (this.isMenuChangeable() && Button4.isDown())
        {
			layerset.SetMenu(true);
        }
        // Only acts on Android. It finds the object by name and asks its ADBanner for an
        // interstitial.
        if (this.isMenuChangeable() && buttonReward.isDown() && Application.platform == RuntimePlatform.Android)
        {
			GameObject g = GameObject.Find (moneymanager.DYNAIMC_GAMEOBJECT_NAME);	
			ADBanner ad_banner = g.GetComponent<ADBanner>();
			ad_banner.ShowInterstitialAd();	
		}
        if (this.isMenuChangeable() && BtnHitEgg.isDown())
        {
			hitEgg.SetMenu(true);
            
        }
        if(this.isMenuChangeable()&&btn_help.isDown()){
			uiHelp.SetMenu(true);
        }
		if(!this.isOnMenu()&&SkinButton.isDown())
		{
			mState = MenuState.Skin;
		}
		if(!this.isOnMenu()&&DailyGiftButton.isDown())
		{
			mState = MenuState.DailyMission;
		}
		if (!this.isOnMenu () && CommunityButton.isDown ()) {
			this.OpenNoticeCommu();
		}
		RulletPointText.text = PlayInfoManager.RulletPoint.ToString ();
		JamText.text = moneymanager.NumToMoney (moneymanager.GetJam());
		if(!this.isOnMenu() && JamButton.isDown())
		{
			this.OpenMenu3();
			// The Jam shortcut opens Menu3 at the top; Button3 opens it at the last scroll
			// position.
			before_menu3_scroll = menu3_scroll = 0;
		}
		if (!this.isOnMenu () && Rullet_Button.isDown ()) {
			this.SetMenuOff ();
			moneyapear.Instance.ClearPlusMoney ();
			mState = MenuState.Rullet;
			message.ClearUI();
			MessageSound.Play();
			SetReadyRullet(true);
		}
		if (!this.isOnMenu () && CharacterCatButton.isDown ()) {
			mState = MenuState.Menu2_Sub;
			// Jumps the sub-character list to -1270, five rows of 254, and starts the
			// RequestReceiveItem coroutine.
			before_menu2_sub_scroll = menu2_sub_scroll = -1270;
			Rank.SetMenuOff ();
			StartCoroutine (RequestReceiveItem ());
		}
		// The message stays up while it is empty or equal to the wait text. Otherwise a click
		// outside the ability UI or the achievement UI clears it and restores high quality if the
		// restore had lowered it.
		if (Option_Restore_Message != string.Empty && Option_Restore_Message != Option_Restore_Message_Wait)
        {
            if (!this.ability.isOnUI() && Input.GetMouseButtonDown(0))
            {
                Option_Restore_Message = string.Empty;
                if (Option_Restore_Before_HighQuality)
                    this.SetLowQualityMode(false);
                Option_Restore_Before_HighQuality = false;
            }
            if (!this.achievementUI.isOnUI() && Input.GetMouseButtonDown(0))
            {
                Option_Restore_Message = string.Empty;
                if (Option_Restore_Before_HighQuality)
                    this.SetLowQualityMode(false);
                Option_Restore_Before_HighQuality = false;
            }
        }


		if (!this.isOnMenu () && btn_made.isDown ()) {
			builder.SetMenu(true);
		}
		if(!this.isOnMenu () && btn_achievement.isDown()){
			achievementUI.SetMenu(true);
		}
		if (!this.isOnMenu () && btn_game.isDown ()) {
			minigame_layer.SetMenu (true);
		}
		if(!this.isOnMenu() && btn_touch.isDown()){
			blessing.SetMenu(true);	
		}
        if(!this.isOnMenu() && buttonHead.isDown()){
			layerUserInfo.SetMenu(true);	
		}
		// Each list's scroll limit is (item count - visible rows) * row height, negated. For
		// example, 10 Menu1 nodes give (10 - 3) * 254 = -1778. Menu3 and GiftBox show 4 rows of
		// 190, and the offer wall uses 231-unit rows.
		switch (mState) {
		case MenuState.Menu1:
			MenuScroll (ref menu1_scroll_root, ref menu1_scroll, ref before_menu1_scroll, ref menu1_scroll_speed, (moneymanager.Menu1_Nodes.Count - 3) * 254 * -1);
			break;
		case MenuState.Menu2:
			MenuScroll (ref menu2_scroll_root, ref menu2_scroll, ref before_menu2_scroll, ref menu2_scroll_speed, (moneymanager.Menu2_Nodes.Count - 3) * 254 * -1);
			break;
		case MenuState.Menu2_Sub:
			MenuScroll (ref menu2_sub_scroll_root, ref menu2_sub_scroll, ref before_menu2_sub_scroll, ref menu2_sub_scroll_speed, (charactercontrol.Instance.GetMaxSubCharacter () + 1 - 3) * 254 * -1);
			break;
		case MenuState.Menu3:
			MenuScroll (ref menu3_scroll_root, ref menu3_scroll, ref before_menu3_scroll, ref menu3_scroll_speed, (moneymanager.Menu3_Nodes.Count - 4) * 190 * -1);
			break;
		case MenuState.GiftBox:
			MenuScroll (ref gift_scroll_root, ref gift_scroll, ref before_gift_scroll, ref gift_scroll_speed, (GiftBox_List.Count - 4) * 190 * -1);
			break;
		case MenuState.OfferWall_Shock:
			MenuScroll (ref offerwall_scroll_root, ref offerwall_scroll, ref before_offerwall_scroll, ref offerwall_scroll_speed, (CrossShockManager.Instance.AdList.Count - 3) * 231 * -1);
			break;
		
		case MenuState.Rullet:
			// Roulette input is accepted only when no spin, popup, jam popup, rod level-up pick,
			// character level-up or clone pick is active.
			if (!isrullet_on && !isOnPopup () && !isOnJamusePopup () && Rullet_RodLevelup_val == -1 && !isPointRullet_CharLevelup && !isVIPRullet_CharAddClone) {
				if (Rullet_Start_Button.isDown ()) {
                    // For a VIP user whose bank_money length is 3 or more, a warning popup
                    // replaces the spin.
                    if (IsVIPUser && moneymanager.bank_money.length >= 3)
                    {
						SetPopup(Popup_str_VIP_RulletWarning);
                    }
                    else
                    {
                        OnRulletStartButtonDown();
                    }
				}
				if (Rullet_Start_ADs_Button.isDown ()) {
					// Banked ad spins go through a confirm popup that spends one and starts
					// RulletResult by name, so that string must match the coroutine method. With
					// none banked, RequestRulletAD is called with false; the VIP tab passes true.
					if(moneymanager.RulletAdCount > 0){
						SetJamUsePopup (new OnUseJamItemBuyDelegate (() => {
							moneymanager.RulletAdCount--;
							isrullet_on = true;
							StartCoroutine ("RulletResult");
						}), string.Empty, string.Format ("是否要使用因观看广告获得的转转盘机会?\n还可以使用 {0}次.", moneymanager.RulletAdCount), true);
					}else{
						StartCoroutine ("RequestRulletAD", false);	
					}
				}
				if (Rullet_Tab_Today_Button.isDown ()) {
					mState = MenuState.RulletToday;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_Point_Button.isDown ()) {
					mState = MenuState.RulletPoint;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_VIP_Button.isDown ()) {
					mState = MenuState.RulletVIP;
					SetReadyRullet (true);
				}
				if (Rullet_Cancel_Button.isDown ()) {
					SetMenuOff ();
				}
			}
			break;
		case MenuState.RulletToday:
			if (!isrullet_on && !isTodayRullet_Requesting && Rullet_RodLevelup_val == -1 && !isPointRullet_CharLevelup && !isVIPRullet_CharAddClone) {
				if (Rullet_Today_Start_Button.isDown ()) {
					// isTodayRullet_Enable chooses between spinning now and asking the server. The
					// gate above blocks input while isTodayRullet_Requesting is set.
					if (isTodayRullet_Enable) {
						isrullet_on = true;
						StartCoroutine ("RulletTodayResult");
					} else {
						StartCoroutine ("RequestRulletToday");
					}
				}
				if (Rullet_Tab_Normal_Button.isDown ()) {
					mState = MenuState.Rullet;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_Point_Button.isDown ()) {
					mState = MenuState.RulletPoint;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_VIP_Button.isDown ()) {
					mState = MenuState.RulletVIP;
					SetReadyRullet (true);
				}
				if (Rullet_Cancel_Button.isDown ()) {
					// This tab's cancel clears the state and the ready flag directly; the other
					// tabs call SetMenuOff.
					mState = MenuState.None;
					SetReadyRullet (false);
				}
			}
			break;
		case MenuState.RulletPoint:
			if (!isrullet_on && Rullet_RodLevelup_val == -1 && !isPointRullet_CharLevelup && !isVIPRullet_CharAddClone) {
				if (Rullet_Point_Start_Button.isDown ()) {
					// The daily count is checked before the point balance, so a player with no
					// spins left sees that popup even when points are short. The second popup's
					// text gives 10 points as the minimum.
					if (moneymanager.CompareStr ("0", PlayInfoManager.RulletPoint_TodayLeftCount)) {
						SetPopup (string.Format ("已全部使用今日的积分转盘.\n每天积分转盘可使用 {0}次, 第二天重新运行游戏使用次数会再充值", "99"));
					} else if (!moneymanager.CompareStr (PlayInfoManager.RulletPoint, "10")) {
						SetPopup ("转盘积分不足.\n最少需要10积分才能转动转盘。 点击无敌模式时出现的翅膀钻石积累积分吧。");
					} else {
						isrullet_on = true;
						StartCoroutine ("RulletPointResult");
					}
				}
				if (Rullet_Tab_Normal_Button.isDown ()) {
					mState = MenuState.Rullet;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_Today_Button.isDown ()) {
					mState = MenuState.RulletToday;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_VIP_Button.isDown ()) {
					mState = MenuState.RulletVIP;
					SetReadyRullet (true);
				}
				if (Rullet_Cancel_Button.isDown ()) {
					SetMenuOff ();
				}
			}
			// Refreshed every frame, even while the gate above blocks input.
			Rullet_LeftPoint_Label.text = string.Format ("剩余分数 : {0}/100 | 今日剩余次数 : {1}", PlayInfoManager.RulletPoint, PlayInfoManager.RulletPoint_TodayLeftCount);
			break;
		case MenuState.RulletVIP:
			if (!isrullet_on && !isOnPopup () && !isOnJamusePopup () && Rullet_RodLevelup_val == -1 && !isPointRullet_CharLevelup && !isVIPRullet_CharAddClone) {
				if (Rullet_VIP_Start_Button.isDown ()) {
					if (IsVIPUser) {
                        if (moneymanager.bank_money.length >= 3)
                        {
							SetPopup(Popup_str_VIP_RulletWarning);
                        }
                        else
                        {
                            OnRulletVIPStartButtonDown();
                        }
					} else {
						SetPopup (Popup_str_NotVIP);
					}
				}
				if (Rullet_VIP_Start_ADs_Button.isDown ()) {
					if (IsVIPUser) {
						if (moneymanager.RulletVIPAdCount > 0) {
							SetJamUsePopup (new OnUseJamItemBuyDelegate (() => {
								moneymanager.RulletVIPAdCount--;
								isrullet_on = true;
								StartCoroutine ("RulletVIPResult");
							}), string.Empty, string.Format ("是否要使用因观看广告获得的转转盘机会?\n还可以使用 {0}次.", moneymanager.RulletVIPAdCount), true);
						} else {
							StartCoroutine ("RequestRulletAD", true);	
						}
					} else {
						SetPopup (Popup_str_NotVIP);
					}
				}
				if (Rullet_Tab_Normal_Button.isDown ()) {
					mState = MenuState.Rullet;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_Today_Button.isDown ()) {
					mState = MenuState.RulletToday;
					SetReadyRullet (true);
				}
				if (Rullet_Tab_Point_Button.isDown ()) {
					mState = MenuState.RulletPoint;
					SetReadyRullet (true);
				}
				// Leaves the roulette for the VIP screen. VIP_Check runs only while VIP_Level is
				// still -1.
				if (VIPButton.isDown ()) {
					SetMenuOff ();
					mState = MenuState.VIP;
					if (VIP_Level == -1) {
						StartCoroutine("VIP_Check");
					}

				}
				if (Rullet_Cancel_Button.isDown ()) {
					SetMenuOff ();
				}
			}
			Rullet_VIP_Price_Label.text = VIP_Rullet_Price + "宝石";
			Rullet_VIP_LEVEL_Label.text = IsVIPUser ? "您的VIP 等级 : " + VIP_Level : "您不是VIP用户";
			break;
		}
		// Pick lists for roulette rewards scroll alongside the state switch. They use 146-unit
		// rows with 5 visible, and the level-up list's count is based on GetMaxSubCharacter() - 3.
		if (Rullet_RodLevelup_val != -1) {
            MenuScroll(ref rullet_rod_scroll_root, ref rullet_rod_scroll, ref before_rullet_rod_scroll, ref rullet_rod_scroll_speed, (charactercontrol.Instance.GetMaxSubCharacter() + 1 - 5) * 146 * -1);
		}
		if (isPointRullet_CharLevelup) {
            MenuScroll(ref rullet_char_scroll_root, ref rullet_char_scroll, ref before_rullet_char_scroll, ref rullet_char_scroll_speed, (charactercontrol.Instance.GetMaxSubCharacter() - 3 - 5) * 146 * -1);
		}
		if (isVIPRullet_CharAddClone) {
            MenuScroll(ref rullet_clone_scroll_root, ref rullet_clone_scroll, ref before_rullet_clone_scroll, ref rullet_clone_scroll_speed, (charactercontrol.Instance.GetMaxSubCharacter() + 1 - 5) * 146 * -1);
		}

		// A LastBossTime of 0 means no stored time, so the request goes out at once. Otherwise it
		// waits until the current timestamp passes the stored one and shows a popup until then.
		if(this.isMenuChangeable()&&buttonBoss.isDown()){
			GameObject mg = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);	
			if(PlayerPrefs.GetInt(moneymanager.LastBossTime) != 0){
				int time_now_stamp = moneymanager.get_time_stamp(DateTime.Now);
				if(time_now_stamp >PlayerPrefs.GetInt(moneymanager.LastBossTime)){
						MainConnection mc = mg.GetComponent<MainConnection>();
						mc.ImageNetConnection(9);	
                }else
                {
					SetPopup("年兽正在为您准备红包，请稍后");
				}
			}else{
                MainConnection mc = mg.GetComponent<MainConnection>();
                mc.ImageNetConnection(9);
			}
		}
	}

	public void NetWorkToBoss(string data){

		// On Boss_Switch "1", stores now + BossButtonTime as the next allowed time, which the boss
		// button in Update compares against, then opens the boss layer.
		Hashtable bossReply = (Hashtable)MiniJSON.jsonDecode(data);
		Debug.Log("网络返回判断是否开启");
		if(string.Equals(bossReply["Boss_Switch"].ToString(),"1")){
			int time_now_stamp = moneymanager.get_time_stamp(DateTime.Now);	
			PlayerPrefs.SetInt(moneymanager.LastBossTime,time_now_stamp+moneymanager.BossButtonTime);
			boss.SetMenu(true);
		}else{
			SetPopup("年兽正在为您准备红包，请稍后");
		}
	}
	/// <summary>
	/// Keeps _scroll between _maxscroll and 0; a positive limit becomes 0, so a short list cannot
	/// move. On press, _root is set so that root - mouseY reproduces the current position and the
	/// content tracks the pointer. While held, _beforepos keeps the previous frame's value. On
	/// release, that one-frame delta becomes _speed. Otherwise the list glides by speed * 10 * dt
	/// while speed eases 5% toward 0 each frame: speed 20 at dt 0.016 moves 3.2 units, then speed
	/// becomes 19.
	/// </summary>
	public void MenuScroll(ref float _root, ref float _scroll, ref float _beforepos, ref float _speed, float _maxscroll)
	{
		if (_maxscroll > 0) {
			_maxscroll = 0;
		}
		if (Input.GetMouseButtonDown (0)) {
			_beforepos = _scroll;
			_root = _scroll + Input.mousePosition.y;
		}else if (Input.GetMouseButton (0)) {
			_beforepos = _scroll;
			_scroll = Mathf.Clamp(_root - Input.mousePosition.y, _maxscroll, 0);
		}else if (Input.GetMouseButtonUp (0)) {
			_speed = _scroll - _beforepos;
		}else{
			_scroll = Mathf.Clamp(_scroll + _speed * 10.0f * Time.deltaTime, _maxscroll, 0);
			_speed = Mathf.Lerp(_speed, 0, 0.05f);
		}
	}

	/// <summary>
	/// Rows hold three levels. For a sub character, row = level / 3. Level 8 (8 % 3 == 2) shows row
	/// 2 at -508, and level 7 shows row 1 at -254. The main character uses the GetMaxItem2 node,
	/// showing its own row at level 3 and the row above otherwise.
	/// </summary>
	public void SetMenu2Scroll()
	{
		if (Menu2_Char_Index == 0) {
			if (moneymanager.Menu2_Nodes[moneymanager.GetMaxItem2()].level == 3) {
				before_menu2_scroll = menu2_scroll = moneymanager.GetMaxItem2() * -254;
			}else{
				before_menu2_scroll = menu2_scroll = (moneymanager.GetMaxItem2() - 1) * -254;
			}
		}else{
			int row = charactercontrol.Instance.GetSubRodLevel(Menu2_Char_Index - 1) / 3;
			if (charactercontrol.Instance.GetSubRodLevel(Menu2_Char_Index - 1) % 3 == 2) {
				before_menu2_scroll = menu2_scroll = row * -254;
			}else{
				before_menu2_scroll = menu2_scroll = (row - 1) * -254;
			}
		}
	}

	public void OpenMenu3()
	{
		message.ClearUI ();
		// Builds display strings for the base MPS and for 3 * 3600 = 10800 seconds of it.
		Menu3_MPS_Pow = moneymanager.NumToWon (moneymanager.GetRootMPS());
		Menu3_Moneybomb_Pow = moneymanager.NumToWon (moneymanager.MulNumString(moneymanager.GetRootMPS(), 3.0f * 3600f));
		mState = MenuState.Menu3;
	}

	public void OpenPay()
	{
		message.ClearUI ();
		mState = MenuState.None;
	}

	public void OpenMinigamePassShop(){
		// Starts at the bottom of Menu3, the same limit Update's Menu3 case clamps to.
		menu3_scroll = (moneymanager.Menu3_Nodes.Count - 4) * 190 * -1;
		OpenMenu3 ();
	}
}

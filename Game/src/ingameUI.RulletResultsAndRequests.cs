using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SimpleJSON;
using Random = UnityEngine.Random;



public partial class ingameUI : MonoBehaviour
{
    /// <summary>
    /// Spins the VIP wheel. A single roll, rulletrate, picks the slice angle before the animation
    /// and the payout after it, so the two if-chains below must keep identical band limits or the
    /// wheel would show one prize and pay another.
    /// </summary>
    IEnumerator RulletVIPResult()
    {

        // Puts the wheel holder and the spinner back in a fixed pose, so every spin starts from
        // the same orientation.
        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, 22.5f);
        Rullet_Spinner.transform.rotation = Quaternion.identity;

        // This is the width of each of the two top slices: 7.5, plus the sub-character bonus, plus
        // 2.25 per VIP level. For example, with no bonus at VIP level 2 it is 7.5 + 4.5 = 12.
        float over_10_rate = 7.5f + charactercontrol.Instance.GetSubRulletResultBonus() + (this.IsVIPUser ? (float)VIP_Level * 2.25F : 0F);
        // The six lower slices always take 85 units, and the two top slices are added on top. With
        // a width of 12, maxrate is 109, so the 100x band covers 85–97 and the 110x band covers
        // 97–109. Together they get 24/109, about 22%, compared with 15/100 when the width is 7.5.
        float maxrate = 85f + (over_10_rate * 2f);
        // maxrate is a float, so the float overload is used and the roll falls anywhere in [0,
        // maxrate).
        float rulletrate = Random.Range(0, maxrate);

        float target_rangle = 0;
        RulletStartSound.Play();
        string result_message = string.Empty;
        string result_pow= string.Empty;

        // Each band sets the popup text, the multiplier shown as result_pow, and the landing
        // angle. The two lowest bands give the same rod reward but stop the wheel at different
        // angles.
        if (rulletrate < 10) 
        {
            result_message = "抽中魔法棒等级+3！";
            result_pow = "1";
            target_rangle += 337.5f;
        }
        else if (rulletrate >= 10 && rulletrate < 20)
        {
            result_message = "抽中魔法棒等级+3！";
            result_pow = "1";
            target_rangle += 157.5f;
        }
        else if (rulletrate >= 20 && rulletrate < 40)
        {
            result_message = "抽中现有金额20倍！";
            result_pow = "20";
            target_rangle += 67.5f;
        }
        else if (rulletrate >= 40 && rulletrate < 60)
        {
            result_message = "抽中每秒增加25倍！";
            result_pow = "25";
            target_rangle += 247.5f;
        }
        else if (rulletrate >= 60 && rulletrate < 72.5)
        {
            result_message = "抽中现有金额50倍！";
            result_pow = "50";
            target_rangle += 22.5f;
        }
        else if (rulletrate >= 72.5f && rulletrate < 85)
        {
            result_message = "抽中每秒增加60倍！";
            result_pow = "60";
            target_rangle += 202.5f;
        }
        else if (rulletrate >= 85 && rulletrate < (85f + over_10_rate))
        {
            result_message = "抽中现有金额100倍！";
            result_pow = "100";
            target_rangle += 112.5f;
        }
        else if (rulletrate >= (85f + over_10_rate))
        {
            result_message = "抽中每秒增加110倍！";
            result_pow = "110";
            target_rangle += 292.5f;
        }

        // The holder carries the chosen angle, and the "RulletStart" clip plays on the child
        // spinner, so the clip's motion happens on top of the chosen slice position.
        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, target_rangle);
        Rullet_Spinner.GetComponent<Animation>().Play("RulletStart");

        // Checks once per frame whether the clip is still playing, and continues to the end sound
        // and payout only after it stops.
        while (true)
        {
            if (!Rullet_Spinner.GetComponent<Animation>().isPlaying)
            {
                break;
            }

            yield return null;
        }
        RulletEndSound.Play();

        yield return new WaitForSeconds(1.5F);

        // The money and MPS values are read before the payout, so the popup can show the old value
        // next to the new one.
        Money before_money = new Money(moneymanager.GetMoney());
        Money before_mps = new Money(moneymanager.GetMPS());

        // Repeats the band limits of the first chain. The two rod bands pay nothing here; their
        // reward is handled further down by the text check on result_message.
        if (rulletrate < 10)
        {

        }
        else if (rulletrate >= 10 && rulletrate < 20)
        {
            
        }
        else if (rulletrate >= 20 && rulletrate < 40)
        {
            // Adds 19 times the current balance to the balance, which together with the balance
            // already held gives the 20x named in result_pow. The 50x and 100x bands follow the
            // same pattern with 49 and 99.
            moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), 19));
        }
        else if (rulletrate >= 40 && rulletrate < 60)
        {
            // The per-second bands add a multiple of GetRootMPS, while the popup shows GetMPS
            // before and after. The shown "before × multiplier" therefore uses the value from
            // GetMPS, not the root value.
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 24));
        }
        else if (rulletrate >= 60 && rulletrate < 72.5f)
        {
            moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), 49));
        }
        else if (rulletrate >= 72.5f && rulletrate < 85)
        {
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 59));
        }
        else if (rulletrate >= 85 && rulletrate < (85f + over_10_rate))
        {
            moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), 99));
            // Only the two top bands increase PlayInfoManager.RulletBestCount.
            PlayInfoManager.RulletBestCount++;
        }
        else if (rulletrate >= (85f + over_10_rate))
        {
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 109));
            PlayInfoManager.RulletBestCount++;
        }

		// Clears the spin flag once the payout is done; the popups and the save below still run
		// after this.
		isrullet_on = false;

        // Turns the landing angle into a slice index from 0 to 7: 337.5→0, 292.5→1, 247.5→2,
        // 202.5→3, 157.5→4, 112.5→5, 67.5→6, 22.5→7. For example, (22.5 − 337.5) / 45 = −7, and
        // its absolute value is 7.
        AbilityManager.OnRullet(Mathf.Abs((int)(((target_rangle - 337.5F) / 45F))));

        MessageSound.Play();

        // The popup branch is chosen by a substring of result_message. The three money-multiplier
        // texts share one marker, the three per-second texts share another, and the two rod texts
        // share a third. Any edited prize text must keep its marker, or no popup branch will match
        // it.
        if (result_message.Contains("现有金额"))
        {
            // Formats as text, blank line, "before * multiplier", then "= after". The after value
            // is read again from moneymanager now that the payout has been applied.
            string popup_message = string.Format("{0}\n\n{1} * {2}倍\n = {3}", 
                result_message,
                moneymanager.NumToWon(before_money),
                result_pow,
                moneymanager.NumToWon(moneymanager.GetMoney()));

            SetMessage(popup_message);
            Rullet_TotalMoney_Bonus.SetTrigger("RulletBonus");

            if (NetworkConstant.isRankWarScene())
            {
                // In the rank-war scene the multiplier is also stacked for ranking. It is parsed
                // back from the result_pow string, for example "50" becomes 50f.
                RankWarInfoManager.AddBonunsStackMoney(Convert.ToSingle(result_pow));
            }
        }

        else if (result_message.Contains("每秒"))
        {
            string popup_message = string.Format("{0}\n\n{1} * {2}倍\n = {3}",
                result_message,
                moneymanager.NumToWon(before_mps),
                result_pow,
                moneymanager.NumToWon(moneymanager.GetMPS()));

            SetMessage(popup_message);
            Rullet_MPS_Bonus.SetTrigger("RulletBonus");

            if (NetworkConstant.isRankWarScene())
            {
                RankWarInfoManager.AddBonunsStackMPS(Convert.ToSingle(result_pow));
            }
        }

        else if (result_message.Contains("魔法棒"))
        {
            // If the rod can still level up, only Rullet_RodLevelup_val is set to 3. If not, the
            // checks below choose a replacement prize.
            bool isLimited = !charactercontrol.Instance.isCanRodLevelup();
            bool isLimited_lvup = true;
            bool isLimited_copy = true;

            if (isLimited)
            {
                // Scans the sub characters, skipping Paper, Yellow, Pink and any with rod level
                // −1. The first counted one whose level is not 200 sets isLimited_lvup to false.
                // If none is counted, the flag stays true.
                for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                {
                    if (i == (int)charactercontrol.CharacterColor.Paper || i == (int)charactercontrol.CharacterColor.Yellow || i == (int)charactercontrol.CharacterColor.Pink)
                    {
                        continue;
                    }

                    if (charactercontrol.Instance.GetSubRodLevel(i) == -1)
                    {
                        continue;
                    }

                    if (charactercontrol.Instance.GetSubCharLevel(i) != 200)
                    {
                        isLimited_lvup = false;
                        break;
                    }
                }

                if (isLimited_lvup)
                {
                    // A main clone level below 100 already means a clone can still be given, so
                    // the sub-character scan below is skipped.
                    if (charactercontrol.MainCloneLevel < 100)
                    {
                        isLimited_copy = false;
                    }

                    if (isLimited_copy)
                    {
                        // Every sub character except Yellow that has a rod (rod level 0 or more)
                        // must have a clone level of at least 100. The first one below 100 clears
                        // isLimited_copy and ends the scan.
                        for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                        {
                            if (i == (int)charactercontrol.CharacterColor.Yellow)
                            {
                                continue;
                            }
                            if (charactercontrol.Instance.GetSubRodLevel(i) >= 0 && charactercontrol.Instance.GetSubCloneLevel(i) < 100)
                            {
                                isLimited_copy = false;
                            }

                            if (!isLimited_copy)
                            {
                                break;
                            }
                        }
                    }

                    // The replacement order is: a character level-up if any counted sub character
                    // is under 200; otherwise a clone if the main or any owned sub character is
                    // under clone level 100; otherwise one building level-up through
                    // builder.SetLevelUp(1).
                    if (isLimited_copy)
                    {
                        SetPopup("奖励赠送失效，作为弥补赠送10层建筑物扩建");
                        builder.SetLevelUp(1);
                        SetMessage("扩建建筑物10层！");
                    }
                    else
                    {
                        SetPopup("奖励赠送失效，作为弥补赠送人物复制");
                        // Only sets a flag here; no clone or level-up is applied inside this
                        // method.
                        this.isVIPRullet_CharAddClone = true;
                    }
                }
                else 
                {
                    SetPopup("魔法棒无法再升级，作为弥补赠送人物升级");
                    this.isPointRullet_CharLevelup = true; 
                }
            }
            else
            {
                this.Rullet_RodLevelup_val = 3;
            }


            
        }
        // The last result is shown and SaveDate is called for every band, including the rod band
        // whose reward is only set as a value or flag.
        Rullet_VIPLastResult_Label.text = "最后一次抽中的内容：" + result_message;
        moneymanager.instance.SaveDate();

    }
    /// <summary>
    /// Spins the rebirth wheel. After the animation it grants the prize, resets most game managers,
    /// writes back a short list of values, saves, and asks the player to confirm a reload of
    /// "GameScene".
    /// </summary>
    IEnumerator RulletRebirthResult()
    {

        RulletRebirth_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, 22.5f);
        RulletRebirth_Spinner.transform.rotation = Quaternion.identity;

        // Both arguments are int, so the int overload returns a whole number from 0 to 99. The
        // half-unit limits below therefore split the range as 13, 12, 13, 12, 13, 12, 13 and 12
        // values; for example, 0–12 gives the first band and 13–24 the second.
        float rulletrate = Random.Range(0, 100);
        float target_rangle = 0;
        RulletStartSound.Play();


        // Uses the same eight angles in the same band order as the VIP wheel.
        if (rulletrate < 12.5f)
        {
            target_rangle += 337.5f;
        }
        else if (rulletrate >= 12.5f && rulletrate < 25f)
        {
            target_rangle += 157.5f;
        }
        else if (rulletrate >= 25f && rulletrate < 37.5f)
        {
            target_rangle += 67.5f;
        }
        else if (rulletrate >= 37.5f && rulletrate < 50)
        {
            target_rangle += 247.5f;

        }
        else if (rulletrate >= 50 && rulletrate < 62.5f)
        {
            target_rangle += 22.5f;
        }
        else if (rulletrate >= 62.5f && rulletrate < 75)
        {
            target_rangle += 202.5f;
        }
        else if (rulletrate >= 75f && rulletrate < 87.5)
        {
            target_rangle += 112.5f;
        }
        else if (rulletrate >= 87.5f)
        {
            target_rangle += 292.5f;
        }

        RulletRebirth_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, target_rangle);
        RulletRebirth_Spinner.GetComponent<Animation>().Play("RulletStart");

        while (true)
        {
            if (!RulletRebirth_Spinner.GetComponent<Animation>().isPlaying)
            {
                break;
            }

            yield return null;
        }
        RulletEndSound.Play();

        yield return new WaitForSeconds(1.5F);


        // Prize amounts are kept as numeric strings for AddJam and AddNumString, and "0" adds
        // nothing.
        string rebirth_get_jam = "0";
        string rebirth_get_rulletpoint = "0";
        string result_message = string.Empty;

        // Starts as an empty delegate, so the Invoke below has a target even when no band adds a
        // character purchase.
        RebirthProcess process = delegate()
        {
        };

        if (rulletrate < 12.5f)
        {
            rebirth_get_jam = "7777";
            rebirth_get_rulletpoint = "7777";
            result_message = "获得宝石和翅膀宝石7777个！";
        }
        else if (rulletrate >= 12.5f && rulletrate < 25f)
        {
            rebirth_get_jam = "10000";
            rebirth_get_rulletpoint = "0";
            result_message = "获得1万个宝石并重新开始！";
        }
        else if (rulletrate >= 25f && rulletrate < 37.5f)
        {
            rebirth_get_jam = "2016";
            rebirth_get_rulletpoint = "2016";
            result_message = "获得翅膀宝石2016个！";
        }
        else if (rulletrate >= 37.5f && rulletrate < 50)
        {
            rebirth_get_jam = "3333";
            rebirth_get_rulletpoint = "0";
            // The character purchase is deferred into process, so it only runs after the reset
            // further down.
            process += delegate()
            {
                charactercontrol.Instance.BuySubRod((int)charactercontrol.CharacterColor.Paper);
            };
            result_message = "获得3333个宝石和一个吃货！";

        }
        else if (rulletrate >= 50 && rulletrate < 62.5f)
        {
            rebirth_get_jam = "9999";
            rebirth_get_rulletpoint = "0";
            process += delegate()
            {
                charactercontrol.Instance.BuySubRod((int)charactercontrol.CharacterColor.Yellow);
            };
            result_message = "获得9999个宝石和可爱的金鸡！";
        }
        else if (rulletrate >= 62.5f && rulletrate < 75)
        {
            rebirth_get_jam = "30000";
            rebirth_get_rulletpoint = "0";
            result_message = "获得3万个宝石并重新开始！";
        }
        else if (rulletrate >= 75f && rulletrate < 87.5)
        {
            rebirth_get_jam = "0";
            rebirth_get_rulletpoint = "100000";
            result_message = "获得10万个翅膀宝石并重新开始！";
        }
        else if (rulletrate >= 87.5f)
        {
            rebirth_get_jam = "50000";
            rebirth_get_rulletpoint = "0";
            result_message = "获得5万个宝石并重新开始！";
        }
        // The jam and wing-gem rewards are added before the values are saved, which is how they
        // survive the reset.
        moneymanager.AddJam(rebirth_get_jam);
        PlayInfoManager.RulletPoint = moneymanager.AddNumString(PlayInfoManager.RulletPoint, rebirth_get_rulletpoint);


        // save temp data
        string before_jam = moneymanager.GetJam();
        // Besides jam, only these values outlive the rebirth. Keeping another value needs both a
        // read here and a write back after the SetZero calls.
        string before_rulletpoint = PlayInfoManager.RulletPoint;
        string before_minigamepass  = PlayInfoManager.Minigame_Pass;
        int before_auto_uselevel = Character.GetAutoUseLevel();
        int before_auto_recoverlevel = Character.GetAutoRecoverLevel();
        int before_missionlevel = moneymanager.DailyMissionLevel;
        int before_missioncount = moneymanager.DailyMissionCompleteCount;
        System.DateTime before_lastmissiontime = moneymanager.LastMissionTime;

        // Resets the listed managers to their starting state. Everything saved above is written
        // back right after.
        moneymanager.SetZero();
        AbilityManager.SetZero();
        SupportObjManager.SetZero();
        BuildLayer.SetZero();
        PlayInfoManager.SetZero();
        RankWarInfoManager.SetZero();
        charactercontrol.SetZero();

        // return temp data
        moneymanager.Jam = before_jam;
        PlayInfoManager.RulletPoint = before_rulletpoint;
        PlayInfoManager.Minigame_Pass = before_minigamepass;
        Character.SetAutoLevelOnRebirth(before_auto_uselevel, before_auto_recoverlevel);
        moneymanager.LastMissionTime = before_lastmissiontime;
        moneymanager.DailyMissionLevel = before_missionlevel;
        moneymanager.DailyMissionCompleteCount = before_missioncount;

        // Runs the deferred character purchase on the reset and restored state, before SaveAllData
        // stores everything.
        process.Invoke();

	    Game_Manager.SaveAllData();

        fevergauge = 0;

        SaveData();


        // The scene reloads only when the player confirms the popup that carries the prize text.
        this.SetJamUsePopup(delegate
        {
            ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
        }, string.Empty, string.Format("{0}\n点击确认将重新开始游戏。", result_message), false);
    }

    /// <summary>
    /// Waits one frame at a time until the tutorial is passed. It then opens the notice outside the
    /// rank-war scene and stores and applies the "SkinMoney" skin when no skin is saved in
    /// PlayerPrefs.
    /// </summary>
    IEnumerator WaitForRulletToday()
    {
        while (!moneymanager.PassTutorial)
            yield return null;

        if (!NetworkConstant.isRankWarScene())
        {
            OpenNotice();
        }

        if (PlayerPrefs.GetString("Skin") == string.Empty)
        {
            if (PlayerPrefs.GetString("Skin") == string.Empty)
            {
                PlayerPrefs.SetString("Skin", "SkinMoney");
                charactercontrol.Instance.SkinChange(PlayerPrefs.GetString("Skin"));
            }

        }
    }

    
    /// <summary>
    /// Asks the server for this user's VIP level. VIP_Response_Message holds a waiting text, then
    /// either a network error text, the server's message for a failed result code, or empty after a
    /// successful SetVip.
    /// </summary>
    IEnumerator VIP_Check()
    {
        this.VIP_Response_Message = "正在读取VIP用户信息.\n请稍候…";

        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolVipListR";
        jsonParam["userID"] = NetworkConstant.GetUserID();


        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString());
        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, byteArray);

        yield return w;
        if (w.error != null)
        {
            Debug.Log("on date check Error: " + w.error);
            this.VIP_Response_Message = "连接服务器失败.\n请确认网络状态.";
        }
        else
        {
            Debug.Log("on check vip on starst: " + w.text);
			// The response text is parsed before the WWW is disposed, and every later read uses
			// the parsed node n.
			var n = JSONNode.Parse(w.text);
			w.Dispose();
            if (n[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
            {
                this.SetVip(n["vipLevel"].AsInt);
                this.VIP_Response_Message = string.Empty;
            }
            else
            {
                this.VIP_Response_Message = n[NetworkConstant.KEY_RESULT_MESSAGE];
            }

            // message
            if (n["tickerList"] != null)
            {
                // The ticker list is replaced only when the response contains one.
                TickerManager.SetMessages(n["tickerList"].AsArray);
            }

            // Starts a separate coroutine with the moneyWarCount node, and passes the server's
            // current time as a double to the rank-war score state.
            this.StartCoroutine(RefreshWarCount(n["moneyWarCount"]));
            RankUI.SetRankWarScoreState(n["currentTimeAtServer"].AsDouble);
        }
    }

    #region VIP

    /// <summary>
    /// A level above 0 turns VIP on. The wheel price is 40 minus 3 for each level above 1: level 1
    /// gives "40" and level 4 gives "31". The carpet width is 7.1 plus 2.7 for each level above 1,
    /// so level 3 gives 12.5.
    /// </summary>
    public void SetVip(int _level)
    {
        this.VIP_Level = _level;

        if (this.VIP_Level > 0)
        {
            this.IsVIPUser = true;
            this.VIP_Rullet_Price = (40 - ((VIP_Level - 1) * 3)).ToString();

            this.VIP_Carpet.localScale = 
                new Vector3(7.1f + ((float)(VIP_Level - 1) * 2.7f), 37.9F, 1F);
            this.VIP_Carpet.gameObject.SetActive(true);
        }
        else
        {
            // For a level of 0 or below, this only hides the carpet; IsVIPUser and
            // VIP_Rullet_Price are left as they were.
            this.VIP_Carpet.gameObject.SetActive(false);
        }
    }
    #endregion
    #region 签到、广告转盘的启动


    /// <summary>
    /// Checks whether the check-in wheel can be used, by comparing server time with
    /// moneymanager.LastPlay. It is refused outright in the rank-war scene.
    /// </summary>
    IEnumerator RequestRulletToday()
    {
        if (NetworkConstant.isRankWarScene())
        {
            SetPopup("在参加金钱大战过程中无法使用");
            yield break;
        }

        this.isTodayRullet_Requesting = true;
        TodayRullet_Popup_Message = Popup_str_Wait;

        JSONClass jsonParam = new JSONClass();

        jsonParam["requestProtocol"] =  "protocolRulletDate";
        jsonParam["userID"] = NetworkConstant.GetUserID();



        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString());

        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, byteArray);

        yield return w;
        // Set to the far-future MaxValue as soon as the response arrives, so a failed request or a
        // failed parse leaves no usable date behind.
        Rullet_DateCheck_Today = System.DateTime.MaxValue;
        if (w.error != null)
        {
            Debug.Log("on date check Error: " + w.error);
            SetPopup(Popup_str_Rullet_Fail);
            TodayRullet_Popup_Message = "调取游戏信息失败。请确认网络状态";
        }
        else
        {
            Debug.Log("on date check Result: " + w.text);
            var n = JSONNode.Parse(w.text);
			w.Dispose();
            // A missing result code is treated as no response from the server, and the ticker and
            // war-count updates below are skipped.
            if(n[NetworkConstant.KEY_RESULT_CODE] == null)
            {
                 TodayRullet_Popup_Message = "服务器无响应";
            }
            else
            {
                if (n[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
                {
                    try
                    {
                        string _today = n["今日"];
                        // DateTime.Parse throws on text it cannot read, which jumps to the catch
                        // block and leaves isTodayRullet_Enable unchanged.
                        Rullet_DateCheck_Today = System.DateTime.Parse(_today);
                        string Result_message = string.Empty;
                        bool isActive;
                        if (IsVIPUser)
                        {
                            // VIP users are compared only by day of month and hour. For example,
                            // if the last use was at 14:20 on the 3rd, a server time of 14:55 on
                            // the 3rd is blocked and 15:00 is allowed.
                            isActive = !((Rullet_DateCheck_Today.Day == moneymanager.LastPlay.Day) && (Rullet_DateCheck_Today.Hour == moneymanager.LastPlay.Hour));
                            Result_message = string.Format("VIP会员可以在每个整点钟过后使用签到转盘.\n上次使用转盘的时间: {0}", moneymanager.LastPlay.ToString("HH:mm yy/MM/dd"));
                        }
                        else
                        {
                            // Other users need the server time to be at least LastPlay plus 3
                            // hours; a last use at 10:15 is unlocked from 13:15.
                            isActive = (System.DateTime.Compare(Rullet_DateCheck_Today, moneymanager.LastPlay.AddHours(3)) >= 0);
                            Result_message = string.Format("每过3个小时可以使用一次签到转盘.\n上次使用转盘的时间: {0}", moneymanager.LastPlay.ToString("HH:mm yy/MM/dd"));
                        }

                        if (isActive)
                        {
                            TodayRullet_Popup_Message = "现在可以转动签到转盘！";
                            // This method only ever sets isTodayRullet_Enable to true; it never
                            // sets it back to false.
                            isTodayRullet_Enable = true;
                        }
                        else
                        {
                            TodayRullet_Popup_Message = Result_message;
                        }
                        // The button label always shows the rule and the last-use time, even when
                        // the wheel is available.
                        Rullet_Today_Start_Button.transform.FindChild("Label").GetComponent<TextMesh>().text = Result_message;
                        
                    }
                    catch(Exception e)
                    {
                        TodayRullet_Popup_Message = string.Format("출석 시간 정보를 가져오는 중 문제가 발생하였습니다 : {0}\n", e.Message);                        
                    }
                }
                else
                {
                    SetPopup(n[NetworkConstant.KEY_RESULT_MESSAGE]);
                    
                }
                if (n["tickerList"] != null)
                {
                    TickerManager.SetMessages(n["tickerList"].AsArray);
                }

                this.StartCoroutine(RefreshWarCount(n["moneyWarCount"]));
                RankUI.SetRankWarScoreState(n["currentTimeAtServer"].AsDouble);
            } 
        }
    }

    /// <summary>
    /// Checks whether an ad-funded spin is allowed. It compares server time with RulletVIPAdTime
    /// for the VIP wheel or RulletAdTime otherwise, and clears isTodayRullet_Requesting as soon as
    /// the response arrives.
    /// </summary>
    IEnumerator RequestRulletAD(bool _isVIP)
    {
        this.isTodayRullet_Requesting = true;
        this.SetPopup("正在处理中…");

        JSONClass jsonParam = new JSONClass();

        jsonParam["requestProtocol"] = "protocolDateCheck";
        jsonParam["userID"] = NetworkConstant.GetUserID();

        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString());

        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, byteArray);

        yield return w;
        DateTime ServerTime = System.DateTime.MaxValue;
        this.isTodayRullet_Requesting = false;
        if (w.error != null)
        {
            Debug.Log("on date check Error: " + w.error);
            SetPopup("请确认网络状态。");
        }
        else
        {
            Debug.Log("on date check Result: " + w.text);
			var n = JSONNode.Parse(w.text);			
			w.Dispose();
            if (n[NetworkConstant.KEY_RESULT_CODE] == null)
            {
                SetPopup("请重新尝试。");
            }
            else
            {
                if (n[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
                {
                    try
                    {
                        // The server time for this protocol is read from the result-message key
                        // rather than a dedicated field.
                        string _today = n[NetworkConstant.KEY_RESULT_MESSAGE];
                        ServerTime = System.DateTime.Parse(_today);
                        DateTime LastUseTime = _isVIP ? moneymanager.RulletVIPAdTime : moneymanager.RulletAdTime;

                        string Result_message = string.Empty;

                        // Allowed unless the day of month and the hour both match the last use.
                        // For example, a last use at 09:40 blocks 09:59 on the same day but allows
                        // 10:00.
                        bool isActive = !((ServerTime.Day == LastUseTime.Day) && (ServerTime.Hour == LastUseTime.Hour));
                        Result_message = string.Format("每个整点可以使用广告转盘\n 上一次旋转转盘时间 : {0}", LastUseTime.ToString("HH:mm yy/MM/dd"));

                        if (isActive)
                        {
                            SetPopup(string.Empty);
                            if (_isVIP)
                            {
                                // The reward callback is installed before the ad is offered. When
                                // the reward fires, it stores the server time as the last use,
                                // refills the count (3 for VIP, RulletAdMaxCount otherwise), and
                                // opens a popup. Confirming that popup spends one count, sets
                                // isrullet_on and starts the spin coroutine by name.
                                mAdsManager.Instance.OnGetRewardCallback =
                                    delegate()
                                    {
                                        moneymanager.RulletVIPAdTime = ServerTime;
                                        moneymanager.RulletVIPAdCount = 3;
                                        this.SetJamUsePopup(delegate
                                        {
                                            moneymanager.RulletVIPAdCount--;
                                            isrullet_on = true;
                                            StartCoroutine("RulletVIPResult");
                                        }, string.Empty, string.Format("现在可以旋转 {0}次VIP转盘！\n现在要使用吗？", 3), true);
                                    };
                            }
                            else
                            {
                                mAdsManager.Instance.OnGetRewardCallback =
                                    delegate()
                                    {
                                        moneymanager.RulletAdTime = ServerTime;
                                        moneymanager.RulletAdCount = moneymanager.RulletAdMaxCount;
                                        this.SetJamUsePopup(delegate
                                        {
                                            moneymanager.RulletAdCount--;
                                            isrullet_on = true;
                                            StartCoroutine("RulletResult");
                                        }, string.Empty, string.Format("现在可以旋转 {0}次转盘！\n现在要使用吗？", moneymanager.RulletAdMaxCount), true);
                                    };
                            }

                            
                            // The ad is shown only if the player confirms this popup; declining
                            // leaves the callback installed but unused.
                            SetJamUsePopup(delegate
                            {
                                mAdsManager.Instance.ShowAds(); 
                            }, string.Empty, "现在看广告可以获得旋转转盘的机会!\n要观看广告吗？", true);
                        }
                        else
                        {
                            SetPopup(Result_message);
                        }

                    }
                    catch(Exception e)
                    {
						// Any exception in parsing or setup is printed, and the player is asked to
						// retry.
						print(e);
                        SetPopup("请重新尝试。");
                    }
                }
                else
                {
                    SetPopup(n[NetworkConstant.KEY_RESULT_MESSAGE]);

                }
                if (n["tickerList"] != null)
                {
                    TickerManager.SetMessages(n["tickerList"].AsArray);
                }

                this.StartCoroutine(RefreshWarCount(n["moneyWarCount"]));
                RankUI.SetRankWarScoreState(n["currentTimeAtServer"].AsDouble);
            }
        }
    }
    #endregion
    #region 每日奖励、每天的任务
    /// <summary>
    /// Grants the seven-step daily gift. The step advances at most once per server day, and its jam
    /// reward is looked up from the two tables below.
    /// </summary>
    IEnumerator RequestDailyGiftDate()
    {
        if (NetworkConstant.isRankWarScene())
        {
            SetPopup("在参加金钱大战过程中无法使用");
            yield break;
        }

        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolDateCheck";


        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString());
        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, byteArray);

        yield return w;

        // Stays at MaxValue unless a successful response is parsed.
        DateTime ServerNow = System.DateTime.MaxValue;
        if (w.error != null)
        {
            SetPopup("请确认网络状态。");
        }
        else
        {
            JSONNode N = JSONNode.Parse(w.text);
            // A response whose text is "null", or that has a failed result code, shows the
            // no-response popup. The ticker is still read from the parsed node.
            if (w.text != "null" && N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
            {
                ServerNow = System.DateTime.Parse(N[NetworkConstant.KEY_RESULT_MESSAGE]);

                bool isDayPass = false;
                bool isOnCalander = (mState == MenuState.DailyGift);


                // A level of 7 or more means every step has been claimed. The popup appears only
                // when the calendar menu is open.
                if (moneymanager.DailyGiftLevel >= 7)
                {
                    if (isOnCalander)
                    {
                        this.SetPopup("已经获取所有的奖励!\n敬请期待下次机会！");
                    }
                }
                else
                {
                    // A level of −1 means no gift has ever been claimed, so the first claim starts
                    // at level 1 and records the time.
                    if (moneymanager.DailyGiftLevel == -1)
                    {
                        moneymanager.DailyGiftLevel = 1;
                        moneymanager.LastNoticeTime = ServerNow;

                        isDayPass = true;
                    }
                    else if (moneymanager.LastNoticeTime.Day != ServerNow.Day)
                    {
                        moneymanager.DailyGiftLevel += 1;
                        moneymanager.LastNoticeTime = ServerNow;

                        isDayPass = true;
                    }

                    if (isDayPass)
                    {
                        if (!isOnCalander)
                        {
                            // Opens the calendar menu when a new step is granted while another
                            // menu is shown.
                            mState = MenuState.DailyGift;
                        }

                        string getval = "0";
                        string getval_vip = "0";

                        // Base jam by level is 10, 20, 30, 50, 70, 100, then 200 for level 7. VIP
                        // users add 50, 100, 150, 250, 350, 500 or 1000, so a VIP user at level 4
                        // receives 50 + 250 = 300.
                        if (moneymanager.DailyGiftLevel == 1)
                        {
                            getval = "10";
                        }
                        else if (moneymanager.DailyGiftLevel == 2)
                        {
                            getval = "20";
                        }
                        else if (moneymanager.DailyGiftLevel == 3)
                        {
                            getval = "30";
                        }
                        else if (moneymanager.DailyGiftLevel == 4)
                        {
                            getval = "50";
                        }
                        else if (moneymanager.DailyGiftLevel == 5)
                        {
                            getval = "70";
                        }
                        else if (moneymanager.DailyGiftLevel == 6)
                        {
                            getval = "100";
                        }
                        else if (moneymanager.DailyGiftLevel >= 7)
                        {
                            getval = "200";
                        }


                        if (IsVIPUser)
                        {
                            if (moneymanager.DailyGiftLevel == 1)
                            {
                                getval_vip = "50";
                            }
                            else if (moneymanager.DailyGiftLevel == 2)
                            {
                                getval_vip = "100";
                            }
                            else if (moneymanager.DailyGiftLevel == 3)
                            {
                                getval_vip = "150";
                            }
                            else if (moneymanager.DailyGiftLevel == 4)
                            {
                                getval_vip = "250";
                            }
                            else if (moneymanager.DailyGiftLevel == 5)
                            {
                                getval_vip = "350";
                            }
                            else if (moneymanager.DailyGiftLevel == 6)
                            {
                                getval_vip = "500";
                            }
                            else if (moneymanager.DailyGiftLevel >= 7)
                            {
                                getval_vip = "1000";
                            }
                        }

                        // Placeholder {3}, the streak line, is printed before {2}, the VIP line.
                        // The VIP line is formatted in for every user and shows 0 for non-VIP
                        // users.
                        string result_message = string.Format("每天都要收到礼物!\n{0}收到了第一轮奖励的 {1}个宝石!\n{3}{2}", moneymanager.DailyGiftLevel, getval,
                            string.Format("\n\n用VIP会员福利增加 {0}个宝石!!", getval_vip),
                            moneymanager.DailyGiftLevel >= 7 ? "得到了所有签到奖励！" : "明天也别忘了领取你的奖励哦！");

                        this.SetPopup(result_message);

                        // The message shows the sum from AddNumString, and then both parts are
                        // added separately. A "0" VIP part adds nothing.
                        SetMessage(string.Format("获得宝石{0}个 ", moneymanager.AddNumString(getval, getval_vip)), GetMenu3Icon(5));

                        moneymanager.AddJam(getval);
                        moneymanager.AddJam(getval_vip);
                    }
                    else if (isOnCalander)
                    {
                        this.SetPopup("已获取今日奖励.\n敬请期待明日奖励!");
                    }
                }
            }
            else
            {
                SetPopup("服务器无响应");
            }

            if (N["tickerList"] != null)
            {
                TickerManager.SetMessages(N["tickerList"].AsArray);
            }
            w.Dispose();

        }

    }
    // A fever counts for the daily mission only inside the event and on the mission's own day.
    IEnumerator RequestDailyMissionFever()
    {
        // Posts the same date-check protocol, but ignores every failure silently, with no popup.
        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolDateCheck";

        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString());
        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, byteArray);

        yield return w;

        if (w.error == null && w.text != "null")
        {
            JSONNode N = JSONNode.Parse(w.text);
            if (N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
            {
                DateTime ServerNow = System.DateTime.Parse(N[NetworkConstant.KEY_RESULT_MESSAGE]);
                // The conditions short-circuit from left to right, so the count only increases
                // when the date is inside the event window, on the mission's own date, and the
                // count is below 5. The reward fires only on the step that reaches exactly 5:
                // count 4 becomes 5 at level 3 and adds 300 jam.
                if (ServerNow >= new DateTime(2016, 6, 1) && ServerNow < new DateTime(2016, 8, 1) && ServerNow.Date == moneymanager.LastMissionTime.Date
                    && moneymanager.DailyMissionCompleteCount < 5 && ++moneymanager.DailyMissionCompleteCount == 5)
                {
                    moneymanager.AddJam((moneymanager.DailyMissionLevel * 100).ToString());
                }
            }
        }
        w.Dispose();
    }
    /// <summary>
    /// Starts or advances the daily mission streak from the server date. Outside the event window
    /// it only shows a message when the mission menu is open.
    /// </summary>
    IEnumerator RequestDailyMissionDate()
    {
        if (NetworkConstant.isRankWarScene())
        {
            SetPopup("在参加金钱大战过程中无法使用");
            yield break;
        }

        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolDateCheck";


        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString());
        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, byteArray);

        yield return w;

        DateTime ServerNow = System.DateTime.MaxValue;
        // Clears any earlier popup, so only this request's result is shown.
        this.SetPopup(string.Empty);
        if (w.error != null)
        {
            SetPopup("请确认网络状态。");
        }
        else
        {
            JSONNode N = JSONNode.Parse(w.text);
            if (w.text != "null" && N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
            {
                ServerNow = System.DateTime.Parse(N[NetworkConstant.KEY_RESULT_MESSAGE]);

                bool isMissionState = mState == MenuState.DailyMission;


                // Before the event starts and after it ends, only a popup is shown, and only in
                // the mission menu; the stored mission state is left unchanged.
                if (System.DateTime.Compare(ServerNow, new DateTime(2016, 6, 1)) < 0)
                {
                    if (isMissionState)
                    {
                        this.SetPopup("活动还未开始！");
                    }
                }
                else if (System.DateTime.Compare(ServerNow, new DateTime(2016, 8, 1)) >= 0)
                {
                    if (isMissionState)
                    {
                        this.SetPopup("活动已结束！");
                    }

                }
                else if (moneymanager.LastMissionTime == DateTime.MinValue ||
                         ((System.DateTime.Compare(ServerNow, new DateTime(2016, 7, 1)) >= 0) && (System.DateTime.Compare(moneymanager.LastMissionTime, new DateTime(2016, 7, 1)) < 0)))
                {
                    // A first-time player (LastMissionTime still MinValue), or the first check
                    // after the mid-event cutoff when the last mission came before it, restarts at
                    // level 1 with a count of 0.
                    moneymanager.LastMissionTime = ServerNow;
                    moneymanager.DailyMissionLevel = 1;
                    moneymanager.DailyMissionCompleteCount = 0;
                    if (!isMissionState)
                    {
                        mState = MenuState.DailyMission;
                    }
                    // The promised reward is level × 100, which is the same amount
                    // RequestDailyMissionFever pays when the fifth fever is counted.
                    this.SetPopup(string.Format("每日任务奖励 {0}第一轮任务开始!\n完成5次无敌模式后 {1}可领取宝石!", moneymanager.DailyMissionLevel, moneymanager.DailyMissionLevel * 100));

                }
                else if (ServerNow.Day != moneymanager.LastMissionTime.Day)
                {
                    // The streak continues only if yesterday reached 5 fevers and the day numbers
                    // differ by exactly 1. A last mission on the 14th with count 5 and a server
                    // date of the 15th gives level + 1; the 16th, or a count of 4, resets to level
                    // 1.
                    if (moneymanager.DailyMissionCompleteCount < 5 || Mathf.Abs(moneymanager.LastMissionTime.Day - ServerNow.Day) > 1)
                    {
                        print("mission level reset");
                        moneymanager.DailyMissionLevel = 1;
                    }
                    else
                    {
                        print("mission level continue");
                        moneymanager.DailyMissionLevel += 1;
                    }

                    // Storing today's server time here is what lets RequestDailyMissionFever count
                    // fevers, since it requires the same date as LastMissionTime.
                    moneymanager.LastMissionTime = ServerNow;
                    moneymanager.DailyMissionCompleteCount = 0;

                    if (!isMissionState)
                    {
                        mState = MenuState.DailyMission;
                    }

                    this.SetPopup(string.Format("每日任务奖励 {0}第一轮任务开始!\n完成5次无敌模式后 {1}可领取宝石!", moneymanager.DailyMissionLevel, moneymanager.DailyMissionLevel * 100));
                }
            }
            else
            {
                SetPopup("服务器无响应");
            }
            // The ticker is refreshed from the parsed response whether or not the result code
            // succeeded.
            if (N["tickerList"] != null)
            {
                TickerManager.SetMessages(N["tickerList"].AsArray);
            }
            w.Dispose();
        }

    }
    #endregion
}

/*
 * Runs the roulette screens of ingameUI. SetReadyRullet shows the panel and the tab that matches
 * mState. The start-button handlers charge gems and launch a result coroutine. Each coroutine
 * draws a random number, turns the wheel's parent to the sector for that band, waits for the spin
 * animation and a 1.5 second pause, then grants the reward and saves. The normal wheel multiplies
 * money or money per second, the daily wheel grants clones, tickets, gems or level-ups and records
 * the play date, and the point wheel spends roulette points; a reward that cannot apply is swapped
 * for a level-up, a clone or a building expansion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class ingameUI : MonoBehaviour
{
    #region private func
    /// <summary>
    /// Shows or hides the roulette panel. With _val false, both the roulette and rebirth bases are
    /// hidden and nothing else changes. With true, the layout comes from mState, so mState must be
    /// set before this call. A state not handled below keeps whatever spinner sprite and buttons
    /// were last set.
    /// </summary>
    void SetReadyRullet(bool _val)
    {
        Rullet_Base.SetActive(_val);
        // The rebirth base starts hidden and is shown only by the Rebirth branch below.
        RulletRebirth_Base.SetActive(false);

        if (_val)
        {
            // Default background; only the VIP branch replaces it.
            Rullet_BG.sprite = Menu_BG;

            if (mState == MenuState.Rullet)
            {
                // Normal wheel: money sprite, only its own start button visible, and its tab at
                // full white.
                Rullet_Spinner.GetComponent<SpriteRenderer>().sprite = Rullet_Img_Money;
                Rullet_Start_Button.gameObject.SetActive(true);
                Rullet_Today_Start_Button.gameObject.SetActive(false);
                Rullet_Point_Start_Button.gameObject.SetActive(false);
                Rullet_VIP_Start_Button.gameObject.SetActive(false);
                // Color multiplication scales all four channels, so 0.8 gives (0.8, 0.8, 0.8,
                // 0.8). The inactive tabs are therefore both dimmed and slightly transparent, and
                // the VIP tab at 0.5 more so.
                Color color = Color.white * 0.8f;
                Rullet_Tab_Normal_Button.GetComponent<SpriteRenderer>().color = Color.white;
                Rullet_Tab_Today_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_Point_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_VIP_Button.GetComponent<SpriteRenderer>().color = Color.white * 0.5f;
            }
            else if (mState == MenuState.RulletToday)
            {
                Rullet_Spinner.GetComponent<SpriteRenderer>().sprite = Rullet_Img_Jam;
                Rullet_Start_Button.gameObject.SetActive(false);
                Rullet_Today_Start_Button.gameObject.SetActive(true);
                Rullet_Point_Start_Button.gameObject.SetActive(false);
                Rullet_VIP_Start_Button.gameObject.SetActive(false);
                Color color = Color.white * 0.8f;
                Rullet_Tab_Today_Button.GetComponent<SpriteRenderer>().color = Color.white;
                Rullet_Tab_Normal_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_Point_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_VIP_Button.GetComponent<SpriteRenderer>().color = Color.white * 0.5f;
                // The daily tab also refreshes the last-claim label from moneymanager.LastPlay,
                // formatted as hour:minute then two-digit year/month/day.
                Rullet_LastPlay_Label.text = "最后领取时间：" + moneymanager.LastPlay.ToString("HH:mm yy/MM/dd");
            }
            else if (mState == MenuState.RulletPoint)
            {
                Rullet_Spinner.GetComponent<SpriteRenderer>().sprite = Rullet_Img_Point;
                Rullet_Start_Button.gameObject.SetActive(false);
                Rullet_Today_Start_Button.gameObject.SetActive(false);
                Rullet_Point_Start_Button.gameObject.SetActive(true);
                Rullet_VIP_Start_Button.gameObject.SetActive(false);
                Color color = Color.white * 0.8f;
                Rullet_Tab_Point_Button.GetComponent<SpriteRenderer>().color = Color.white;
                Rullet_Tab_Normal_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_Today_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_VIP_Button.GetComponent<SpriteRenderer>().color = Color.white * 0.5f;
            }
            else if (mState == MenuState.RulletVIP)
            {
                Rullet_Spinner.GetComponent<SpriteRenderer>().sprite = Rullet_Img_VIP;
                Rullet_Start_Button.gameObject.SetActive(false);
                Rullet_Today_Start_Button.gameObject.SetActive(false);
                Rullet_Point_Start_Button.gameObject.SetActive(false);
                Rullet_VIP_Start_Button.gameObject.SetActive(true);
                // In the VIP state the VIP tab is tinted black instead of white, and the other
                // three share the 0.8 tint.
                Rullet_Tab_VIP_Button.GetComponent<SpriteRenderer>().color = Color.black;
                Color color = Color.white * 0.8f;
                Rullet_Tab_Normal_Button.GetComponent<SpriteRenderer>().color = color;
                color = Color.white * 0.8f;
                Rullet_Tab_Point_Button.GetComponent<SpriteRenderer>().color = color;
                Rullet_Tab_Today_Button.GetComponent<SpriteRenderer>().color = color;
                // VIP_BG overrides the Menu_BG set above.
                Rullet_BG.sprite = VIP_BG;
            }
            else if (mState == MenuState.Rebirth)
            {
                // Rebirth swaps panels: the roulette base activated above is hidden again and the
                // rebirth base is shown.
                Rullet_Base.SetActive(false);
                RulletRebirth_Base.SetActive(true);
            }

            // Runs for every state when the panel is shown, Rebirth included.
            moneyapear.Instance.ClearPlusMoney();
        }
    }
    /// <summary>
    /// Raises the same clone flag that the clone rewards and compensations below set.
    /// </summary>
    public void SetCharCloneBonus()
    {
        isVIPRullet_CharAddClone = true;
    }
    /// <summary>
    /// Paid normal spin costing 10 gems, passed as a numeric string. On success, isrullet_on is
    /// raised before the coroutine starts, and RulletResult clears it after the payout.
    /// StartCoroutine is called with the method name as a string, so renaming RulletResult means
    /// changing this string too.
    /// </summary>
    void OnRulletStartButtonDown()
    {
        if (moneymanager.CompareStr(moneymanager.GetJam(), "10"))
        {
            isrullet_on = true;
            moneymanager.SubJam("10");
            StartCoroutine("RulletResult");
        }
        else
        {
            // Not enough gems: after the message, the screen returns to Menu3 with both scroll
            // values set to -570 and the roulette panel hidden.
            SetMessage("宝石不足。", null, true);
            mState = MenuState.Menu3;
            before_menu3_scroll = menu3_scroll = -570;
            SetReadyRullet(false);
        }
    }
    /// <summary>
    /// Same flow as the normal button, but the price comes from VIP_Rullet_Price and the coroutine
    /// started is RulletVIPResult.
    /// </summary>
    void OnRulletVIPStartButtonDown()
    {
        if (moneymanager.CompareStr(moneymanager.GetJam(), VIP_Rullet_Price))
        {
            isrullet_on = true;
            moneymanager.SubJam(VIP_Rullet_Price);
            StartCoroutine("RulletVIPResult");
        }
        else
        {
            SetMessage("宝石不足。", null, true);
            mState = MenuState.Menu3;
            before_menu3_scroll = menu3_scroll = -570;
            SetReadyRullet(false);
        }
    }
    /// <summary>
    /// Normal-wheel coroutine. over_10_rate sets the width of each of the two top bands, and
    /// maxrate grows with it, so the six lower bands keep fixed widths. Example with no bonus and a
    /// non-VIP user: over_10_rate = 7.5 and maxrate = 100, giving rod +1 16%, money x2 23.5%, MPS
    /// 2.5x 23.5%, money x5 11%, MPS 6x 11%, money x10 7.5% and MPS 11x 7.5%. A VIP at level 2 adds
    /// 4.5, so each top band becomes 12 wide out of 109.
    /// </summary>
    IEnumerator RulletResult()
    {
        // The parent is reset to 22.5 degrees and the spinner to identity so every spin starts
        // from a known pose. The parent is then turned to the chosen sector below.
        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, 22.5f);
        Rullet_Spinner.transform.rotation = Quaternion.identity;

        float over_10_rate = 7.5f + charactercontrol.Instance.GetSubRulletResultBonus() + (IsVIPUser ? VIP_Level * 2.25f : 0F);

        float maxrate = 85 + over_10_rate * 2;
        float rulletrate = UnityEngine.Random.Range(0, maxrate);
        float target_rangle = 0;

        RulletStartSound.Play();

        string result_message = string.Empty;
        string result_pow = string.Empty;

        // result_message and result_pow feed the popup, and target_rangle is one of eight sector
        // angles 45 degrees apart. The rod reward takes two sectors (337.5 and 157.5); every other
        // result takes one.
        if (rulletrate < 8)
        {
            result_message = "抽中魔法棒等级+1！";
            result_pow = string.Empty;
            target_rangle += 337.5f;
        }
        else if (rulletrate >= 8 && rulletrate < 16)
        {
            result_message = "抽中魔法棒等级+1！";
            result_pow = string.Empty;
            target_rangle += 157.5f;
        }
        else if (rulletrate >= 16 && rulletrate < 39.5f)
        {
            result_message = "抽中现有金额2倍！";
            result_pow = "2";
            target_rangle += 67.5f;
        }
        else if (rulletrate >= 39.5f && rulletrate < 63)
        {
            result_message = "抽中每秒增加2.5倍!";
            result_pow = "2.5";
            target_rangle += 247.5f;
        }
        else if (rulletrate >= 63 && rulletrate < 74)
        {
            result_message = "抽中现有金额5倍！";
            result_pow = "5";
            target_rangle += 22.5f;
        }
        else if (rulletrate >= 74 && rulletrate < 85)
        {
            result_message = "抽中每秒增加6倍!";
            result_pow = "6";
            target_rangle += 202.5f;
        }
        else if (rulletrate >= 85 && rulletrate < 85 + over_10_rate)
        {
            result_message = "抽中现有金额10倍！";
            result_pow = "10";
            target_rangle += 112.5f;
        }
        else if (rulletrate >= (85 + over_10_rate))
        {
            result_message = "抽中每秒增加11倍!";
            result_pow = "11";
            target_rangle += 292.5f;
        }

        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, target_rangle);
        Rullet_Spinner.GetComponent<Animation>().Play("RulletStart");

        // Polls once per frame until the spin animation stops; the parent keeps the sector angle
        // set above.
        while (true)
        {
            if (!Rullet_Spinner.GetComponent<Animation>().isPlaying)
                break;

            yield return null;
        }
        RulletEndSound.Play();

        yield return new WaitForSeconds(1.5f);

        // Copies are taken before the payout so the popup can show the old value next to the new
        // one.
        Money before_money = new Money(moneymanager.GetMoney());
        Money before_mps = new Money(moneymanager.GetMPS());

        // Same bands as above. The rod bands change nothing here; their reward is handled after
        // the popup logic.
        if (rulletrate < 8)
        {
        }
        else if (rulletrate >= 8 && rulletrate < 16)
        {
        }
        else if (rulletrate >= 16 && rulletrate < 39.5f)
        {
            // Adding current money to itself doubles it, matching the x2 result.
            moneymanager.AddMoney(moneymanager.GetMoney());
        }
        else if (rulletrate >= 39.5f && rulletrate < 63)
        {
            // Per-second payouts add a multiple of the root MPS to the current MPS. Adding 1.5
            // times root gives 2.5 times when MPS equals root MPS; the same pattern adds 5 for 6x
            // and 10 for 11x.
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 1.5f));
        }
        else if (rulletrate >= 63 && rulletrate < 74)
        {
            // Adding 4 times current money leaves 5 times it; the 10x band below adds 9 times.
            moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), 4f));
        }
        else if (rulletrate >= 74 && rulletrate < 85)
        {
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 5f));
        }
        else if (rulletrate >= 85 && rulletrate < 85 + over_10_rate)
        {
            moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), 9));
            // Only the two top bands count toward RulletBestCount.
            PlayInfoManager.RulletBestCount++;
        }
        else if (rulletrate >= (85 + over_10_rate))
        {
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 10f));
            PlayInfoManager.RulletBestCount++;
        }

        isrullet_on = false;
        // Maps the sector angle to an index from 0 to 7. For example, 337.5 gives 0, 292.5 gives
        // |(-45)/45| = 1, 247.5 gives 2, 202.5 gives 3, 157.5 gives 4, 112.5 gives 5, 67.5 gives 6
        // and 22.5 gives 7, so each sector has its own index.
        AbilityManager.OnRullet(Mathf.Abs((int)((target_rangle - 337.5f) / 45)));

        MessageSound.Play();
        // The branch is chosen by searching result_message for a keyword. The message strings
        // above must keep their money, per-second or rod wording, or their popup and rank-war
        // bonus will not run.
        if (result_message.Contains("现有金额"))
        {
            // The popup lists the message, the old value, the multiplier text and the value read
            // back after the payout.
            string popup_message = string.Format("{0}\n\n{1} * {2}倍\n = {3}", result_message, moneymanager.NumToWon(before_money), result_pow, moneymanager.NumToWon(moneymanager.GetMoney()));
            SetMessage(popup_message);

            Rullet_TotalMoney_Bonus.SetTrigger("RulletBonus");

            if (NetworkConstant.isRankWarScene())
            {
                // In a rank-war scene the multiplier string is parsed as a float and stacked;
                // result_pow holds a number for every money and MPS result.
                RankWarInfoManager.AddBonunsStackMoney(Convert.ToSingle(result_pow));
            }
        }
        else if (result_message.Contains("每秒"))
        {
            string popup_message = string.Format("{0}\n\n{1} * {2}倍\n = {3}", result_message, moneymanager.NumToWon(before_mps), result_pow, moneymanager.NumToWon(moneymanager.GetMPS()));
            SetMessage(popup_message);

            Rullet_MPS_Bonus.SetTrigger("RulletBonus");

            if (NetworkConstant.isRankWarScene())
            {
                RankWarInfoManager.AddBonunsStackMPS(Convert.ToSingle(result_pow));
            }
        }
        else if (result_message.Contains("魔法棒"))
        {
            // Rod reward. When the rod cannot level, compensation falls back in order to a
            // character level-up, then a clone, then a building expansion.
            bool isLimit = !charactercontrol.Instance.isCanRodLevelup();
            bool isLimit_lvup = true;
            bool isLimit_copy = true;

            if (isLimit)
            {
                // A level-up is still possible if any checked sub character has a level other than
                // 200. Indices 5, 6 and 7 and slots whose rod level is -1 are skipped.
                for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                {
                    if (i == 5 || i == 6 || i == 7)
                    {
                        continue;
                    }
                    if (charactercontrol.Instance.GetSubRodLevel(i) == -1)
                    {
                        continue;
                    }
                    else
                    {
                        if (charactercontrol.Instance.GetSubCharLevel(i) != 200)
                        {
                            isLimit_lvup = false;
                            break;
                        }
                    }
                }

                if (isLimit_lvup)
                {
                    // A main clone level under 100 means a clone can still be given, so the
                    // sub-character scan is skipped.
                    if (charactercontrol.MainCloneLevel < 100)
                    {
                        isLimit_copy = false;
                    }

                    if (isLimit_copy)
                    {

                        // The clone scan skips only index 6 and checks slots with rod level 0 or
                        // more. Any clone level under 100 leaves a clone available.
                        for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                        {
                            if (i == 6)
                            {
                                continue;
                            }
                            else
                            {
                                if (charactercontrol.Instance.GetSubRodLevel(i) >= 0)
                                {
                                    if (charactercontrol.Instance.GetSubCloneLevel(i) < 100)
                                    {
                                        isLimit_copy = false;
                                    }
                                }
                            }

                            if (!isLimit_copy)
                            {
                                break;
                            }
                        }
                    }

                    if (isLimit_copy)
                    {
                        SetPopup("奖励赠送失效，作为弥补赠送10层建筑物扩建");
                        builder.SetLevelUp(1);
                        SetMessage("扩建建筑物10层！");
                    }
                    else
                    {
                        SetPopup("奖励赠送失效，作为弥补赠送人物复制");
                        // Setting isVIPRullet_CharAddClone or isPointRullet_CharLevelup is the
                        // only effect of these compensations here.
                        isVIPRullet_CharAddClone = true;
                    }
                }
                else
                {
                    SetPopup("魔法棒无法再升级，作为弥补赠送人物升级");
                    isPointRullet_CharLevelup = true;
                }
            }
            else
            {
                // The rod can still level, so this coroutine only records Rullet_RodLevelup_val =
                // 1.
                Rullet_RodLevelup_val = 1;
            }
        }
        // Shows the latest result text for every outcome, rod results included.
        Rullet_LastResult_Label.text = "最后一次抽中的内容：" + result_message; 

        // Saves after the payout and flags are applied.
        moneymanager.instance.SaveDate();
    }
    /// <summary>
    /// Daily wheel coroutine. It sets isRulletTodayResultProcess for its whole run and disables the
    /// daily spin at once. Bands over 0 to 100: clone 20%, minigame tickets 20%, 10 gems 30% and
    /// level-up 30%, with each reward taking two sectors.
    /// </summary>
    IEnumerator RulletTodayResult()
    {
        isRulletTodayResultProcess = true;
        isTodayRullet_Enable = false;
        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, 22.5f);
        Rullet_Spinner.transform.rotation = Quaternion.identity;

        float rulletrate = UnityEngine.Random.Range(0f, 100f);
        float target_rangle = 0;
        // reward holds either a reward keyword or a gem count; any value that is not a keyword
        // falls through to AddJam as a number.
        string reward = "";

        RulletStartSound.Play();

        // Sector angles are the same eight as on the normal wheel.
        if (rulletrate < 10)
        {
            reward = "复制";
            target_rangle += 337.5f;
        }
        else if (rulletrate >= 10 && rulletrate < 20)
        {
            reward = "复制";
            target_rangle += 157.5f;
        }
        else if (rulletrate >= 20 && rulletrate < 30)
        {
            reward = "小";
            target_rangle += 67.5f;
        }
        else if (rulletrate >= 30 && rulletrate < 40)
        {
            reward = "小";
            target_rangle += 247.5f;
        }
        else if (rulletrate >= 40 && rulletrate < 55)
        {
            reward = "10";
            target_rangle += 22.5f;
        }
        else if (rulletrate >= 55 && rulletrate < 70)
        {
            reward = "10";
            target_rangle += 202.5f;
        }
        else if (rulletrate >= 70 && rulletrate < 85)
        {
            reward = "升级";
            target_rangle += 112.5f;
        }
        else if (rulletrate >= 85)
        {
            reward = "升级";
            target_rangle += 292.5f;
        }

        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, target_rangle);
        Rullet_Spinner.GetComponent<Animation>().Play("RulletStart");

        while (true)
        {
            if (!Rullet_Spinner.GetComponent<Animation>().isPlaying)
                break;

            yield return null;
        }
        RulletEndSound.Play();

        yield return new WaitForSeconds(1.5f);

        // A clone is available unless the main clone level is at least 100 and every scanned sub
        // slot (index 6 skipped, rod level 0 or more) also has clone level 100 or more. When no
        // clone is available, a building expansion is given instead.
        if (reward == "复制")
        {
            bool isMax = true;
            if (charactercontrol.MainCloneLevel < 100)
            {
                isMax = false;
            }

            if (isMax)
            {
                for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                {
                    if (i == 6)
                    {
                        continue;
                    }
                    else
                    {
                        if (charactercontrol.Instance.GetSubRodLevel(i) >= 0)
                        {
                            if (charactercontrol.Instance.GetSubCloneLevel(i) < 100)
                            {
                                isMax = false;
                            }
                        }
                    }
                    if (!isMax)
                    {
                        break;
                    }
                }
            }

            if (isMax)
            {
                SetPopup("无可以复制的人物。\n\n作为弥补赠送10层建筑物扩建");
                builder.SetLevelUp(1);
                SetMessage("扩建建筑物10层！");
            }
            else
            {
                isVIPRullet_CharAddClone = true;
            }
        }
        else if (reward == "小")
        {
            // Ticket counts are numeric strings, so they are added through AddNumString.
            PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "5");

            SetMessage("抽中小游戏使用券\n5张！", GetMenu3Icon(7));
        }
        else if (reward == "升级")
        {
            // Same scan as the rod compensation: skip indices 5 to 7 and rod level -1; any other
            // character whose level is not 200 leaves a level-up available.
            bool isLimit = true;

            for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
            {
                if (i == 5 || i == 6 || i == 7)
                {
                    continue;
                }
                if (charactercontrol.Instance.GetSubRodLevel(i) == -1)
                {
                    continue;
                }
                if (charactercontrol.Instance.GetSubCharLevel(i) != 200)
                {
                    isLimit = false;
                    break;
                }
            }
            if (isLimit)
            {
                SetPopup("无可以升级的人物。\n\n作为弥补赠送10层建筑物扩建");
                builder.SetLevelUp(1);
                SetMessage("扩建建筑物10层！");
            }
            else
            {
                isPointRullet_CharLevelup = true;
            }
        }
        else
        {
            // Only the gem bands reach here, so reward holds "10" and is passed straight to AddJam
            // as the count.
            moneymanager.AddJam(reward);
            SetMessage(string.Format("抽中宝石 {0}个", reward), GetMenu3Icon(6));
        }
        // PlayDay counts daily claims. LastPlay takes Rullet_DateCheck_Today and is saved at once,
        // before any tutorial wait below.
        PlayInfoManager.PlayDay++;
        moneymanager.LastPlay = Rullet_DateCheck_Today;
        moneymanager.instance.SaveDate();

        isrullet_on = false;
        isTodayRullet_Enable = false;

        // Refreshes the label with the value just stored.
        Rullet_LastPlay_Label.text = "最后领取时间：" + moneymanager.LastPlay.ToString("HH:mm yy/MM/dd");

        // After the fever tutorial but before the rate tutorial, the coroutine waits each frame
        // until no menu is open, then switches to the Rate state. isRulletTodayResultProcess stays
        // true during that wait.
        if (moneymanager.PassTutorial_Fever && !moneymanager.PassTutorial_Rate)
        {
            while (isOnMenu())
            {
                yield return null;
            }
            mState = ingameUI.MenuState.Rate;
        }
        isRulletTodayResultProcess = false;

        // Saved a second time after the possible wait.
        moneymanager.instance.SaveDate();
    }
    /// <summary>
    /// Point wheel coroutine. It pays its cost up front: 10 roulette points, one of today's
    /// remaining uses, and 10 added to Today_UseRP. Random.Range with int arguments excludes its
    /// maximum, so rulletrate is a whole number from 0 to 99. Each reward gets 25 of those values
    /// across two sectors: tickets 0 to 24, gems 25 to 49, rod 50 to 74 and level-up 75 to 99.
    /// </summary>
    IEnumerator RulletPointResult()
    {
        PlayInfoManager.RulletPoint = moneymanager.SubNumString(PlayInfoManager.RulletPoint, "10");
        PlayInfoManager.RulletPoint_TodayLeftCount = moneymanager.SubNumString(PlayInfoManager.RulletPoint_TodayLeftCount, "1");

        RankWarInfoManager.Today_UseRP += 10;

        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, 22.5f);
        Rullet_Spinner.transform.rotation = Quaternion.identity;

        float rulletrate = UnityEngine.Random.Range(0, 100);
        float target_rangle = 0;
        RulletStartSound.Play();
        if (rulletrate < 12.5f)
        {
            // print only logs the chosen reward; the payout happens after the animation.
            print("小游戏使用券");
            target_rangle += 337.5f;
        }
        else if (rulletrate >= 12.5f && rulletrate < 25)
        {
            print("小游戏使用券");
            target_rangle += 157.5f;
        }
        else if (rulletrate >= 25 && rulletrate < 37.5f)
        {
            print("宝石5个");
            target_rangle += 67.5f;
        }
        else if (rulletrate >= 37.5f && rulletrate < 50)
        {
            print("宝石5个");
            target_rangle += 247.5f;
        }
        else if (rulletrate >= 50 && rulletrate < 62.5f)
        {
            print("魔法棒+1");
            target_rangle += 22.5f;
        }
        else if (rulletrate >= 62.5f && rulletrate < 75)
        {
            print("魔法棒+1");
            target_rangle += 202.5f;
        }
        else if (rulletrate >= 75 && rulletrate < 87.5f)
        {
            print("人物升级");
            target_rangle += 112.5f;
        }
        else if (rulletrate >= 87.5f)
        {
            print("人物升级");
            target_rangle += 292.5f;
        }

        Rullet_Spinner.transform.parent.rotation = Quaternion.Euler(0, 0, target_rangle);
        Rullet_Spinner.GetComponent<Animation>().Play("RulletStart");

        while (true)
        {
            if (!Rullet_Spinner.GetComponent<Animation>().isPlaying)
                break;

            yield return null;
        }
        RulletEndSound.Play();

        yield return new WaitForSeconds(1.5f);
        // The payout bands merge each pair of sectors; the two gem branches do the same thing.
        if (rulletrate < 25)
        {
            PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "5");
            // The ticket reward here uses icon 8, while the daily wheel uses 7.
            SetMessage("抽中小游戏使用券\n5张！", GetMenu3Icon(8));
        }
        else if (rulletrate >= 25 && rulletrate < 37.5f)
        {
            moneymanager.AddJam("5");
            SetMessage("抽中5个宝石！", GetMenu3Icon(6));
        }
        else if (rulletrate >= 37.5f && rulletrate < 50)
        {
            moneymanager.AddJam("5");
            SetMessage("抽中5个宝石！", GetMenu3Icon(6));
        }
        else if (rulletrate >= 50 && rulletrate < 75)
        {
            // Same rod-or-compensation chain as in RulletResult: level-up, then clone, then
            // building expansion.
            bool isLimit = !charactercontrol.Instance.isCanRodLevelup();
            bool isLimit_lvup = true;
            bool isLimit_copy = true;

            if (isLimit)
            {
                for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                {
                    if (i == 5 || i == 6 || i == 7)
                    {
                        continue;
                    }
                    if (charactercontrol.Instance.GetSubRodLevel(i) == -1)
                    {
                        continue;
                    }
                    else
                    {
                        if (charactercontrol.Instance.GetSubCharLevel(i) != 200)
                        {
                            isLimit_lvup = false;
                            break;
                        }
                    }
                }

                if (isLimit_lvup)
                {
                    if (charactercontrol.MainCloneLevel < 100)
                    {
                        isLimit_copy = false;
                    }

                    if (isLimit_copy)
                    {

                        for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                        {
                            if (i == 6)
                            {
                                continue;
                            }
                            else
                            {
                                if (charactercontrol.Instance.GetSubRodLevel(i) >= 0)
                                {
                                    if (charactercontrol.Instance.GetSubCloneLevel(i) < 100)
                                    {
                                        isLimit_copy = false;
                                    }
                                }
                            }

                            if (!isLimit_copy)
                            {
                                break;
                            }
                        }
                    }

                    if (isLimit_copy)
                    {
                        SetPopup("奖励赠送失效，作为弥补赠送10层建筑物扩建");
                        builder.SetLevelUp(1);
                        SetMessage("扩建建筑物10层！");
                    }
                    else
                    {
                        SetPopup("奖励赠送失效，作为弥补赠送人物复制");
                        isVIPRullet_CharAddClone = true;
                    }
                }
                else
                {
                    SetPopup("魔法棒无法再升级，作为弥补赠送人物升级");
                    isPointRullet_CharLevelup = true;
                }
            }
            else
            {
                Rullet_RodLevelup_val = 1;
            }
        }
        else if (rulletrate >= 75)
        {
            // Grants a level-up, or a building expansion when no checked character is below 200.
            bool isLimit = true;

            for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
            {
                if (i == 5 || i == 6 || i == 7)
                {
                    continue;
                }
                if (charactercontrol.Instance.GetSubRodLevel(i) == -1)
                {
                    continue;
                }
                else
                {
                    if (charactercontrol.Instance.GetSubCharLevel(i) != 200)
                    {
                        isLimit = false;
                        break;
                    }
                }
            }
            if (isLimit)
            {
                SetPopup("无可以升级的人物。\n\n作为弥补赠送10层建筑物扩建");
                builder.SetLevelUp(1);
                SetMessage("扩建建筑物10层！");
            }
            else
            {
                isPointRullet_CharLevelup = true;
            }
        }

        // Clears isrullet_on and saves, which stores the cost paid at the start together with the
        // reward.
        isrullet_on = false;
        moneymanager.instance.SaveDate();
    }

    #endregion
    #region public func
    public void SetRulletPointPurchaseSucess()
    {
    }
    #endregion
}

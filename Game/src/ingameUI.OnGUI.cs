/*
 * Draws the in-game menus with Unity's immediate-mode GUI. Each OnGUI pass decides whether
 * controls take input, draws the fever layer, and renders at most one screen, chosen by minigame,
 * bingo or mState. It then layers the roulette reward panels and the popups on top. Scrolling
 * lists offset fixed-height rows by a scroll field and draw only the few rows that can be visible;
 * the LowQuality preference swaps some lists for a one-item pager. Purchases change shared state
 * in moneymanager and charactercontrol, and gem purchases are wrapped in a delegate that
 * SetJamUsePopup runs after the player confirms.
 */
using UnityEngine;
using SimpleJSON;
using igaworks;

public partial class ingameUI : MonoBehaviour {

	/// <summary>
	/// Unity calls OnGUI several times per frame, once per GUI event such as layout, repaint and
	/// input. Everything is therefore redrawn from current state on each call, and state changes
	/// belong inside a button's click branch. GUI.Button returns true only on the event that
	/// completes the click, so those branches run once per click, not once per frame.
	/// </summary>
	private void OnGUI(){
		// Sets the draw order of this script against other OnGUI scripts. The Rate branch below
		// lowers it to 1 so the rating dialog sorts ahead of GUI scripts with a higher depth.
		GUI.depth = 3;
		// The font goes on the shared skin, so every label and button drawn below uses it unless a
		// branch assigns another.
		GUI.skin.font = eng_font;
		// The `? false : true` form is a negation: input is disabled while a purchase is in
		// progress, a restore message is shown, a rod-level roulette choice is pending (any value
		// other than -1, e.g. 2), a character level-up choice is pending, or either popup is open.
		// Disabled controls still draw. The overlays at the end switch input back on for their own
		// panels.
		GUI.enabled = moneymanager.isPurchasing() || Option_Restore_Message != string.Empty || Rullet_RodLevelup_val != -1 || isPointRullet_CharLevelup  || isOnPopup() ||isOnJamusePopup() ? false : true;
		
		// Drawn before any screen, including minigame and bingo, so everything drawn later in this
		// pass sits above the fever layer.
		GUI_Fever ();
			
		// Minigame and bingo take precedence over mState: while either reports its UI as on, no
		// menu screen is drawn in this pass. The reward overlays and popups at the end of OnGUI
		// still run.
		if (minigame.isOnUI()) {
			minigame.DrawGUI ();
		}
		else if (bingo.isOnUI()) {
			// Bingo is checked only when the minigame UI is off, so the two never draw in the same
			// pass.
			bingo.DrawGUI ();
		}
		else if (mState == MenuState.Menu1) {
			// Menu1 is the per-second income shop. Every menu screen starts with the same full
			// background, drawn from y 143 down to the bottom of the layout.
			GUI.DrawTexture(ScreenRateUI.mRect (0f, 143f, 640f, 871f),Menu_BG.texture,ScaleMode.StretchToFill);
			// The group clips the list to a 640×762 window starting at y 240, and rows inside it
			// use group-relative mRectInGroup coordinates. Both the list branch and the pager
			// branch draw inside this group, and EndGroup after them closes it for either one.
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			// LowQuality 0 draws the full scrolling list; any other value draws the one-item
			// pager. The options screen writes this key through SetLowQualityMode.
			if(PlayerPrefs.GetInt("LowQuality") == 0){
            // The row count bounds the loop, so q never indexes past Menu1_Nodes. An empty list
            // draws no rows.
            int maxSlotsIndex = moneymanager.Menu1_Nodes.Count;
            // Each row is 254 units high and menu1_scroll moves negative as the list scrolls down,
            // so this is the first row still at least partly visible. Example: scroll -600 gives
            // 600/254 = 2.36, truncated to row 2. A positive overscroll such as +300 gives -1,
            // which the clamp raises to 0.
            int slotIndex = Mathf.Clamp((int)(-menu1_scroll / 254), 0, int.MaxValue);
                // Four rows (4×254 = 1016) cover the 762-high window even when the top and bottom
                // rows are cut off. The upper bound is clamped to the node count so the last
                // screenful stops at the final item.
                for (int q = slotIndex; q < Mathf.Clamp(slotIndex + 4, 0, maxSlotsIndex); q++)
                {
                    // Row top inside the group: the row's unscrolled offset plus the scroll.
                    // Example: q 3 with scroll -600 gives 762 - 600 = 162.
                    float iPosY = q * 254 + menu1_scroll;
                    // Alternates the two row backgrounds by index parity, so neighbouring rows
                    // differ in shade.
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPosY, 640f, 254f), Menu_Node_BG[q % 2]);
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f, iPosY + 42f, 170f, 170f), GetMenu1Icon(q));
                    // GUI.skin is one shared style object that other screens and later code in
                    // this pass also change. Each row therefore sets the label colour, size and
                    // alignment again before drawing text.
                    GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    moneymanager.Price_Node node = moneymanager.Menu1_Nodes[q];
                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY + 20f, 1000f, 50f), node.name);
                    // Level 999 is the cap for these items. The same value decides both the MAX
                    // label and whether any purchase buttons are drawn.
                    if (node.level == 999)
                        GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY + 65f, 1000f, 50f), "LEVEL MAX");
                    else
                        GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY + 65f, 1000f, 50f), "LEVEL " + node.level);
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
                    // Income per second is the node's base rate times its level, with level 0
                    // counted as 1 so an unbought item shows its base rate instead of zero.
                    // Example: a state of 50 at level 4 gives 200, formatted by NumToWon.
                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY + 110f, 1000f, 50f), "当前： " + moneymanager.NumToWon(moneymanager.MulNumString(node.state, (node.level == 0) ? 1 : node.level)) + " / 秒");
                    // The row's purchase buttons share this skin; normal and hover use the first
                    // image and pressed uses the second.
                    GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                    GUI.skin.button.normal.textColor = Color.white;
                    GUI.skin.button.hover.textColor = Color.white;
                    GUI.skin.button.active.textColor = Color.white;
                    // FontSize is given a layout size (18), and ScreenRateText converts it for the
                    // current screen.
                    GUI.skin.button.fontSize = ScreenRateText.FontSize(18);
                    // Maxed rows get no purchase buttons, only the name, level and rate.
                    if (node.level != 999)
                    {
                        // Both prices are scaled by GetSubBuyPostionBonus. The character screen
                        // shows this same factor as a discount of (1 - factor) × 100, so 0.9
                        // appears as 10.0%.
                        string price = moneymanager.NumToWon(moneymanager.MulNumString(node.price, charactercontrol.Instance.GetSubBuyPostionBonus()));
                        string price2 = moneymanager.NumToWon(moneymanager.MulNumString(node.price_10, charactercontrol.Instance.GetSubBuyPostionBonus()));
                        // The +1 button passes false to BuyMenu1, and the +10 button below passes
                        // true. Both then report the purchase to AbilityManager.OnBuyItem.
                        if (GUI.Button(ScreenRateUI.mRectInGroup(410f, iPosY + 157f, 210f, 71f), "+1 : " + price))
                        {
                            moneymanager.BuyMenu1(q, false);
                            AbilityManager.OnBuyItem();
                        }
                        // +10 is offered only while ten more levels stay below the 999 cap. Level
                        // 988 shows it (998 < 999); level 989 hides it (999 is not below 999).
                        if (node.level + 10 < 999)
                        {
                            if (GUI.Button(ScreenRateUI.mRectInGroup(190f, iPosY + 157f, 210f, 71f), "+10 : " + price2))
                            {
                                moneymanager.BuyMenu1(q, true);
                                AbilityManager.OnBuyItem();
                            }
                        }
                        // The MAX button goes through its own call, BuyMenu1Infinity, instead of
                        // BuyMenu1.
                        if (GUI.Button(ScreenRateUI.mRectInGroup(410f, iPosY + 75f, 210f, 71f), "+MAX : 无穷多的钱"))
                        {
                            moneymanager.BuyMenu1Infinity(q);
                            AbilityManager.OnBuyItem();
                        }
                    }
                    // The dotted separator is skipped under the last row so the list ends cleanly.
                    if (q != maxSlotsIndex - 1)
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPosY + 250, 640f, 4f), Dotted_Line);
                    // CompareStr is the funds test used throughout this file, with the current
                    // amount first and the required amount second. The row is shaded when money is
                    // below its discounted +1 price. The shade is drawn after the buttons, and
                    // DrawTexture takes no input, so the buttons still respond.
                    if (!moneymanager.CompareStr(moneymanager.GetMoney(), moneymanager.MulNumString(node.price, charactercontrol.Instance.GetSubBuyPostionBonus()))) {
                    // A half-alpha tint turns the opaque BlackBG texture into a 50% shade.
                    GUI.color = new Color(1f,1f,1f,0.5f);
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,iPosY,640f,254f), BlackBG);
                    // GUI.color must go back to white here, or everything drawn later in this pass
                    // would stay half-transparent.
                    GUI.color = Color.white;
                    }
                }
			}
			else{
				// The pager shows one item at fixed group positions instead of scroll offsets.
				// Menu1_NowItem_Index chooses the item and is kept inside the list by the
				// previous/next buttons below.
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f, 242f, 170f, 170f), GetMenu1Icon(Menu1_NowItem_Index));
                    GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    // The index must already be valid, because it is used directly as a list
                    // index. The pager buttons clamp it to 0..Count-1.
                    moneymanager.Price_Node node = moneymanager.Menu1_Nodes[Menu1_NowItem_Index];
                    GUI.Label(ScreenRateUI.mRectInGroup(190f, 170f, 1000f, 50f), node.name);
                    if (node.level == 999) GUI.Label(ScreenRateUI.mRectInGroup(190f, 215f, 1000f, 50f), "LEVEL MAX");
                    else GUI.Label(ScreenRateUI.mRectInGroup(190f, 215f, 1000f, 50f), "LEVEL " + node.level);
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
                    // The same rate formula as the list (level 0 counted as 1), shown without the
                    // prefix text.
                    GUI.Label(ScreenRateUI.mRectInGroup(190f, 260f, 1000f, 50f), moneymanager.NumToWon(moneymanager.MulNumString(node.state, (node.level == 0) ? 1 : node.level)) + " / 秒");
                    GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                    GUI.skin.button.normal.textColor = Color.white;
                    GUI.skin.button.hover.textColor = Color.white;
                    GUI.skin.button.active.textColor = Color.white;
                    GUI.skin.button.fontSize = ScreenRateText.FontSize(18);
                    // The pager uses the same 999 cap rules as the list: no buttons at MAX, and
                    // +10 only while level + 10 < 999.
                    if (node.level != 999)
                    {
                        string price = moneymanager.NumToWon(moneymanager.MulNumString(node.price, charactercontrol.Instance.GetSubBuyPostionBonus()));
                        string price2 = moneymanager.NumToWon(moneymanager.MulNumString(node.price_10, charactercontrol.Instance.GetSubBuyPostionBonus()));
                        if (GUI.Button(ScreenRateUI.mRectInGroup(410f, 407f, 210f, 71f), "+1 : " + price))
                        {
                            moneymanager.BuyMenu1(Menu1_NowItem_Index, false);
                            AbilityManager.OnBuyItem();
                        }
                        if (node.level + 10 < 999)
                        {
                            if (GUI.Button(ScreenRateUI.mRectInGroup(190f, 407f, 210f, 71f), "+10 : " + price2))
                            {
                                moneymanager.BuyMenu1(Menu1_NowItem_Index, true);
                                AbilityManager.OnBuyItem();
                            }
                        }
                        if (GUI.Button(ScreenRateUI.mRectInGroup(410f, 325f, 210f, 71f), "+MAX : 无穷多的钱"))
                        {
                            moneymanager.BuyMenu1Infinity(Menu1_NowItem_Index);
                            AbilityManager.OnBuyItem();
                        }
                    }
                    // The page arrows reuse the images held by ability.PrevPage and
                    // ability.NextPage, so they look the same as the pager on that screen.
                    GUI.skin.button.normal.background = ability.PrevPage.normal_img;
                    GUI.skin.button.hover.background = ability.PrevPage.normal_img;
                    GUI.skin.button.active.background = ability.PrevPage.click_img;
                    if (GUI.Button(ScreenRateUI.mRectInGroup(70, 550f, 150f, 100f), string.Empty))
                    {
                        // Clamped so that pressing previous on the first item stays at 0 instead
                        // of going negative.
                        Menu1_NowItem_Index = Mathf.Clamp(Menu1_NowItem_Index - 1, 0, moneymanager.Menu1_Nodes.Count - 1);
                    }
                    GUI.skin.button.normal.background = ability.NextPage.normal_img;
                    GUI.skin.button.hover.background = ability.NextPage.normal_img;
                    GUI.skin.button.active.background = ability.NextPage.click_img;
                    if (GUI.Button(ScreenRateUI.mRectInGroup(420f, 550f, 150f, 100f), string.Empty))
                    {
                        // Clamped to the last index, so next on the final item leaves the
                        // selection unchanged.
                        Menu1_NowItem_Index = Mathf.Clamp(Menu1_NowItem_Index + 1, 0, moneymanager.Menu1_Nodes.Count - 1);
                    }
			}
			// Closes the list group for either branch. The title and close button below use
			// full-screen coordinates.
			GUI.EndGroup ();

			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			// Font size scales with screen height against a 1136-high layout, e.g. 35 × 1920/1136
			// = 59.15, truncated to 59. Most other screens get the same effect through
			// ScreenRateText.FontSize(35).
			GUI.skin.label.fontSize = (int)(35*(((float)Screen.height)/1136));
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "魔法饮料商店");

			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			// A close button in the top-right corner, at the same position on most screens;
			// SetMenuOff closes the menu.
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
		}
		else if (mState == MenuState.Menu2_Sub) {
            // Menu2_Sub lists the main character in row 0 and sub characters in the rows after it.
            // Row q uses sub index q - 1 for rod level and character level calls, and row q itself
            // for the clone calls.
            GUI.DrawTexture(ScreenRateUI.mRect(0f, 143f, 640f, 871f), Menu_BG.texture, ScaleMode.StretchToFill);
            // One more row than the sub character count, for the main character in row 0. Example:
            // 8 sub characters give rows 0..8.
            int maxSlotsIndex2 = charactercontrol.Instance.GetMaxSubCharacter() + 1;
            // The same visible-window calculation as Menu1: 254-high rows, with the first row
            // taken from menu2_sub_scroll.
            int slotIndex2 = Mathf.Clamp((int)(-menu2_sub_scroll / 254), 0, int.MaxValue);
            GUI.BeginGroup(ScreenRateUI.mRect(0f, 240f, 640f, 762f));
            // The decoration is drawn at y 1524 = 6 × 254, behind row 6. That row's background is
            // skipped in the rotated pass, so the decoration shows through.
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, 1524f + menu2_sub_scroll, 640f, 254f), Menu2_Char_Gift_Deco);
            GUI.EndGroup();
            // A second, wider group (from x -63, 764 wide) holds the rod icons. They are drawn
            // rotated, so their extent exceeds the normal list window.
            GUI.BeginGroup(ScreenRateUI.mRect(-63f, 301f, 764f, 640f));
            for (int q = slotIndex2; q < Mathf.Clamp(slotIndex2 + 4, 0, maxSlotsIndex2); q++)
            {
                float iPosY2 = q * 254 + menu2_sub_scroll;
                // RotateAroundPivot changes GUI.matrix. Each icon is drawn with x and y swapped
                // (iPosY2 as x), so after the 90° turn it lands at its row's height. The matching
                // -90° at the end of the iteration must stay, or the rotations would pile up
                // across rows.
                GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(382f), ScreenRateUI.GetY(320f)));
                // Row 6 keeps the decoration drawn earlier instead of the striped background.
                if (q != 6)
                {
                    GUI.DrawTexture(ScreenRateUI.mRect(iPosY2, 0f, 254f, 640f), Menu_Node_BG[q % 2]);
                }
                // Row 7 has no rod icon; its text block below is about items instead of a rod.
                if (q != 7)
                {
                    // The main row always shows its rod. A sub row shows one only when its rod
                    // level is not -1 (the character is opened) and its scene object is active.
                    if (q == 0 || (charactercontrol.Instance.GetSubRodLevel(q - 1) != -1 && charactercontrol.Instance.SubCharacters[q - 1].gameObject.activeSelf))
                    {
                        // Rod levels come in stages of three per rod, so dividing by 3 gives the
                        // rod. Example: sub rod level 7 is rod 2 at stage 1. The main character
                        // instead uses the highest rod item from moneymanager.
                        int rodIndex = (q == 0) ? moneymanager.GetMaxItem2() : (charactercontrol.Instance.GetSubRodLevel(q - 1) / 3);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(iPosY2 + 200f, 215f, 37f, 250f), GetMenu2Icon(rodIndex));
                        // Rods from index 80 onward get a second texture from GetMenu2Extra laid
                        // over the base icon.
                        if(rodIndex >= 80) GUI.DrawTexture(ScreenRateUI.mRectInGroup(iPosY2 + 200f, 215f, 37f, 250f), GetMenu2Extra(rodIndex));
                    }
                }
                GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(382f), ScreenRateUI.GetY(320f)));
            }
            GUI.EndGroup();

            // The unrotated list group is opened again for text and buttons, so they draw above
            // the rotated icons.
            GUI.BeginGroup(ScreenRateUI.mRect(0f, 240f, 640f, 762f));
            for (int q = slotIndex2; q < Mathf.Clamp(slotIndex2 + 4, 0, maxSlotsIndex2); q++)
            {
                float iPosY2 = q * 254 + menu2_sub_scroll;
                if (q != maxSlotsIndex2 - 1)
                {
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPosY2 + 250, 640f, 4f), Dotted_Line);
                }
                    GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(27);
                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    // Menu2_Characters is indexed by row, so it needs one portrait per row, the
                    // main character included.
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPosY2 + 6f, 190f, 190f), Menu2_Characters[q]);
                if (q == 0)
                {
                    // The main row shows the name of its highest rod item and the money per click
                    // from GetMPG.
                    GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 20f, 1000f, 50f), moneymanager.Menu2_Nodes[moneymanager.GetMaxItem2()].name);
                    GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 65f, 1000f, 50f), string.Format("每点击一次增加金额：{0}", moneymanager.NumToMoneyWon(moneymanager.GetMPG())));
                    GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                    GUI.skin.button.normal.textColor = Color.white;
                    GUI.skin.button.hover.textColor = Color.white;
                    GUI.skin.button.active.textColor = Color.white;
                    GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                    // Opens the rod shop (Menu2) for the main character, with the list scrolled to
                    // the rod being worked on.
                    if (GUI.Button(ScreenRateUI.mRectInGroup(270f, iPosY2 + 110, 291f, 71f), "购买魔法棒"))
                    {
                        Menu2_Char_Index = 0;
                        mState = MenuState.Menu2;
                        // Level 3 is the main rod's last stage. When it is reached, the next rod
                        // is selected and the current one scrolled to the top. Example: max item 5
                        // at level 3 gives scroll -1270 and item 6. At level 2 it gives scroll
                        // -1016 (row 4 at the top) and item 5.
                        if (moneymanager.Menu2_Nodes[moneymanager.GetMaxItem2()].level == 3)
                        {
                            // menu2_scroll and before_menu2_scroll are set to the same value
                            // together, so the rod list starts at that offset.
                            menu2_scroll = before_menu2_scroll = (moneymanager.GetMaxItem2() ) * -254;
                            Menu2_NowItem_Index = moneymanager.GetMaxItem2() + 1;
                        }
                        else
                        {
                            menu2_scroll = before_menu2_scroll = (moneymanager.GetMaxItem2()-1) * -254;
                            Menu2_NowItem_Index = moneymanager.GetMaxItem2();
                        }
                        // Clamped so that a finished last rod (index Count) still selects a valid
                        // item, Count - 1.
                        Menu2_NowItem_Index = Mathf.Clamp(Menu2_NowItem_Index, 0, moneymanager.Menu2_Nodes.Count - 1);
                    }
                    // Clone price for row 0. Line-for-line the same flow as the sub rows' clone
                    // button, but capped by MainCloneLevel.
                    string sPrice = charactercontrol.GetSubClonePrice(q);
                    if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 185, 180f, 60f), string.Format("复制/ {0}宝石", sPrice)))
                    {
                        // The cap is checked before gems, so a capped character gets the cap
                        // message even with enough gems.
                        if (charactercontrol.MainCloneLevel >= 100)
                        {
                            SetMessage("无法复制更多。");
                        }
                        else if (moneymanager.CompareStr(moneymanager.GetJam(), sPrice))
                        {
                            // Copies the loop variable into a local. A lambda over q itself would
                            // capture the one variable shared by all iterations of the for loop,
                            // not this row's value.
                            int buy_index = q;
                            SetJamUsePopup(new OnUseJamItemBuyDelegate(() =>
                            {
                                // The price is looked up again at confirm time instead of reusing
                                // sPrice. BuySubClone takes the row index (0 = main), unlike the
                                // rod and level calls, which take q - 1.
                                moneymanager.SubJam(charactercontrol.GetSubClonePrice(buy_index));
                                charactercontrol.Instance.BuySubClone(buy_index);
                                SetMessage("复制人物！", this.Menu2_Characters[buy_index], false, 223f, 223f);
                                // Both managers save after the change, so the spent gems and the
                                // new clone are stored together.
                                moneymanager.instance.SaveDate();
                                charactercontrol.Instance.SaveData();
                            }), sPrice, string.Empty, true);
                        }
                        else
                        {
                            SetMessage("宝石不足！请充值！");
                        }
                    }
                }
                else
                {
                    // A sub row shows the open/purchase view when the character is not opened (rod
                    // level -1) or its scene object is inactive. Otherwise it shows stats and
                    // upgrades.
                    bool subrod_purchase_available = charactercontrol.Instance.GetSubRodLevel(q - 1) == -1 || !charactercontrol.Instance.SubCharacters[q - 1].gameObject.activeSelf;
                        if (subrod_purchase_available)
                        {
                            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
                            GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                            string price = string.Empty;
                            // Sets the condition text and the gem price per row. For a row number
                            // outside 1..8 the price stays empty and no description is drawn.
                            switch (q)
                            {
                                case 1:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：获得‘能量饱满’宝物\n-购买效果 : 无敌值增加5%\n-固有效果 : 魔法饮料价格降低");
                                    price = "50";
                                    break;
                                case 2:
                                    // The row 2 condition names a rod by looking up entry 30 of
                                    // MagicSticksTable, so the text follows that table.
                                    string name = MagicSticksTable.GetSingleton().Get(30).mName;
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：购买"+name+"魔法棒以上的魔法棒\n-购买效果 : 无敌值增加10%\n-固有效果 : 魔法棒价格降低");
                                    price = "50";
                                    break;
                                case 3:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：扩建建筑物1000层以上\n-购买效果 : 无敌值增加15%\n-固有效果 : 扩建建筑物费用减少");
                                    price = "50";
                                    break;
                                case 4:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：累计参与开福袋10次\n-购买效果 : 无敌值增加20%\n-固有效果 :大幅增加红包掉率");
                                    price = "50";
                                    break;
                                case 5:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：获得黄金币100个\n-购买效果 : 无敌值增加25%\n-固有效果 :黄金币倍数增加");
                                    price = "50";
                                    break;
                                case 6:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：购买后立即使用！\n-购买效果 : 无敌值增加25%\n-固有效果 :每天一次获得签到宝石");
                                    price = "6666";
                                    break;
                                case 7:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：开放所有的人物\n-购买效果 : 无敌值增加20%\n-固有效果 :获取随机道具");
                                    price = "100";
                                    break;
                                case 8:
                                    GUI.Label(ScreenRateUI.mRectInGroup(190f, iPosY2, 280f, 254f), "-购买条件：玩1小时以上的游戏\n-购买效果 : 无敌值增加30%\n-固有效果 :???");
                                    price = "5";
                                    break;
                                default:
                                    break;
                            }
                            // Whether the row's unlock condition is met, checked through
                            // isCanOpenSub with the sub index. It gates both purchase buttons and
                            // the shading below.
                            bool reach_available_condition = charactercontrol.isCanOpenSub(q - 1);
                            GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                            GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                            GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                            GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                            GUI.skin.button.normal.textColor = Color.white;
                            GUI.skin.button.hover.textColor = Color.white;
                            GUI.skin.button.active.textColor = Color.white;
                            GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                            // An empty money price means gems are the only way to buy. The gem
                            // button is then drawn large at y + 52; otherwise it shrinks to y +
                            // 136 to make room for the money button at y + 18.
                            string sMoneyPrice = charactercontrol.GetCharacterMoneyPrice(q - 1);
                            // Characters for which isPurchaseCharater is true go through
                            // CharacterPurchase in a popup instead, with price "0" and a fixed
                            // message. No unlock condition is checked on this path.
                            if (charactercontrol.isPurchaseCharater(q - 1))
                            {
                                if (GUI.Button(ScreenRateUI.mRectInGroup(480f, iPosY2 + 52f, 150f, 150f), price + "宝石"))
                                {
                                    SetJamUsePopup(new OnUseJamItemBuyDelegate(() => { moneymanager.instance.CharacterPurchase(); }), "0", "使用6666宝石解锁稀有角色！\n一个月内每天都会送你300宝石，记得来领取！", true);
                                }
                            }
                            else
                            {
                                if (GUI.Button(sMoneyPrice == string.Empty ? ScreenRateUI.mRectInGroup(480f, iPosY2 + 52f, 150f, 150f) : ScreenRateUI.mRectInGroup(480f, iPosY2 + 136f, 150f, 100f), price + "宝石"))
                                {
                                    // The order of checks decides the message: condition first,
                                    // then gems. A player who has the gems but not the condition
                                    // sees only the condition message.
                                    if (reach_available_condition)
                                    {
                                        if (moneymanager.CompareStr(moneymanager.GetJam(), price))
                                        {
                                            // Captured per row as in the clone button; price is
                                            // declared inside the loop body, so each iteration's
                                            // lambda keeps its own price.
                                            int buy_index = q;
                                            SetJamUsePopup(new OnUseJamItemBuyDelegate(() =>
                                            {
                                                // Opening a character goes through BuySubRod with
                                                // the sub index. Elsewhere in this file a character
                                                // counts as opened when GetSubRodLevel is not -1.
                                                moneymanager.SubJam(price);
                                                charactercontrol.Instance.BuySubRod(buy_index - 1);
                                                SetMessage("开放人物！", this.Menu2_Characters[buy_index], false, 223f, 223f);
                                            }), price, string.Empty, true);
                                        }
                                        else
                                        {
                                            SetMessage("宝石不足！请充值！");
                                        }
                                    }
                                    else
                                    {
                                        SetMessage("未达到购买条件\n");
                                    }
                                }
                                // The money alternative is drawn only when the character has a
                                // money price.
                                if (sMoneyPrice != string.Empty)
                                {
                                    if (GUI.Button(ScreenRateUI.mRectInGroup(480f, iPosY2 + 18f, 150f, 100f), moneymanager.NumToWon(sMoneyPrice)))
                                    {
                                        if (reach_available_condition)
                                        {
                                            // Unlike the gem path, the money purchase has no
                                            // confirmation popup: money is subtracted and the rod
                                            // bought in the same click.
                                            if (moneymanager.CompareStr(moneymanager.GetMoney(), sMoneyPrice))
                                            {
                                                moneymanager.SubMoney(sMoneyPrice);
                                                charactercontrol.Instance.BuySubRod(q - 1);
                                                SetMessage("开放人物！", this.Menu2_Characters[q], false, 223f, 223f);
                                            }
                                            else
                                            {
                                                SetMessage("金额不足");
                                            }
                                        }
                                        else
                                        {
                                            SetMessage("未达到购买条件\n");
                                        }
                                    }
                                }
                            }
                            // The unmet-condition shade goes over the whole row after the buttons.
                            // The buttons still take clicks, which then show the condition
                            // message.
                            if (!reach_available_condition) {
                                GUI.color = new Color(1f, 1f, 1f, 0.5f);
                                GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPosY2, 640f, 254f), BlackBG);
                                GUI.color = Color.white;
                            }
                        }
                        else
                        {
                            // Row 7 is the item-fetching character. Its level cap is 100, while
                            // the other rows below cap at 200.
                            if (q == 7)
                            {
                                GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 20f, 1000f, 50f), "交给金鸡大人吧！");
                                int CLevel = charactercontrol.Instance.GetSubCharLevel(q - 1);
                                // Shows the receive time from GetSubBonusItemReceiveTime divided
                                // by 60.
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 65f, 1000f, 50f), "获取道具所需时间：" + charactercontrol.Instance.GetSubBonusItemReceiveTime() / 60 + "分");
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 110f, 1000f, 50f), CLevel == 100 ? "人物等级：MAX" : string.Format("人物等级 : {0} / 100", CLevel));
                                GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 155f, 460f, 500f), "拜托金鸡，它就可以在众多道具中帮你拿来一种！需要什么呢？？");
                                if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 10f, 180f, 60f), "获取道具"))
                                {
                                    // With ItemReceive_EndTime at 0 the item popup opens; any
                                    // other value starts the RequestReceiveItem coroutine.
                                    if (charactercontrol.ItemReceive_EndTime == 0)
                                    {                                        
                                        SetPopup(Popup_str_Item_Go);
                                    }
                                    else
                                    {
                                        StartCoroutine(RequestReceiveItem());
                                    }
                                }
                                // BuyCharLevel_timer works as a cooldown: the purchase delegate
                                // sets it to 0, and the level-up button stays hidden until it is
                                // back at 1 or more. It is advanced outside this method.
                                if (BuyCharLevel_timer >= 1f && CLevel != 100)
                                {
                                    if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 80f, 180f, 60f), "升级 / 10宝石"))
                                    {
                                        if (moneymanager.CompareStr(moneymanager.GetJam(), "10"))
                                        {
                                            int buy_index = q;
                                            SetJamUsePopup(new OnUseJamItemBuyDelegate(() =>
                                            {
                                                moneymanager.SubJam("10");
                                                charactercontrol.Instance.BuySubLevel(buy_index - 1);
                                                SetMessage("人物升级！", this.Menu2_Characters[buy_index], false, 223f, 223f);
                                                moneymanager.instance.SaveDate();
                                                charactercontrol.Instance.SaveData();
                                                // Resetting the timer inside the delegate starts the
                                                // cooldown only after a confirmed purchase; a
                                                // cancelled popup leaves the button available.
                                                this.BuyCharLevel_timer = 0f;
                                            }), "10", string.Empty, true);
                                        }
                                        else
                                        {
                                            SetMessage("宝石不足！请充值！");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                                // Opened sub rows show their current rod: rod level / 3, as in the
                                // rotated icon pass.
                                int index_of_rod = charactercontrol.Instance.GetSubRodLevel(q - 1) / 3;
                                moneymanager.Price_Node node = moneymanager.Menu2_Nodes[index_of_rod];
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 20f, 1000f, 50f), node.name);
                                // Money per click is the rod's base value times a stage
                                // multiplier: stage 0 gives ×1, stage 1 gives ×2, and stage 2 (the
                                // last) gives ×5. Example: rod level 5 is rod 1 at stage 2, so ×5.
                                // This matches the main character's level-3 ×5 in Menu2.
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 65f, 1000f, 50f), string.Format("每点击一次增加金额：{0}", moneymanager.NumToMoneyWon(moneymanager.MulNumString(node.state, ((charactercontrol.Instance.GetSubRodLevel(q - 1) % 3) == 2) ? 5 : charactercontrol.Instance.GetSubRodLevel(q - 1) % 3 + 1))));
                                if (q == 6)
                                {
                                    GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
                                }
                                int CLevel = charactercontrol.Instance.GetSubCharLevel(q - 1);
                                // Row 6 shows a fixed line instead of its level; the other rows
                                // show the level against the 200 cap.
                                GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 110f, 1000f, 50f), q == 6 ? "付款后每天给予300宝石！" : CLevel == 200 ? "人物等级：MAX" : string.Format("人物等级 : {0} / 200", CLevel));
                                switch (q)
                                {
                                    case 1:
                                        GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                                        // The stored bonus is a price factor, shown as the percent
                                        // taken off: a factor of 0.85 reads 15.0.
                                        GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 155f, 1000f, 50f), string.Format("固有效果：魔法饮料价格降低 {0}%", ((1f - charactercontrol.Instance.GetSubBuyPostionBonus()) * 100f).ToString("0.0")));
                                        break;
                                    case 2:
                                        GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                                        GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 155f, 1000f, 50f), string.Format("固有效果：魔法棒价格降低 {0}%", ((1f - charactercontrol.Instance.GetSubBuyRodBonus()) * 100f).ToString("0.0")));
                                        break;
                                    case 3:
                                        GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                                        GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 155f, 1000f, 50f), string.Format("固有效果：扩建费用减少 {0}%", ((1f - charactercontrol.Instance.GetSubBuildBonus()) * 100f).ToString("0.0")));
                                        break;
                                    case 4:
                                        GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
                                        // The shown value is 0.25 plus the roulette bonus,
                                        // formatted to two decimals as it stands. Example: a bonus
                                        // of 0.1 shows 0.35.
                                        float chance = 0.25f + charactercontrol.Instance.GetSubRulletResultBonus();
                                        GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 155f, 1000f, 50f), string.Format("提高红包中奖几率：红包中奖几率 {0}%", chance.ToString("0.00")));
                                        break;
                                    case 5:
                                        GUI.Label(ScreenRateUI.mRectInGroup(180f, iPosY2 + 155f, 1000f, 50f), string.Format("固有效果：黄金币效果增加{0}倍", charactercontrol.Instance.GetSubGoldMoneyPowerBonus().ToString("0.00")));
                                        break;
                                    case 6:
                                        // Row 6's line is tinted yellow, and the colour is reset
                                        // straight after so the next rows are not tinted.
                                        GUI.color = Color.yellow;
                                        GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                                        GUI.Label(ScreenRateUI.mRectInGroup(180f,iPosY2+155f,1000f,50f),"自购买人物起30日之内共获得9000个宝石!!");
                                        GUI.color = Color.white;
                                        break;
                                    default:
                                        break;
                                }
                                GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                                GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                                GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                                GUI.skin.button.normal.textColor = Color.white;
                                GUI.skin.button.hover.textColor = Color.white;
                                GUI.skin.button.active.textColor = Color.white;
                                GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                                // The rod button is hidden once the sub's rod is at its last
                                // level.
                                if (!charactercontrol.Instance.isSubRodMaxLevel(q - 1))
                                {
                                    if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 10f, 180f, 60f), "购买魔法棒"))
                                    {
                                        Menu2_Char_Index = q;
                                        mState = MenuState.Menu2;
                                        // Stage 2 means the current rod is finished, so the next
                                        // rod is selected and the current one scrolled to the top.
                                        // Otherwise the current rod is selected with the rod
                                        // before it at the top. The same rule is used for the main
                                        // character above.
                                        if ((charactercontrol.Instance.GetSubRodLevel(q - 1) % 3) == 2)
                                        {
                                            menu2_scroll = before_menu2_scroll = (index_of_rod ) * -254;
                                            Menu2_NowItem_Index = index_of_rod + 1;
                                        }
                                        else
                                        {
                                            menu2_scroll = before_menu2_scroll = (index_of_rod- 1) * -254;
                                            Menu2_NowItem_Index = index_of_rod;
                                        }
                                        Menu2_NowItem_Index = Mathf.Clamp(Menu2_NowItem_Index, 0, moneymanager.Menu2_Nodes.Count - 1);
                                        // Resets the time scale on entering the rod shop from this
                                        // row.
                                        Time.timeScale = 1f;
                                    }
                                }
                                if (q == 6)
                                {
                                    if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 80f, 180f, 60f), "获得签到宝石"))
                                    {
                                        // The daily gem claim works only when the daily item was
                                        // bought; otherwise the click has no effect.
                                        if (moneymanager.isPurchaseDailyItem)
                                        {
                                            int curTimeStamp = moneymanager.get_time_stamp(System.DateTime.Now);
                                            int startTimeStamp = PlayerPrefs.GetInt(moneymanager.MonthCardStartTime);
                                            // A claim is accepted from just after the stored start
                                            // up to one day (86400 seconds) past the stored end.
                                            // Example: an end of T allows claims until T + 86400.
                                            int endTimeStamp = PlayerPrefs.GetInt(moneymanager.MonthCardEndTime) + 24 * 60 * 60;
                                            if (curTimeStamp > startTimeStamp && curTimeStamp <= endTimeStamp)
                                            {
                                                // A stored last-claim time of 0 means no claim yet,
                                                // so the first claim in the window is granted at
                                                // once.
                                                if (PlayerPrefs.GetInt(moneymanager.MonthCardLastTime) != 0)
                                                {
                                                    int lastTimeStamp = PlayerPrefs.GetInt(moneymanager.MonthCardLastTime);
                                                    // The next claim opens one day after the stored
                                                    // time. The stored time is the start of the claim
                                                    // day (DateTime.Today), not the moment of the click:
                                                    // a claim at 22:00 stores that midnight, so the next
                                                    // claim opens after the following midnight, not 24
                                                    // hours after the click.
                                                    int reqTimeStamp = lastTimeStamp + 24 * 60 * 60;
                                                    if (reqTimeStamp < curTimeStamp)
                                                    {
                                                        int todayTimeStamp = moneymanager.get_time_stamp(System.DateTime.Today);
                                                        // The last-claim time is written before the gems are
                                                        // added. These values live in PlayerPrefs, separate
                                                        // from the SaveDate and SaveData calls used by the
                                                        // purchases.
                                                        PlayerPrefs.SetInt(moneymanager.MonthCardLastTime, todayTimeStamp);
                                                        moneymanager.AddJam("300");
                                                        SetPopup("恭喜获得300宝石");
                                                    }
                                                    else
                                                    {
                                                        SetPopup("今日已领取，明日再来");
                                                    }
                                                }
                                                else
                                                {
                                                    int todayTimeStamp = moneymanager.get_time_stamp(System.DateTime.Today);
                                                    PlayerPrefs.SetInt(moneymanager.MonthCardLastTime, todayTimeStamp);
                                                    moneymanager.AddJam("300");
                                                    SetPopup("恭喜获得300宝石");
                                                }
                                            }
                                            else
                                            {
                                                SetPopup("活动已结束");
                                                UnityEngine.Debug.Log("已过期-------------");
                                            }
                                        }
                                    }
                                }
                                else if (q != 8)
                                {
                                    if (BuyCharLevel_timer >= 1f && CLevel != 200)
                                    {
                                        if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 80f, 180f, 60f), "升级 / 10宝石"))
                                        {
                                            if (moneymanager.CompareStr(moneymanager.GetJam(), "10"))
                                            {
                                                int buy_index = q;
                                                SetJamUsePopup(new OnUseJamItemBuyDelegate(() =>
                                                {
                                                    moneymanager.SubJam("10");
                                                    charactercontrol.Instance.BuySubLevel(buy_index - 1);
                                                    SetMessage("人物升级！", this.Menu2_Characters[buy_index], false, 223f, 223f);
                                                    moneymanager.instance.SaveDate();
                                                    charactercontrol.Instance.SaveData();
                                                    this.BuyCharLevel_timer = 0f;
                                                }), "10", string.Empty, true);
                                            }
                                            else
                                            {
                                                SetMessage("宝石不足！请充值！");
                                            }
                                        }
                                    }
                                }
                                // Sub clone price by row index. The cap check uses the sub index
                                // (q - 1), while the purchase passes the row index.
                                string text = charactercontrol.GetSubClonePrice(q);
                                if (GUI.Button(ScreenRateUI.mRectInGroup(440f, iPosY2 + 185, 180f, 60f), string.Format("复制/ {0}宝石", text)))
                                {
                                    // Clone level 100 is the cap, checked before the gem test, as
                                    // for the main character.
                                    if (charactercontrol.Instance.GetSubCloneLevel(q - 1) >= 100)
                                    {
                                        SetMessage("无法复制更多。");
                                    }
                                    else if (moneymanager.CompareStr(moneymanager.GetJam(), text))
                                    {
                                        int buy_index = q;
                                        SetJamUsePopup(new OnUseJamItemBuyDelegate(() =>
                                        {
                                            moneymanager.SubJam(charactercontrol.GetSubClonePrice(buy_index));
                                            charactercontrol.Instance.BuySubClone(buy_index);
                                            SetMessage("复制人物！", this.Menu2_Characters[buy_index], false, 223f, 223f);
                                            moneymanager.instance.SaveDate();
                                            charactercontrol.Instance.SaveData();
                                        }), text, string.Empty, true);
                                    }
                                    else
                                    {
                                        SetMessage("宝石不足！请充值！");
                                    }
                                }
                            }
                        }
                        // Rows 1..8 get a role name from the minigame, casting the row number to
                        // RoleState. Row 0 never reaches this code because it is inside the
                        // sub-row branch.
                        if (q < 9)
                        {
                            GUI.skin.label.normal.textColor = Color.white;
                            GUI.Label(ScreenRateUI.mRectInGroup(55f, iPosY2 + 198f, 140f, 60f), minigame.GetRoleName ((MinigameManager.RoleState)q));
                        }
                }
            }
            // Closes the text group. The title, gem count and close button below use screen
            // coordinates.
            GUI.EndGroup();

            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.alignment = TextAnchor.UpperCenter;
            GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
            GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "魔法棒强化商店");

            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
            // The gem balance is drawn in the header, left of the title.
            GUI.Label(ScreenRateUI.mRect(25, 178f, 640f, 50f), "宝石：" + moneymanager.NumToMoney(moneymanager.GetJam()));

            GUI.skin.button.normal.background = Exit_Button_Img[0];
            GUI.skin.button.hover.background = Exit_Button_Img[0];
            GUI.skin.button.active.background = Exit_Button_Img[1];
            if (GUI.Button(ScreenRateUI.mRect(570f, 165f, 61f, 65f), string.Empty))
            {
                SetMenuOff();
            }
        }
		else if (mState == MenuState.Menu2) {
			GUI.DrawTexture(ScreenRateUI.mRect (0f,143f,640f,871f),Menu_BG.texture,ScaleMode.StretchToFill);

			// costItemIndex is the rod currently being upgraded: the main character's highest rod
			// item, or a sub's rod level / 3.
			int costItemIndex = (Menu2_Char_Index == 0) ? moneymanager.GetMaxItem2() : ((charactercontrol.Instance.GetSubRodLevel(Menu2_Char_Index-1) / 3));
			// A finished rod (main item at level 3, or a sub at stage 2) moves the cost to the
			// next rod. Example: sub rod level 8 gives 8/3 = 2 at stage 2, so the cost is rod 3;
			// level 7 stays at rod 2.
			if((Menu2_Char_Index == 0 && moneymanager.Menu2_Nodes[costItemIndex].level == 3) || (Menu2_Char_Index != 0 && (charactercontrol.Instance.GetSubRodLevel(Menu2_Char_Index-1) % 3) == 2))
			{
				++costItemIndex;
			}
			
			// Clamped so a finished last rod does not index past Menu2_Nodes.
			costItemIndex = Mathf.Clamp(costItemIndex, 0, moneymanager.Menu2_Nodes.Count - 1);
			// -1 marks the main character. Sub characters read their own rod level, which the
			// stage arithmetic below relies on.
			int NowCharRodLevel = -1;
			if(Menu2_Char_Index != 0)
			{
				NowCharRodLevel = charactercontrol.Instance.GetSubRodLevel(Menu2_Char_Index-1);
			}
			
			if(PlayerPrefs.GetInt("LowQuality") == 0){
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			int maxSlotsIndex = moneymanager.Menu2_Nodes.Count;
			// Same 254-row window as the other lists, driven by menu2_scroll. The character screen
			// sets that scroll when it opens this shop.
			int slotIndex = Mathf.Clamp((int)(-menu2_scroll/254),0,int.MaxValue);
			for(int q = slotIndex; q < Mathf.Clamp(slotIndex + 4, 0, maxSlotsIndex); q++){
				float iPosY = q* 254 + menu2_scroll;
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,iPosY, 640f, 254f), Menu_Node_BG[q%2]);
				
				GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
				GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				
				moneymanager.Price_Node node = moneymanager.Menu2_Nodes[q];
				GUI.Label(ScreenRateUI.mRectInGroup(50f, iPosY + 20f, 1000f, 50f), node.name);
				// The main character's rods keep their level on the node (0..3). Sub characters'
				// rods are described from their rod level instead.
				if(Menu2_Char_Index == 0)
				{
					if(node.level == 3) GUI.Label(ScreenRateUI.mRectInGroup(50f, iPosY + 65f, 1000f, 50f), "LEVEL MAX");
					else GUI.Label(ScreenRateUI.mRectInGroup(50f, iPosY + 65f, 1000f, 50f), "LEVEL " + node.level);
					
					GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
					// Per-click value for the main rod: level 3 gives ×5, level 0 gives ×1,
					// otherwise the level itself. Example: a base of 100 at level 2 shows 200.
					GUI.Label(ScreenRateUI.mRectInGroup(50f, iPosY + 110f, 1000f, 50f), moneymanager.NumToWon (moneymanager.MulNumString(node.state, (node.level == 3) ? 5 : ((node.level == 0) ? 1 : node.level))) + "/点击");
					
					GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
					GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
					GUI.skin.button.active.background = Buy_Money_Button_Img[1];
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.normal.textColor = Color.white;
					GUI.skin.button.hover.textColor = Color.white;
					GUI.skin.button.active.textColor = Color.white;
					GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
					
					// Rod prices are scaled by GetSubBuyRodBonus, the factor the character screen
					// shows as a percent discount.
					string price = moneymanager.NumToWon(moneymanager.MulNumString(node.price, charactercontrol.Instance.GetSubBuyRodBonus()));
					if(node.level != 3){
						// A purchase updates the rod with SetRod, reports to AbilityManager, and
						// calls SetMenu2Scroll after BuyMenu2.
						if(GUI.Button (ScreenRateUI.mRectInGroup (308f,iPosY+ 70f, 291f, 71f),price)){
							moneymanager.BuyMenu2(q);
							charactercontrol.Instance.SetRod();
							AbilityManager.OnBuyItem();
							SetMenu2Scroll();
						}
					}


				}
				else
				{
					string describe = string.Empty;
					string state_text = string.Empty;
					Money rod_price = new Money("0");
					// Rods before the current one are finished, so they show MAX and the ×5 value,
					// with no price.
					if(q < costItemIndex)
					{
						describe = "LEVEL MAX";
						state_text = moneymanager.NumToWon(moneymanager.MulNumString(node.state, 5f));
					}
					else if(q == costItemIndex)
					{
						if(charactercontrol.Instance.isSubRodMaxLevel(Menu2_Char_Index - 1)){
							describe = "LEVEL MAX";
							state_text = moneymanager.NumToWon(moneymanager.MulNumString(node.state, 5));
						}
						else if((NowCharRodLevel % 3) == 2)
						{
							describe = "LEVEL 0";
							state_text = moneymanager.NumToWon(node.state);
							rod_price = node.price_root;
						}
						else
						{
							// Stage s shows level s + 1, the value × (s + 1), and a price of the
							// root price doubled s + 1 times. Example: rod level 4 is stage 1, so
							// LEVEL 2, value ×2, and price root × 4.
							describe = "LEVEL " + ((NowCharRodLevel % 3) + 1);
							state_text = moneymanager.NumToWon(moneymanager.MulNumString(node.state, (NowCharRodLevel % 3) + 1));
							
							rod_price = node.price_root;
							for(int w = 0; w < ((NowCharRodLevel % 3) + 1); w++)
							{
								rod_price = moneymanager.MulNumString(rod_price,2);
							}
						}
					}
					else if(q > costItemIndex)
					{
						describe = "LEVEL 0";
						state_text = moneymanager.NumToWon(node.state);
						rod_price = node.price_root;
					}
					GUI.Label(ScreenRateUI.mRectInGroup(50f, iPosY + 65f, 1000f, 50f), describe);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
					GUI.Label(ScreenRateUI.mRectInGroup(50f, iPosY + 110f, 1000f, 50f), state_text + "/点击");
					
					GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
					GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
					GUI.skin.button.active.background = Buy_Money_Button_Img[1];
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.normal.textColor = Color.white;
					GUI.skin.button.hover.textColor = Color.white;
					GUI.skin.button.active.textColor = Color.white;
					GUI.skin.button.fontSize = ScreenRateText.FontSize(20);

					// Buttons appear only on the current and later rods while the sub is not
					// maxed. The discount is applied before both the funds check and the
					// subtraction, so both use the same discounted amount.
					if(!charactercontrol.Instance.isSubRodMaxLevel(Menu2_Char_Index - 1) &&
					q >= costItemIndex)
					{
						rod_price = moneymanager.MulNumString(rod_price, charactercontrol.Instance.GetSubBuyRodBonus());
						string price = moneymanager.NumToWon(rod_price);
						
						if(GUI.Button (ScreenRateUI.mRectInGroup (308f,iPosY + 70f, 291f, 71f), price))
						{
							// A later rod's button only shows a message asking to finish the
							// earlier stages; only the current rod can be bought.
							if(q != costItemIndex)
							{
								SetMessage("请强化全阶段的魔法棒\n");
							}
							else if(moneymanager.CompareStr(moneymanager.GetMoney(), rod_price))
							{
								moneymanager.SubMoney(rod_price);
								// Money is subtracted first, then the sub's rod level goes up by
								// BuySubRod, and BuyCount is incremented.
								charactercontrol.Instance.BuySubRod(Menu2_Char_Index - 1);
								PlayInfoManager.BuyCount++;
								// (NowCharRodLevel + 1) / 3 is the rod index after this stage.
								// Example: rod level 5 becomes 6, which is rod 2, and that index
								// picks both the ability update and the message icon.
								AbilityManager.OnBuyMenu2((NowCharRodLevel + 1)/3);
								SetMessage(node.name + "购买！",GetMenu2Icon((NowCharRodLevel + 1)/3), false);
								SetMenu2Scroll();

							}
							else
							{
								SetMessage("金额不足");
							}
						}
					}
				}
				// The separator is skipped after the last rod, as in the other lists.
				if(q != maxSlotsIndex - 1)
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,iPosY + 250f, 640f, 4f),Dotted_Line);
			}
			GUI.EndGroup ();
			
			// A second pass draws the rod art rotated inside the wider group, using the same
			// visible rows as the text pass.
			GUI.BeginGroup(ScreenRateUI.mRect (-63f, 301f, 764f, 640f));
			for(int q = slotIndex; q < Mathf.Clamp(slotIndex + 4, 0, maxSlotsIndex); q++){
				float iPosY = q* 254 + menu2_scroll;
				GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(382f),ScreenRateUI.GetY(320f)));
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(iPosY+150f, 20f, 89f, 600f), GetMenu2Icon(q));
				if(q >= 80) GUI.DrawTexture(ScreenRateUI.mRectInGroup (iPosY + 150f,20f, 89f, 600f),GetMenu2Extra(q));
				// Rows other than the current rod are shaded, so the rod being upgraded stands
				// out.
				if(q != costItemIndex)
				{
					GUI.color = new Color(1f,1f,1f,0.5f);
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(iPosY,0f,254f, 640f), BlackBG);
					GUI.color = Color.white;
				}
				// Undoes this row's rotation so the next row starts from an unrotated matrix.
				GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(382f),ScreenRateUI.GetY(320f)));
			}
			GUI.EndGroup();
			}
			else{
				GUI.BeginGroup(ScreenRateUI.mRect (0f,240f, 640f, 762f));
				GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
				GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				// The pager shows Menu2_NowItem_Index. The character screen clamps it on entry,
				// and the buttons below keep it in range.
				moneymanager.Price_Node node = moneymanager.Menu2_Nodes[Menu2_NowItem_Index];
				GUI.Label(ScreenRateUI.mRectInGroup(50f, 170f, 1000f, 50f), node.name);
				if(Menu2_Char_Index == 0) {
					if(node.level == 3) GUI.Label(ScreenRateUI.mRectInGroup(50f, 215f, 1000f, 50f), "LEVEL MAX");
					else GUI.Label(ScreenRateUI.mRectInGroup(50f, 215f, 1000f, 50f), "LEVEL " + node.level);
					
					GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
					GUI.Label(ScreenRateUI.mRectInGroup(50f, 260f, 1000f, 50f), moneymanager.NumToWon (moneymanager.MulNumString(node.state, (node.level == 3) ? 5 : ((node.level == 0) ? 1 : node.level))) + "/点击");
					
					GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
					GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
					GUI.skin.button.active.background = Buy_Money_Button_Img[1];
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.normal.textColor = Color.white;
					GUI.skin.button.hover.textColor = Color.white;
					GUI.skin.button.active.textColor = Color.white;
					GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
					
					// Same discounted price and main-character purchase path as the list, without
					// the scroll update.
					string price = moneymanager.NumToWon(moneymanager.MulNumString(node.price, charactercontrol.Instance.GetSubBuyRodBonus()));
					if(node.level != 3){
						if(GUI.Button (ScreenRateUI.mRectInGroup (308f,420f, 291f, 71f),price)){
							moneymanager.BuyMenu2(Menu2_NowItem_Index);
							charactercontrol.Instance.SetRod();
							AbilityManager.OnBuyItem();
						}
					}
				}			
				else
				{
					string describe = string.Empty;
					string state_text = string.Empty;
					Money rod_price = new Money("0");
					// Same level and price rules as the list, with the selected item in place of
					// q.
					if(Menu2_NowItem_Index < costItemIndex)
					{
						describe = "LEVEL MAX";
						state_text = moneymanager.NumToWon(moneymanager.MulNumString(node.state, 5f));
					}
					else if(Menu2_NowItem_Index == costItemIndex)
					{
						if(charactercontrol.Instance.isSubRodMaxLevel(Menu2_Char_Index - 1)){
							describe = "LEVEL MAX";
							state_text = moneymanager.NumToWon(moneymanager.MulNumString(node.state, 5));
						}
						else if((NowCharRodLevel % 3) == 2)
						{
							describe = "LEVEL 0";
							state_text = moneymanager.NumToWon(node.state);
							rod_price = node.price_root;
						}
						else
						{
							describe = "LEVEL " + ((NowCharRodLevel % 3) + 1);
							state_text = moneymanager.NumToWon(moneymanager.MulNumString(node.state, (NowCharRodLevel % 3) + 1));
							
							rod_price = node.price_root;
							for(int w = 0; w < ((NowCharRodLevel % 3) + 1); w++)
							{
								rod_price = moneymanager.MulNumString(rod_price,2);
							}
						}
					}
					else if(Menu2_NowItem_Index > costItemIndex)
					{
						describe = "LEVEL 0";
						state_text = moneymanager.NumToWon(node.state);
						rod_price = node.price_root;
					}
					GUI.Label(ScreenRateUI.mRectInGroup(50f, 215f, 1000f, 50f), describe);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
					GUI.Label(ScreenRateUI.mRectInGroup(50f, 260f, 1000f, 50f), state_text + "/点击");
					
					GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
					GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
					GUI.skin.button.active.background = Buy_Money_Button_Img[1];
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.normal.textColor = Color.white;
					GUI.skin.button.hover.textColor = Color.white;
					GUI.skin.button.active.textColor = Color.white;
					GUI.skin.button.fontSize = ScreenRateText.FontSize(20);

					// As in the list: only the current rod can be bought, and the discounted
					// amount is used for both the check and the charge.
					if(!charactercontrol.Instance.isSubRodMaxLevel(Menu2_Char_Index - 1) &&
					Menu2_NowItem_Index >= costItemIndex)
					{
						rod_price = moneymanager.MulNumString(rod_price, charactercontrol.Instance.GetSubBuyRodBonus());
						string price = moneymanager.NumToWon(rod_price);
						
						if(GUI.Button (ScreenRateUI.mRectInGroup (308f,420f, 291f, 71f), price))
						{
							if(Menu2_NowItem_Index != costItemIndex)
							{
								SetMessage("请强化全阶段的魔法棒\n");
							}
							else if(moneymanager.CompareStr(moneymanager.GetMoney(), rod_price))
							{
								moneymanager.SubMoney(rod_price);
								charactercontrol.Instance.BuySubRod(Menu2_Char_Index - 1);
								PlayInfoManager.BuyCount++;
								AbilityManager.OnBuyMenu2((NowCharRodLevel + 1)/3);
								SetMessage(node.name + "购买！",GetMenu2Icon((NowCharRodLevel + 1)/3), false);

							}
							else
							{
								SetMessage("金额不足");
							}
						}
					}	
				}
				GUI.skin.button.normal.background = ability.PrevPage.normal_img;
				GUI.skin.button.hover.background = ability.PrevPage.normal_img;
				GUI.skin.button.active.background = ability.PrevPage.click_img;
				if(GUI.Button(ScreenRateUI.mRectInGroup(70, 550f, 150f, 100f), string.Empty)){
					// Previous and next clamp to the rod list, so the ends stop instead of
					// wrapping.
					Menu2_NowItem_Index = Mathf.Clamp(Menu2_NowItem_Index - 1, 0, moneymanager.Menu2_Nodes.Count - 1);
				}
				GUI.skin.button.normal.background = ability.NextPage.normal_img;
				GUI.skin.button.hover.background = ability.NextPage.normal_img;
				GUI.skin.button.active.background = ability.NextPage.click_img;
				if(GUI.Button(ScreenRateUI.mRectInGroup(420f, 550f, 150f, 100f), string.Empty)){
					Menu2_NowItem_Index = Mathf.Clamp(Menu2_NowItem_Index + 1, 0, moneymanager.Menu2_Nodes.Count - 1);
				}

				GUI.EndGroup();
				
				GUI.BeginGroup(ScreenRateUI.mRect (-63f, 301f, 764f, 640f));
				// The single rod icon is turned 90° around the same pivot as the list icons, and
				// turned back straight after.
				GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(382f),ScreenRateUI.GetY(320f)));
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(300f, 20f, 89f, 600f), GetMenu2Icon(Menu2_NowItem_Index));
				if(Menu2_NowItem_Index >= 80) GUI.DrawTexture(ScreenRateUI.mRectInGroup (300f,20f, 89f, 600f),GetMenu2Extra(Menu2_NowItem_Index));
				GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(382f),ScreenRateUI.GetY(320f)));
				GUI.EndGroup();
			}
			// Shows whose rod is being upgraded, using Menu2_Char_Index (0 = main character).
			GUI.DrawTexture(ScreenRateUI.mRect(20f, 53f, 150f, 150f), Menu2_Characters[Menu2_Char_Index]);
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = (int)(35*(((float)Screen.height)/1136));
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "魔法棒强化商店");

			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			// Closing the rod shop returns to the character screen instead of closing the menu.
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				mState = MenuState.Menu2_Sub;
			}
		}
		else if (mState == MenuState.Menu3) {
			GUI.skin.font = eng_font;
			// VIP users get their own background for the shop, and the row tint and text colours
			// below switch with it.
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,871f),IsVIPUser ? VIP_BG.texture : Menu_BG.texture ,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			// Shop rows are 190 units high; five of them (950) cover the 762-high window.
			int slotIndex = Mathf.Clamp((int)(-menu3_scroll/190),0,int.MaxValue);
			int maxSlotsIndex = moneymanager.Menu3_Nodes.Count;
			for(int q = slotIndex; q < Mathf.Clamp(slotIndex + 5, 0, maxSlotsIndex); q++){
				float height = 0f;
				height = q* 190 + menu3_scroll;
				
				// Color.gray × 0.5 scales alpha too: (0.5, 0.5, 0.5, 1) becomes (0.25, 0.25, 0.25,
				// 0.5), so VIP row backgrounds are darker and half-transparent.
				if(IsVIPUser) 
					GUI.color = Color.gray * 0.5f;
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,height, 640f, 190f), Menu_Node_BG[q%2]);
				GUI.color = Color.white;
				GUI.DrawTexture(ScreenRateUI.mRectInGroup (50f, height + 10f ,170f, 170f), GetMenu3Icon(q));
				
				GUI.skin.label.normal.textColor = IsVIPUser ? Color.white : new Color(0.54f, 0.53f, 0.43f);
				GUI.skin.label.fontSize = ScreenRateText.FontSize(27);
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				
				moneymanager.Price_Node node = moneymanager.Menu3_Nodes[q];
				GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 20f, 1000f, 50f), node.name);

				// Shop templates are numbered from 1, so row 0 reads template 1.
				uint templateId = (uint)(q + 1);

				// Both values start at 0. If the PLATFORM has no table here, or its table lacks
				// the template, they stay 0: the row then takes the default description and is
				// priced in currency, since 0 is not above 1.
				uint mGoodsType = 0;
				uint mType = 0;
				// Each PLATFORM value reads its own shop table type, but every branch copies only
				// mGoodsType and mType.
				if(moneymanager.PLATFORM == moneymanager.PLATFORM_MIGU)
				{
					Shop_MiGuTemplate goodTemplate = ShopTable_MiGu.GetSingleton().Get(templateId);

					if (goodTemplate != null) 
					{
						mGoodsType = goodTemplate.mGoodsType;
						mType = goodTemplate.mType;
					} 
					else 
					{
						UnityEngine.Debug.LogWarning ("Get shop migu template failed, templateId:" + templateId);
					}
				}
				else if(moneymanager.PLATFORM == moneymanager.PLATFORM_PUBLIC || moneymanager.PLATFORM == moneymanager.PLATFORM_Tencent || moneymanager.PLATFORM == moneymanager.PLATFORM_LenoVo)
				{
					ShopTemplate goodTemplate = ShopTable.GetSingleton().Get(templateId);

					if (goodTemplate != null) 
					{
						mGoodsType = goodTemplate.mGoodsType;
						mType = goodTemplate.mType;
					} 
					else 
					{
						UnityEngine.Debug.LogWarning ("Get shop template failed, templateId:" + templateId);
					}
				}
				else if(moneymanager.PLATFORM == moneymanager.PLATFORM_IOS)
				{
					Shop_IOSTemplate goodTemplate = ShopTable_IOS.GetSingleton().Get(templateId);

					if (goodTemplate != null) 
					{
						mGoodsType = goodTemplate.mGoodsType;
						mType = goodTemplate.mType;
					} 
					else 
					{
						UnityEngine.Debug.LogWarning ("Get shop ios template failed, templateId:" + templateId);
					}
				}
				else if(moneymanager.PLATFORM == moneymanager.PLATFORM_KuYu)
				{
					Shop_KuYuTemplate goodTemplate = ShopTable_KuYu.GetSingleton().Get(templateId);
					
					if (goodTemplate != null) 
					{
						mGoodsType = goodTemplate.mGoodsType;
						mType = goodTemplate.mType;
					} 
					else 
					{
						UnityEngine.Debug.LogWarning ("Get shop kuyu template failed, templateId:" + templateId);
					}
				}

				// mGoodsType picks the description line. Types 3 to 6 have fixed lines; type 1 and
				// the default add a VIP bonus line, and the default adds it only for the first six
				// rows.
				switch(mGoodsType)
				{
				case 1:
					if(q == 0)
					{
						GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
						GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f), "大量资源购入");
					}
					else if(IsVIPUser)
					{
						GUI.skin.label.normal.textColor = Color.yellow;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(19);
						GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f),"VIP购买奖励：" + node.state.number + "追加！！");
					}
					
					GUI.skin.label.normal.textColor = IsVIPUser ? Color.white : new Color(0.54f, 0.53f, 0.43f);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
					GUI.skin.label.alignment = TextAnchor.UpperCenter;
					break;
				case 3:
					GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
					GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f), "现有金额2倍！");
					break;
				case 4:
					GUI.skin.label.fontSize = ScreenRateText.FontSize(19);
					// Menu3_MPS_Pow is a cached string refreshed by the gem purchase delegate
					// below, so it shows the value from the last update.
					GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f), "每秒增加" + Menu3_MPS_Pow);
					break;
				case 5:
					GUI.skin.label.fontSize = ScreenRateText.FontSize(19);
					GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f), "立即获得" + Menu3_Moneybomb_Pow + "！");
					break;
				case 6:
					GUI.skin.label.fontSize = ScreenRateText.FontSize(19);
					GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f), "激活手指50个！");
					break;
				default:
					
					if(q == 0)
					{
						GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
						GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f), "大量资源购入");
					}
					else if(IsVIPUser && q < 6)
					{
						GUI.skin.label.normal.textColor = Color.yellow;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(19);
						GUI.Label(ScreenRateUI.mRectInGroup(275f, height + 55f, 1000f, 50f),"VIP购买奖励：" + node.state.number + "追加！！");
					}
					
					GUI.skin.label.normal.textColor = IsVIPUser ? Color.white : new Color(0.54f, 0.53f, 0.43f);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
					GUI.skin.label.alignment = TextAnchor.UpperCenter;
					break;
				}

				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.alignment = TextAnchor.MiddleCenter;
				GUI.skin.button.normal.textColor = Color.white;
				GUI.skin.button.hover.textColor = Color.white;
				GUI.skin.button.active.textColor = Color.white;
				GUI.skin.button.fontSize = ScreenRateText.FontSize(20);

				// isCanBuyMenu3 decides whether any purchase button is drawn in the shop.
				if (moneymanager.isCanBuyMenu3())
				{
					// mType above 1 marks a gem item, with its price shown in gems; other types
					// are shown as a currency price.
					if(GUI.Button(ScreenRateUI.mRectInGroup(368f, height + 104f, 251f, 71f), (mType > 1) ? node.price.number + "宝石" : "￥ " + moneymanager.NumToMoney(node.price.number)))
					{
						// Copied before the lambda so the confirmed purchase keeps this row and
						// not the loop's final value.
						int buy_index = q;
						if(mType > 1)
						{
							SetJamUsePopup(new OnUseJamItemBuyDelegate(()=>{ 
									moneymanager.BuyMenu3(buy_index);
									// After a gem purchase the cached texts are rebuilt from the
									// root per-second income. The bomb value is 10800 times that
									// rate, three hours of seconds. Example: a rate of 20 shows
									// 216000.
									Menu3_MPS_Pow = moneymanager.NumToWon(moneymanager.GetRootMPS());
									Menu3_Moneybomb_Pow = moneymanager.NumToWon(moneymanager.MulNumString(moneymanager.GetRootMPS(), 10800f));
								}),node.price.number,string.Empty,true);
						}
						else
						{
							// Currency items call BuyMenu3 straight away, with no gem popup.
							moneymanager.BuyMenu3(q);
						}
					}
				}
				
				if(q != maxSlotsIndex - 1)
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,height + 186f,640f, 4f),Dotted_Line);
			}
			GUI.EndGroup ();
			
			GUI.skin.label.normal.textColor = IsVIPUser ? Color.yellow : Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			// The title depends on IsVIPUser, like the background and row tints.
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), IsVIPUser ? "VIP宝石商店" : "商城");

			GUI.skin.label.normal.textColor = Color.magenta;
			GUI.skin.label.alignment = TextAnchor.UpperRight;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.skin.label.normal.textColor = Color.white;
			
			GUI.skin.button.normal.background = Menu3_GetRestoreButton[0];
			GUI.skin.button.hover.background = Menu3_GetRestoreButton[0];
			GUI.skin.button.active.background = Menu3_GetRestoreButton[1];
			if(GUI.Button (ScreenRateUI.mRect (0f, 70f, 170f, 170f), string.Empty))
			{
			}
			
			GUI.skin.button.normal.background = Exit_Button_Img[0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
		}
		else if (mState == MenuState.Menu4) {
			// The options screen sets timeScale to 0 on every pass while it is shown. The
			// statistics button sets it back to 1 before switching screens; the close button calls
			// SetMenuOff without changing it here.
			Time.timeScale = 0f;
			
			// Base offset for the whole options layout; every position below is relative to it.
			float height = 0f;
			
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,871f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			GUI.DrawTexture (ScreenRateUI.mRectInGroup(0f,height,640f, 381f), Menu_Node_BG[0]);
			GUI.DrawTexture (ScreenRateUI.mRectInGroup(0f,height + 381, 640f, 501f), Menu_Node_BG[1]);
			
			GUI.DrawTexture (ScreenRateUI.mRectInGroup(0f,height + 377, 640f, 4f), Dotted_Line);

			
			GUI.skin.font = eng_font;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.fontSize = (int)(35*(((float)Screen.height)/1136));
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.Label (ScreenRateUI.mRectInGroup ( 20f,height + 35f,291f, 80f), "背景音");
			GUI.Label (ScreenRateUI.mRectInGroup ( 329f,height + 35f,291f, 80f), "效果音");
			GUI.Label (ScreenRateUI.mRectInGroup ( 20f,height + 201f,291f, 80f), "最佳模式");
            GUI.Label (ScreenRateUI.mRectInGroup ( 329f,height + 201f,291f, 80f), "推送提醒");
		
			GUI.DrawTexture (ScreenRateUI.mRectInGroup (20f, height + 100f, 291f, 61f), Option_Under);
			// Each switch draws an under-bar and one half-width button over the half that changes
			// the state. With MUSIC at 0, the right half (x 165.5) writes 1.
			if(PlayerPrefs.GetInt("MUSIC") == 0)
			{
				GUI.skin.button.normal.background = Option_On;
				GUI.skin.button.hover.background = Option_On;
				GUI.skin.button.active.background = Option_On;
				if(GUI.Button (ScreenRateUI.mRectInGroup (165.5f,height + 90f, 145.5f,71f), string.Empty)){
					PlayerPrefs.SetInt("MUSIC",1);
					// SoundManager re-reads the preferences after each toggle, so the write must
					// come first.
					SoundManager.Instance.SetSoundEnable();				
				}
			}
			else{
				GUI.skin.button.normal.background = Option_Off;
				GUI.skin.button.hover.background = Option_Off;
				GUI.skin.button.active.background = Option_Off;
				if(GUI.Button (ScreenRateUI.mRectInGroup (20f,height + 90f, 145.5f,71f), string.Empty)){	
					PlayerPrefs.SetInt("MUSIC",0);
					SoundManager.Instance.SetSoundEnable();
				}
			}
			GUI.DrawTexture (ScreenRateUI.mRectInGroup (329f, height + 100f, 291f, 61f), Option_Under);
			// EFFECT uses the same 0-means-on convention and half-button layout as MUSIC.
			if(PlayerPrefs.GetInt("EFFECT") == 0)
			{
				GUI.skin.button.normal.background = Option_On;
				GUI.skin.button.hover.background = Option_On;
				GUI.skin.button.active.background = Option_On;
				if(GUI.Button (ScreenRateUI.mRectInGroup (474.5f,height + 90f, 145.5f,71f), string.Empty)){
					PlayerPrefs.SetInt("EFFECT",1);	
					SoundManager.Instance.SetSoundEnable();	
				}
			}
			else{
				GUI.skin.button.normal.background = Option_Off;
				GUI.skin.button.hover.background = Option_Off;
				GUI.skin.button.active.background = Option_Off;
				if(GUI.Button (ScreenRateUI.mRectInGroup (329f,height + 90f, 145.5f,71f), string.Empty)){	
					PlayerPrefs.SetInt("EFFECT",0);
					SoundManager.Instance.SetSoundEnable();
				}
			}
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(20f, height + 266f, 291f, 61f), Option_Under);
			// LowQuality is the reverse of the sound keys: 1 shows the on image. The change goes
			// through SetLowQualityMode instead of a direct write.
			if(PlayerPrefs.GetInt("LowQuality") == 1)
			{
				GUI.skin.button.normal.background = Option_On;
				GUI.skin.button.hover.background = Option_On;
				GUI.skin.button.active.background = Option_On;
				if(GUI.Button (ScreenRateUI.mRectInGroup (165.5f,height + 256, 145.5f,71f), string.Empty)){

                    SetLowQualityMode(false);
				}
			}
			else{
				GUI.skin.button.normal.background = Option_Off;
				GUI.skin.button.hover.background = Option_Off;
				GUI.skin.button.active.background = Option_Off;
				if(GUI.Button (ScreenRateUI.mRectInGroup (20f,height + 256, 145.5f,71f), string.Empty)){

                    SetLowQualityMode(true);

				}
			}
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(329f, height + 266, 291f, 61f), Option_Under);
            // UsePush follows the 0-means-on convention and is only written to PlayerPrefs here.
            if(PlayerPrefs.GetInt("UsePush") == 0)
            {
                GUI.skin.button.normal.background = Option_On;
				GUI.skin.button.hover.background = Option_On;
				GUI.skin.button.active.background = Option_On;
				if(GUI.Button (ScreenRateUI.mRectInGroup (474.5f,height + 256, 145.5f,71f), string.Empty)){
					PlayerPrefs.SetInt("UsePush",1);		
				}
            }
            else
            {
                GUI.skin.button.normal.background = Option_Off;
				GUI.skin.button.hover.background = Option_Off;
				GUI.skin.button.active.background = Option_Off;
				if(GUI.Button (ScreenRateUI.mRectInGroup (329f,height + 256, 145.5f,71f), string.Empty)){
					PlayerPrefs.SetInt("UsePush",0);
				}
            }
			
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.normal.textColor = Color.white;
			GUI.skin.button.hover.textColor = Color.white;
			GUI.skin.button.active.textColor = Color.white;
			GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
			if(GUI.Button (ScreenRateUI.mRectInGroup (20.5f,height + 401f, 186f,60f), "公告")){
				OpenNotice();
			}
			// timeScale is restored before switching, because this branch forces it to 0 while the
			// options screen is open.
			if(GUI.Button (ScreenRateUI.mRectInGroup (20.5f,height + 401f + 45 + 30, 186f,60f), "统计")){
	 			Time.timeScale = 1f;
				mState = MenuState.PlayInfo;
			}
			if(GUI.Button (ScreenRateUI.mRectInGroup (227f,height + 401f, 186f,60f), "顾客中心")){
                Application.OpenURL("https://community.example/SuddenRich/help");
			}
			if(GUI.Button (ScreenRateUI.mRectInGroup (227f,height + 401f + 45 + 30, 186f,60f), "首富聚会")){
				Application.OpenURL("https://community.example/SuddenRich");
			}
			if(GUI.Button (ScreenRateUI.mRectInGroup (434f,height + 381f + 312f, 186f, 60f), "打印")){
				// Hands the user ID string to AndroidManager.ExportString, the same ID printed in
				// the member-number label below.
				AndroidManager.Instance.ExportString(NetworkConstant.GetUserID());
			}
			
			
			GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.Label (ScreenRateUI.mRectInGroup (345f, height + 570f, 300f, 50f), "昵称：" + NetworkConstant.GetUserNickname());
			if(GUI.Button (ScreenRateUI.mRectInGroup (345f, height + 606f, 265f, 60f), "设置昵称")){
				
				// The current nickname is copied into the edit field before the popup opens, so
				// editing starts from it.
				SetNickname_Label = NetworkConstant.GetUserNickname();
				SetPopup(Popup_str_SetNickname);
			}

			if(GUI.Button (ScreenRateUI.mRectInGroup (55f,height + 578f,50f,50f),string.Empty))
			{
				// Flips the short-number preference between 0 and 1, then tells NumberUI to redraw
				// with it. The check mark below is drawn when the value is 1.
				PlayerPrefs.SetInt(NumberUI.LongNumberUIKey, PlayerPrefs.GetInt(NumberUI.LongNumberUIKey) == 0 ? 1 : 0);
				NumberUI.Instance.UpdateNumberUI();
			}

			GUI.skin.label.fontSize = ScreenRateText.FontSize(23);
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.Label (ScreenRateUI.mRectInGroup (120f, height + 553f,200f,120f), "查看简略金额UI");
			if(PlayerPrefs.GetInt(NumberUI.LongNumberUIKey) == 1){
				GUI.DrawTexture(ScreenRateUI.mRectInGroup (50f,height + 568f,60f,60f), Option_Check_Mark);
			}

			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			// Right-aligned in a box that ends at x 424, so the ID sits beside the export button.
			GUI.Label (ScreenRateUI.mRectInGroup (30f, height + 381f + 312f - 10f, 394f, 100f), "会员编号：" + NetworkConstant.GetUserID());
			
			
			GUI.EndGroup ();
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = (int)(35*(((float)Screen.height)/1136));
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "设\t置");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
		}
		else if (mState == MenuState.OfferWall) {
            GUI.DrawTexture(ScreenRateUI.mRect(0f, 143f, 640f, 871f), Menu_BG.texture, ScaleMode.StretchToFill);
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.normal.textColor = Color.white;
			GUI.skin.button.hover.textColor = Color.white;
			GUI.skin.button.active.textColor = Color.white;
			GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
			if(GUI.Button (ScreenRateUI.mRect (50f, 386f, 250f, 71f), "免费充值站1")){
			}
			// Clears pending messages, then starts RequestGiftBox by name. The GiftBox screen
			// starts the same coroutine from its IEnumerator; Unity's StopCoroutine(string)
			// reaches only the named form.
			if(GUI.Button (ScreenRateUI.mRect (50f, 486f, 250f, 71f), "充值站1支付确认")){
				message.ClearUI();
                StartCoroutine("RequestGiftBox");
				
			}
			// Switches to the list screen and asks CrossShockManager for its entries; the list
			// draws whatever AdList holds.
			if(GUI.Button (ScreenRateUI.mRect (340f, 386f, 250f, 71f), "免费充值站2")){
				mState = MenuState.OfferWall_Shock;
				CrossShockManager.Instance.Get_List();
			}
			if(GUI.Button (ScreenRateUI.mRect (340f, 486f, 250f, 71f), "充值站2支付确认")){
				// Shows the wait popup before the reward check, so input is blocked while the
				// request is out.
				SetPopup(Popup_str_Wait);
				CrossShockManager.Instance.Get_RewardCheck();
			}
			if(GUI.Button (ScreenRateUI.mRect (174.5f, 686f, 291f, 71f), "使用活动优惠券")){
				
			}
			if(GUI.Button (ScreenRateUI.mRect (174.5f, 786f, 291f, 71f), "收取优惠券支付宝石")){
				message.ClearUI();
                StartCoroutine("RequestGiftBox");
			}
			
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
			GUI.Label (ScreenRateUI.mRect (50, 900f,540,200f), "使用优惠券时出现问题请咨询event@igaworks.com");
			
			GUI.skin.label.normal.textColor = Color.magenta;
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			// The raw gem string is shown without NumToMoney formatting, unlike the other headers.
			GUI.Label (ScreenRateUI.mRect (0,103f,620f,60f), string.Format("现有宝石： {0}", moneymanager.GetJam()));
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "免费宝石充值站");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
		}
		else if (mState == MenuState.OfferWall_Shock) 
		{
			GUI.skin.font = eng_font;
			// This screen and the daily screens use a shorter background (791) and list group
			// (from y 228, 694 high).
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,791f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,228f, 640f, 694f));
			
			// Offer rows are 231 units high, four to a window.
			int slotIndex = Mathf.Clamp((int)(-offerwall_scroll/231),0,int.MaxValue);
			int maxSlotsIndex = CrossShockManager.Instance.AdList.Count;
			for(int q = slotIndex; q < Mathf.Clamp(slotIndex + 4, 0, maxSlotsIndex); q++){
				float height = q* 231 + offerwall_scroll;
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,height, 640f, 231f), Menu_Node_BG[q%2]);
				
				CrossShockManager.adItem node = CrossShockManager.Instance.AdList[q];
				// An entry without a texture is drawn without its icon instead of failing.
				if(node.Texture != null) {
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(45f,height + 65f ,100f, 100f), node.Texture);
				}
				
				GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(24);
				GUI.Label(ScreenRateUI.mRectInGroup(190f,height + 20f, 430f, 50f), node.Name);
				GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
				GUI.Label(ScreenRateUI.mRectInGroup(190f, height + 70f, 400f, 100f), node.Introduce);
				GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
				GUI.Label(ScreenRateUI.mRectInGroup(190f, height + 170f, 400f, 50f),"请在设置后玩一次！");
				// Integer arithmetic: the reward is divided by 100 before multiplying by 10.
				// Example: 250 gives 20, and anything below 100 gives 0.
				int jamreward = node.a_Reward / 100 * 10;
				string sReward = jamreward.ToString();
				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.alignment = TextAnchor.MiddleCenter;
				GUI.skin.button.normal.textColor = Color.white;
				GUI.skin.button.hover.textColor = Color.white;
				GUI.skin.button.active.textColor = Color.white;
				GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
				if(GUI.Button (ScreenRateUI.mRectInGroup (440f,height + 150f, 180f, 65f),sReward + "宝石")){
					// Reports the click with the entry's AppKey; the reward is claimed through the
					// check button on the previous screen.
					CrossShockManager.Instance.Get_Click(node.AppKey);
				}
				if(q != maxSlotsIndex - 1)
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,height + 227f, 640f, 4f),Dotted_Line);
			}
			GUI.EndGroup ();
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "免费充值站2");
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.Label (ScreenRateUI.mRect (25,178f,640f,50f), "宝石：" + moneymanager.NumToMoney(moneymanager.GetJam ()));
			
			GUI.skin.label.normal.textColor = Color.white;

			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			// Closing returns to the offer screen, one level up, instead of closing the menu.
			if (GUI.Button (ScreenRateUI.mRect (570f, 158f, 61f, 65f), string.Empty)) {
				mState = MenuState.OfferWall;
			}
		}
		else if (mState == MenuState.GiftBox) {
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,871f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			
			
			// With no gifts loaded, only the query button is drawn. It starts RequestGiftBox,
			// which fills GiftBox_List.
			if(GiftBox_List.Count == 0){
				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.alignment = TextAnchor.MiddleCenter;
				GUI.skin.button.normal.textColor = Color.white;
				GUI.skin.button.hover.textColor = Color.white;
				GUI.skin.button.active.textColor = Color.white;
				GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
				if(GUI.Button(ScreenRateUI.mRectInGroup(174.5f,346,291f,71f), "查询礼物盒")){
					StartCoroutine(RequestGiftBox());
				}
			}
			else{
				// Gift rows are 190 units high, five to a window, driven by gift_scroll.
				int slotIndex = Mathf.Clamp((int)(-gift_scroll/190),0,int.MaxValue);
				int maxSlotsIndex = GiftBox_List.Count;
				for(int q = slotIndex; q < Mathf.Clamp(slotIndex + 5, 0, maxSlotsIndex); q++){
					float height = q* 190 + gift_scroll;
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,height, 640f, 190f), Menu_Node_BG[q%2]);
					
					// Gift types are told apart by the integer in the type field. Each known type
					// picks a shop icon; an unknown type draws no icon.
					if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_GEM){
						GUI.DrawTexture(ScreenRateUI.mRectInGroup (10f, height + 10f ,170f, 170f), GetMenu3Icon(6));
					}
					else if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MINIGAME){
						GUI.DrawTexture(ScreenRateUI.mRectInGroup (10f, height + 10f ,170f, 170f), GetMenu3Icon(8));
					}
					else if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MONEY){
						GUI.DrawTexture(ScreenRateUI.mRectInGroup (10f, height + 10f ,170f, 170f), GetMenu3Icon(11));
					}
					else if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MPS){
						GUI.DrawTexture(ScreenRateUI.mRectInGroup (10f, height + 10f ,170f, 170f), GetMenu3Icon(9));
					}
					
					GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
					GUI.skin.label.alignment = TextAnchor.UpperLeft;
					
					// Entries are SimpleJSON nodes, so fields are read by key and cast to string.
					GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 20f, 1000f, 50f), (string)GiftBox_List[q]["消息1"]);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
					GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 60f, 1000f, 50f), (string)GiftBox_List[q]["消息2"]);
					if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_GEM){
						string str = (string)GiftBox_List[q]["数量"];
						GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 100f, 1000f, 50f), string.Format("宝石{0}个",str));
					}
					else if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MINIGAME){
						string str = (string)GiftBox_List[q]["数量"];
						GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 100f, 1000f, 50f), string.Format("小游戏使用券 {0}张",str));
					}
					else if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MONEY){
						string str = (string)GiftBox_List[q]["数量"];
						// A count written as "digits,zeros" is expanded by appending that many
						// zeros: "12,3" becomes "12000". The result is written back into the
						// entry, so later passes find no comma and skip this. A non-numeric zero
						// count makes Convert.ToInt32 throw.
						if(str.IndexOf(',') != -1)
						{
							string []str2 = str.Split(',');
							string str3 = str2[0];
							int n = System.Convert.ToInt32(str2[1]);
							for(int i = 0; i < n; i++)
							{
								str3 += "0";
							}
							str = str3;
							GiftBox_List[q]["数量"] = str;
						}
						GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 100f, 1000f, 50f), string.Format("钱{0}", moneymanager.NumToWon(str)));
					}
					else if(GiftBox_List[q]["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MPS){
						// Same "digits,zeros" expansion as the money gift, for per-second income
						// gifts.
						string str = (string)GiftBox_List[q]["数量"];
						if(str.IndexOf(',') != -1)
						{
							string []str2 = str.Split(',');
							string str3 = str2[0];
							int n = System.Convert.ToInt32(str2[1]);
							for(int i = 0; i < n; i++)
							{
								str3 += "0";
							}
							str = str3;
							GiftBox_List[q]["数量"] = str;
						}
						GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 100f, 1000f, 50f), string.Format("每秒增加额 {0}", moneymanager.NumToWon(str)));
					}
					
					GUI.skin.label.fontSize = ScreenRateText.FontSize(14);
					string tmp_date = (string)GiftBox_List[q]["remaindate"];
					// The last two characters of remaindate are cut off before display. A value
					// shorter than two characters would make Substring throw.
					GUI.Label(ScreenRateUI.mRectInGroup(200f, height + 140f, 1000f, 50f), string.Format("有效时间：至{0}", tmp_date.Substring(0, tmp_date.Length - 2)));
					GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
					GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
					GUI.skin.button.active.background = Buy_Money_Button_Img[1];
					GUI.skin.button.alignment = TextAnchor.MiddleCenter;
					GUI.skin.button.normal.textColor = Color.white;
					GUI.skin.button.hover.textColor = Color.white;
					GUI.skin.button.active.textColor = Color.white;
					GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
					if(GUI.Button (ScreenRateUI.mRectInGroup (450f, height + 100f, 150f, 71f), "收礼物")) {
						// The gift's idx is passed as a double to RequestReceiptGift, which
						// handles the claim.
						StartCoroutine(RequestReceiptGift(GiftBox_List[q]["idx"].AsDouble));
					}
					// Unlike the other lists, the separator is drawn under the last row too.
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f,height + 186f,640f, 4f),Dotted_Line);
				}
			}
			GUI.EndGroup ();
			
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "礼物盒");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(28);
			GUI.Label (ScreenRateUI.mRect (25f,178,640f,50f), "现有宝石：" + moneymanager.NumToMoney(moneymanager.GetJam()));
			
			// While a restore message is set, it covers the gift screen with a shade and centred
			// text. The same field also disables input through the GUI.enabled test at the top of
			// OnGUI.
			if(Option_Restore_Message != string.Empty)
			{
				GUI.color = new Color(1f,1f,1f,0.5f);
				GUI.DrawTexture(ScreenRateUI.mRectInGroup(0,0,860,1136),BlackBG);
				GUI.color = Color.white;
				
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
				GUI.Label(ScreenRateUI.mRect(40f,0f,560f,1136f), Option_Restore_Message);			
			}
		}
		else if(mState == MenuState.RulletToday)
		{
			// The daily roulette is drawn by its own method instead of inline.
			GUI_Rullet_Today();
		}
		else if (mState == MenuState.Fever) {

		}
		else if (mState == MenuState.PlayInfo){
			GUI.skin.label.font = eng_font;
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,871f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(16);
			// Format indices are out of order on purpose to match the argument list: {2} is
			// PlayDay and {3} is ClickCount. Times are split by dividing by 3600 and 60 and taking
			// the remainder, so with integer seconds 3725 reads 01:02:05.
			GUI.Label (ScreenRateUI.mRectInGroup (20f,70f,300f,762f),
			           string.Format("- 玩游戏时间 : {0}\n- 发呆时间 : {1}\n- 捅云彩次数 : {3}次\n- 黄金币出现次数 : {4}次\n- 无敌模式完成次数 : {5}次\n- 转盘转动次数 : {8}次\n- 抽中转盘10倍的次数 : {9}次\n- 签到转盘转动次数 : {2}次\n- 道具购买次数 : {10}次\n- 使用宝石数 : {11}个\n- bingo完成次数 : {12}次\n- 小游戏使用次数 : {6}次\n- 手指捅天次数: {7}次\n- 累计捐款额 : {13}\n",(PlayInfoManager.PlayTime / 3600).ToString("00") + ":" + ((PlayInfoManager.PlayTime - (PlayInfoManager.PlayTime / 3600) * 3600) / 60).ToString("00") + ":" + ((PlayInfoManager.PlayTime - (PlayInfoManager.PlayTime / 3600) * 3600) % 60).ToString("00"),
			                         (PlayInfoManager.WaitTime / 3600).ToString("00") + ":" + ((PlayInfoManager.WaitTime - (PlayInfoManager.WaitTime / 3600) * 3600) / 60).ToString("00") + ":" + ((PlayInfoManager.WaitTime - (PlayInfoManager.WaitTime / 3600) * 3600) % 60).ToString("00"),
			                         PlayInfoManager.PlayDay, PlayInfoManager.ClickCount, PlayInfoManager.GoldCount, PlayInfoManager.FeverCount, PlayInfoManager.MinigamePlayCount, PlayInfoManager.FingerTouchCount,
			                         PlayInfoManager.RulletCount,PlayInfoManager.RulletBestCount, PlayInfoManager.BuyCount, PlayInfoManager.UseJamCount, PlayInfoManager.BingoCount, moneymanager.NumToWon(moneymanager.DonateMoney)));
			// Ability multipliers are shown as percent gains, (value - 1) × 100, so 1.25 reads
			// 25.0. The building height shows BuildLayer.Floor × 10.
			GUI.Label (ScreenRateUI.mRectInGroup (320f,70f,300f,762f),
	          string.Format("- 现有金额 : {0}\n- 每秒增加额 : {1}\n- 每点击一次增加额 : {2}\n- 最高等级魔法饮料 : {3}\n- 魔法棒 : {4}\n- 建筑物高度  : {5}层\n- 银行存款金额 : {6}\n- 无敌值增加率 : +{7}%\n- 无敌模式时获得金额增加率 : +{8}%\n- 每秒增加额奖励 : +{9}%\n- 每点击一次增加额奖励: +{10}%\n- 银行利息存款时间减少率 : +{11}%\n- 银行利息奖励 : +{12}%\n- 手指持续时间增加率 : +{13}%\n- 手指速度增加率 : +{14}%\n- 黄金币出现概率 : {15}%\n",
			              moneymanager.NumToWon(moneymanager.GetMoney ()),
			              moneymanager.NumToWon(moneymanager.GetMPS ()),
			              moneymanager.NumToWon(moneymanager.GetMPG ()),
			              moneymanager.Menu1_Nodes[moneymanager.GetMaxItem1()].name,
			              moneymanager.Menu2_Nodes[moneymanager.GetMaxItem2()].name,
			               BuildLayer.Floor * 10,
					      moneymanager.NumToWon(moneymanager.bank_money), ((AbilityManager.AddFevergauge - 1) * 100).ToString("0.0"), ((AbilityManager.AddFevermoney - 1) * 100).ToString("0.0"),
			              ((AbilityManager.AddMPS - 1) * 100).ToString("0.0"), ((AbilityManager.AddMPG - 1) * 100).ToString("0.0"), ((AbilityManager.AddInterestTime - 1) * 100).ToString("0.0"),
			              ((AbilityManager.AddInterestMoney - 1) * 100).ToString("0.0"), ((AbilityManager.AddSupportAlive - 1) * 100).ToString("0.0"), ((AbilityManager.AddSupportSpeed - 1) * 100).ToString("0.0"),
			              (moneyapear.Instance.GoldMoneyRate * AbilityManager.AddGoldmoneyRate).ToString("0.0")));
			
			GUI.EndGroup ();
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "统计");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			// Statistics is opened from the options screen, so closing it goes back there.
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				mState = MenuState.Menu4;
			}
		}
		else if (mState == MenuState.Skin)
		{
			GUI.DrawTexture (ScreenRateUI.mRect (20f,208f,600f,790f),Menu_Node_BG[0]);
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (550f, 218f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
			
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.Label (ScreenRateUI.mRect (128f,248f,384f, 80f), "请选择从天上掉下来的物品！");
			
			float RectWidth = 125;
			float RectHeight = 125;

			// Each skin button saves its key to PlayerPrefs and passes the saved value to
			// SkinChange, so the preference and the change match. It then closes the menu.
			GUI.skin.button.normal.background = Skin_Money_Button[0];
			GUI.skin.button.hover.background = Skin_Money_Button[0];
			GUI.skin.button.active.background = Skin_Money_Button[1];
			if(GUI.Button (ScreenRateUI.mRect (50f, 328f, RectWidth, RectHeight), string.Empty)){
				PlayerPrefs.SetString("Skin", "SkinMoney");
				charactercontrol.Instance.SkinChange(PlayerPrefs.GetString("Skin"));
				SetMenuOff();
			}
			GUI.skin.button.normal.background = Skin_Coupon_Button[0];
			GUI.skin.button.hover.background = Skin_Coupon_Button[0];
			GUI.skin.button.active.background = Skin_Coupon_Button[1];
			if(GUI.Button (ScreenRateUI.mRect (185f, 328f, 125f, 125f), string.Empty)){
				PlayerPrefs.SetString("Skin", "SkinCoupon");
				charactercontrol.Instance.SkinChange(PlayerPrefs.GetString("Skin"));
				SetMenuOff();
			}
			GUI.skin.button.normal.background = Skin_Chicken_Button[0];
			GUI.skin.button.hover.background = Skin_Chicken_Button[0];
			GUI.skin.button.active.background = Skin_Chicken_Button[1];
			if(GUI.Button (ScreenRateUI.mRect (330f, 328f, 125f, 125f), string.Empty)){
				PlayerPrefs.SetString("Skin", "SkinChicken");
				charactercontrol.Instance.SkinChange(PlayerPrefs.GetString("Skin"));
				SetMenuOff();
			}
			GUI.skin.button.normal.background = Skin_Flower_Button[0];
			GUI.skin.button.hover.background = Skin_Flower_Button[0];
			GUI.skin.button.active.background = Skin_Flower_Button[1];
			if(GUI.Button (ScreenRateUI.mRect (465f, 328f, 125f, 125f), string.Empty)){
				PlayerPrefs.SetString("Skin", "SkinFlower");
				charactercontrol.Instance.SkinChange(PlayerPrefs.GetString("Skin"));
				SetMenuOff();
			}
			GUI.skin.label.normal.textColor = new Color(1f,0f,0.5f);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (20f,480f,600f, 80f), "新品上市！");
			
			// 不使用该物品时显示灰色图像
			GUI.color = (PlayerPrefs.GetInt("UseAuto") == 0) ? (Color.white) : (Color.white * 0.5f);
			// The preview is the auto-toucher's current sprite texture, read from its
			// SpriteRenderer.
			GUI.DrawTexture(ScreenRateUI.mRect(160f, 550f, 320f, 146f), Character.AutoObj_anim.GetComponent<SpriteRenderer>().sprite.texture);
			GUI.color = Color.white;

			// UseAuto 1 means off: the preview above is dimmed and a large label is laid over it.
			if(PlayerPrefs.GetInt("UseAuto") == 1){
				GUI.skin.label.normal.textColor = Color.black;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label(ScreenRateUI.mRect(160f, 550f, 320f, 146f),"未使用");
			}
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			// 자동터치 최초구매 조건 분기
			if(charactercontrol.isCanOpenSub(-1) || Character.GetAutoUseLevel() > 0)
			{
				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.alignment = TextAnchor.MiddleCenter;
				GUI.skin.button.normal.textColor = Color.white;
				GUI.skin.button.hover.textColor = Color.white;
				GUI.skin.button.active.textColor = Color.white;
				GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
				

				// Level 0 means not owned. The first purchase calls UpgradeMaxAutoGauge, the same
				// call that later adds use time.
				if(Character.GetAutoUseLevel() == 0)
				{
					GUI.Label (ScreenRateUI.mRect (30f,730f,580f,300f), "只是轻按就能自动捅云彩的draritro\n无需费力捅云彩，轻按即可");
					if(GUI.Button (ScreenRateUI.mRect (174.5f,850f,291f,71f), "购买100个宝石")){
						if (moneymanager.CompareStr(moneymanager.GetJam (), "100"))
						{
							SetJamUsePopup(new OnUseJamItemBuyDelegate(()=>{ 
								moneymanager.SubJam("100");
								Character.UpgradeMaxAutoGauge();
								SetMessage("购买draritro！",((SpriteRenderer)Character.AutoObj_anim.GetComponent(typeof(SpriteRenderer))).sprite.texture, false);
								charactercontrol.Instance.SaveData();
							}),"100",string.Empty,true);								
						}
						else
						{
							SetMessage("宝石不足！请充值！");		
						}
					}
				}
				else{
					// Recharge percent is 100 - 90 × level / 100, with the level clamped to
					// 0..110. Example: level 50 gives 55.0, and level 110 gives 1.0.
					GUI.Label (ScreenRateUI.mRect (30f,720f,580f,200f), 
				   		string.Format("可使用时间 LEVEL {0} : {1}秒\n充值时间 LEVEL {2} : 使用时间的 {3}%({4}秒)",
				            Character.GetAutoUseLevel(), Character.GetMaxAutoGauge(),
				            Character.GetAutoRecoverLevel(), (100 - 90 * Mathf.Clamp(Character.GetAutoRecoverLevel(), 0, 110) / 100f).ToString("0.0"), Character.GetAutoGaugeRecoverTime()));
					// Use time is capped at level 500, where the label switches to MAX and no
					// purchase is made.
					if(GUI.Button (ScreenRateUI.mRect (105f,825f,200f,71f), Character.GetAutoUseLevel() != 500 ? "增加使用时间 10 宝石" : "增加使用时间 MAX"))
					{
						if(Character.GetAutoUseLevel() == 500)
						{
						}
						else
						{
							if (moneymanager.CompareStr(moneymanager.GetJam (), "10"))
							{
								SetJamUsePopup(new OnUseJamItemBuyDelegate(()=>{ 
									moneymanager.SubJam("10");
									Character.UpgradeMaxAutoGauge();
									SetMessage("draritro 使用时间增加！", null, false);
									charactercontrol.Instance.SaveData();
								}),"10",string.Empty,true);						
							}
							else
							{
								SetMessage("宝石不足！请充值！");		
							}
						}
					}
					// The recharge upgrade caps at 110, the same bound as the clamp in the percent
					// shown above.
					if(GUI.Button (ScreenRateUI.mRect (335f,825f,200f,71f), Character.GetAutoRecoverLevel() != 110 ? "减少充值时间 10宝石" : "减少充值时间 MAX"))
					{
						if(Character.GetAutoRecoverLevel() == 110)
						{
						}
						else
						{
							if (moneymanager.CompareStr(moneymanager.GetJam (), "10"))
							{
								SetJamUsePopup(new OnUseJamItemBuyDelegate(()=>{ 
									moneymanager.SubJam("10");
									Character.UpgradeAutoGaugeRecoverTime();
									SetMessage("draritro 充值时间减少！", null, false);
									charactercontrol.Instance.SaveData();
								}),"10",string.Empty,true);						
							}
							else
							{
								SetMessage("宝石不足！请充值！");		
							}
						}
					}
					if(GUI.Button (ScreenRateUI.mRect (105f,900f,200f,71f), "立即充值 30宝石"))
					{
						// A refill is refused while the gauge is within 1 of its maximum, so gems
						// are not spent on an almost full gauge.
						if(Mathf.Abs(Character.GetMaxAutoGauge() - Character.GetAutoGauge()) < 1f)
						{
							SetMessage("剩余使用时间充足");
						}
						else
						{
							if (moneymanager.CompareStr(moneymanager.GetJam (), "30"))
							{
								SetJamUsePopup(new OnUseJamItemBuyDelegate(()=>{ 
									moneymanager.SubJam("30");
									Character.RechargeAutoGauge();
									SetMessage("draritro充值完毕！", null, false);
									charactercontrol.Instance.SaveData();
								}),"30",string.Empty,true);								
							}
							else
							{
								SetMessage("宝石不足！请充值！");		
							}
						}
					}
					
					// The toggle is greyed while the auto-toucher is off. backgroundColor is reset
					// straight after so later buttons are not grey.
					GUI.backgroundColor = PlayerPrefs.GetInt("UseAuto") == 1 ? Color.gray : Color.white;
					if(GUI.Button(ScreenRateUI.mRect (335f,900f,200f,71f), (PlayerPrefs.GetInt("UseAuto") == 0) ? "使用 关闭" : "使用 开启" ))
					{
						// Flips UseAuto, then shows or hides the auto object from the new value (0
						// = active).
						PlayerPrefs.SetInt("UseAuto", PlayerPrefs.GetInt("UseAuto") == 0 ? 1 : 0);
						Character.AutoObject.SetActive(PlayerPrefs.GetInt("UseAuto") == 0);
					}
					GUI.backgroundColor = Color.white;
				}
				
			}
			else
			{
				GUI.Label (ScreenRateUI.mRect (30f,730f,580f,300f), "只是轻按就能自动捅云彩的draritro\n无需费力捅云彩，轻按即可");
				GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
				GUI.Label (ScreenRateUI.mRect (30f,850f,580f,300f), string.Format("购买条件：点击1万次以上\n(目前 {0}次)",PlayInfoManager.ClickCount));
			}
			
		}
		else if(mState == MenuState.VIP)
		{
			GUI.DrawTexture(ScreenRateUI.mRect(0f, 143f, 640f, 871f), VIP_BG.texture,ScaleMode.StretchToFill);
			
			GUI.BeginGroup (ScreenRateUI.mRect (0f,240f, 640f, 762f));
			// A non-empty response message replaces the whole VIP page until it is cleared.
			if(VIP_Response_Message != string.Empty)
			{
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label(ScreenRateUI.mRectInGroup(0f,0f,640f,762f), VIP_Response_Message);
			}
			else
			{
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label(ScreenRateUI.mRectInGroup(0f,0f,640f, 100f), IsVIPUser ? "您是VIP用户。VIP等级：" + VIP_Level : "您不是VIP用户");
				GUI.skin.label.normal.textColor = Color.yellow;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label(ScreenRateUI.mRectInGroup(0f,70f,640f, 200f), "VIP福利1.\n根据VIP等级给予相应的购买宝石奖励 ");
				GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.Label(ScreenRateUI.mRectInGroup(0f,380f,640f, 200f), "VIP福利2.\n提供强10倍的VIP专用转盘");
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.Label(ScreenRateUI.mRectInGroup(0f,700f,640f, 200f), "更多的VIP福利还在继续准备中！");

				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
				if(GUI.Button (ScreenRateUI.mRectInGroup(170f,250,300,70f), "前往VIP商店"))
				{
					// Non-VIP users get a popup; VIP users go straight to the gem shop, which
					// draws its VIP look from IsVIPUser.
					if(!IsVIPUser)
					{
						SetPopup(Popup_str_NotVIP);
					}
					else
					{
						mState = MenuState.Menu3;
					}
				}
				
				if(GUI.Button(ScreenRateUI.mRectInGroup(170f,550f,300f,70f), "转动转盘"))
				{
					MessageSound.Play();
					// Switches to the VIP roulette screen and readies it with
					// SetReadyRullet(true).
					mState = MenuState.RulletVIP;
					SetReadyRullet(true);
				}
			}
			GUI.EndGroup();
			
			GUI.skin.label.normal.textColor = Color.yellow;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "VIP ROOM");
				
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				// StopCoroutine with a string only stops a VIP_Check that was started by name.
				StopCoroutine("VIP_Check");
				SetMenuOff();
			}
		}
		
		else if(mState == MenuState.DailyGift){
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,791f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,228f, 640f, 694f));
			
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			
			
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			// The attendance count shown is moneymanager.DailyGiftLevel.
			GUI.Label(ScreenRateUI.mRectInGroup(50f, 40f, 640f, 100f), "7일동안 출석하면 공짜잼이 480개!\n나의 출석일 수 : " + moneymanager.DailyGiftLevel+"天");
			GUI.Label(ScreenRateUI.mRectInGroup(50f, 280f, 640f, 100f), "VIP회원이 되면 공짜잼이 추가로 주어집니다!\n한번 놓치면 그날의 추가잼은 받을 수 없습니다!");
			string normalDaily = string.Empty;
			string vipDaily = string.Empty;
			// Reward table by day. Days 1..6 have their own amounts, and day 7 or later uses the
			// last pair. The VIP amount is five times the normal one on each day (10/50 up to
			// 200/1000).
			for(int i = 0; i < 7; ++i)
			{
				
				if(i+1 == 1)
				{
					normalDaily = "10";
					vipDaily = "50";
				}
				else if(i+1 == 2)
				{
					normalDaily = "20";
					vipDaily = "100";
				}
				else if(i+1 == 3)
				{
					normalDaily = "30";
					vipDaily = "150";
				}
				else if(i+1 == 4)
				{
					normalDaily = "50";
					vipDaily = "250";
				}
				else if(i+1 == 5)
				{
					normalDaily = "70";
					vipDaily = "350";
				}
				else if(i+1 == 6)
				{
					normalDaily = "100";
					vipDaily = "500";
				}
				else if(i+1 >= 7)
				{
					normalDaily = "200";
					vipDaily = "1000";
				}
				
				// Days beyond the attendance count are greyed. Example: a count of 3 greys days 4
				// to 7.
				GUI.color = (i+1 > moneymanager.DailyGiftLevel) ? Color.gray : Color.white;
				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
				GUI.Button(ScreenRateUI.mRectInGroup(40 + (i * 80), 120,  70,120), string.Format("{0}第一轮\n{1}宝石", i+1,normalDaily));
				// The VIP row is greyed for non-VIP users. The tint is reset to white once both
				// tiles of the day are drawn.
				if(!IsVIPUser) GUI.color = Color.gray;
				GUI.Button(ScreenRateUI.mRectInGroup(40 + (i * 80), 360,  70,120), string.Format("{0}第一轮\n{1}宝石", i+1,vipDaily));
				GUI.color = Color.white;
			}
			
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			if(GUI.Button(ScreenRateUI.mRectInGroup(40f, 520, 560, 80), "获取签到奖励"))
			{
				// The wait popup goes up before the request, so input stays blocked until
				// RequestDailyGiftDate finishes.
				SetPopup(Popup_str_Wait);
				StartCoroutine(RequestDailyGiftDate());
			}
			
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.Label(ScreenRateUI.mRectInGroup(0f, 630f, 640f, 100f), "是不是羡慕VIP福利呢？请按\n我也要成为VIP'菜单!");
			
			GUI.EndGroup();
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "每日签到礼物");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}

			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			// The daily gift, daily mission and VIP pass screens share this three-button tab bar,
			// repeated in each branch.
			if(GUI.Button(ScreenRateUI.mRect (40f, 940f, 160f, 80f), "每日奖励")){
				mState = MenuState.DailyGift;
			}
			if(GUI.Button(ScreenRateUI.mRect (240f, 940f, 160f, 80f), "每日任务")){
				mState = MenuState.DailyMission;
			}
			if(GUI.Button(ScreenRateUI.mRect (440f, 940f, 160f, 80f), "我也要成为VIP")){
				mState = MenuState.ToVipShop;
			}
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.Label (ScreenRateUI.mRect (25,178f,640f,50f), "宝石：" + moneymanager.NumToMoney(moneymanager.GetJam ()));
		}
		else if(mState == MenuState.DailyMission){
			
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,791f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,228f, 640f, 694f));
			
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			
			
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			// A mission level of -1 shows X in all three fields. Otherwise the reward is level ×
			// 100 gems and the remaining count is 5 minus the completions. Example: level 3 with 2
			// done shows 300 and 3 remaining.
			GUI.Label(ScreenRateUI.mRectInGroup(0f, 40f, 640f, 500f), "每日任务活动！ \n\n每日一次进行, '完成无敌模式5次' 任务，即可得到免" +
					"费宝石!\n 连续完成奖励翻倍!\n连续不落的一直参与可以得到共4650" +
					"0个宝石！\n\n活动时间 :\n" +
					"第1轮) 2016年 6月 1日 ~ 2016年 6月 30日\n" +
					"第2轮) 2016年 7月 1日 ~ 2016年 7月 31日" +
					string.Format("\n\n我的连续完成任务天数 : {0}\n今日任务奖励 : {1}\n距今日任务奖励 : {2}",moneymanager.DailyMissionLevel == -1 ? "X" : moneymanager.DailyMissionLevel.ToString(),moneymanager.DailyMissionLevel == -1 ? "X" : (moneymanager.DailyMissionLevel * 100).ToString() + "宝石",moneymanager.DailyMissionLevel == -1 ? "X" : (moneymanager.DailyMissionCompleteCount == 5 ? "完成任务" : "无敌" + (5 - moneymanager.DailyMissionCompleteCount) + "次"))
			          	);
			
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			if(GUI.Button(ScreenRateUI.mRectInGroup(40f, 580, 560, 80), "更新任务日期")){
				// Same wait-popup-then-request order as the daily gift claim.
				SetPopup(Popup_str_Wait);
				StartCoroutine(RequestDailyMissionDate());
			}
			
			GUI.EndGroup();
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "每日签到礼物");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}

			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			if(GUI.Button(ScreenRateUI.mRect (40f, 940f, 160f, 80f), "每日奖励")){
				mState = MenuState.DailyGift;
			}
			if(GUI.Button(ScreenRateUI.mRect (240f, 940f, 160f, 80f), "每日任务")){
				mState = MenuState.DailyMission;
			}
			if(GUI.Button(ScreenRateUI.mRect (440f, 940f, 160f, 80f), "我也要成为VIP")){
				mState = MenuState.ToVipShop;
			}
			
			GUI.skin.label.normal.textColor = Color.magenta;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.Label (ScreenRateUI.mRect (25,178f,640f,50f), "宝石：" + moneymanager.NumToMoney(moneymanager.GetJam ()));
		}
		else if(mState == MenuState.ToVipShop)
		{
			GUI.DrawTexture (ScreenRateUI.mRect (0f,143f,640f,791f),Menu_BG.texture,ScaleMode.StretchToFill);
			GUI.BeginGroup (ScreenRateUI.mRect (0f,228f, 640f, 694f));
			
			GUI.DrawTexture (ScreenRateUI.mRectInGroup(45f,70f, 550f, 300f), Menu_Node_BG[1]);
			
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.Label (ScreenRateUI.mRectInGroup (0f,25f,640f,290f), "VIP 资格条件");
			
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
			GUI.Label (ScreenRateUI.mRectInGroup (45f,75f,275f,290f),
			           	"VIP Lv.1 - 累计购买5万元以上\n\n" +
						"VIP Lv.2 - 累计购买10万元以上\n\n" +
						"VIP Lv.3 - 累计购买20万元以上\n\n" +
						"VIP Lv.4 - 累计购买30万元以上\n\n" +
						"VIP Lv.5 - 累计购买50万元以上\n\n" +
				"");
			GUI.Label (ScreenRateUI.mRectInGroup (320f,75f,275f,290f),
			           	"VIP Lv.6 - 累计购买70万元以上\n\n" +
						"VIP Lv.7- 累计购买90万元以上\n\n" +
						"VIP Lv.8- 累计购买120万元以上\n\n" +
						"VIP Lv.9 - 累计购买150万元以上\n\n" +
						"VIP Lv.10 - 累计购买200万元以上\n\n" +
				"");

			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
			GUI.Label(ScreenRateUI.mRectInGroup(45f, 400f, 320f, 290f), "* VIP 用户福利\n - 잼 구매 1+1 상시혜택\n - 可使用VIP 转盘\n - 根据不同等级VIP转盘价格有不同折扣\n - 银行VIP存款利息增加\n - 1+ALL 아이템 사용가능");
		

			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			if(GUI.Button(ScreenRateUI.mRectInGroup(340, 400, 255, 250), "* 我也要成为VIP! *\n - 2016잼 즉시 지급\n - 小游戏使用券\n   2016개 추가지급\n￦ 300,000 => ￦ 50,000")){
				// The VIP pass can be bought once: node level 0 opens the confirmation popup with
				// an empty price, and BuyVIPPass runs from the delegate.
				if (moneymanager.PassVIP_Node.level == 0) {
					SetJamUsePopup(new OnUseJamItemBuyDelegate(() =>
                                       {
												moneymanager.instance.BuyVIPPass();
                                            
                                        }), string.Empty, "支付50000元即可得到道具并成为VIP会员。是否继续？", true);
				}
				else {
					SetPopup("只能购买一次 '我也要成为 VIP' 道具");
				}
				
			}
			
			
			GUI.EndGroup();
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
			GUI.Label (ScreenRateUI.mRect (0f,178f,640f,50f), "我也要成为VIP");
			
			GUI.skin.button.normal.background = Exit_Button_Img [0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			if (GUI.Button (ScreenRateUI.mRect (570f, 165f, 61f, 65f), string.Empty)) {
				SetMenuOff();
			}
			
			
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			if(GUI.Button(ScreenRateUI.mRect (40f, 940f, 160f, 80f), "每日奖励")){
				mState = MenuState.DailyGift;
			}
			if(GUI.Button(ScreenRateUI.mRect (240f, 940f, 160f, 80f), "每日任务")){
				mState = MenuState.DailyMission;
			}
			if(GUI.Button(ScreenRateUI.mRect (440f, 940f, 160f, 80f), "我也要成为VIP")){
				mState = MenuState.ToVipShop;
			}
			
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
			GUI.Label (ScreenRateUI.mRect (25,178f,640f,50f), "钻石：" + moneymanager.NumToMoney(moneymanager.GetJam ()));
		}
		
		else if (mState == MenuState.Rate) {

            // The rating dialog draws at depth 1 and turns input back on, so it stays usable even
            // when the GUI.enabled test at the top of OnGUI disabled everything.
            GUI.depth = 1;
			
			GUI.enabled = true;
			
			GUI.color = new Color(1f,1f,1f,0.5f);
			// The dim is drawn in raw screen pixels, not layout coordinates, so it covers the
			// whole screen on any resolution.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackBG);
			GUI.color = Color.white;
			
			GUI.DrawTexture (ScreenRateUI.mRect (95,373f, 450f, 350f), Menu_Node_BG[0]);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.Label(ScreenRateUI.mRect(110f, 420f, 420f, 270f),"请评价我们的游戏！");
			
			for(int q = 1; q <= 5; q++)
			{
				// Stars up to the chosen count are lit and the rest grey. Clicking star q sets the
				// count to q.
				GUI.color = (q <= Rate_Count) ? Color.white : new Color(0.5f,0.5f,0.5f,1f);
				GUI.skin.button.normal.background = Rate_Star_Icon;
				GUI.skin.button.hover.background = Rate_Star_Icon;
				GUI.skin.button.active.background = Rate_Star_Icon;
				if(GUI.Button (ScreenRateUI.mRect (115 + ((q - 1) * 86), 515f, 66f, 66f), string.Empty))
				{
					Rate_Count = q;
				}
			}
			GUI.color = Color.white;
			
			// Confirm appears once at least one star is chosen.
			if(Rate_Count > 0)
			{
				GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
				GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
				GUI.skin.button.active.background = Buy_Money_Button_Img[1];
				GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
				if(GUI.Button(ScreenRateUI.mRect (251f, 643f, 138f, 66f), "确认"))
				{
					// Four or five stars open the store page; fewer show a thank-you popup.
					if(Rate_Count >= 4)
						Application.OpenURL("market://details?id=YOUR_APP_PACKAGE_ID");
					else
						SetPopup("感谢您的评价！");
                    
					// The rating is marked done and saved, and the menu state is cleared, so the
					// dialog does not reopen.
					moneymanager.PassTutorial_Rate = true;
					mState = MenuState.None;
					moneymanager.instance.SaveDate();
				}
			}
		}
		// The reward panels are not part of the mState chain and draw over whichever screen was
		// shown. This flag also disables input at the top of OnGUI, so the panel turns input back
		// on unless a popup is open.
		if(isPointRullet_CharLevelup  == true) 
		{
			if(!isOnPopup()) GUI.enabled = true;
			GUI.color = new Color(1f,1f,1f,0.5f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackBG);
			GUI.color = Color.white;
			GUI.DrawTexture(ScreenRateUI.mRect (45,168f, 550f, 800f), Menu_Node_BG[0]);
			GUI.DrawTexture(ScreenRateUI.mRect (45, 168f, 550f, 70f), Menu_Node_BG[1]);
			
			GUI.BeginGroup(ScreenRateUI.mRect(45f,238f, 550f, 730f));
            float iPos = 0f;
            // The level-up panel lists three fewer rows than there are sub characters. Example: 8
            // sub characters give rows 0..4, matching the five switch cases below. Row q is sub q,
            // and its portrait is Menu2_Characters[q + 1], because portrait 0 is the main
            // character.
            int maxSlotsIndex = charactercontrol.Instance.GetMaxSubCharacter() - 3;
            // Panel rows are 146 units high; six of them (876) cover the 730-high panel.
            int slotIndex = Mathf.Clamp((int)(-rullet_char_scroll / 146), 0, int.MaxValue);
            for (int q = slotIndex; q < Mathf.Clamp(slotIndex + 6, 0, maxSlotsIndex); q++)
            {
                iPos = q * 146 + rullet_char_scroll;
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(20f, iPos + 5f, 111f, 111f), Menu2_Characters[q + 1]);

                GUI.skin.label.normal.textColor = new Color(0.53f, 0.52f, 0.54f);
                GUI.skin.label.alignment = TextAnchor.MiddleLeft;
                GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
                string str = "任务效果： {0} {1}\n目前等级 : {2}";
                switch (q)
                {
		            case 0: str = string.Format(str, "魔法饮料购买费用降低", ((1f - charactercontrol.Instance.GetSubBuyPostionBonus()) * 100f).ToString("0.0") + "%", charactercontrol.Instance.GetSubCharLevel(q)); break;
		            case 1: str = string.Format(str, "魔法棒价格降低", ((1f - charactercontrol.Instance.GetSubBuyRodBonus()) * 100f).ToString("0.0") + "%", charactercontrol.Instance.GetSubCharLevel(q)); break;
                    case 2: str = string.Format(str, "扩建费用减少", ((1f - charactercontrol.Instance.GetSubBuildBonus()) * 100f).ToString("0.0") + "%", charactercontrol.Instance.GetSubCharLevel(q)); break;
		            case 3: str = string.Format(str, "大幅增加红包掉率", string.Empty, charactercontrol.Instance.GetSubCharLevel(q)); break;
		            case 4: str = string.Format(str, "黄金币倍数增加", charactercontrol.Instance.GetSubGoldMoneyPowerBonus() + "倍", charactercontrol.Instance.GetSubCharLevel(q)); break;
            
                }
                GUI.Label(ScreenRateUI.mRectInGroup(150f, iPos, 230f, 146f), str);

                GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.normal.textColor = Color.white;
                GUI.skin.button.hover.textColor = Color.white;
                GUI.skin.button.active.textColor = Color.white;
                GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                // An unopened character gets a label button and a light 25% shade instead of an
                // upgrade.
                if (charactercontrol.Instance.GetSubRodLevel(q) == -1)
                {
                    if (GUI.Button(ScreenRateUI.mRectInGroup(380f, iPos + 43f, 150f, 60f), "人物未开放"))
                    {
                    }
                    GUI.color = new Color(1f,1f,1f,0.25f);
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPos, 550f, 146f), BlackBG);
                    GUI.color = Color.white;
                }
                else if (charactercontrol.Instance.GetSubCharLevel(q) == 200)
                {
                    if(GUI.Button(ScreenRateUI.mRectInGroup(380f, iPos + 43f, 150f, 60f), "等级最大值"))
                    {}
                }
                else if (GUI.Button(ScreenRateUI.mRectInGroup(380f, iPos + 43f, 150f, 60f), "升级"))
                {
                    // This level-up is free: no gem check or deduction. Clearing the flag after
                    // saving closes the panel, and input comes back through the GUI.enabled test
                    // on the next pass.
                    charactercontrol.Instance.BuySubLevel(q);
                    SetMessage("人物升级！", this.Menu2_Characters[q + 1],false,223f,223f);
                    moneymanager.instance.SaveDate();
                    charactercontrol.Instance.SaveData();
                    isPointRullet_CharLevelup = false;
                }

            }
            GUI.EndGroup();
        }
        else if (isVIPRullet_CharAddClone == true)
        {
            // Input is forced on for this panel unless a popup is open.
            if(!isOnPopup()) GUI.enabled = true;

            GUI.color = new Color(1f,1f,1f,0.5f);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackBG);
            GUI.color = Color.white;
            GUI.DrawTexture(ScreenRateUI.mRect(45f, 168f, 550f, 800f), Menu_Node_BG[0]);
            GUI.DrawTexture(ScreenRateUI.mRect(45f, 168f, 550f, 70f), Menu_Node_BG[1]);
            
            GUI.BeginGroup(ScreenRateUI.mRect(45f,238f, 550f, 730f));
            float iPos = 0f;
            // The clone panel includes the main character as row 0, so it has one more row than
            // there are sub characters, like the character screen.
            int maxSlotsIndex = charactercontrol.Instance.GetMaxSubCharacter() + 1;
            int slotIndex = Mathf.Clamp((int)(-rullet_clone_scroll / 146), 0, int.MaxValue);
            for (int q = slotIndex; q < Mathf.Clamp(slotIndex + 6, 0, maxSlotsIndex); q++)
            {
                iPos = q * 146 + rullet_clone_scroll;
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(20, iPos + 5f, 111, 111), Menu2_Characters[q]);
                
                GUI.skin.label.normal.textColor = new Color(0.53f, 0.52f, 0.54f);
                GUI.skin.label.alignment = TextAnchor.MiddleLeft;
                GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
                // The main row shows GetMainCloneCount; sub rows show GetSubCloneLevel for sub q -
                // 1.
                string str = string.Format("目前复制数: x{0}", q == 0 ? charactercontrol.GetMainCloneCount() : charactercontrol.Instance.GetSubCloneLevel(q - 1));
                // Row 7 shows a fixed caption, and the q != 7 test below gives it no clone button.
                if(q == 7) str = "可爱的金鸡";
                GUI.Label(ScreenRateUI.mRectInGroup(150f, iPos, 230f, 146f), str);
                
                GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
                GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
                GUI.skin.button.active.background = Buy_Money_Button_Img[1];
                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                GUI.skin.button.normal.textColor = Color.white;
                GUI.skin.button.hover.textColor = Color.white;
                GUI.skin.button.active.textColor = Color.white;
                GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                if (q == 0)
				{
					// 100 is the clone cap for the main character and for the subs below.
					if(charactercontrol.GetMainCloneCount() == 100)
					{
						if (GUI.Button(ScreenRateUI.mRectInGroup(380, iPos + 43f, 150f, 60f), "复制最大值"))
						{

						}
					}
					else
					{
						if (GUI.Button(ScreenRateUI.mRectInGroup(380, iPos + 43f, 150f, 60f), "复制"))
						{
							// As on the character screen, BuySubClone takes the row index. The
							// clone is free here, and clearing the flag after saving closes the
							// panel.
							charactercontrol.Instance.BuySubClone(q);
							SetMessage("复制人物！", this.Menu2_Characters[q],false,223f,223f);
                            moneymanager.instance.SaveDate();
                            charactercontrol.Instance.SaveData();
                            isVIPRullet_CharAddClone = false;
						}
					}
                } 
                else if (charactercontrol.Instance.GetSubRodLevel(q - 1) == -1)
                {
                    if (GUI.Button(ScreenRateUI.mRectInGroup(380f, iPos + 43f, 150f, 60f), "人物未开放"))
                    {
                    }
                    GUI.color = new Color(1f,1f,1f,0.25f);
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, iPos, 550f, 146f), BlackBG);
                    GUI.color = Color.white;
                }
				else if(q != 7)
				{
					if(charactercontrol.Instance.GetSubCloneLevel(q - 1) == 100)
					{
						if (GUI.Button(ScreenRateUI.mRectInGroup(380, iPos + 43f, 150f, 60f), "复制最大值"))
						{
						}
					}
					else
					{
						if (GUI.Button(ScreenRateUI.mRectInGroup(380, iPos + 43f, 150f, 60f), "复制"))
						{
							charactercontrol.Instance.BuySubClone(q);
							SetMessage("复制人物！", this.Menu2_Characters[q],false,223f,223f);
                            moneymanager.instance.SaveDate();
                            charactercontrol.Instance.SaveData();
                            isVIPRullet_CharAddClone = false;
						}
					}
				}
				
            }
            GUI.EndGroup();
        }
        else if (Rullet_RodLevelup_val != -1)
        {
            // The rod-level choice is drawn only when neither panel above is active.
            GUI_RulletRodSelect();
        }
        // Popups come last so they draw over every screen and panel. Both the exit popup and the
        // gem popup can draw in the same pass, and the gem popup draws on top.
        if (isOnPopup()) {
        	GUI_Exit();
        }
		if(isOnJamusePopup()){
			GUI_UseJam();
		}
	}
}

/*
 * Runs the ability (treasure) collection panel: a paged 5x5 grid of ability icons, a detail card
 * for the selected ability, and four tiers of random draws that each complete one ability. Update
 * reads icon, page, tier and toggle-tab input, while OnGUI draws the detail card, the
 * newly-completed display or the draw animation. The fields showing_ability, new_ability,
 * isnewAbility, closenode and SlotImg are shared between the two and decide which of them may act.
 * A draw follows this chain: SetSlot, then payment or RequestSlotAD's server time check, then
 * SlotStart's animation, then SetAbilityAlarm, which queues the result for GUI_NewAbility.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using System.Text;


public class AbilityUI : MonoBehaviour {

    public ingameUI UI;
    public GUITexture BG;
    public GUIText CompleteRate;
    public UIButton NextPage, PrevPage;
    public UIButton SlotStartButton;
    public UIButton SlotBronze, SlotSilver, SlotGold, SlotPlatinum;
    /// <summary>
    /// page is 1-based; Start recomputes page_Max from the ability count.
    /// </summary>
    int page = 1; int page_Max = 5;
    public bool isShow = false;
    public GameObject AbilityIcon;
    /// <summary>
    /// Parallel to AbilityManager.Abilitys: icon i belongs to ability i, so an index found in one
    /// list is used in the other.
    /// </summary>
    GameObject[] AbilityIcons;
    /// <summary>
    /// The ability whose card is open; null when no card is shown, and tier buttons only react
    /// while it is null.
    /// </summary>
    AbilityManager.Ability showing_ability = null;
    public AudioSource NewAbilitySound;
    /// <summary>
    /// Abilities completed while another card was already open wait here and are shown one at a
    /// time by GUI_NewAbility's close button.
    /// </summary>
    Queue new_ability = new Queue();

    /// <summary>
    /// Hit area of the tab that opens and closes the panel; Update moves its x with the panel each
    /// frame.
    /// </summary>
    Rect ButtonRect = ScreenRateUI.mRect(0f, 492f, 60f, 169f);
    bool isAppearButtonDown = false;

    Vector3 ShowingPosition = new Vector3(ScreenRateUI.GetX(470f) / Screen.width, 0f, 10f);
    float slot_scale = 1f;

    public Texture2D nodeBG, blackBG;
    public Texture2D[] nodeButton, nodeBuyButton, nodeBuyByMoneyButton;

    public bool isnewAbility = false;
    /// <summary>
    /// Set when a card closes so Update skips icon clicks for one frame, keeping the closing click
    /// from selecting the icon under it.
    /// </summary>
    bool closenode = false;

    public Font engfont, kr_font;

    float rot_angle = 0f;

    public Texture2D[] TreasureBox, Trophy;

    /// <summary>
    /// Current treasure box frame of the draw animation; non-null means a draw is playing, which
    /// blocks input in Update and SetMenu.
    /// </summary>
    Texture2D SlotImg = null;
    float slot_shake_x = 0f, slot_shake_y = 0f;
    /// <summary>
    /// Guards against starting a second server time check while one is in flight.
    /// </summary>
    bool isADcheckProcess = false;

    void Start()
    {
        // 25 icons per page, rounded up: 100 abilities give 4 pages and 101 give 5.
        page_Max = (int)Mathf.Ceil((float)AbilityManager.Abilitys.Count / 25f);
        AbilityIcons = new GameObject[AbilityManager.Abilitys.Count];
        for (int i = 0; i < AbilityIcons.Length; i++)
        {
            AbilityIcons[i] = Instantiate(AbilityIcon) as GameObject;
            AbilityManager.Ability aby = AbilityManager.Abilitys[i];
            AbilityIcons[i].GetComponent<GUITexture>().texture = aby.Icon;
            // Incomplete abilities start dimmed and half transparent; SetAbilityAlarm changes the
            // tint once an ability completes.
            if (!aby.isComplete())
            {
                AbilityIcons[i].GetComponent<GUITexture>().color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
            }
            UIButton ability_button = AbilityIcons[i].GetComponent<UIButton>();
            ability_button.normal_img = aby.Icon;
            // The pressed image is built pixel by pixel as the icon multiplied by gray, halving
            // RGB and keeping alpha; GetPixel needs the icon texture to be readable.
            ability_button.click_img = new Texture2D(aby.Icon.width, aby.Icon.height);
            for (int x = 0; x < aby.Icon.width; x++)
            {
                for (int y = 0; y < aby.Icon.height; y++)
                {
                    ability_button.click_img.SetPixel(x, y, aby.Icon.GetPixel(x, y) * (Color.gray));
                }
            }
            // Apply uploads the SetPixel changes; without it the pressed image would not show
            // them.
            ability_button.click_img.Apply();
            AbilityIcons[i].transform.parent = BG.transform;
        }
        SetPage(page);
    }
    /// <summary>
    /// Lays out only the icons of the given 1-based page and collapses the rest to zero size so
    /// they can't be seen or hit.
    /// </summary>
    void SetPage(int _page)
    {
        int a = 0;
        for (int i = 0; i < AbilityIcons.Length; i++)
        {
            if (i >= (_page - 1) * 25 && i < _page * 25)
            {
                // a counts icons on this page in row-major order: a = 7 gives column 2 and row 1,
                // so the offset is (-450 + 176, -458 - 88) = (-274, -546).
                AbilityIcons[i].GetComponent<ScreenRateUI>().SetOffset(-450 + (a % 5 * 88), -458 + (a / 5 * -88), 83f, 83f);
                a++;
            }
            else
            {
                AbilityIcons[i].GetComponent<ScreenRateUI>().SetOffset(0f, 0f, 0f, 0f);
            }

        }
    }
    void Update()
    {
        // Nothing in the panel reacts while the jewel-spend confirmation is open.
        if (UI.isOnJamusePopup())
        {
            return;
        }
        if (SlotImg == null)
        {
            // Tier buttons are checked in a fixed order and only one draw starts per frame.
            if (showing_ability == null)
            {
                if (SlotBronze.isDown())
                {
                    SetSlot(0);
                }
                else if (SlotSilver.isDown())
                {
                    SetSlot(1);
                }
                else if (SlotGold.isDown())
                {
                    SetSlot(2);
                }
                else if (SlotPlatinum.isDown())
                {
                    SetSlot(3);
                }
            }

            if (!UI.isOnPopup() && !UI.isOnJamusePopup())
            {
                // With a card open, only clicks outside the card area can select a different icon.
                if (showing_ability == null || !ScreenRateUI.mRect(0f, 418f, 640f, 300f).Contains(Input.mousePosition))
                {
                    for (int i = 0; i < AbilityIcons.Length; i++)
                    {
                        // Consumes the one-frame block set when a card closes.
                        if (closenode)
                        {
                            closenode = false;
                            break;
                        }
                        if (isnewAbility)
                            break;
                        if (isShow && AbilityIcons[i].GetComponent<UIButton>().isDown())
                        {
                            showing_ability = AbilityManager.Abilitys[i];
                        }
                    }
                }
            }
        }

        // transform.position.x is treated as a fraction of screen width, so the tab follows the
        // panel as SetMenu slides it.
        ButtonRect.x = Screen.width * this.transform.position.x;
        if (Input.GetMouseButtonDown(0) && ButtonRect.Contains(Input.mousePosition))
        {
            isAppearButtonDown = true;
        }
        // Toggling needs the press to start and end inside the tab; a press that only ends there
        // is ignored.
        if (Input.GetMouseButtonUp(0) && isAppearButtonDown && ButtonRect.Contains(Input.mousePosition))
        {
            if (!isShow && !UI.isOnMenu())
            {
                SetMenu(true);
            }
            else
            {
                SetMenu(false);
            }
            isAppearButtonDown = false;
        }


        if (NextPage.isDown())
        {
            // Clamping keeps the page within 1..page_Max, so extra presses at either end do
            // nothing.
            page = Mathf.Clamp(page + 1, 1, page_Max);
            SetPage(page);
        }
        if (PrevPage.isDown())
        {
            page = Mathf.Clamp(page - 1, 1, page_Max);
            SetPage(page);
        }

        // rot_angle turns 2 degrees per frame while a completion is shown and wraps back to 0 past
        // 360.
        if (isnewAbility)
        {
            rot_angle += 2f;
            if (rot_angle > 360f)
                rot_angle = 0f;
        }
    }

    /// <summary>
    /// Shows or hides the panel. Calls are ignored during a completion display or a draw animation.
    /// </summary>
    public void SetMenu(bool _val)
    {

        if (isnewAbility || SlotImg != null)
            return;
        moneyapear.Instance.ClearPlusMoney();
        // Hiding while a card is open only closes the card and leaves the panel in place.
        if (!_val && showing_ability != null)
        {
            showing_ability = null;
            return;
        }
        if (isShow != _val)
        {
            // Child textures move 6 along z in the same direction as the panel's 10 shift below,
            // and only when visibility really changes.
            foreach (GUITexture a in this.GetComponentsInChildren<GUITexture>())
            {
                a.transform.localPosition += new Vector3(0f, 0f, _val ? 6 : -6);
            }

        }
        bool changed = isShow != _val;
        isShow = _val;
        if (changed && isShow)
        {
            // Show and hide apply equal and opposite offsets, only when isShow changes, so they
            // stay paired.
            this.transform.position = this.transform.position + new Vector3(1.25f, 0f, 10f);
        }
        else if (changed)
        {
            this.transform.position = this.transform.position - new Vector3(1.25f, 0f, 10f);
        }

        // Each time the panel opens, the count and tier labels are rebuilt from current completion
        // state.
        if (isShow)
        {
            UpdateCompleteRate();
            SetSlotButtonLabel();
        }
    }

    /// <summary>
    /// Sets each tier button to its default jewel price label, then swaps a tier to the free ad
    /// label when every ability in all lower tiers is complete.
    /// </summary>
    void SetSlotButtonLabel()
    {
        SlotBronze.GetComponentInChildren<GUIText>().text = "免费广告\n抽取宝物";
        SlotSilver.GetComponentInChildren<GUIText>().text = "抽取宝物\n10钻石";
        SlotGold.GetComponentInChildren<GUIText>().text = "抽取宝物\n15钻石";
        SlotPlatinum.GetComponentInChildren<GUIText>().text = "抽取宝物\n25钻石";

        // Walks abilities in order and stops at the first incomplete one: if 0..49 are complete
        // but 50 is not, Silver (i = 24) and Gold (i = 49) switch labels and Platinum keeps its
        // price.
        for (int i = 0; i < 75; i++)
        {
            if (!AbilityManager.Abilitys[i].isComplete())
            {
                break;
            }
            else
            {
                if (i == 24)
                {
                    // Uses the same free label Bronze always has.
                    SlotSilver.GetComponentInChildren<GUIText>().text = "免费广告\n抽取宝物";
                }
                if (i == 49)
                {
                    SlotGold.GetComponentInChildren<GUIText>().text = "免费广告\n抽取宝物";
                }
                if (i == 74)
                {
                    SlotPlatinum.GetComponentInChildren<GUIText>().text = "免费广告\n抽取宝物";
                }
            }
        }
    }

    void UpdateCompleteRate()
    {
        // Shown as completed count over total, for example 12/100.
        CompleteRate.text = AbilityManager.GetCompleteCount() + "/" + AbilityManager.Abilitys.Count;
    }

    /// <summary>
    /// Both card views need showing_ability; the draw overlay is drawn afterwards so it is layered
    /// above them.
    /// </summary>
    void OnGUI()
    {
        if (showing_ability != null)
        {
            if (isnewAbility)
            {
                GUI_NewAbility();
            }
            else
            {
                GUI_AbilityInfo();
            }
        }
        GUI_Slot();
    }

    /// <summary>
    /// Detail card for a selected ability, with a jewel purchase button when it is incomplete and a
    /// close button.
    /// </summary>
    void GUI_AbilityInfo()
    {
        // Controls stay drawn but inactive while the jewel popup is open.
        GUI.enabled = !UI.isOnJamusePopup();

        GUI.depth = 3;
        GUI.skin.font = engfont;
        GUI.skin.label.font = kr_font;
        GUI.color = new Color(1f, 1f, 1f, 0.5f);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBG);
        GUI.color = Color.white;
        GUI.DrawTexture(ScreenRateUI.mRect(44f, 356.5f, 552f, 393f), nodeBG);
        GUI.BeginGroup(ScreenRateUI.mRect(44f, 356.5f, 552f, 393f));
        {
            if (!showing_ability.isComplete())
            {
                GUI.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(20f, 130f, 120f, 120f), showing_ability.Icon);
                GUI.color = Color.white;

                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                GUI.skin.label.normal.textColor = new Color(1f, 1f, 1f, 1f);
                GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                // Incomplete abilities show their progress on top of the darkened icon, with two
                // decimals, for example 37.50%.
                GUI.Label(ScreenRateUI.mRectInGroup(20f, 130f, 120f, 120f), showing_ability.GetComplete_rate().ToString("0.00") + "%");
            }
            else
            {
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(20f, 130f, 120f, 120f), showing_ability.Icon);
            }

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f, 1f);
            GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
            GUI.Label(ScreenRateUI.mRectInGroup(0f, 0f, 552f, 100), showing_ability.name);

            // With an empty effect text, nothing below is drawn, including the buy and close
            // buttons.
            if (showing_ability.explain_ability != string.Empty)
            {
                GUI.skin.label.alignment = TextAnchor.UpperLeft;
                GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f, 1f);
                GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                GUI.Label(ScreenRateUI.mRectInGroup(160f, 110f, 377f, 303f), "解禁条件：" + showing_ability.explain_get + "\n\n保持效果 : " + showing_ability.explain_ability);
                GUI.skin.label.normal.textColor = Color.white;

                // The price depends on which block of 25 the ability is in: index 30 gives block 1
                // and price 50. Blocks outside 0..6 leave the price empty.
                int page = AbilityManager.Abilitys.IndexOf(showing_ability) / 25;
                if (!showing_ability.isComplete())
                {
                    GUI.skin.button.alignment = TextAnchor.MiddleRight;
                    GUI.skin.button.fontSize = ScreenRateText.FontSize(25);

                    GUI.skin.button.normal.background = nodeBuyButton[0];
                    GUI.skin.button.hover.background = nodeBuyButton[0];
                    GUI.skin.button.active.background = nodeBuyButton[1];
                    string jamprice = string.Empty;
                    switch (page)
                    {
                        case 0:
                            jamprice = "10";
                            break;
                        case 1:
                            jamprice = "50";
                            break;
                        case 2:
                            jamprice = "75";
                            break;
                        case 3:
                            jamprice = "99";
                            break;
                        case 4:
                            jamprice = "99";
                            break;
                        case 5:
                            jamprice = "99";
                            break;
                        case 6:
                            jamprice = "199";
                            break;
                    }
                    if (GUI.Button(ScreenRateUI.mRectInGroup(54, 290f, 195f, 70), string.Empty))
                    {
                        // CompareStr gets the held jewels and the price as strings; only on its
                        // true result does the confirmation popup open.
                        if (moneymanager.CompareStr(moneymanager.GetJam(), jamprice))
                        {
                            UI.SetJamUsePopup(delegate ()
                            {
                                // The callback only runs once the popup is confirmed: it takes the
                                // jewels, completes the ability and announces it.
                                moneymanager.SubJam(jamprice);
                                showing_ability.LoadData(100f);
                                // A card is still open here, so SetAbilityAlarm queues the ability
                                // instead of showing it; the dequeue below then makes it the shown
                                // entry when the queue was empty before.
                                SetAbilityAlarm(showing_ability);
                                closenode = true;
                                showing_ability = new_ability.Dequeue() as AbilityManager.Ability;
                                // Saves money and ability progress right after the purchase.
                                moneymanager.instance.SaveDate();
                                AbilityManager.Instance.SaveData();

                            }, jamprice);
                        }
                        else
                        {
                            UI.SetMessage("宝石不足");
                        }
                    }
                    GUI.skin.label.font = engfont;
                    GUI.skin.label.alignment = TextAnchor.UpperRight;
                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.Label(ScreenRateUI.mRectInGroup(145f, 300f, 90f, 50f), jamprice);
                }

                GUI.skin.button.normal.textColor = Color.white;
                GUI.skin.button.active.textColor = Color.white;
                GUI.skin.button.hover.textColor = Color.white;
                GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
                GUI.skin.button.alignment = TextAnchor.LowerCenter;
                GUI.skin.button.normal.background = nodeButton[0];
                GUI.skin.button.hover.background = nodeButton[0];
                GUI.skin.button.active.background = nodeButton[1];

                // Without a buy button the close button is centred; otherwise it sits to the right
                // of the buy button.
                Rect Button_RECT = showing_ability.isComplete() ?
                    ScreenRateUI.mRectInGroup(178f, 290f, 195f, 70) :
                    ScreenRateUI.mRectInGroup(303f, 290f, 195f, 70);
                if (GUI.Button(Button_RECT, "关闭"))
                {
                    showing_ability = null;
                    closenode = true;
                }

            }


        }
        GUI.EndGroup();
        GUI.skin.label.font = engfont;
    }

    /// <summary>
    /// Announcement card for a completed ability. It sets Time.timeScale to 0 while drawn, which
    /// also holds scaled waits.
    /// </summary>
    void GUI_NewAbility()
    {
        GUI.depth = 0;
        Time.timeScale = 0f;
        GUI.color = new Color(1f, 1f, 1f, 0.5f);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBG);
        GUI.color = Color.white;
        GUI.skin.font = engfont;
        GUI.skin.label.font = kr_font;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.skin.label.normal.textColor = Color.white;
        GUI.skin.label.fontSize = ScreenRateText.FontSize(100);

        GUI.Label(ScreenRateUI.mRect(-320f, 0f, 1280f, 418f), "完成业绩！！");
        GUI.DrawTexture(ScreenRateUI.mRect(44f, 356.5f, 552f, 393f), nodeBG);
        GUI.BeginGroup(ScreenRateUI.mRect(44f, 356.5f, 552f, 393f));
        {
            if (!showing_ability.isComplete())
            {
                GUI.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(20f, 130f, 120f, 120f), showing_ability.Icon);
            GUI.color = Color.white;

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f, 1f);
            GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
            GUI.Label(ScreenRateUI.mRectInGroup(0f, 0f, 552f, 100), showing_ability.name);

            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f, 1f);
            GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
            GUI.Label(ScreenRateUI.mRectInGroup(160f, 110f, 377f, 303f), "解禁条件：" + showing_ability.explain_get + "\n\n保持效果 : " + showing_ability.explain_ability);
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.button.normal.textColor = Color.white;
            GUI.skin.button.active.textColor = Color.white;
            GUI.skin.button.hover.textColor = Color.white;
            GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
            GUI.skin.button.alignment = TextAnchor.LowerCenter;
            GUI.skin.button.normal.background = nodeButton[0];
            GUI.skin.button.hover.background = nodeButton[0];
            GUI.skin.button.active.background = nodeButton[1];

            Rect Button_RECT = ScreenRateUI.mRectInGroup(178f, 290f, 195f, 70);
            // Closing shows the next queued ability with its sound, or ends the display once the
            // queue is empty.
            if (GUI.Button(Button_RECT, "关闭"))
            {
                if (new_ability.Count != 0)
                {
                    showing_ability = new_ability.Dequeue() as AbilityManager.Ability;
                    NewAbilitySound.Play();
                }
                else
                {
                    isnewAbility = false;
                    showing_ability = null;
                    closenode = true;
                    // Brings game time back, which was held at 0 while the display was up.
                    Time.timeScale = 1f;
                }
            }


        }
        GUI.EndGroup();
        GUI.skin.label.font = engfont;
    }

    /// <summary>
    /// Announces a completed ability: shown at once with a sound if no card is open, otherwise
    /// queued behind the current one.
    /// </summary>
    public void SetAbilityAlarm(AbilityManager.Ability _aby)
    {
        if (showing_ability == null)
        {
            showing_ability = _aby;
            NewAbilitySound.Play();
        }
        else
            new_ability.Enqueue(_aby);
        // The icon is looked up by the ability's list index, so the ability must be an entry of
        // AbilityManager.Abilitys.
        AbilityIcons[AbilityManager.Abilitys.IndexOf(_aby)].GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        // Setting this blocks SetMenu, icon selection and further draws until GUI_NewAbility
        // empties the queue.
        isnewAbility = true;
        AbilityManager.OnAbilityComplete();
        UpdateCompleteRate();
        SetSlotButtonLabel();
    }

    #region Slot
    /// <summary>
    /// Starts a draw for tier _index (0 to 3), which covers abilities _index*25 to _index*25+24.
    /// </summary>
    void SetSlot(int _index)
    {
        int itemstart = _index * 25;
        bool isAllComplete = true;
        // A tier whose 25 abilities are all complete has nothing left to draw, so the request
        // stops with a popup.
        for (int i = itemstart; i < itemstart + 25; i++)
        {
            if (!AbilityManager.Abilitys[i].isComplete())
            {
                isAllComplete = false;
                break;
            }
        }
        if (isAllComplete)
        {
            UI.SetPopup("在抽奖中获得了所有宝物。");
            return;
        }
        bool OneFree = true;
        // The draw goes through the ad path when every ability below the tier is complete. For
        // Bronze the loop is empty, so it always goes that way; for tier 2 abilities 0..49 must be
        // complete.
        for (int i = 0; i < itemstart; i++)
        {
            if (!AbilityManager.Abilitys[i].isComplete())
            {
                OneFree = false;
                break;
            }
        }
        if (OneFree)
        {
            // Only one server check runs at a time; repeated presses during it are dropped.
            if (!isADcheckProcess)
            {
                StartCoroutine(RequestSlotAD(_index));
            }
        }
        else
        {
            string price = string.Empty;
            switch (_index)
            {
                case 0:
                    price = "1";
                    break;
                case 1:
                    price = "10";
                    break;
                case 2:
                    price = "15";
                    break;
                case 3:
                    price = "25";
                    break;
            }
            if (moneymanager.CompareStr(moneymanager.GetJam(), price))
            {
                // Jewels are only taken, and the draw only started, once the popup is confirmed.
                UI.SetJamUsePopup(delegate ()
                {
                    moneymanager.SubJam(price);

                    // Starts the coroutine by name, so the method name string must match
                    // SlotStart.
                    StartCoroutine("SlotStart", _index);

                }, price);
            }
            else
            {
                UI.SetMessage("宝石不足");
            }
        }
    }

    /// <summary>
    /// Draws the treasure box centred on design point (320, 568) with size 300 times slot_scale,
    /// offset by the shake; at scale 1 and shake 8 the left edge is 320 - 150 + 8 = 178.
    /// </summary>
    void GUI_Slot()
    {
        if (SlotImg == null)
        {
            return;
        }
        GUI.color = new Color(1f, 1f, 1f, 0.5f);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBG);
        GUI.color = Color.white;
        GUI.DrawTexture(ScreenRateUI.mRect(320f - 150f * slot_scale + slot_shake_x, 568f - 150f * slot_scale - slot_shake_y, 300 * slot_scale, 300 * slot_scale), SlotImg);
    }

    /// <summary>
    /// Asks the server for its current date and uses it to enforce the ad draw cooldown, so the
    /// device clock is not used.
    /// </summary>
    IEnumerator RequestSlotAD(int _index)
    {
        isADcheckProcess = true;
        UI.SetPopup("正在处理中…");

        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolDateCheck";
        jsonParam["userID"] = NetworkConstant.GetUserID();

        // Posts the JSON request as UTF-8 bytes; yielding on the WWW resumes once the response or
        // an error has arrived.
        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, Encoding.UTF8.GetBytes(jsonParam.ToString()));
        yield return w;
        DateTime ServerTime = DateTime.MaxValue;
        // Cleared before the result is handled, so any popup shown below allows another try.
        isADcheckProcess = false;
        if (w.error != null)
        {
            Debug.Log("on date check Error: " + w.error);
            UI.SetPopup("请确认网络状态。");
        }
        else
        {
            Debug.Log("on date check Result: " + w.text);
            JSONNode n = JSONNode.Parse(w.text);
            w.Dispose();
            // A response with no result code is shown as a retry message.
            if (n[NetworkConstant.KEY_RESULT_CODE] == null)
            {
                UI.SetPopup("请重新尝试。");
            }
            else {
                if (n[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
                {
                    try
                    {
                        // The date comes in the result message field. A parse failure, or any
                        // other exception in this block, is caught below and shown as a retry
                        // message.
                        string _today = n[NetworkConstant.KEY_RESULT_MESSAGE];
                        ServerTime = DateTime.Parse(_today);
                        bool isActive = false;
                        string Result_message = string.Empty;
                        string Result_message_Time = string.Empty;
                        // Cooldowns since the last ad draw: none for tier 0, 10 minutes for tier
                        // 1, 1 hour for tier 2, 24 hours for tier 3. Last draw at 12:00 and server
                        // time 12:09 leaves tier 1 unavailable.
                        switch (_index)
                        {
                            case 0:
                                isActive = true;
                                break;
                            case 1:
                                isActive = DateTime.Compare(ServerTime, moneymanager.AbilitySlotAdTime.AddMinutes(10)) >= 0;
                                Result_message_Time = "10分钟";
                                break;
                            case 2:
                                isActive = DateTime.Compare(ServerTime, moneymanager.AbilitySlotAdTime.AddHours(1)) >= 0;
                                Result_message_Time = "1小时";
                                break;
                            case 3:
                                isActive = DateTime.Compare(ServerTime, moneymanager.AbilitySlotAdTime.AddHours(24)) >= 0;
                                Result_message_Time = "24小时";
                                break;
                        }
                        Result_message = string.Format("광고 보물뽑기는 사용 후 {0}마다 사용할 수 있습니다.\n마지막 보물뽑기 시간 : {1}", Result_message_Time, moneymanager.AbilitySlotAdTime.ToString("HH:mm yy/MM/dd"));
                        if (isActive)
                        {
                            UI.SetPopup(string.Empty);
                            // The last ad draw time is only moved to the server time once the ad
                            // reward callback fires, so an ad that gives no reward leaves the
                            // cooldown as it was.
                            mAdsManager.Instance.OnGetRewardCallback = delegate ()
                            {
                                moneymanager.AbilitySlotAdTime = ServerTime;
                                StartCoroutine(SlotStart(_index));
                            };
                            // The ad only starts once the popup is confirmed; its reward callback
                            // then begins the draw.
                            UI.SetJamUsePopup(delegate ()
                            {
                                mAdsManager.Instance.ShowAds();
                            }, string.Empty, "观看广告可以得到宝物！!\n是否要看广告？");
                        }
                        else
                        {
                            UI.SetPopup(Result_message);
                        }
                    }
                    catch (Exception e)
                    {
                        print(e);
                        UI.SetPopup("请重新尝试。");
                    }
                }
                else
                {
                    UI.SetPopup(n[NetworkConstant.KEY_RESULT_MESSAGE]);
                }
                // Ticker messages are passed on whenever the response had a result code, whether
                // or not it succeeded.
                if (n["tickerList"] != null)
                    TickerManager.SetMessages(n["tickerList"].AsArray);
            }
        }
    }

    /// <summary>
    /// Picks and completes a random incomplete ability of the tier, saves, then plays the box
    /// animation and announces the result.
    /// </summary>
    IEnumerator SlotStart(int _index)
    {
        int Treasure_index = 0;
        AbilityManager.Ability aby;
        while (true)
        {
            // Random.Range with integers excludes its upper bound, so each tier draws from exactly
            // its 25 indices.
            switch (_index)
            {
                case 0:
                    Treasure_index = UnityEngine.Random.Range(0, 25);
                    break;
                case 1:
                    Treasure_index = UnityEngine.Random.Range(25, 50);
                    break;
                case 2:
                    Treasure_index = UnityEngine.Random.Range(50, 75);
                    break;
                case 3:
                    Treasure_index = UnityEngine.Random.Range(75, 100);
                    break;
            }
            aby = AbilityManager.Abilitys[Treasure_index];
            // Completed abilities are drawn again; the loop only ends because SetSlot refused
            // tiers with nothing incomplete.
            if (aby.isComplete())
            {
                continue;
            }
            aby.LoadData(100f);
            break;
        }
        // Progress is saved before the animation, so the reward is kept even if the animation
        // never finishes.
        moneymanager.instance.SaveDate();
        AbilityManager.Instance.SaveData();

        // Waits for any open card to close first; the completion display holds the time scale at
        // 0, which would stall the timers below.
        while (true)
        {
            if (showing_ability == null)
                break;
            yield return null;
        }

        // TreasureBox holds 4 frames per tier, starting at _index*4.
        SlotImg = TreasureBox[_index * 4];
        float frame_timer = 0f;
        int frame_count = 0;
        slot_shake_x = 8f;
        // First shake: the x offset flips between +8 and -8 every 0.1 s, and after 8 flips (about
        // 0.8 s) frame_count passes 7.
        while (true)
        {
            if (frame_count > 7)
            {
                break;
            }
            frame_timer += Time.deltaTime;
            if (frame_timer > 0.1f)
            {
                frame_timer = 0f;
                slot_shake_x = -slot_shake_x;
                frame_count++;
            }
            yield return null;
        }
        frame_count = 0;
        slot_shake_x = 15f;
        // Stronger shake: +/-15 every 0.07 s for 11 flips. frame_timer carries over from the last
        // phase, so the first flip can come sooner.
        while (true)
        {
            if (frame_count > 10)
            {
                break;
            }
            frame_timer += Time.deltaTime;
            if (frame_timer > 0.07f)
            {
                frame_timer = 0f;
                slot_shake_x = -slot_shake_x;
                frame_count++;
            }
            yield return null;
        }
        frame_count = 0;
        slot_shake_x = 0f;
        yield return new WaitForSeconds(0.05f);
        // Every 0.2 s the box moves on through frames 1 to 3 of its tier, then two more steps pass
        // before frame_count passes 4, about 1 s in all.
        while (true)
        {
            if (frame_count > 4)
            {
                break;
            }
            frame_timer += Time.deltaTime;
            if (frame_timer > 0.2f)
            {
                frame_timer = 0f;
                frame_count++;
                switch (frame_count)
                {
                    case 1:
                        SlotImg = TreasureBox[_index * 4 + 1];
                        break;
                    case 2:
                        SlotImg = TreasureBox[_index * 4 + 2];
                        break;
                    case 3:
                        SlotImg = TreasureBox[_index * 4 + 3];
                        break;
                    case 4:
                        slot_shake_y = 0f;
                        break;
                }
            }

            yield return null;

        }
        // Holds the open box for a second, then clears the overlay and resets shake and scale
        // before the result is announced.
        yield return new WaitForSeconds(1f);
        SlotImg = null;
        slot_shake_x = 0f;
        slot_shake_y = 0f;
        slot_scale = 1f;
        SetAbilityAlarm(aby);

        yield return null;
    }
    #endregion
    /// <summary>
    /// True while the panel or a completion display is up.
    /// </summary>
    public bool isOnUI()
    {
        return isShow || isnewAbility;
    }
}

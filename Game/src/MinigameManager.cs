/*
 * Runs six stake-based minigames inside one immediate-mode GUI panel: a two-digit guess with Up
 * and Down hints, a timed counter to stop on a target, a stack of sliding floors, a moving rod
 * fired at a fixed band, a three-digit strike-and-ball guess, and a two-round ladder walk.
 * SetState picks the game, and DrawGUI draws its panel and handles its clicks, with the stake row
 * drawn by DrawStartButton. Each start button goes through OnStartButton, which charges the stake
 * inside a confirm popup and only then runs the game's start method or coroutine. The games share
 * StakeChoice, which picks the payout table, ChanceCount, whose meaning differs per game, and
 * isMinigameProcess, which locks the stake and the close button from a game's start to its end.
 * Rewards come from GetGameRewardRate_Type1, GetGameRewardRate_Type2 or GetLadderGameRewardRate
 * and are applied through moneymanager, PlayInfoManager, RankWarInfoManager and the UI's builder.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class MinigameManager : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback that each game's start button wraps around its start method or
    /// StartCoroutine call. OnStartButton invokes it only from inside the paid popup callback,
    /// after the stake has been taken, so the game state is never set up on the click itself.
    /// </summary>
    private delegate void StartMinigameDelegate();
    /// <summary>
    /// Every panel texture, popup, message, menu state and the tower builder is reached through
    /// this reference. DrawGUI dereferences it as soon as a panel is open, so it has to be assigned
    /// before SetState opens anything.
    /// </summary>
    public ingameUI UI;
    /// <summary>
    /// True from the moment a game's start method runs until that game's end path clears it. While
    /// set, the stake buttons ignore clicks, OnStartButton does nothing and the close button is
    /// refused. Each panel also switches from its idle preview to its play controls. Updown and
    /// BaseBall clear it inside DrawGUI, Ladder inside ProgressLadder, and Count, Build and Candle
    /// at the end of their coroutines.
    /// </summary>
    public bool isMinigameProcess { get; private set; }

    /// <summary>
    /// Selects which panel DrawGUI draws, and None draws nothing. Its integer value is also handed
    /// to PlayInfoManager as the per-game index for the daily wing-gem counter.
    /// </summary>
    private MinigameState mState = MinigameState.None;

    /// <summary>
    /// The underlying integers follow declaration order, None 0 and Updown 1 through BaseBall 6.
    /// DrawStartButton and OnStartButton cast mState to int for PlayInfoManager, so inserting or
    /// reordering members changes which daily counter a game reads and spends.
    /// </summary>
    public enum MinigameState
    {
        None,
        Updown,
        Count,
        Build,
        Candle,
        Ladder,
        BaseBall,
    }
    /// <summary>
    /// Stake choice: -1 none, 1 = 10 wing gems, 2 = 20 gems, 4 = 100 gems, 3 = pass. The buttons
    /// run left to right in the order 1, 2, 4, 3, and every reward table is keyed by these values.
    /// </summary>
    private int StakeChoice = -1;
    /// <summary>
    /// Meaning differs per game: remaining tries in Updown, Count and BaseBall, placed floors in
    /// Build, and hits in Candle.
    /// </summary>
    private int ChanceCount = 0;

    /// <summary>
    /// Effects started with Play() at fixed moments: Button on a stake pick, Click on a digit step,
    /// Pop when a floor lands, Bang when the count is stopped or a shot first hits. Shine on
    /// payment and several successes, Fanfare on most wins, Error on a miss, Spin when counting or
    /// a ladder walk begins, and Shot when the rod is fired.
    /// </summary>
    public AudioSource Sound_Button;
    public AudioSource Sound_Click;
    public AudioSource Sound_Pop;
    public AudioSource Sound_Bang;
    public AudioSource Sound_Shine;
    public AudioSource Sound_Fanfare;
    public AudioSource Sound_Error;
    public AudioSource Sound_Spin;
    public AudioSource Sound_Shot;

    /// <summary>
    /// Two-frame button skins: index 0 is used for the normal and hover states and index 1 for the
    /// pressed state. Start_Button_Check is the mark drawn over the chosen stake.
    /// </summary>
    public Texture2D[] Start_Button_Rulletpoint;
    public Texture2D[] Start_Button_Jam;
    public Texture2D[] Start_Button_Pass;
    public Texture2D Start_Button_Check;

    /// <summary>
    /// Panel art. Count_BG is indexed by Count_BG_index up to 3, so it needs four frames.
    /// Build_Floors is indexed by floor 0 to 9, and each texture's width and height are that
    /// floor's size in play. Candle_BG needs two frames and Ladder_Products four icons, one per
    /// rail.
    /// </summary>
    public Texture2D Updown_BG;
    public Texture2D[] Count_BG;
    int Count_BG_index;
    public Texture2D[] Build_Floors;
    public Texture2D[] Candle_BG;
    public Texture2D[] Ladder_Products;

    /// <summary>
    /// Multi-line reward table text written by SetRewardInfoLabel for the current game and stake.
    /// It stays empty after SetState until a stake button changes the choice.
    /// </summary>
    private string RewardInfo_Label = string.Empty;

    #region Updown
    private int Updown_Val = -1;
    private int Updown_MyVal;
    private int Updown_ResultVal = -1;
    private int Updown_ResultLabel_height;

    /// <summary>
    /// The live Updown state. Val1 and Val2 are the hidden digits and MyVal1 and MyVal2 the digits
    /// being dialled. ResultVal1 and ResultVal2 hold the last submitted guess, -1 while there is
    /// none. The two heights are the pixel offsets UpdownResultAction applies to the hint labels.
    /// </summary>
    private int Updown_Val1 = -1;
    private int Updown_Val2 = -1;
    private int Updown_MyVal1;
    private int Updown_MyVal2;
    private int Updown_ResultVal1 = -1;
    private int Updown_ResultVal2 = -1;
    private int Updown_ResultLabel_height1;
    private int Updown_ResultLabel_height2;
    #endregion

    /// <summary>
    /// Countgame_Timer is the running count drawn on the panel, and a value of exactly 0 reads as
    /// READY. CountGame_WaitForStart holds the coroutine before each round until the panel button
    /// clears it.
    /// </summary>
    private int Countgame_Target;
    private float Countgame_Timer;
    private bool CountGame_WaitForStart = false;

    /// <summary>
    /// State of the floor in motion: its index, its width taken from its texture, its horizontal
    /// centre, its top y, its speed in px/s and its direction (+1 or -1). builds_center holds the x
    /// centre of each accepted floor. isFail marks the floor that missed so the panel tints it red.
    /// </summary>
    private int build_now_index = -1;
    private float build_now_length;
    private float build_now_centet;
    private float build_now_height;
    private float build_now_speed;
    private float build_now_speed_vector;
    private float[] builds_center;
    private bool isFail = false;

    /// <summary>
    /// Rod position inside the rotated group. Candle_rod_height moves along the aiming axis within
    /// 290 to 762, and Candle_rod_left is the shot's travel from -250 to 490. The initial values
    /// place the rod before the first game.
    /// </summary>
    private float Candle_rod_height = 560f;
    private float Candle_rod_left = -250f;

    /// <summary>
    /// Aiming state: the rod's speed in px/s, its direction (+1 or -1), the interval before the
    /// speed is re-rolled and the time elapsed toward it. isCandle_Hit marks the current shot as a
    /// hit, and Candle_ShootChance counts the shots left.
    /// </summary>
    private float Candle_speed_change_time;
    private float Candle_speed_timer;
    private int Candle_speed;
    private float Candle_speed_vector;
    private bool isCandle_Hit = false;
    private int Candle_ShootChance = 0;

    /// <summary>
    /// Baseball_Target is three distinct characters from 1 to 4, and Baseball_Numbers is the
    /// scratch list shuffled to build it. Baseball_SelectNum holds the three guess slots, with 0
    /// meaning empty. Baseball_History gets one line per scored guess.
    /// </summary>
    private string Baseball_Target = string.Empty;
    private List<int> Baseball_Numbers;
    private int Baseball_BallCount;
    private int Baseball_StrikeCount;
    private string Baseball_History = string.Empty;
    private int[] Baseball_SelectNum;

    /// <summary>
    /// Ladder progress. Ladder_select_index is the rail picked this round, and -1 shows the rail
    /// buttons. Ladder_product_index is the product won in the first round, -1 during that round.
    /// Ladder_reward_val is the landing rail of the amount round.
    /// </summary>
    private int Ladder_select_index = -1;
    private int Ladder_product_index = -1;
    private int Ladder_reward_val = -1;

    /// <summary>
    /// Ladder_Row_Space is the horizontal distance between rails and Ladder_Col_Space the vertical
    /// distance between rung rows. Ladder_now_center and Ladder_now_height place the red marker,
    /// and Ladder_isProgress reveals the rungs while a walk runs.
    /// </summary>
    private bool[][] Ladder_vals;
    private float Ladder_Row_Space;
    private float Ladder_Col_Space;
    private float Ladder_now_height;
    private float Ladder_now_center;
    private bool Ladder_isProgress = false;

    /// <summary>
    /// Only GetRoleName reads this enum here. None and any unnamed value map to an empty string.
    /// </summary>
    public enum RoleState
    {
        None,
        Role1,
        Role2,
        Role3,
        Role4,
        Role5,
        Role6,
        Role7,
        Role8,
    }

    /// <summary>
    /// Allocates every array the panels index into, so DrawGUI can draw the Build, Baseball and
    /// Ladder panels before any game has run. Baseball_SelectNum starts as three zeros, which the
    /// panel shows as empty slots.
    /// </summary>
    private void Awake()
    {
        isMinigameProcess = false;
        // One slot per Build_Floors texture. 320 is the centre of the 640-wide area, so before the
        // first game the tower is drawn stacked and centred.
        builds_center = new float[10];
        for (int i = 0; i < builds_center.Length; ++i)
        {
            builds_center[i] = 320f;
        }
        Baseball_SelectNum = new int[3];
        // Ladder_vals[i][j] is a rung across gap i (between rails i and i + 1) at row j: 3 gaps by
        // 7 rows, with 4 rails.
        Ladder_vals = new bool[3][];
        for (int i = 0; i < Ladder_vals.Length; ++i)
        {
            Ladder_vals[i] = new bool[7];
        }
        // Integer division happens before the float assignment. 540 / 3 = 180 between rails (x =
        // 50, 230, 410, 590), and 280 / 6 = 46 between rows (46.67 truncated).
        Ladder_Row_Space = 540 / Ladder_vals.Length;
        Ladder_Col_Space = 280 / (Ladder_vals[0].Length - 1);
    }

    /// <summary>
    /// Reports whether any panel is open, whether or not a game is running in it.
    /// </summary>
    public bool isOnUI()
    {
        return mState != MinigameState.None;
    }
    /// <summary>
    /// Clears the reward table so the new game does not show the previous game's rows.
    /// </summary>
    public void SetState(MinigameState _state)
    {
        RewardInfo_Label = string.Empty;
        mState = _state;
    }
    /// <summary>
    /// Also clears the stake, so the next open starts with nothing chosen.
    /// </summary>
    public void SetMenuOff()
    {
        mState = MinigameState.None;
        StakeChoice = -1;
    }

    /// <summary>
    /// Draws the open game's panel. Every case except Candle uses only the group begun below and
    /// must close it with GUI.EndGroup before drawing its title in screen coordinates. Candle swaps
    /// groups midway and closes its last one.
    /// </summary>
    public void DrawGUI()
    {
        // With no game selected nothing is drawn, so no button in this method can react.
        if (mState != MinigameState.None)
        {
            // The backdrop is drawn in screen coordinates before the group begins, so it is not
            // clipped to the group's rectangle.
            GUI.DrawTexture(ScreenRateUI.mRect(0f, 143f, 640f, 871f), UI.Menu_BG.texture);
            // Opened once here and closed inside each case, or in default.
            GUI.BeginGroup(ScreenRateUI.mRect(0f, 240f, 640f, 762f));
            // Shared layout inside the group: the top node from y 0 to 285 holds the stake row and
            // the reward line, a dotted separator sits at 281, and the lower node from 285 to 762
            // is the play area each case draws into.
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, 0f, 640f, 285f), UI.Menu_Node_BG[0]);
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, 281f, 640f, 4f), UI.Dotted_Line);
            GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, 285f, 640f, 477f), UI.Menu_Node_BG[1]);
            switch (mState)
            {
                case MinigameState.Updown:
                    // Each case starts with the stake row, drawn inside the group so its y values
                    // count from the group's top.
                    DrawStartButton();
                    // While idle, 7 previews the best multiplier.
                    int _updown_reward_rate = GetGameRewardRate_Type1(isMinigameProcess ? ChanceCount : 7);
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    // Current money times the multiplier for the present chance count. With no
                    // stake chosen, GetGameRewardRate_Type1 returns -1 and this shows ???. With
                    // the 20-gem stake and no game running, it shows money * 500.
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 230f, 640f, 65f),
                                            string.Format("现有金额{0} * {1}倍 !!", 
                                                          moneymanager.NumToWon(moneymanager.GetMoney()),
                                                          _updown_reward_rate == -1 ? "???" : moneymanager.NumToMoney(_updown_reward_rate.ToString())));
                    // The reward table is hidden while a guess result is shown. Every game end
                    // resets the result to -1.
                    if (Updown_ResultVal1 == -1)
                    {
                        GUI.skin.label.normal.textColor = Color.black;
                        GUI.skin.label.alignment = TextAnchor.UpperCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
                        GUI.Label(ScreenRateUI.mRectInGroup(460f, 330f, 170f, 500f), RewardInfo_Label);
                    }

                    // The dial background and the two chosen digits. The digits keep their last
                    // values between games until StartUpdownGame sets them to 0.
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(188f, 290, 264f, 262f), Updown_BG);
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(100);
                    GUI.Label(ScreenRateUI.mRectInGroup(223f, 385f, 75f, 125f), Updown_MyVal1.ToString() + string.Empty);
                    GUI.Label(ScreenRateUI.mRectInGroup(343f, 385f, 75f, 125f), Updown_MyVal2.ToString() + string.Empty);
                    // GUI.skin is shared by every later control in this pass, so these button
                    // settings carry over to each following button until something overrides them.
                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                    GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];
                    GUI.skin.button.fontSize = ScreenRateText.FontSize(20);

                    // One button both starts a game and submits a guess, depending on
                    // isMinigameProcess.
                    if (GUI.Button(ScreenRateUI.mRectInGroup(240f, 560f, 160f, 70f), "挑战"))
                    {
                        if (isMinigameProcess)
                        {
                            // Stores the submitted guess for the Up and Down hints.
                            Updown_ResultVal1 = Updown_MyVal1;
                            Updown_ResultVal2 = Updown_MyVal2;

                            if (Updown_Val1 == Updown_MyVal1 &&
                                Updown_Val2 == Updown_MyVal2)
                            {
                                // The reward is computed from the balance before it changes, and
                                // that product is what AddMoney receives. With a balance of 1000
                                // and rate 100, the popup shows 1000 * 100 = 100000 and 100000 is
                                // added.
                                Money _before_money = moneymanager.GetMoney();
                                Money _reward_money = moneymanager.MulNumString(_before_money, _updown_reward_rate);

                                // The 3 bonus passes come only for a first-try solve (all 7
                                // chances left), while the daily counter lasts.
                                if (PlayInfoManager.Minigame1_BestRewardCount > 0 && ChanceCount == 7)
                                {
                                    PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "3");
                                    PlayInfoManager.Minigame1_BestRewardCount--;
                                    // The message depends on whether this award used the last of
                                    // today's bonus count, and the other games build theirs the
                                    // same way.
                                    string _bestresult_message = PlayInfoManager.Minigame1_BestRewardCount == 0 ?
                                                                       "最高纪录达成赠送小游戏使用券3张！今日无法再得到最高记录达成奖励。":
                                                                       string.Format("最高纪录达成赠送小游戏使用券3张！最高记录达成还可以获得 {0}次。", PlayInfoManager.Minigame1_BestRewardCount);
                                    UI.SetJamUsePopup(() =>
                                                      {
                                                      },
                                                      string.Empty,
                                                      _bestresult_message,
                                                      false);
                                }
                                // Attempt number is 7 - (ChanceCount - 1). With 7 left this is the
                                // 1st try, and with 5 left the 3rd.
                                UI.SetPopup(string.Format("是正确答案！{0}次就猜对了!!\n\n{1} * {2} = {3}", 
                                                          7 - (ChanceCount - 1),
                                                          moneymanager.NumToWon(_before_money),
                                                          moneymanager.NumToMoney(GetGameRewardRate_Type1(ChanceCount).ToString()),
                                                          moneymanager.NumToWon(_reward_money)));
                                // The later calls recompute the rate with ChanceCount, which has
                                // not changed since _updown_reward_rate was read. So the popup,
                                // the daily record and the rank-war bonus all use the same
                                // multiplier.
                                Sound_Shine.Play();
                                moneymanager.AddMoney(_reward_money);

                                // The daily record takes the same rate through MulMoney, while the
                                // rank-war bonus stack is touched only inside a rank-war scene.
                                RankWarInfoManager.Today_Minigame1.MulMoney(GetGameRewardRate_Type1(ChanceCount));
                                if (NetworkConstant.isRankWarScene())
                                {
                                    RankWarInfoManager.AddBonunsStackMoney(GetGameRewardRate_Type1(ChanceCount));
                                }
                                UI.Rullet_TotalMoney_Bonus.SetTrigger("RulletBonus");
                                // Returning the result to -1 ends the game and brings the reward
                                // table back, since it is hidden while a result is set.
                                isMinigameProcess = false;
                                Updown_ResultVal1 = -1;
                                Updown_ResultVal2 = -1;
                            }
                            else
                            {
                                // Decremented before the check, so the guess that brings it to 0
                                // ends the game and reveals the answer.
                                ChanceCount--;
                                if (ChanceCount > 0)
                                {
                                    // Only the hint shake runs as a coroutine. The game stays
                                    // open, and the player can dial again while the labels move.
                                    StartCoroutine(UpdownResultAction());
                                }
                                else
                                {
                                    // Both digits are joined into one two-character answer, so
                                    // digits 0 and 7 read as 07.
                                    UI.SetPopup(string.Format("叮！正确答案是 {0}!\n\n已用尽全部机会!\n下次再挑战吧!", string.Format("{0}{1}", Updown_Val1, Updown_Val2)));
                                    isMinigameProcess = false;
                                    Updown_ResultVal1 = -1;
                                    Updown_ResultVal2 = -1;
                                }
                            }
                        }
                        else
                        {
                            // The start method runs only from OnStartButton's paid callback, not
                            // on this click.
                            OnStartButton(() =>
                                          {
                                              StartUpdownGame();
                                          });
                        }
                    }

                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 660f, 640f, 50f), "请猜0 - 9 之间的2个数字！");
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
                    // Shows the chances left during a game and the full 7 while idle.
                    GUI.Label(ScreenRateUI.mRectInGroup(0, 695, 640, 100),
                                            string.Format("机会为{0}次!",
                                                isMinigameProcess ? ChanceCount : 7));

                    if (isMinigameProcess)
                    {
                        // The four arrow buttons exist only during a game, so the dials cannot
                        // change while idle.
                        if (GUI.Button(ScreenRateUI.mRectInGroup(228f, 350f, 60f, 40f), "▲"))
                        {
                            // Clamped, not wrapped: each digit stays within 0..9.
                            Updown_MyVal1 = Mathf.Clamp(Updown_MyVal1 + 1, 0, 9);
                            Sound_Click.Play();
                        }
                        if (GUI.Button(ScreenRateUI.mRectInGroup(348f, 350f, 60f, 40f), "▲"))
                        {
                            Updown_MyVal2 = Mathf.Clamp(Updown_MyVal2 + 1, 0, 9);
                            Sound_Click.Play();
                        }
                        if (GUI.Button(ScreenRateUI.mRectInGroup(228f, 490f, 60f, 40f), "▼"))
                        {
                            Updown_MyVal1 = Mathf.Clamp(Updown_MyVal1 - 1, 0, 9);
                            Sound_Click.Play();
                        }
                        if (GUI.Button(ScreenRateUI.mRectInGroup(348f, 490f, 60f, 40f), "▼"))
                        {
                            Updown_MyVal2 = Mathf.Clamp(Updown_MyVal2 - 1, 0, 9);
                            Sound_Click.Play();
                        }

                        // Both result digits are assigned together on submit and reset together,
                        // so testing the first is enough to know a guess is on record.
                        if (Updown_ResultVal1 != -1)
                        {
                            GUI.skin.label.normal.textColor = Color.red;
                            GUI.skin.label.alignment = TextAnchor.UpperCenter;
                            GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
                            // Up means the target digit is larger than the guess.
                            if (Updown_Val1 > Updown_ResultVal1)
                            {
                                // The first digit's hint sits in the column left of the dial and
                                // the second digit's at x 452 to its right. Each y adds that
                                // digit's shake offset.
                                GUI.Label(ScreenRateUI.mRectInGroup(0f, 355 + Updown_ResultLabel_height1, 188f, 260f), "Up\n↑↑");
                            }
                            else if (Updown_Val1 < Updown_ResultVal1)
                            {
                                GUI.Label(ScreenRateUI.mRectInGroup(0f, 355 + Updown_ResultLabel_height1, 188f, 260f), "Down\n↓↓");
                            }
                            else if (Updown_Val1 == Updown_ResultVal1)
                            {
                                GUI.Label(ScreenRateUI.mRectInGroup(0f, 355 + Updown_ResultLabel_height1, 188f, 260f), "OK\n!!");
                            }

                            if (Updown_Val2 > Updown_ResultVal2)
                            {
                                GUI.Label(ScreenRateUI.mRectInGroup(452f, 355 + Updown_ResultLabel_height2, 188f, 260f), "Up\n↑↑");
                            }
                            else if (Updown_Val2 < Updown_ResultVal2)
                            {
                                GUI.Label(ScreenRateUI.mRectInGroup(452f, 355 + Updown_ResultLabel_height2, 188f, 260f), "Down\n↓↓");
                            }
                            else if (Updown_Val2 == Updown_ResultVal2)
                            {
                                GUI.Label(ScreenRateUI.mRectInGroup(452f, 355 + Updown_ResultLabel_height2, 188f, 260f), "OK\n!!");
                            }
                        }
                    }

                    GUI.EndGroup();

                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "猜数字");
                    break;

                case MinigameState.Count:
                    DrawStartButton();

                    // Same preview rule as Updown: 7 chances while idle gives the best multiplier,
                    // and -1, shown as ???, means no stake is chosen.
                    int _count_reward_rate = GetGameRewardRate_Type1(isMinigameProcess ? ChanceCount : 7);
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 230f, 640f, 65f),
                                            string.Format("现有金额{0} * {1}倍 !!",
                                                          moneymanager.NumToWon(moneymanager.GetMoney()),
                                                          _count_reward_rate == -1 ? "???" : moneymanager.NumToMoney(_count_reward_rate.ToString())));

                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
                    // Unlike Updown, this reward table stays visible for the whole game.
                    GUI.Label(ScreenRateUI.mRectInGroup(460f, 330f, 170f, 500f), RewardInfo_Label);

                    // Frame chosen by StartCountGame: 0 idle, 1 and 2 alternating while counting,
                    // 3 during the pause after a stop.
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(170f, 285f, 300f, 300f), Count_BG[Count_BG_index]);
                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(40);
                    // A timer of exactly 0 means the round has not started yet.
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 365f, 640f, 110f),
                                            Countgame_Timer == 0f ?
                                            "READY" :
                                            Countgame_Timer.ToString("00"));
                    GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];
                    GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                    // While a game runs, the caption is 开始!! during the wait before each round and
                    // 停止!! while counting. Idle, it is 挑战.
                    if (GUI.Button(ScreenRateUI.mRectInGroup(240f, 600f, 160f, 70f), isMinigameProcess ? CountGame_WaitForStart ? "开始!!" : "停止!!" : "挑战"))
                    {
                        if (isMinigameProcess)
                        {
                            // Clearing the flag lets StartCountGame leave its wait loop on its
                            // next resume and begin counting.
                            CountGame_WaitForStart = false;
                        }
                        else
                        {
                            OnStartButton(() =>
                                          {
                                              StartCoroutine(StartCountGame());
                                          });
                        }
                    }

                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
                    GUI.Label(ScreenRateUI.mRectInGroup(0, 695, 640, 100),
                                            string.Format("机会为{0}次!",
                                                          isMinigameProcess ? ChanceCount : 7));
                    if (isMinigameProcess)
                    {
                        GUI.skin.label.normal.textColor = Color.red;
                        GUI.skin.label.alignment = TextAnchor.UpperCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
                        // The target is shown beside the counter only while a game runs.
                        GUI.Label(ScreenRateUI.mRectInGroup(0f, 355f, 170f, 260f), string.Format("目标为\n{0}!!", Countgame_Target));
                    }

                    GUI.EndGroup();

                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "数钱大战");
                    break;

                case MinigameState.Build:
                    DrawStartButton();
                    if (isMinigameProcess)
                    {
                        GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                        for (int i = 1; i < 16; ++i)
                        {
                            // Vertical guide lines every 40 px, shown only during a game.
                            GUI.DrawTexture(ScreenRateUI.mRectInGroup((i * 40) - 1, 285f, 2f, 477f), UI.Rank.WhiteBox);
                        }
                        GUI.color = Color.white;
                    }

                    // Ten placed floors is the best case and feeds the idle preview. During play
                    // the label multiplies the current units by 10: with the wing-gem stake and 3
                    // floors placed, Type2(3) is 3 and the label reads 30 floors.
                    int _build_reward_rate = GetGameRewardRate_Type2(isMinigameProcess ? ChanceCount : 10);
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 230f, 640f, 65f),
                        isMinigameProcess ? 
                        string.Format("扩建建筑物{0}层！", _build_reward_rate * 10) : 
                        string.Format("建筑物最高扩建至 {0}层！",_build_reward_rate == -1 ? "???" : (_build_reward_rate*10).ToString()));

                    // The start button, the rule text and the reward table appear only while idle.
                    // The tower below is drawn in both states.
                    if (!isMinigameProcess)
                    {
                        GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
                        GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
                        GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];
                        GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
                        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                        if (GUI.Button(ScreenRateUI.mRectInGroup(240f, 300f, 160f, 70f), "挑战"))
                        {
                            OnStartButton(() =>
                                          {
                                              StartCoroutine(StartBuildGame());
                                          });
                        }

                        GUI.skin.label.normal.textColor = Color.black;
                        GUI.skin.label.alignment = TextAnchor.UpperCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
                        GUI.Label(ScreenRateUI.mRectInGroup(10f, 310f, 170f, 500f), "整整齐齐的盖圆盘吧! !!一丁点!! 歪斜就是失败!");

                        GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
                        GUI.Label(ScreenRateUI.mRectInGroup(460f, 310f, 170f, 500f), RewardInfo_Label);
                    }

                    // A centre of -1 marks an unplaced floor. Among those, only the current floor
                    // is drawn, at its live position.
                    for (int i = 0; i < builds_center.Length; ++i)
                    {
                        if (builds_center[i] == -1f)
                        {
                            if (i == build_now_index)
                            {
                                if (isFail)
                                {
                                    GUI.color = Color.red;
                                }
                                // The moving floor is drawn from its live centre and top, so both
                                // the slide and the fall show. A failed floor stays here in red
                                // after its coroutine breaks, because its slot is still -1 and its
                                // index is still current.
                                GUI.DrawTexture(ScreenRateUI.mRectInGroup(build_now_centet - (build_now_length / 2f), build_now_height, build_now_length, ((Texture)Build_Floors[i]).height), Build_Floors[i]);
                                GUI.color = Color.white;
                            }
                        }
                        else
                        {
                            // Accepted floors are drawn at the fixed landing y for their index,
                            // centred on the x stored when they were accepted.
                            float _build_length = ((Texture)Build_Floors[i]).width;
                            float _height = GetBuildFloorBottom(i);
                            GUI.DrawTexture(ScreenRateUI.mRectInGroup(builds_center[i] - (_build_length / 2f), _height, _build_length, ((Texture)Build_Floors[i]).height), Build_Floors[i]);
                        }
                    }
                    GUI.EndGroup();

                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "叠罗汉");
                    break;

                case MinigameState.Candle:
                    DrawStartButton();
                    if (isMinigameProcess)
                    {
                        GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                        for (int i = 1; i < 12; ++i)
                        {
                            // Horizontal guide lines every 40 px, shown only during a game.
                            GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, 285 + (i * 40), 640f, 2f), UI.Rank.WhiteBox);
                        }
                        GUI.color = Color.white;
                    }

                    // During play ChanceCount is the hits so far, so before the first hit Type1(0)
                    // returns -1 and the multiplier reads ???. While idle, 7 hits previews the
                    // best rate.
                    int _candle_reward_rate = GetGameRewardRate_Type1(isMinigameProcess ? ChanceCount : 7);
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    // This game's reward base is money per second rather than the current balance.
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 230f, 640f, 65f),
                                            string.Format("每秒增加金额 {0} * {1}倍 !!",
                                                            moneymanager.NumToWon(moneymanager.GetMPS()),
                                                            _candle_reward_rate == -1 ? "???" : moneymanager.NumToMoney(_candle_reward_rate.ToString())));

                    if (!isMinigameProcess)
                    {
                        GUI.skin.label.normal.textColor = Color.black;
                        GUI.skin.label.alignment = TextAnchor.UpperCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
                        GUI.Label(ScreenRateUI.mRectInGroup(220f, 380f, 200f, 500f), RewardInfo_Label);
                    }

                    // Frame 1 shows the candle after a hit.
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(465f, 420f, 105f, 728f), Candle_BG[isCandle_Hit ? 1 : 0]);
                    GUI.EndGroup();
                    // The rod is drawn in this second, wider group, which starts at x -63 and y
                    // 301 and is 764 by 640, so its coordinates differ from the main panel's.
                    GUI.BeginGroup(ScreenRateUI.mRect(-63f, 301f, 764f, 640f));

                    // Turns the GUI 90 degrees about the scaled pivot (382, 320). Inside, the
                    // rod's x follows Candle_rod_height (less 34, half its 67 width) and its y
                    // follows Candle_rod_left. The turn must be undone before EndGroup, or
                    // everything drawn after stays rotated.
                    GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(382f), ScreenRateUI.GetY(320f)));

                    // The rod's icon comes from GetMaxItem2. From value 60 upward, an extra layer
                    // from GetMenu2Extra is drawn over it in the same rectangle.
                    int _itemval = moneymanager.GetMaxItem2();
                    GUI.DrawTexture(ScreenRateUI.mRectInGroup(Candle_rod_height - 34, 640f - Candle_rod_left - 450f, 67f, 450f), UI.GetMenu2Icon(_itemval));
                    if (_itemval >= 60)
                    {
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(Candle_rod_height - 34, 640f - Candle_rod_left - 450f, 67f, 450f), UI.GetMenu2Extra(_itemval));
                    }

                    GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(382f), ScreenRateUI.GetY(320f)));

                    GUI.EndGroup();
                    // Reopening the main group gives the rest of the case the same coordinates as
                    // the other panels. The EndGroup near the end of the case closes this one.
                    GUI.BeginGroup(ScreenRateUI.mRect(0f, 240f, 640f, 762f));
                    if (!isMinigameProcess)
                    {
                        GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
                        GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
                        GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];
                        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                        // No font size is set here, so the button keeps whatever size
                        // GUI.skin.button last held.
                        if (GUI.Button(ScreenRateUI.mRectInGroup(170f, 300f, 300f, 60f), "挑战"))
                        {
                            OnStartButton(() =>
                                          {
                                              StartCoroutine(StartCandleGame());
                                          });
                        }
                    }
                    else
                    {
                        GUI.skin.label.normal.textColor = Color.red;
                        GUI.skin.label.alignment = TextAnchor.UpperCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
                        // Hits out of 7 shots. The bottom label shows the shots left.
                        GUI.Label(ScreenRateUI.mRectInGroup(0, 300, 640, 100), string.Format("{0} / 7", ChanceCount));
                    }

                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
                    // This counter reads Candle_ShootChance, not ChanceCount, because ChanceCount
                    // holds hits in this game.
                    GUI.Label(ScreenRateUI.mRectInGroup(0, 695, 640, 100),
                                              string.Format("机会为{0}次!",
                                                            isMinigameProcess ? Candle_ShootChance : 7));

                    GUI.EndGroup();

                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "灭蜡烛");
                    break;

                case MinigameState.BaseBall:
                    DrawStartButton();

                    // Same scale as Build, with 10 as the best case. During play this is the
                    // guesses left, so each miss lowers the reward shown.
                    int _baseball_reward_rate = GetGameRewardRate_Type2(isMinigameProcess ? ChanceCount : 10);
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.Label(ScreenRateUI.mRectInGroup(0f, 230f, 640f, 65f),
                        isMinigameProcess ?
                        string.Format("扩建建筑物{0}层！", _baseball_reward_rate * 10) :
                        string.Format("建筑物最高扩建至 {0}层！", _baseball_reward_rate == -1 ? "???" : (_baseball_reward_rate * 10).ToString()));

                    GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];

                    // Four digit buttons, each tinted by the slot that holds its digit: red for
                    // the first slot, yellow for the second, blue for the third. An unchosen digit
                    // stays white.
                    for (int i = 1; i <= 4; ++i)
                    {
                        if (i == Baseball_SelectNum[0])
                        {
                            GUI.color = Color.red;
                        }
                        else if (i == Baseball_SelectNum[1])
                        {
                            GUI.color = Color.yellow;
                        }
                        else if (i == Baseball_SelectNum[2])
                        {
                            GUI.color = Color.blue;
                        }
                        // The button is evaluated before the && so it is always drawn and takes
                        // clicks, but selection changes only during a game. Layout is 2 by 2: 1
                        // and 2 on top, 3 and 4 below.
                        if (GUI.Button(ScreenRateUI.mRectInGroup(100 + ((i - 1) % 2) * 100, 380 + ((i - 1) / 2) * 100, 70f, 70f), i.ToString()) && isMinigameProcess)
                        {
                            // Clicking a selected digit empties its slot (0 means empty). Any
                            // other digit fills the first empty slot, and does nothing when all
                            // three are full. So no digit repeats, which keeps the Contains test
                            // below to one match per digit.
                            if (i == Baseball_SelectNum[0])
                            {
                                Baseball_SelectNum[0] = 0;
                            }
                            else if (i == Baseball_SelectNum[1])
                            {
                                Baseball_SelectNum[1] = 0;
                            }
                            else if (i == Baseball_SelectNum[2])
                            {
                                Baseball_SelectNum[2] = 0;
                            }
                            else
                            {
                                if (Baseball_SelectNum[0] == 0)
                                {
                                    Baseball_SelectNum[0] = i;
                                }
                                else if (Baseball_SelectNum[1] == 0)
                                {
                                    Baseball_SelectNum[1] = i;
                                }
                                else if (Baseball_SelectNum[2] == 0)
                                {
                                    Baseball_SelectNum[2] = i;
                                }
                            }
                        }
                        GUI.color = Color.white;
                    }
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
                    GUI.Label(ScreenRateUI.mRectInGroup(50f, 285f, 270f, 100f), "剩余次数：" + ChanceCount);

                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
                    // During a game the guess history replaces the reward table.
                    GUI.Label(ScreenRateUI.mRectInGroup(320f, 300f, 320f, 600f), isMinigameProcess ? Baseball_History : RewardInfo_Label);

                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.color = Color.red;
                    // The three slots, left to right. A 0 is an empty slot.
                    GUI.Label(ScreenRateUI.mRectInGroup(50f, 580f, 70f, 70f), Baseball_SelectNum[0].ToString());
                    GUI.color = Color.green;
                    GUI.Label(ScreenRateUI.mRectInGroup(150f, 580f, 70f, 70f), Baseball_SelectNum[1].ToString());
                    GUI.color = Color.blue;
                    GUI.Label(ScreenRateUI.mRectInGroup(250f, 580f, 70f, 70f), Baseball_SelectNum[2].ToString());
                    GUI.color = Color.white;

                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                    if (GUI.Button(ScreenRateUI.mRectInGroup(170f, 650f, 300f, 60f), isMinigameProcess ? "确认！" : "挑战"))
                    {
                        if (isMinigameProcess)
                        {
                            // An incomplete guess is ignored and costs no chance. Selections are
                            // kept after a guess.
                            if (Baseball_SelectNum[0] != 0 && Baseball_SelectNum[1] != 0 && Baseball_SelectNum[2] != 0)
                            {
                                Baseball_StrikeCount = 0;
                                Baseball_BallCount = 0;
                                for (int i = 0; i < 3; ++i)
                                {
                                    // Strike means same digit in the same position, ball means
                                    // same digit elsewhere. Target "312" with guess 1, 3, 2 gives
                                    // 2B 1S.
                                    if (Baseball_Target.Contains(Baseball_SelectNum[i].ToString()))
                                    {
                                        if (Baseball_Target[i] == Baseball_SelectNum[i].ToString()[0])
                                        {
                                            Baseball_StrikeCount++;
                                        }
                                        else
                                        {
                                            Baseball_BallCount++;
                                        }
                                    }
                                }
                                // One line per scored guess: the digits, then balls, then strikes.
                                // Guess 1, 3, 2 against 312 adds 132 2B 1S.
                                Baseball_History += string.Format("{0}{1}{2} {3}B {4}S\n", Baseball_SelectNum[0], Baseball_SelectNum[1], Baseball_SelectNum[2], Baseball_BallCount, Baseball_StrikeCount);
                                if (Baseball_StrikeCount == 3)
                                {
                                    // The reward uses the chances left before this guess would be
                                    // charged, so solving on the first try, with 10 left, pays
                                    // Type2(10).
                                    int _baseball_result_reward_rate = GetGameRewardRate_Type2(ChanceCount);
                                    // SetLevelUp gets reward units, and the daily record adds the
                                    // same units.
                                    UI.builder.SetLevelUp(_baseball_result_reward_rate);
                                    RankWarInfoManager.Today_Minigame6 += _baseball_result_reward_rate;
                                    Sound_Fanfare.Play();

                                    if (PlayInfoManager.Minigame6_BestRewardCount > 0 && ChanceCount == 10)
                                    {
                                        PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "3");
                                        PlayInfoManager.Minigame6_BestRewardCount--;
                                        string _bestresult_message = PlayInfoManager.Minigame6_BestRewardCount == 0 ?
                                                                           "最高纪录达成赠送小游戏使用券3张！今日无法再得到最高记录达成奖励。" :
                                                                           string.Format("最高纪录达成赠送小游戏使用券3张！最高记录达成还可以获得 {0}次。", PlayInfoManager.Minigame6_BestRewardCount);
                                        UI.SetJamUsePopup(() =>
                                        {
                                        },
                                                          string.Empty,
                                                          _bestresult_message,
                                                          false);
                                    }

                                    // Attempt number is 10 - (ChanceCount - 1). With 10 left, this
                                    // is the first try.
                                    UI.SetPopup(string.Format("{0}次就猜对了!\n扩建建筑物 {1}层!", 10 - (ChanceCount - 1), _baseball_result_reward_rate * 10));
                                    // The chosen digits stay on screen until the next start clears
                                    // them. The history gives way to the reward table, because
                                    // that label now reads RewardInfo_Label.
                                    isMinigameProcess = false;
                                }
                                else
                                {
                                    Sound_Error.Play();
                                    // The count is never decremented below 1. The miss at 1 ends
                                    // the game.
                                    if (ChanceCount == 1)
                                    {
                                        UI.SetPopup("全部机会已用尽…请下次再挑战！");
                                        isMinigameProcess = false;
                                    }
                                    else
                                    {
                                        ChanceCount--;
                                    }
                                }
                            }
                        }
                        else
                        {
                            OnStartButton(() =>
                                          {
                                              StartBaseballGame();
                                          });
                        }
                    }
                    GUI.EndGroup();

                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "棒球游戏");
                    break;

                case MinigameState.Ladder:
                    DrawStartButton();

                    GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
                    GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];

                    // Draws one rail more than there are gaps.
                    for (int i = 0; i < Ladder_vals.Length + 1; ++i)
                    {
                        // Each rail is a 10-px strip at x = 50 + i * Ladder_Row_Space running from
                        // y 300 to 620. The walk's final stop at 620 matches the rail bottom.
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(50f + i * Ladder_Row_Space, 300f, 10f, 320f), UI.BlackBG);
                    }
                    if (isMinigameProcess)
                    {
                        // Rungs are drawn only while a walk is running.
                        if (Ladder_isProgress)
                        {
                            for (int i = 0; i < Ladder_vals.Length; ++i)
                            {
                                for (int j = 0; j < Ladder_vals[0].Length; ++j)
                                {
                                    if (Ladder_vals[i][j])
                                    {
                                        // A rung spans gap i, from rail i to rail i + 1, at row j.
                                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(50f + (i * Ladder_Row_Space), 320f + (j * Ladder_Col_Space), Ladder_Row_Space, 10f), UI.BlackBG);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Rungs stay covered until a rail is chosen.
                            GUI.DrawTexture(ScreenRateUI.mRectInGroup(0f, 380f, 640f, 220f), UI.Rank.WhiteBox);
                        }

                        // Rail buttons show only before a pick. Hiding them during the walk keeps
                        // a second walk from starting.
                        if (Ladder_select_index == -1)
                        {
                            for (int i = 0; i < Ladder_vals.Length + 1; ++i)
                            {
                                GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                                if (GUI.Button(ScreenRateUI.mRectInGroup(15f + i * Ladder_Row_Space, 295f, 70f, 70f), (i + 1).ToString()))
                                {
                                    // StartCoroutine runs ProgressLadder up to its first yield
                                    // before returning. So Ladder_select_index is already set and
                                    // the rail buttons are gone on the next pass.
                                    StartCoroutine(ProgressLadder(i));
                                }
                            }
                        }
                        else
                        {
                            GUI.color = Color.red;
                            // The 10-px marker uses the rail's x as its left edge, which lines it
                            // up with the 10-px rails drawn above.
                            GUI.DrawTexture(ScreenRateUI.mRectInGroup(Ladder_now_center, Ladder_now_height, 10f, 10f), UI.Rank.WhiteBox);
                            GUI.color = Color.white;
                        }
                    }
                    else
                    {
                        // Idle view: a covering box with the description text and the start
                        // button.
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(70f, 320f, 500f, 180f), UI.Rank.WhiteBox);
                        GUI.skin.label.normal.textColor = Color.black;
                        GUI.skin.label.alignment = TextAnchor.UpperCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
                        GUI.Label(ScreenRateUI.mRectInGroup(90f, 330f, 460f, 160f), "可获现有金额增加，每秒金额增加，建筑物扩建，翅膀宝石等多种道具的梯子游戏！");

                        GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                        if (GUI.Button(ScreenRateUI.mRectInGroup(170f, 530f, 300f, 60f), "挑战"))
                        {
                            OnStartButton(() =>
                                          {
                                              StartLadderGame();
                                          });
                        }
                    }
                    // Before a product is chosen, all four product icons show. Afterwards every
                    // slot shows the chosen product with the amount that rail pays.
                    if (Ladder_product_index == -1)
                    {
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f, 630f, 80f, 80f), Ladder_Products[0]);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f + 1f * Ladder_Row_Space, 630f, 80f, 80f), Ladder_Products[1]);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f + 2f * Ladder_Row_Space, 630f, 80f, 80f), Ladder_Products[2]);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f + 3f * Ladder_Row_Space, 630f, 80f, 80f), Ladder_Products[3]);
                    }
                    else
                    {
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f, 630f, 80f, 80f), Ladder_Products[Ladder_product_index]);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f + 1f * Ladder_Row_Space, 630f, 80f, 80f), Ladder_Products[Ladder_product_index]);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f + 2f * Ladder_Row_Space, 630f, 80f, 80f), Ladder_Products[Ladder_product_index]);
                        GUI.DrawTexture(ScreenRateUI.mRectInGroup(10f + 3f * Ladder_Row_Space, 630f, 80f, 80f), Ladder_Products[Ladder_product_index]);

                        GUI.skin.label.normal.textColor = Color.black;
                        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                        GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
                        // Each slot's amount comes from GetLadderGameRewardName for the rail index
                        // under it.
                        GUI.Label(ScreenRateUI.mRectInGroup(10f, 680f, 80f, 80f), GetLadderGameRewardName(0));
                        GUI.Label(ScreenRateUI.mRectInGroup(10f + 1f * Ladder_Row_Space, 680f, 80f, 80f), GetLadderGameRewardName(1));
                        GUI.Label(ScreenRateUI.mRectInGroup(10f + 2f * Ladder_Row_Space, 680f, 80f, 80f), GetLadderGameRewardName(2));
                        GUI.Label(ScreenRateUI.mRectInGroup(10f + 3f * Ladder_Row_Space, 680f, 80f, 80f), GetLadderGameRewardName(3));
                    }

                    GUI.EndGroup();

                    GUI.skin.label.normal.textColor = Color.white;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
                    GUI.Label(ScreenRateUI.mRect(0f, 178f, 640f, 50f), "富翁梯子");
                    break;

                default:
                    // Reached only for a state value with no case. Closing the group here keeps
                    // BeginGroup and EndGroup paired.
                    GUI.EndGroup();
                    break;
            }
            // The gem and wing-gem totals are drawn in screen coordinates for every open panel,
            // after the group has closed.
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
            GUI.Label(ScreenRateUI.mRect(25f, 160f, 640f, 100f),
                                    string.Format("宝石: {0}\n翅膀宝石 : {1}",
                                    moneymanager.NumToMoney(moneymanager.GetJam()),
                                    moneymanager.NumToMoney(PlayInfoManager.RulletPoint)));

            GUI.skin.button.normal.background = UI.Exit_Button_Img[0];
            GUI.skin.button.hover.background = UI.Exit_Button_Img[0];
            GUI.skin.button.active.background = UI.Exit_Button_Img[1];

            // Closing is refused while a game runs, so its coroutine keeps its panel.
            if (GUI.Button(ScreenRateUI.mRect(570f, 165f, 61f, 65f), string.Empty))
            {
                if (!isMinigameProcess)
                {
                    UI.SetMenuOff();
                    UI.mState = ingameUI.MenuState.None;
                }
            }
        }
    }

    /// <summary>
    /// Draws the four stake buttons and checks the chosen one. The choice is locked during a game,
    /// and the reward table is rebuilt only when the choice changes.
    /// </summary>
    private void DrawStartButton()
    {
        GUI.skin.label.normal.textColor = Color.black;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
        GUI.Label(ScreenRateUI.mRectInGroup(0f, 10f, 640f, 60f), "请选择要支付的道具\n不同道具的奖励也有所不同");

        GUI.skin.button.normal.background = Start_Button_Rulletpoint[0];
        GUI.skin.button.hover.background = Start_Button_Rulletpoint[0];
        GUI.skin.button.active.background = Start_Button_Rulletpoint[1];

        // The four buttons sit 160 px apart at x 25, 185, 345 and 505. The check mark drawn below
        // is offset 22 px from the chosen button's x.
        if (GUI.Button(ScreenRateUI.mRectInGroup(25f, 70f, 110f, 110f), string.Empty))
        {
            if (isMinigameProcess == false)
            {
                // Picking the stake already chosen only plays the sound. The table is rebuilt only
                // on a change.
                if (StakeChoice != 1)
                {
                    StakeChoice = 1;
                    SetRewardInfoLabel();
                }
                Sound_Button.Play();
            }
        }

        GUI.skin.button.normal.background = Start_Button_Jam[0];
        GUI.skin.button.hover.background = Start_Button_Jam[0];
        GUI.skin.button.active.background = Start_Button_Jam[1];

        if (GUI.Button(ScreenRateUI.mRectInGroup(185f, 70f, 110f, 110f), string.Empty))
        {
            if (isMinigameProcess == false)
            {
                if (StakeChoice != 2)
                {
                    StakeChoice = 2;
                    SetRewardInfoLabel();
                }
                Sound_Button.Play();
            }
        }

        // The 100-gem button, stake 4, sets no textures of its own, so it is drawn with the
        // Start_Button_Jam frames still in the skin.
        if (GUI.Button(ScreenRateUI.mRectInGroup(345f, 70f, 110f, 110f), string.Empty))
        {
            if (isMinigameProcess == false)
            {
                if (StakeChoice != 4)
                {
                    StakeChoice = 4;
                    SetRewardInfoLabel();
                }
                Sound_Button.Play();
            }
        }

        GUI.skin.button.normal.background = Start_Button_Pass[0];
        GUI.skin.button.hover.background = Start_Button_Pass[0];
        GUI.skin.button.active.background = Start_Button_Pass[1];

        if (GUI.Button(ScreenRateUI.mRectInGroup(505f, 70f, 110f, 110f), string.Empty))
        {
            if (isMinigameProcess == false)
            {
                if (StakeChoice != 3)
                {
                    StakeChoice = 3;
                    SetRewardInfoLabel();
                }
                Sound_Button.Play();
            }
        }

        GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
        // The wing-gem button shows this game's remaining daily plays out of 50.
        GUI.Label(ScreenRateUI.mRectInGroup(5f, 165f, 170f, 120f), string.Format("10个翅膀宝石({0}/{1})", PlayInfoManager.GetMinigameCount((int)mState), PlayInfoManager.Minigame_MaxCount));
        GUI.Label(ScreenRateUI.mRectInGroup(185f, 165f, 110f, 60f), "20个宝石");
        GUI.Label(ScreenRateUI.mRectInGroup(345f, 165f, 110f, 60f), "100个宝石");
        // The pass count is shown as stored in PlayInfoManager.
        GUI.Label(ScreenRateUI.mRectInGroup(475f, 165f, 170f, 60f), string.Format("使用券({0}个)", PlayInfoManager.Minigame_Pass));
        // Stake -1 matches no case, so no check mark appears before a choice.
        switch (StakeChoice)
        {
            case 1:
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(47f, 70f, 66f, 47f), Start_Button_Check);
                break;
            case 2:
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(207f, 70f, 66f, 47f), Start_Button_Check);
                break;
            case 4:
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(367f, 70f, 66f, 47f), Start_Button_Check);
                break;
            case 3:
                GUI.DrawTexture(ScreenRateUI.mRectInGroup(527f, 70f, 66f, 47f), Start_Button_Check);
                break;
        }
    }

    /// <summary>
    /// Ignored while another menu is open or a game is running. The stake is charged and the game
    /// started only inside the confirm popup's callback, so cancelling costs nothing.
    /// </summary>
    private void OnStartButton(StartMinigameDelegate _start_minigame)
    {
        // Any other open ingameUI menu blocks starting, even with a stake chosen.
        if (UI.mState != ingameUI.MenuState.None)
        {
            return;
        }

        // A running game ignores start requests, so this method cannot charge a second stake
        // mid-game.
        if (isMinigameProcess == false)
        {
            switch (StakeChoice)
            {
                // The wing-gem stake also needs this game's daily counter above zero. The other
                // stakes do not check it.
                case 1:
                    // 翅膀宝石 10개
                    if (PlayInfoManager.GetMinigameCount((int)mState) > 0)
                    {
                        if (moneymanager.CompareStr(PlayInfoManager.RulletPoint, "10") /* >= 10*/)
                        {
                            UI.SetJamUsePopup(() =>
                                              {
                                                  // Everything in this callback runs only on
                                                  // confirmation. The total play count, the 10 wing
                                                  // gems, this game's daily count and the rank-war
                                                  // usage tally change together, and then the game
                                                  // starts.
                                                  PlayInfoManager.MinigamePlayCount++;
                                                  PlayInfoManager.RulletPoint = moneymanager.SubNumString(PlayInfoManager.RulletPoint, "10");
                                                  PlayInfoManager.SubMinigameCount((int)mState);
                                                  // Only the wing-gem stake adds to Today_UseRP.
                                                  RankWarInfoManager.Today_UseRP += 10;
                                                  Sound_Shine.Play();
                                                  // The game is started before
                                                  // AbilityManager.OnStartMinigame. Each start method
                                                  // sets isMinigameProcess before its first yield, so
                                                  // that hook runs with the flag already true.
                                                  _start_minigame();
                                                  AbilityManager.OnStartMinigame();
                                              },
                                              "10",
                                              "使用10个翅膀宝石开始小游戏。已使用的翅膀宝石无法恢复。",
                                              true);
                        }
                        else
                        {
                            UI.SetMessage("翅膀宝石不足");
                        }
                    }
                    else
                    {
                        UI.SetPopup(string.Format("使用翅膀宝石进行游戏的机会已全部用尽。\n每个游戏当天可以使用{0}次翅膀宝石 , 日期更换后重新运行游戏就会再次充值。", PlayInfoManager.Minigame_MaxCount));
                    }
                    break;

                case 2:
                    // The 20-gem stake spends gems through moneymanager and has no daily limit.
                    if (moneymanager.CompareStr(moneymanager.GetJam(), "20") /* >= 20*/)
                    {
                        UI.SetJamUsePopup(() =>
                                          {
                                              PlayInfoManager.MinigamePlayCount++;
                                              moneymanager.SubJam("20");
                                              Sound_Shine.Play();
                                              _start_minigame();
                                              AbilityManager.OnStartMinigame();
                                          },
                                          "20",
                                          "使用20个宝石开始小游戏，已使用的宝石无法恢复",
                                          true);
                    }
                    else
                    {
                        UI.SetMessage("宝石不足");
                    }
                    break;

                // A pass costs one Minigame_Pass, and only this stake adds to
                // RankWarInfoManager.Today_UseMinigame.
                case 3:
                    // 패스권 1개
                    if (moneymanager.CompareStr(PlayInfoManager.Minigame_Pass, "1") /* >= 1*/)
                    {
                        UI.SetJamUsePopup(() =>
                                          {
                                              PlayInfoManager.MinigamePlayCount++;
                                              PlayInfoManager.Minigame_Pass = moneymanager.SubNumString(PlayInfoManager.Minigame_Pass, "1");
                                              // This tally is the pass counterpart of Today_UseRP
                                              // for the wing-gem stake.
                                              RankWarInfoManager.Today_UseMinigame++;
                                              Sound_Shine.Play();
                                              _start_minigame();
                                              AbilityManager.OnStartMinigame();
                                          },
                                          "1",
                                          "确定要使用1张小游戏使用券开始小游戏吗？",
                                          true);
                    }
                    else
                    {
                        // With no pass, the popup offers to close the panel and open the pass shop
                        // instead.
                        UI.SetJamUsePopup(() =>
                        {
                            UI.SetMenuOff();
                            UI.OpenMinigamePassShop();
                        },
                                          string.Empty,
                                          "小游戏使用券不足.\n现在去购买？",
                                          true);
                    }
                    break;
                // Same flow as the 20-gem stake, with 100 gems.
                case 4:
                    // 보석 100개
                    if (moneymanager.CompareStr(moneymanager.GetJam(), "100"))
                    {
                        UI.SetJamUsePopup(() =>
                        {
                            PlayInfoManager.MinigamePlayCount++;
                            moneymanager.SubJam("100");
                            Sound_Shine.Play();
                            _start_minigame();
                            AbilityManager.OnStartMinigame();
                        },
                                          "100",
                                          "使用100个宝石开始小游戏，已使用的宝石无法恢复",
                                          true);
                    }
                    else
                    {
                        UI.SetMessage("宝石不足");
                    }
                    break;

                default:
                    // Reached while StakeChoice is still -1.
                    UI.SetPopup("请选择菜单上方分配的宝石。");
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilt only when the stake changes. SetState clears it, so a freshly opened game shows no
    /// table until a stake is picked.
    /// </summary>
    private void SetRewardInfoLabel()
    {
        RewardInfo_Label = string.Empty;

        // Ladder has no case, so its label stays empty. That panel draws its own reward row from
        // GetLadderGameRewardName instead.
        switch (mState)
        {
            case MinigameState.Updown:
            case MinigameState.Count:
                // Updown and Count share one table, since both pay by chances left on the Type1
                // scale.
                RewardInfo_Label += "尝试次数\t/\t奖励\n";
                // i runs over remaining chances from 7 down, so attempt 8 - i pays Type1(i). The
                // first row reads 1 try at Type1(7).
                for (int i = 7; i > 0; --i)
                {
                    // With the 20-gem stake, i = 5 gives the row for 3 tries at 200 times.
                    RewardInfo_Label += string.Format("{0}次\t/\t{1}倍\n", (7 - (i - 1)), moneymanager.NumToMoney(GetGameRewardRate_Type1(i).ToString()));
                }
                break;

            case MinigameState.Build:
                RewardInfo_Label += "所盖阶梯数/奖励\n";
                for (int i = 10; i > 0; --i)
                {
                    // Rows list floors placed, from 10 down to 1. With the wing-gem stake, the
                    // first row reads 10 floors for 200 floors of growth.
                    RewardInfo_Label += string.Format("{0}阶梯/{1}层 扩建\n", i, GetGameRewardRate_Type2(i) * 10);
                }
                break;

            case MinigameState.BaseBall:
                RewardInfo_Label += "尝试次数\t/\t奖励\n";
                for (int i = 10; i > 0; --i)
                {
                    // Attempt numbers come from chances left as in the Updown table, so i = 10 is
                    // the first try.
                    RewardInfo_Label += string.Format("{0}次/{1}层 扩建\n", (10 - (i - 1)), GetGameRewardRate_Type2(i) * 10);
                }
                break;

            case MinigameState.Candle:
                RewardInfo_Label += "成功次数\t/\t奖励\n";
                // Candle rows are hit counts, not attempts.
                for (int i = 7; i > 0; --i)
                {
                    RewardInfo_Label += string.Format("{0}次\t/\t{1}倍\n", i, moneymanager.NumToMoney(GetGameRewardRate_Type1(i).ToString()));
                }
                break;
        }
    }

    /// <summary>
    /// Maps remaining chances (Updown, Count) or hits (Candle), 1 to 7, to a multiplier for the
    /// chosen stake. Any other stake or value gives -1, which the panels show as "???".
    /// </summary>
    private int GetGameRewardRate_Type1(int _val)
    {
        // Outer switch on the stake, inner chain on the count. Each table falls as the count
        // drops: the wing-gem stake pays 100 at 7 and 5 at 1.
        switch (StakeChoice)
        {
            case 1:
                if (_val == 7) return 100;
                else if (_val == 6) return 80;
                else if (_val == 5) return 50;
                else if (_val == 4) return 30;
                else if (_val == 3) return 20;
                else if (_val == 2) return 10;
                else if (_val == 1) return 5;
                break;

            case 2:
                if (_val == 7) return 500;
                else if (_val == 6) return 300;
                else if (_val == 5) return 200;
                else if (_val == 4) return 100;
                else if (_val == 3) return 50;
                else if (_val == 2) return 30;
                else if (_val == 1) return 10;
                break;

            // The pass stake, 3, pays between the 20-gem table and the 100-gem table.
            case 3:
                if (_val == 7) return 1000;
                else if (_val == 6) return 700;
                else if (_val == 5) return 500;
                else if (_val == 4) return 300;
                else if (_val == 3) return 200;
                else if (_val == 2) return 100;
                else if (_val == 1) return 50;
                break;

            case 4:
                // The 100-gem stake. Values up to 100000000 still fit in int.
                if (_val == 7) return 100000000;
                else if (_val == 6) return 10000000;
                else if (_val == 5) return 1000000;
                else if (_val == 4) return 500000;
                else if (_val == 3) return 300000;
                else if (_val == 2) return 200000;
                else if (_val == 1) return 100000;
                break;
        }
        // Reached for stake -1 or a count outside 1 to 7, including Candle's 0 hits.
        return -1;
    }
    /// <summary>
    /// Maps 1 to 10 to reward units for the chosen stake, shown as units * 10 floors. Any other
    /// stake or value gives 0.
    /// </summary>
    private int GetGameRewardRate_Type2(int _val)
    {
        // Same shape as Type1 over 1 to 10. The 100-gem stake with 10 gives 250 units, shown as
        // 2500 floors.
        switch (StakeChoice)
        {
            case 1:
                if (_val == 10) return 20;
                else if (_val == 9) return 15;
                else if (_val == 8) return 10;
                else if (_val == 7) return 8;
                else if (_val == 6) return 6;
                else if (_val == 5) return 5;
                else if (_val == 4) return 4;
                else if (_val == 3) return 3;
                else if (_val == 2) return 2;
                else if (_val == 1) return 1;
                break;

            case 2:
                if (_val == 10) return 50;
                else if (_val == 9) return 40;
                else if (_val == 8) return 30;
                else if (_val == 7) return 25;
                else if (_val == 6) return 20;
                else if (_val == 5) return 15;
                else if (_val == 4) return 12;
                else if (_val == 3) return 9;
                else if (_val == 2) return 6;
                else if (_val == 1) return 3;
                break;

            case 3:
                if (_val == 10) return 100;
                else if (_val == 9) return 70;
                else if (_val == 8) return 50;
                else if (_val == 7) return 40;
                else if (_val == 6) return 30;
                else if (_val == 5) return 25;
                else if (_val == 4) return 20;
                else if (_val == 3) return 15;
                else if (_val == 2) return 10;
                else if (_val == 1) return 5;
                break;

            case 4:
                if (_val == 10) return 250;
                else if (_val == 9) return 200;
                else if (_val == 8) return 150;
                else if (_val == 7) return 125;
                else if (_val == 6) return 100;
                else if (_val == 5) return 75;
                else if (_val == 4) return 60;
                else if (_val == 3) return 45;
                else if (_val == 2) return 30;
                else if (_val == 1) return 15;
                break;
        }
        // Unlike Type1, the fallback here is 0, so an unchosen stake previews as 0 floors.
        return 0;
    }

    /// <summary>
    /// Runs from the paid callback and sets up a two-digit game with nothing yet guessed.
    /// </summary>
    private void StartUpdownGame()
    {
        isMinigameProcess = true;
        Updown_Val = UnityEngine.Random.Range(0, 100);
        Updown_MyVal = 0;
        Updown_ResultVal = -1;

        Updown_ResultLabel_height = 0;

        // Each digit is 0 to 9, since the int upper bound is excluded.
        Updown_Val1 = UnityEngine.Random.Range(0, 10);
        // Drawn independently of the first digit, so both digits may be equal.
        Updown_Val2 = UnityEngine.Random.Range(0, 10);
        // The dials restart at 0, and the stored guess at -1 hides the hints.
        Updown_MyVal1 = 0;
        Updown_MyVal2 = 0;
        Updown_ResultVal1 = -1;
        Updown_ResultVal2 = -1;

        Updown_ResultLabel_height1 = 0;
        Updown_ResultLabel_height2 = 0;

        // Seven tries per game. The reward multiplier falls with each miss.
        ChanceCount = 7;
    }
    /// <summary>
    /// Started on each wrong guess that leaves chances. It only moves the hint labels, so no game
    /// step waits on it.
    /// </summary>
    private IEnumerator UpdownResultAction()
    {
        Sound_Error.Play();
        for (int i = 0; i < 3; ++i)
        {
            // Hint labels shake three times, 0.2 s per cycle: up 10 px when the target is smaller,
            // down 10 px otherwise.
            Updown_ResultLabel_height1 = Updown_Val1 < Updown_ResultVal1 ? -10 : 10;
            Updown_ResultLabel_height2 = Updown_Val2 < Updown_ResultVal2 ? -10 : 10;
            yield return new WaitForSeconds(0.1f);
            Updown_ResultLabel_height1 = 0;
            Updown_ResultLabel_height2 = 0;
            yield return new WaitForSeconds(0.1f);
        }
        Updown_ResultLabel_height1 = 0;
        Updown_ResultLabel_height2 = 0;
    }

    /// <summary>
    /// One round per chance: deal a target, wait for the start press, count until a press or the
    /// cut-off, pause, then score. A hit ends the game, and a miss costs a chance.
    /// </summary>
    private IEnumerator StartCountGame()
    {
        isMinigameProcess = true;

        // Seven rounds at most, and ChanceCount drops by one per miss.
        ChanceCount = 7;

        while (ChanceCount > 0)
        {
            // The target is 20 to 49, since the int upper bound is excluded.
            Countgame_Target = UnityEngine.Random.Range(20, 50);
            // A timer of 0 shows READY until counting begins.
            Countgame_Timer = 0f;

            CountGame_WaitForStart = true;
            while (CountGame_WaitForStart)
            {
                // Waits one frame at a time until the panel button clears the flag.
                yield return null;
            }
            Sound_Spin.Play();    //timer_start

            while (true)
            {
                // The counter rises 10 units per second, so 2.5 s gives 25.
                Countgame_Timer += Time.deltaTime * 10f;
                // Alternates frames 1 and 2 every frame while counting. Frame 3 shows the stopped
                // state for 1.5 s, and frame 0 is idle.
                Count_BG_index = (Count_BG_index == 1 ? 2 : 1);
                // Any left-button press anywhere stops the count. The on-screen stop button only
                // clears the flag that is already false.
                if (Input.GetMouseButtonDown(0))
                {
                    Sound_Bang.Play();
                    break;
                }
                // With no press, the count stops itself 10 units (1 s) past the target, which
                // always scores a miss.
                if (Countgame_Timer >= (Countgame_Target + 10))
                {
                    break;
                }
                yield return null;
            }
            // Frame 3 holds for the 1.5 s pause, with the stopped value on screen before it is
            // scored.
            Count_BG_index = 3;
            yield return new WaitForSeconds(1.5f);
            Count_BG_index = 0;

            // Mathf.Round rounds halves to the even integer, so 24.5 becomes 24 and 25.5 becomes
            // 26. Only an exact match with the target wins.
            int _result = (int)(Mathf.Round(Countgame_Timer));
            // With target 25, stopping at 25.4 or 24.6 rounds to 25 and wins. Stopping at 25.6
            // rounds to 26 and misses.
            if (_result == Countgame_Target)
            {
                // The bonus passes need a hit on the first round (7 chances left) and the daily
                // counter above zero.
                if (PlayInfoManager.Minigame2_BestRewardCount > 0 && ChanceCount == 7)
                {
                    PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "3");
                    PlayInfoManager.Minigame2_BestRewardCount--;
                    string _bestresult_message = PlayInfoManager.Minigame2_BestRewardCount == 0 ?
                                                       "最高纪录达成赠送小游戏使用券3张！今日无法再得到最高记录达成奖励。" :
                                                       string.Format("最高纪录达成赠送小游戏使用券3张！最高记录达成还可以获得 {0}次。", PlayInfoManager.Minigame2_BestRewardCount);
                    UI.SetJamUsePopup(() =>
                    {
                    },
                                       string.Empty,
                                       _bestresult_message,
                                       false);
                }
                Money _before_money = moneymanager.GetMoney();
                // Same reward rule as Updown: the multiplier for the chances left, applied to the
                // balance read just before.
                Money _reward_money = moneymanager.MulNumString(_before_money, GetGameRewardRate_Type1(ChanceCount));

                UI.SetPopup(string.Format("成功!!\n{0}次就猜对了!!\n\n{1} * {2} = {3}",
                                          7 - (ChanceCount - 1),
                                          moneymanager.NumToWon(_before_money),
                                          moneymanager.NumToMoney(GetGameRewardRate_Type1(ChanceCount).ToString()),
                                          moneymanager.NumToWon(_reward_money)));
                Sound_Fanfare.Play();
                moneymanager.AddMoney(_reward_money);

                RankWarInfoManager.Today_Minigame2.MulMoney(GetGameRewardRate_Type1(ChanceCount));
                if (NetworkConstant.isRankWarScene())
                {
                    RankWarInfoManager.AddBonunsStackMoney(GetGameRewardRate_Type1(ChanceCount));
                }
                UI.Rullet_TotalMoney_Bonus.SetTrigger("RulletBonus");
                // A hit ends the game at once. The loop otherwise runs until the chances reach 0.
                break;
            }
            else
            {
                // A miss costs one chance, and the next loop pass deals a new target.
                ChanceCount--;
                Sound_Error.Play();
                if (ChanceCount == 0)
                {
                    UI.SetPopup("哎呦！全部机会已用尽…请下次再挑战！");
                }
                else
                {
                    // The popup reports the chances left, and the loop below holds the next round
                    // until it is closed.
                    UI.SetPopup(string.Format("真可惜!\n还剩 {0}次! 加油!", ChanceCount));
                    // After a miss with chances left, the next round waits until the popup closes.
                    // After the last miss the loop ends without waiting.
                    while (UI.isOnPopup())
                    {
                        yield return null;
                    }
                }
            }
        }
        // Reached after both a win (break) and the last miss, so progress is saved either way.
        isMinigameProcess = false;
        moneymanager.instance.SaveDate();
    }

    /// <summary>
    /// One pass per floor, 0 to 9: slide until the button is held, fall to the landing y, pause,
    /// then accept or fail. A failure leaves the loop early, and the reward is paid from the number
    /// of accepted floors.
    /// </summary>
    private IEnumerator StartBuildGame()
    {

        // Counts accepted floors in this game.
        ChanceCount = 0;
        // Index 0 makes the first floor the one drawn as moving.
        build_now_index = 0;
        isFail = false;
        for (int i = 0; i < builds_center.Length; ++i)
        {
            builds_center[i] = -1f;
        }

        // Set only after the slots are cleared, so the panel never draws stale floors as a running
        // game.
        isMinigameProcess = true;

        for (int i = 0; i < builds_center.Length; ++i)
        {
            // Floor i slides at (i + 1) * (100 - 5 * i) px/s: 100 for floor 0, 190 for floor 1 and
            // 550 for floor 9.
            build_now_speed = (i + 1) * (100 - (i * 5));
            build_now_length = ((Texture)Build_Floors[i]).width;

            // Range(0, 2) returns 0 or 1, so the start direction is -1 or +1.
            build_now_speed_vector = UnityEngine.Random.Range(0, 2) * 2 - 1;

            // The slide limits keep the whole floor inside the 640-wide area, and the start point
            // is at least 10 px inside them.
            float _left = 0 + (build_now_length / 2f);
            float _right = 640 - (build_now_length / 2f);
            // Landing y for this floor, from GetBuildFloorBottom.
            float _bottom = GetBuildFloorBottom(i);
            // Each floor slides at y 300 before it falls.
            build_now_height = 300f;
            // For a 200-px floor, _left is 100 and _right 540, so the start centre is drawn from
            // 110 to 530.
            build_now_centet = UnityEngine.Random.Range((_left + 10), (_right - 10));
            while (true)
            {
                build_now_centet += build_now_speed * build_now_speed_vector * Time.deltaTime;
                // Bounces at the limits by clamping onto the limit and reversing direction.
                if (build_now_centet < _left)
                {
                    build_now_centet = _left;
                    build_now_speed_vector *= -1f;
                }
                else if (build_now_centet > _right)
                {
                    build_now_centet = _right;
                    build_now_speed_vector *= -1f;
                }

                // This polls the held state, not a fresh press. A button still held when a floor
                // starts sliding drops that floor on its first frame.
                if (Input.GetMouseButton(0))
                {
                    break;
                }
                yield return null;
            }
            while (true)
            {
                // Falls at 500 px/s. Floor 0 drops from 300 to 680 in about 0.76 s.
                build_now_height += 500f * Time.deltaTime;
                if (build_now_height > _bottom)
                {
                    Sound_Pop.Play();
                    build_now_height = _bottom;
                    // One extra frame after landing lets the floor be drawn at rest before the
                    // pause.
                    yield return null;
                    break;
                }
                yield return null;
            }
            // Half-second pause with the floor at rest before it is judged.
            yield return new WaitForSeconds(0.5f);
            // The first floor always counts, so a run scores at least 1.
            if (i == 0)
            {
                builds_center[i] = build_now_centet;
                ChanceCount += 1;
            }
            else
            {
                float _my_left = build_now_centet - (build_now_length / 2);
                float _my_right = build_now_centet + (build_now_length / 2);
                float _before_length = ((Texture)Build_Floors[i - 1]).width;
                // The new floor must lie within the previous floor widened by 3 px on each side.
                // For example, a previous floor 200 wide centred at 320 allows 217..423, so a new
                // floor 180 wide needs its centre in 307..333.
                float _before_left = builds_center[i - 1] - (_before_length / 2) - 3f;
                float _before_right = builds_center[i - 1] + (_before_length / 2) + 3f;
                if (_my_left >= _before_left &&
                    _my_right <= _before_right)
                {
                    builds_center[i] = build_now_centet;
                    ChanceCount += 1;
                }
                else
                {
                    isFail = true;
                    Sound_Error.Play();
                    // This leaves before ++build_now_index, so the failed floor keeps its index
                    // and is drawn red where it landed. A full run ends with index 10 and no
                    // moving floor.
                    break;
                }
            }
            // Advancing the index makes the next floor the moving one.
            ++build_now_index;
        }
        // Two seconds on the finished or failed tower before the result.
        yield return new WaitForSeconds(2.0f);
        Sound_Shine.Play();
        // The 3 bonus passes come only for all 10 floors, and only while the daily counter is
        // above zero.
        if (PlayInfoManager.Minigame3_BestRewardCount > 0 && ChanceCount == 10)
        {
            PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "3");
            PlayInfoManager.Minigame3_BestRewardCount--;
            // As in the other games, the message depends on whether this award used the last of
            // today's bonus count.
            string _bestresult_message = PlayInfoManager.Minigame3_BestRewardCount == 0 ?
                                               "最高纪录达成赠送小游戏使用券3张！今日无法再得到最高记录达成奖励。" :
                                               string.Format("最高纪录达成赠送小游戏使用券3张！最高记录达成还可以获得 {0}次。", PlayInfoManager.Minigame3_BestRewardCount);
            UI.SetJamUsePopup(() =>
                              {
                              },
                              string.Empty,
                              _bestresult_message,
                              false);
        }
        // A miss on floor index 4 leaves ChanceCount at 4. With the wing-gem stake, Type2(4) is 4,
        // reported as 40 floors.
        if (isFail)
        {
            // ChanceCount here is the number of placed floors, which picks the reward.
            UI.SetPopup(string.Format("哎呦!\n\n共成功 {0}个，扩建 {1}层的建筑物", ChanceCount, GetGameRewardRate_Type2(ChanceCount) * 10));
        }
        else
        {
            UI.SetPopup(string.Format("哇塞，太完美了!\n\n共成功 {0}个，扩建 {1}层的建筑物！", ChanceCount, GetGameRewardRate_Type2(ChanceCount) * 10));
        }

        // SetLevelUp receives reward units, which every popup shows as units * 10 floors.
        UI.builder.SetLevelUp(GetGameRewardRate_Type2(ChanceCount));
        // The daily record gets the same units as SetLevelUp.
        RankWarInfoManager.Today_Minigame3 += GetGameRewardRate_Type2(ChanceCount);
        // Cleared last, after the rewards, so the stake and the close button stay locked until
        // then.
        isMinigameProcess = false;
    }

    /// <summary>
    /// Landing y for each floor, rising with the index. Indexes outside 0..9 get 0.
    /// </summary>
    private float GetBuildFloorBottom(int _index)
    {
        // Smaller y is higher on screen, so each index lands above the one before it, from 680 for
        // floor 0 up to 465 for floor 9.
        switch (_index)
        {
            case 0: return 680f;
            case 1: return 650f;
            case 2: return 620f;
            case 3: return 590f;
            case 4: return 570f;
            case 5: return 550f;
            case 6: return 530f;
            case 7: return 510f;
            case 8: return 490f;
            case 9: return 465f;
        }
        return 0;
    }

    /// <summary>
    /// Seven shots, each in three phases: aim while the rod moves, travel forward, then a pause
    /// before the shot is scored. After the last shot the hit count picks the money-per-second
    /// reward.
    /// </summary>
    private IEnumerator StartCandleGame()
    {
        isMinigameProcess = true;
        // ChanceCount counts hits in this game, starting at 0.
        ChanceCount = 0;
        // Seven shots per game. ChanceCount counts hits.
        Candle_ShootChance = 7;
        while (Candle_ShootChance > 0)
        {
            // Each shot starts as not hit, with the rod pulled back to -250.
            isCandle_Hit = false;

            Candle_rod_left = -250f;
            // Start height is 290 to 761. During the aim it bounces between 290 and 762.
            Candle_rod_height = UnityEngine.Random.Range(290, 762);
            // Speed is 300 or 400 px/s, re-rolled every 0.5 to 1 s. The timer is not reset between
            // shots.
            Candle_speed = UnityEngine.Random.Range(3, 5) * 100;
            // Start direction is -1 or +1.
            Candle_speed_vector = UnityEngine.Random.Range(0, 2) * 2 - 1;
            
            Candle_speed_change_time = UnityEngine.Random.Range(0.5f, 1f);
            while (true)
            {
                // This polls the held state, so a button still held after a shot fires the next
                // shot on its first frame.
                if (Input.GetMouseButton(0))
                {
                    Sound_Shot.Play();
                    break;
                }
                // Moves along the aim axis and bounces at 290 and 762 by clamping and reversing.
                Candle_rod_height += Candle_speed * Candle_speed_vector * Time.deltaTime;
                if (Candle_rod_height < 290f)
                {
                    Candle_rod_height = 290f;
                    Candle_speed_vector *= -1f;
                }
                else if (Candle_rod_height > 762f)
                {
                    Candle_rod_height = 762f;
                    Candle_speed_vector *= -1f;
                }

                // Once the elapsed time passes the interval, a new interval and speed are drawn.
                // The direction is kept.
                Candle_speed_timer += Time.deltaTime;
                if (Candle_speed_timer > Candle_speed_change_time)
                {
                    Candle_speed_change_time = UnityEngine.Random.Range(0.5f, 1f);
                    Candle_speed_timer = 0;
                    Candle_speed = UnityEngine.Random.Range(3, 5) * 100;
                }

                yield return null;
            }
            while (true)
            {
                // The shot advances 1500 px/s and stops at 490.
                Candle_rod_left += 1500f * Time.deltaTime;
                // A hit needs the rod tip (left + 450) at 515 or beyond while the height is
                // strictly between 462 and 532, a 70 px band. It scores once per shot, and the
                // sound plays only on the first frame.
                if (Candle_rod_left + 450f >= 515f &&
                    Candle_rod_height > 462f &&
                    Candle_rod_height < 532f)
                {
                    if (!isCandle_Hit)
                    {
                        Sound_Bang.Play();
                    }
                    isCandle_Hit = true;
                }

                // From -250 the shot needs about 0.49 s to reach 490. The tip passes 515 once
                // Candle_rod_left reaches 65, about 0.21 s in.
                if (Candle_rod_left > 490)
                {
                    Candle_rod_left = 490f;
                    break;
                }
                yield return null;
            }
            // Pause with the result on screen before it is scored.
            yield return new WaitForSeconds(1.5f);
            if (isCandle_Hit)
            {
                Sound_Shine.Play();
                // A hit is counted only after the shot settles and the 1.5 s pause ends.
                ChanceCount++;
            }
            else
            {
                Sound_Error.Play();
            }
            // Each shot costs one chance, hit or not.
            Candle_ShootChance--;
        }

        // Zero hits is handled here because Type1(0) would be -1.
        if (ChanceCount == 0)
        {
            UI.SetPopup("一次也没成功...\n\n请下次再挑战！");
        }
        else
        {
            // Multiplier for the number of hits, 1 to 7.
            int _reward_rate = GetGameRewardRate_Type1(ChanceCount);
            Money _before_mps = moneymanager.GetMPS();
            // Adds root MPS times (rate - 1). For example, 5 hits on the wing-gem stake give rate
            // 50 and add 49 * root MPS.
            moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), _reward_rate - 1));
            // The daily record is multiplied by the same rate.
            RankWarInfoManager.Today_Minigame4.MulMoney(_reward_rate);
            if (NetworkConstant.isRankWarScene())
            {
                RankWarInfoManager.AddBonunsStackMPS(_reward_rate);
            }
            Sound_Fanfare.Play();
            // The bonus passes need all 7 shots to hit.
            if (PlayInfoManager.Minigame4_BestRewardCount > 0 && ChanceCount == 7)
            {
                PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, "3");
                PlayInfoManager.Minigame4_BestRewardCount--;
                string _bestresult_message = PlayInfoManager.Minigame4_BestRewardCount == 0 ?
                                                   "最高纪录达成赠送小游戏使用券3张！今日无法再得到最高记录达成奖励。" :
                                                   string.Format("最高纪录达成赠送小游戏使用券3张！最高记录达成还可以获得 {0}次。", PlayInfoManager.Minigame4_BestRewardCount);
                UI.SetJamUsePopup(() =>
                                  {
                                  },
                                  string.Empty,
                                  _bestresult_message,
                                  false);
            }
            UI.Rullet_MPS_Bonus.SetTrigger("RulletBonus");
        }
        // Cleared after the rewards, whatever the hit count.
        isMinigameProcess = false;
    }

    /// <summary>
    /// Runs from the paid callback. There is no coroutine here, because each guess is scored inside
    /// DrawGUI.
    /// </summary>
    private void StartBaseballGame()
    {
        // The list is created for the first game. After that, OrderBy's new list replaces it each
        // game.
        if (Baseball_Numbers == null)
        {
            Baseball_Numbers = new List<int>();
        }
        Baseball_Target = string.Empty;
        Baseball_Numbers.Clear();
        // The target is three different digits from 1 to 4: the list is shuffled by random keys
        // and the first three are taken. For example, a shuffle of 3, 1, 4, 2 gives "314".
        for (int i = 1; i <= 4; ++i)
        {
            Baseball_Numbers.Add(i);
        }
        // A new System.Random is created for each game, separate from UnityEngine.Random.
        System.Random ran = new System.Random();
        // OrderBy sorts by a random key per element, which shuffles the four digits.
        Baseball_Numbers = Baseball_Numbers.OrderBy(x => ran.Next()).ToList();

        // Appending ints to a string adds their digits, so the target becomes a three-character
        // string.
        Baseball_Target += Baseball_Numbers[0];
        Baseball_Target += Baseball_Numbers[1];
        Baseball_Target += Baseball_Numbers[2];

        Baseball_BallCount = 0;
        Baseball_StrikeCount = 0;
        Baseball_History = string.Empty;
        // Clears all three slots so the first picks fill them in order.
        Baseball_SelectNum[0] = Baseball_SelectNum[1] = Baseball_SelectNum[2] = 0;

        isMinigameProcess = true;
        // Ten guesses. A miss with 1 left ends the game.
        ChanceCount = 10;
    }
    /// <summary>
    /// -1 deals the product round. A product index deals the amount round for that product.
    /// </summary>
    private void StartLadderGame(int _product_index = -1)
    {
        Ladder_select_index = -1;
        Ladder_product_index = _product_index;
        Ladder_reward_val = -1;

        // Hides the rungs until a rail is picked.
        Ladder_isProgress = false;
        for (int i = 0; i < Ladder_vals.Length; ++i)
        {
            for (int j = 0; j < Ladder_vals[i].Length; ++j)
            {
                // The grid is cleared before dealing.
                Ladder_vals[i][j] = false;
            }
        }
        // The rung budget is 7 to 14, since Random.Range with int bounds excludes the upper bound
        // (7 * 2 + 1). Fourteen is also the most the 3-gap, 7-row grid can hold under the
        // no-shared-rail rule, because a row can take at most gaps 0 and 2.
        int _chance = UnityEngine.Random.Range(7, (Ladder_vals[0].Length * 2) + 1);
        int _index = 0;
        while (_index < _chance)
        {
            // Picks a random gap and row. A rejected pick uses none of the budget, and the loop
            // simply draws again.
            int _horizontalIndex = UnityEngine.Random.Range(0, Ladder_vals.Length);
            int _verticalIndex = UnityEngine.Random.Range(0, Ladder_vals[0].Length);
            // A rung may not share a rail with another rung in the same row. A cell is filled only
            // when it and its neighbouring gaps in that row are empty, and the outer gaps have
            // only one neighbour. This keeps every crossing in ProgressLadder unambiguous.
            if (_horizontalIndex == 0)
            {
                if (Ladder_vals[_horizontalIndex][_verticalIndex] == false &&
                    Ladder_vals[_horizontalIndex + 1][_verticalIndex] == false)
                {
                    Ladder_vals[_horizontalIndex][_verticalIndex] = true;
                    _index++;
                }
            }
            else if (_horizontalIndex == (Ladder_vals.Length - 1))
            {
                if (Ladder_vals[_horizontalIndex][_verticalIndex] == false &&
                    Ladder_vals[_horizontalIndex - 1][_verticalIndex] == false)
                {
                    Ladder_vals[_horizontalIndex][_verticalIndex] = true;
                    _index++;
                }
            }
            else if (Ladder_vals[_horizontalIndex][_verticalIndex] == false &&
                    Ladder_vals[_horizontalIndex + 1][_verticalIndex] == false &&
                    Ladder_vals[_horizontalIndex - 1][_verticalIndex] == false)
            {
                Ladder_vals[_horizontalIndex][_verticalIndex] = true;
                _index++;
            }

            // Stop early once no empty cell could take a rung. Otherwise the loop spins forever
            // when the budget exceeds what the layout allows. For example, if every row holds the
            // middle gap, there are 7 rungs and no free cell left, even with a budget of 14.
            bool _isForceEnd = true;
            for (int i = 0; i < Ladder_vals.Length; ++i)
            {
                for (int j = 0; j < Ladder_vals[i].Length; ++j)
                {
                    if (Ladder_vals[i][j])
                    {
                        continue;
                    }
                    if (i == 0)
                    {
                        if (Ladder_vals[i][j] == false &&
                            Ladder_vals[i + 1][j] == false)
                        {
                            _isForceEnd = false;
                            // This exits only the inner loop, but the flag already stays false, so
                            // the result is the same.
                            break;
                        }
                    }
                    else if (i == (Ladder_vals.Length - 1))
                    {
                        if (Ladder_vals[i][j] == false &&
                            Ladder_vals[i - 1][j] == false)
                        {
                            _isForceEnd = false;
                            break;
                        }
                    }
                    else if (Ladder_vals[i][j] == false &&
                            Ladder_vals[i + 1][j] == false &&
                            Ladder_vals[i - 1][j] == false)
                    {
                        _isForceEnd = false;
                        break;
                    }
                }
            }
            if (_isForceEnd)
            {
                break;
            }
        }

        // In the amount round this flag is already true. In the product round it brings up the
        // rail buttons.
        isMinigameProcess = true;
    }
    /// <summary>
    /// Walks the red marker down from the chosen rail, taking every rung it meets, and returns the
    /// rail it lands on (0 to 3). The first round turns that rail into the product and the second
    /// round turns it into the reward amount.
    /// </summary>
    private IEnumerator ProgressLadder(int _index)
    {
        // Setting the pick hides the rail buttons and shows the marker.
        Ladder_select_index = _index;
        Ladder_now_height = 300f;
        // The marker starts at the top of the chosen rail, at that rail's x.
        Ladder_now_center = 50f + (Ladder_select_index * Ladder_Row_Space);
        // Tracks the rail the marker is on, which changes each time a rung is taken.
        int _now_road_index = _index;
        int _depth = 0;
        // Row j lies at y = 320 + j * Ladder_Col_Space. With a spacing of 46, rows run from 320 to
        // 596.
        float _next_bottom = 320f + (_depth * Ladder_Col_Space);
        // -1 means "not moving sideways". Rail x positions start at 50, so a real target never
        // equals it.
        float _target_side = -1;
        float _side_speed = 0;
        // 600 px/s, both downward and sideways.
        float _speed = 600;
        // Reveals the rungs for the walk.
        Ladder_isProgress = true;
        Sound_Spin.Play();
        while (true)
        {
            // Moves down toward the next row's y, or toward the rail bottom after the last row.
            if (Ladder_now_height < _next_bottom)
            {
                Ladder_now_height += _speed * Time.deltaTime;
            }
            else
            {
                Ladder_now_height = _next_bottom;
                // Reaching the stop y after the last row ends the walk.
                if (_depth == Ladder_vals[0].Length)
                {
                    break;
                }

                if (_target_side == -1)
                {
                    // Rail r has gap r on its right and gap r - 1 on its left. Rail 0 has only a
                    // right gap, and the last rail (index Ladder_vals.Length) has only a left gap.
                    if (_now_road_index == 0)
                    {
                        if (Ladder_vals[_now_road_index][_depth])
                        {
                            // The rail index changes as soon as the rung is taken, so the next
                            // row's check starts from the new rail.
                            _target_side = 50f + ((_now_road_index + 1) * Ladder_Row_Space);
                            ++_now_road_index;
                            _side_speed = _speed;
                        }
                    }
                    else if (_now_road_index == Ladder_vals.Length)
                    {
                        if (Ladder_vals[_now_road_index - 1][_depth])
                        {
                            _target_side = 50f + ((_now_road_index - 1) * Ladder_Row_Space);
                            --_now_road_index;
                            _side_speed = (_speed * -1);
                        }
                    }
                    else
                    {
                        // The right rung is checked first. The generator never fills both gaps
                        // beside one rail in the same row, so this order never changes the route.
                        if (Ladder_vals[_now_road_index][_depth])
                        {
                            _target_side = 50f + ((_now_road_index + 1) * Ladder_Row_Space);
                            _side_speed = _speed;
                            ++_now_road_index;
                        }
                        else if (Ladder_vals[_now_road_index - 1][_depth])
                        {
                            _target_side = 50f + ((_now_road_index - 1) * Ladder_Row_Space);
                            _side_speed = (_speed * -1);
                            --_now_road_index;
                        }
                    }
                    if (_target_side == -1)
                    {
                        // No rung from this rail at this row, so the marker moves on to the next
                        // row.
                        ++_depth;
                        _next_bottom = 320f + (_depth * Ladder_Col_Space);
                    }
                }
                else
                {
                    // Moves sideways along the rung toward the target rail.
                    Ladder_now_center += _side_speed * Time.deltaTime;
                    // An overshoot is clamped onto the target so the equality test below can end
                    // the sideways move exactly.
                    if (_side_speed > 0 && Ladder_now_center > _target_side)
                    {
                        Ladder_now_center = _target_side;
                    }
                    else if (_side_speed < 0 && Ladder_now_center < _target_side)
                    {
                        Ladder_now_center = _target_side;
                    }
                    if (Ladder_now_center == _target_side)
                    {
                        _target_side = -1;
                        _side_speed = 0;
                        ++_depth;
                        _next_bottom = 320f + (_depth * Ladder_Col_Space);
                    }
                }
                // After the last row the marker runs on to the rail bottom at 620 instead of the
                // next row's y of 642. The loop breaks when it gets there.
                if (_depth == Ladder_vals[0].Length)
                {
                    _next_bottom = 620f;
                }
            }
            yield return null;
        }
        yield return new WaitForSeconds(2.0f);
        // Product index -1 marks the first round: the landing rail picks the product and the
        // ladder is dealt again for the amount round. Otherwise the landing rail picks the amount,
        // the reward is paid, and the product is reset to -1.
        if (Ladder_product_index == -1)
        {
            Sound_Shine.Play();
            // The landing rail becomes the product: 0 balance, 1 money per second, 2 floors, 3
            // wing gems, as named by GetLadderGameProductName.
            Ladder_product_index = _now_road_index;
            UI.SetPopup(string.Format("抽中{0} 商品!\n继续制定奖励数量吧。", GetLadderGameProductName(Ladder_product_index)));
            // Clears Ladder_select_index, which brings the rail buttons back, and re-rolls the
            // rungs while keeping the chosen product.
            StartLadderGame(Ladder_product_index);
        }
        else
        {
            Sound_Fanfare.Play();
            // The landing rail picks the amount through GetLadderGameRewardRate.
            Ladder_reward_val = _now_road_index;
            switch (Ladder_product_index)
            {
                case 0:
                    int _reward_rate = GetLadderGameRewardRate(Ladder_reward_val);
                    Money _before_money = moneymanager.GetMoney();
                    // The wing-gem stake landing on rail 3 gives rate 100, so 100 times the
                    // balance is added.
                    Money _reward_money = moneymanager.MulNumString(moneymanager.GetMoney(), _reward_rate);
                    UI.SetPopup(string.Format("{0}增长 {1}倍!\n\n{2} * {1} = {3}",
                                              GetLadderGameProductName(Ladder_product_index),
                                              moneymanager.NumToWon(_reward_rate.ToString()),
                                              moneymanager.NumToWon(_before_money),
                                              moneymanager.NumToWon(_reward_money)));
                    UI.Rullet_TotalMoney_Bonus.SetTrigger("RulletBonus");
                    moneymanager.AddMoney(_reward_money);
                    if (NetworkConstant.isRankWarScene())
                    {
                        RankWarInfoManager.AddBonunsStackMoney(_reward_rate);
                    }
                    break;
                case 1:
                    int _reward_rate_2 = GetLadderGameRewardRate(Ladder_reward_val);
                    Money _before_mps = moneymanager.GetMPS();
                    // Adds root MPS times (rate - 1). For example, rate 10 adds 9 * root MPS. The
                    // popup then shows MPS before and after.
                    moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), _reward_rate_2 - 1));
                    if (NetworkConstant.isRankWarScene())
                    {
                        RankWarInfoManager.AddBonunsStackMPS(_reward_rate_2);
                    }
                    UI.SetPopup(string.Format("{0}增长 {1}倍!\n\n{2} * {1} = {3}",
                                              GetLadderGameProductName(Ladder_product_index),
                                              moneymanager.NumToWon(_reward_rate_2.ToString()),
                                              moneymanager.NumToWon(_before_mps),
                                              moneymanager.NumToWon(moneymanager.GetMPS())));
                    UI.Rullet_MPS_Bonus.SetTrigger("RulletBonus");
                    break;
                case 2:
                    int _reward_rate_3 = GetLadderGameRewardRate(Ladder_reward_val);
                    // Units times 10 floors, as in the other games.
                    UI.SetPopup(string.Format("建筑物扩建{0}层!", _reward_rate_3*10));
                    UI.builder.SetLevelUp(_reward_rate_3);
                    break;
                case 3:
                    int _reward_rate_4 = GetLadderGameRewardRate(Ladder_reward_val);
                    UI.SetPopup(string.Format("可获翅膀宝石 {0}个!", _reward_rate_4));
                    // The rate here is the wing-gem count itself.
                    PlayInfoManager.RulletPoint = moneymanager.AddNumString(PlayInfoManager.RulletPoint, _reward_rate_4.ToString());
                    break;
            }
            // Resetting the product makes the next game start with the product round.
            Ladder_product_index = -1;
            isMinigameProcess = false;
        }
        // Runs after both rounds. In the product round, StartLadderGame has already cleared it.
        Ladder_isProgress = false;
    }

    /// <summary>
    /// Names indexed like the rails and Ladder_Products. Anything else gives an empty string.
    /// </summary>
    private string GetLadderGameProductName(int _val)
    {
        switch (_val)
        {
            case 0: return "现有金额";
            case 1: return "每秒增加金额";
            case 2: return "扩建建筑物";
            case 3: return "翅膀宝石";
        }
        return string.Empty;
    }
    private string GetLadderGameRewardName(int _val)
    {
        string _str = string.Empty;
        string _str1 = string.Empty;
        string _str2 = string.Empty;
        // With the 20-gem stake, product 2 on rail 3 gives 50 units, shown as 500 with the floor
        // unit.
        int _num = GetLadderGameRewardRate(_val);
        // The floor product is shown as units * 10 floors.
        if (Ladder_product_index == 2)
        {
            _num *= 10;
        }

        _str1 = _num.ToString();
        switch (Ladder_product_index)
        {
            case 0:
            case 1:
                _str2 = "倍";
                break;
            case 2:
                _str2 = "层";
                break;
            case 3:
                _str2 = "个";
                break;
        }
        // NumToMoney formats the number before the unit is appended. A product of -1 matches no
        // unit case, so only the number is returned.
        _str = moneymanager.NumToMoney(_str1) + _str2;
        return _str;
    }
    /// <summary>
    /// Keyed by chosen product, then stake. _val is the landing rail, 0 to 3. Products 0 and 1 give
    /// multipliers, 2 gives units of 10 floors and 3 gives a wing-gem count. Anything else gives
    /// -1.
    /// </summary>
    private int GetLadderGameRewardRate(int _val)
    {
        // Money and money per second share one multiplier table.
        switch (Ladder_product_index)
        {
            case 0:
            case 1:
                switch (StakeChoice)
                {
                    case 1:
                        if (_val == 0) return 2;
                        else if (_val == 1) return 10;
                        else if (_val == 2) return 50;
                        else if (_val == 3) return 100;
                        break;

                    case 2:
                        if (_val == 0) return 10;
                        else if (_val == 1) return 100;
                        else if (_val == 2) return 300;
                        else if (_val == 3) return 500;
                        break;

                    case 3:
                        if (_val == 0) return 100;
                        else if (_val == 1) return 300;
                        else if (_val == 2) return 500;
                        else if (_val == 3) return 1000;
                        break;

                    // The 100-gem stake's multipliers reach 100000000, which still fits in int.
                    case 4:
                        if (_val == 0) return 100000;
                        else if (_val == 1) return 1000000;
                        else if (_val == 2) return 10000000;
                        else if (_val == 3) return 100000000;
                        break;
                }
                break;
            case 2:
                switch (StakeChoice)
                {
                    case 1:
                        if (_val == 0) return 1;
                        else if (_val == 1) return 5;
                        else if (_val == 2) return 10;
                        else if (_val == 3) return 20;
                        break;

                    case 2:
                        if (_val == 0) return 5;
                        else if (_val == 1) return 15;
                        else if (_val == 2) return 30;
                        else if (_val == 3) return 50;
                        break;

                    case 3:
                        if (_val == 0) return 10;
                        else if (_val == 1) return 25;
                        else if (_val == 2) return 50;
                        else if (_val == 3) return 100;
                        break;

                    case 4:
                        if (_val == 0) return 50;
                        else if (_val == 1) return 100;
                        else if (_val == 2) return 150;
                        else if (_val == 3) return 250;
                        break;
                }
                break;
            // At the 100-gem stake this wing-gem table matches the floor table, 50 to 250.
            case 3:
                switch (StakeChoice)
                {
                    case 1:
                        if (_val == 0) return 1;
                        else if (_val == 1) return 3;
                        else if (_val == 2) return 5;
                        else if (_val == 3) return 10;
                        break;

                    case 2:
                        if (_val == 0) return 5;
                        else if (_val == 1) return 15;
                        else if (_val == 2) return 25;
                        else if (_val == 3) return 50;
                        break;

                    case 3:
                        if (_val == 0) return 10;
                        else if (_val == 1) return 30;
                        else if (_val == 2) return 50;
                        else if (_val == 3) return 100;
                        break;

                    case 4:
                        if (_val == 0) return 50;
                        else if (_val == 1) return 100;
                        else if (_val == 2) return 150;
                        else if (_val == 3) return 250;
                        break;
                }
                break;
        }
        return -1;
    }
    /// <summary>
    /// Display names for the game states. None and any other value give an empty string.
    /// </summary>
    public string GetMinigameName(MinigameState _state)
    {
        switch (_state)
        {
            case MinigameState.Updown:
                return "猜数字";
            case MinigameState.Count:
                return "数钱大战";
            case MinigameState.Build:
                return "叠罗汉";
            case MinigameState.Candle:
                return "灭蜡烛";
            case MinigameState.Ladder:
                return "富翁梯子";
            case MinigameState.BaseBall:
                return "数字棒球";
        }
        return string.Empty;
    }
    public string GetRoleName(RoleState _state)
    {
        switch (_state)
        {
            case RoleState.Role1:
                return "禄神";
            case RoleState.Role2:
                return "寿星";
            case RoleState.Role3:
                return "文昌星";
            case RoleState.Role4:
                return "武曲星";
            case RoleState.Role5:
                return "财帛星君";
            case RoleState.Role6:
                return "南极仙翁";
            case RoleState.Role7:
                return "吉祥金鸡";
            case RoleState.Role8:
                return "太白金星";
        }
        return string.Empty;
    }

    private void GotoShopOk()
    {
        UI.OpenMenu3();
    }
}

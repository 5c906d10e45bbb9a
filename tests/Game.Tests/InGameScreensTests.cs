using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>J10, J14, J15, J16, J25, J26, J32: in-game screens of ingameUI and its helpers.</summary>
public class InGameScreensTests
{
    /// <summary>
    /// Looked up on each use rather than cached, so after a restart it returns the component of the
    /// newly loaded scene instead of a destroyed one.
    /// </summary>
    static ingameUI UI { get { return GameObject.Find("UI").GetComponent<ingameUI>(); } }

    // Clicks the first button drawn in the last GUI pass whose text starts with the given text.
    static void ClickFirst(string text)
    {
        // First throws when no button matches, which fails the test at this point. StartsWith lets
        // a price prefix match a longer label. GameRun.Click flips the rect's top-left GUI y into
        // screen coordinates.
        GameRun.Click(Engine.LastGuiControls.First(x => x.Kind == "Button" && x.Text.StartsWith(text)).Rect);
    }

    /// <summary>
    /// Runs one frame after the click so the next GUI pass and state checks see its effect.
    /// </summary>
    static void Click(string text)
    {
        Player.Exec("click " + text);
        Engine.Run(1);
    }

    /// <summary>
    /// Follows each tutorial step in order: tap, first-menu purchase, wand purchase, build. Money
    /// for each purchase is added directly, so the test does not depend on income earned while the
    /// frames run.
    /// </summary>
    [Fact]
    public void J26_NewGameWalksTheTutorialSteps()
    {
        GameRun.ToGameScene(keepTutorial: true);
        var tutorial = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        Assert.Equal(TutorialManager.Step.Click, tutorial.nowStep);
        // Lets the tutorial advance by running frames; the step is asserted only after the tap
        // that follows.
        Engine.Run(52);
        Player.Exec("tap");
        Assert.Equal(TutorialManager.Step.Buy1, tutorial.nowStep);
        // Enough money for the first menu node's +1 purchase.
        moneymanager.AddMoney("60");
        Engine.Run(1);
        Player.Exec("press UI/Button1");
        ClickFirst("+1 :");
        Assert.Equal(1, moneymanager.Menu1_Nodes[0].level);
        Engine.Run(52);
        Assert.Equal(TutorialManager.Step.Buy2, tutorial.nowStep);
        moneymanager.AddMoney(moneymanager.Menu2_Nodes[0].price);
        Engine.Run(1);
        Player.Exec("press UI/Button2");
        Player.Exec("click 购买魔法棒");
        Engine.Run(1);
        // The wand button's label is the node price scaled by the sub-buy bonus and formatted with
        // NumToWon, so the label is rebuilt the same way to find it. The level goes from 1 to 2.
        ClickFirst(moneymanager.NumToWon(moneymanager.MulNumString(moneymanager.Menu2_Nodes[0].price, charactercontrol.Instance.GetSubBuyRodBonus())));
        Assert.Equal(2, moneymanager.Menu2_Nodes[0].level);
        Engine.Run(52);
        Assert.Equal(TutorialManager.Step.Build, tutorial.nowStep);
        moneymanager.AddMoney(BuildLayer.build_price);
        Engine.Run(1);
        Player.Exec("press UI/btn_made");
        Player.Exec("call BuildLayer touch_build10");
        Assert.Equal(1, BuildLayer.Floor);
        Engine.Run(52);
        Assert.Equal(TutorialManager.Step.None, tutorial.nowStep);
        Assert.True(moneymanager.PassTutorial);
    }

    /// <summary>
    /// The tutorial stops time while it waits for a purchase; exiting the tutorial must set
    /// timeScale back to 1.
    /// </summary>
    [Fact]
    public void J26_ExitingTheTutorialWhileItPausesForAPurchaseResumesTheGame()
    {
        GameRun.ToGameScene(keepTutorial: true);
        Engine.Run(52);
        Player.Exec("tap");
        moneymanager.AddMoney("60");
        Engine.Run(1);
        Assert.Equal(0f, Time.timeScale);
        Player.Exec("click 退出教程");
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// The notice only opens once the tutorial is exited. Closing it unticked raises a popup, and
    /// "是" reopens it. Only a ticked close leaves the notice shut, no menu state and no popup.
    /// </summary>
    [Fact]
    public void J25_NoticeOpensAfterTheTutorialAndAgainUntilTickedAsRead()
    {
        GameRun.ToGameScene(keepTutorial: true);
        GameObject view = Player.Find("UI/NoticeView");
        Assert.False(view.activeSelf);
        Player.Exec("click 退出教程");
        Engine.Run(1);
        Assert.True(view.activeSelf && Player.Find("UI/Option_Notice").activeSelf);
        Assert.Equal(ingameUI.MenuState.Notice, UI.mState);
        Player.Exec("press UI/Button_CloseNotice");        // closed unread: the game asks to tick it
        Assert.False(view.activeSelf);
        Assert.NotNull(Engine.FindGui(ingameUI.Popup_str_CheckNotice));
        Player.Exec("click 是");
        Assert.True(view.activeSelf);
        Player.Exec("press UI/Button_DonotShowToday");
        Assert.True(Player.Find("UI/DonotShowToday_Check").activeSelf);
        Player.Exec("press UI/Button_CloseNotice");
        // The ticked close is checked one frame later, after the frame has run.
        Engine.Run(1);
        Assert.False(view.activeSelf);
        Assert.Equal(ingameUI.MenuState.None, UI.mState);
        Assert.False(UI.isOnPopup());
    }

    /// <summary>
    /// Buys one wand level at its exact scaled price, then spends exactly 50 gems on the fifth
    /// sub-character.
    /// </summary>
    [Fact]
    public void J10_BuyAWandLevelAndUnlockASubCharacter()
    {
        GameRun.ToGameScene();
        Money price = moneymanager.MulNumString(moneymanager.Menu2_Nodes[0].price, charactercontrol.Instance.GetSubBuyRodBonus());
        moneymanager.AddMoney(price);
        // The expected balance after the purchase: current money minus the scaled price.
        Money left = moneymanager.SubNumString(moneymanager.GetMoney(), price);
        Money mpg = new Money(moneymanager.GetMPG());
        Player.Exec("press UI/Button2");
        Player.Exec("click 购买魔法棒");
        Engine.Run(1);
        ClickFirst(moneymanager.NumToWon(price));
        Assert.Equal(2, moneymanager.Menu2_Nodes[0].level);
        Assert.Equal(left.number, moneymanager.GetMoney().number);
        // After the purchase, MPG is compared against the old MPG plus 1.
        Assert.True(moneymanager.CompareStr(moneymanager.GetMPG(), moneymanager.AddNumString(mpg, "1")));
        // The first Escape closes the purchase list and the second closes the menu, leaving
        // MenuState.None.
        Player.Exec("key Escape");
        Player.Exec("key Escape");
        Assert.Equal(ingameUI.MenuState.None, UI.mState);

        // Index 4 of SubCharacters is the fifth sub; after the purchase it is active at level 0
        // and the gem balance is "0".
        PlayInfoManager.GoldCount = 100;                   // the 5th sub opens after 100 gold coins, for 50 gems
        moneymanager.AddJam("50");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/CharacterCatButton");
        Player.Exec("click 是");                           // the golden chicken sets out for an item
        Engine.Run(1);
        Player.Exec("click 50宝石");
        Player.Exec("click 是");
        Assert.Equal("0", moneymanager.GetJam());
        Assert.Equal(0, charactercontrol.Instance.GetSubRodLevel(4));
        Assert.True(charactercontrol.Instance.SubCharacters[4].gameObject.activeSelf);
    }

    /// <summary>
    /// A spin costs the 10 seeded gems. The result label decides what is checked: a wand level, a
    /// multiplier on money per second, or a multiplier on current money.
    /// </summary>
    [Fact]
    public void J14_NormalSpinForTenGemsPaysItsResult()
    {
        GameRun.ToGameScene();
        moneymanager.AddJam("10");
        moneymanager.AddMPS("100");
        moneymanager.AddMoney("1000000");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/Rullet_Button");
        Player.Exec("press UI/Rullet_Start_Button");
        Assert.Equal("0", moneymanager.GetJam());
        // Captured after the spin is paid but before the result lands, so it is the base for the
        // multiplier check.
        Money before = new Money(moneymanager.GetMoney());
        TextMesh label = Player.Find("UI/Rullet_LastResult_Label").GetComponent<TextMesh>();
        Assert.True(Engine.RunUntil(() => label.text != "", 60));
        var pow = Regex.Match(label.text, @"(现有金额|每秒增加)([\d.]+)倍");
        if (!pow.Success)                                  // wand level +1: the player picks the wand
        {
            Assert.Contains("魔法棒等级+1", label.text);
            Click("魔法棒升级");
            Assert.Equal(2, moneymanager.Menu2_Nodes[0].level);
        }
        else if (pow.Groups[1].Value == "每秒增加")
            Assert.Equal((100 * float.Parse(pow.Groups[2].Value, CultureInfo.InvariantCulture)).ToString(), moneymanager.GetRootMPS().number);
        else
        {
            float n = float.Parse(pow.Groups[2].Value, CultureInfo.InvariantCulture);
            // The two checks place the money between before × n and (before + 1000) × n. For
            // example, with before = 1000000 and n = 2, that is 2000000 to 2002000. The margin
            // allows for income earned while the test waited for the label.
            Assert.True(moneymanager.CompareStr(moneymanager.GetMoney(), moneymanager.MulNumString(before, n)));
            Assert.False(moneymanager.CompareStr(moneymanager.GetMoney(), moneymanager.MulNumString(moneymanager.AddNumString(before, "1000"), n)));
        }
    }

    /// <summary>
    /// The daily gift follows server time. The first claim pays 10 gems and a second on the same
    /// day pays nothing. A one-day offset makes the next claim pay 20 more (30 in all) at gift
    /// level 2.
    /// </summary>
    [Fact]
    public void J15_DailyGiftPaysByServerDate_AndFiveFeversPayTheDailyMission()
    {
        GameRun.ToGameScene();
        Player.Exec("press UI/DailyGiftButton");
        Click("每日奖励");
        Click("获取签到奖励");
        Assert.True(Engine.RunUntil(() => Engine.FindGui("每天都要收到礼物") != null, 100));
        Assert.Equal("10", moneymanager.GetJam());
        Click("是");
        Click("获取签到奖励");                             // same server day: nothing more
        Assert.True(Engine.RunUntil(() => Engine.FindGui("已获取今日奖励") != null, 100));
        Click("是");
        lock (GameRun.Server.State) GameRun.Server.State.TimeOffset = System.TimeSpan.FromDays(1);
        try
        {
            Player.Exec("click 获取签到奖励");
            Assert.True(Engine.RunUntil(() => Engine.FindGui("每天都要收到礼物") != null, 100));
        }
        finally { lock (GameRun.Server.State) GameRun.Server.State.TimeOffset = System.TimeSpan.Zero; }
        Assert.Equal(2, moneymanager.DailyGiftLevel);
        Assert.Equal("30", moneymanager.GetJam());
        Click("是");

        // The daily mission (June and July 2016): five fevers on the mission's day pay level x 100 gems; a fever on
        // a later day does not count; the next day continues the level.
        try
        {
            // The offset is chosen so the server's clock reads 10 June 2016, 12:00, a day inside
            // the mission period named above.
            lock (GameRun.Server.State) GameRun.Server.State.TimeOffset = new System.DateTime(2016, 6, 10, 12, 0, 0) - System.DateTime.Now;
            Click("每日任务");
            Click("更新任务日期");
            Assert.True(Engine.RunUntil(() => Engine.FindGui("每日任务奖励 1第一轮任务开始") != null, 100));
            Click("是");
            UI.SetMenuOff();
            GameRun.CloseNewTreasures();
            // At a rate of 100, one tap fills the fever gauge; J16 needs two taps at 50.
            UI.FeverUpRate = 100f;
            void Fever()
            {
                PlayInfoManager.FeverCount = 0;                // the next full gauge is a fever, not a minigame
                Player.Exec("tap");
                Assert.True(Engine.RunUntil(() => UI.mState == ingameUI.MenuState.Fever, 10));
                Assert.True(Engine.RunUntil(() => UI.mState != ingameUI.MenuState.Fever, 150));
                Assert.True(Engine.RunUntil(() => !UI.rulletpoint.IsOnObject(), 150)); // the wing balls after a fever
                GameRun.CloseNewTreasures();
            }
            // Four fevers on the mission day, then a fifth a day later, which leaves the count at
            // 4. Back on the mission day, the fifth pays level 1 × 100 gems: 30 + 100 = 130.
            for (int fever = 0; fever < 4; fever++) Fever();
            lock (GameRun.Server.State) GameRun.Server.State.TimeOffset += System.TimeSpan.FromDays(1);
            Fever();
            Assert.Equal(4, moneymanager.DailyMissionCompleteCount);
            lock (GameRun.Server.State) GameRun.Server.State.TimeOffset -= System.TimeSpan.FromDays(1);
            Fever();
            Assert.Equal("130", moneymanager.GetJam());
            Player.Exec("press UI/DailyGiftButton");
            Click("每日任务");
            Assert.NotNull(Engine.FindGui("距今日任务奖励 : 完成任务"));
            // The next server day restarts the mission at level 2.
            lock (GameRun.Server.State) GameRun.Server.State.TimeOffset += System.TimeSpan.FromDays(1);
            Click("更新任务日期");
            Assert.True(Engine.RunUntil(() => Engine.FindGui("每日任务奖励 2第一轮任务开始") != null, 100));
        }
        finally { lock (GameRun.Server.State) GameRun.Server.State.TimeOffset = System.TimeSpan.Zero; }
    }

    /// <summary>
    /// The fever gauge is saved. Half a gauge from before a restart plus half after it starts the
    /// burst. The burst pays at least 30000 within 60 frames at the seeded 100 money per second and
    /// is over 60 frames later.
    /// </summary>
    [Fact]
    public void J16_FullFeverGaugeStartsTheBurstAndTheGaugeFileKeepsIt()
    {
        string data = GameRun.ToGameScene();
        // Each tap adds half a gauge, so the first tap leaves no fever.
        UI.FeverUpRate = 50f;
        Player.Exec("tap");
        Engine.Run(2);
        Assert.Equal(ingameUI.MenuState.None, UI.mState);
        Engine.Quit();
        GameRun.ToGameScene(data);                         // a second start: half a gauge from FeverData
        UI.FeverUpRate = 50f;
        moneymanager.AddMPS("100");
        Player.Exec("tap");
        Engine.Run(2);
        Assert.Equal(ingameUI.MenuState.Fever, UI.mState);
        Money before = new Money(moneymanager.GetMoney());
        Engine.Run(60);
        Assert.True(moneymanager.CompareStr(moneymanager.GetMoney(), moneymanager.AddNumString(before, "30000")));
        Engine.Run(60);
        Assert.Equal(ingameUI.MenuState.None, UI.mState);
        string points = PlayInfoManager.RulletPoint;      // the wing balls stay 10 s after the burst: two fingers catch both
        Player.Exec("fingers RulletPointManager/PointObjRoot0 RulletPointManager/PointObjRoot1");
        // Catching both wing balls adds exactly 2 to the roulette points and leaves none on
        // screen.
        Assert.Equal(moneymanager.AddNumString(points, "2"), PlayInfoManager.RulletPoint);
        Assert.False(UI.rulletpoint.IsOnObject());
    }

    /// <summary>
    /// Closes a new-treasure card before each tap so it cannot take the tap. It stops early once
    /// done holds and returns done's final value, so false means the taps ran out.
    /// </summary>
    static bool TapUntil(System.Func<bool> done, int taps)
    {
        for (int i = 0; i < taps && !done(); i++)
        {
            if (UI.achievementUI.isOnUI()) GameRun.CloseNewTreasures();
            Player.Exec("tap");
            Engine.Run(1);
        }
        return done();
    }

    // Taps until the next pair of bingo balls shows, then catches both with two fingers; returns the
    // board's marks (25 '0'/'1' in slot order) as they should be after the catch.
    static char[] CatchNextPair()
    {
        // The save string holds 25 '0'/'1' marks, then a letter per slot from index 25. The letter
        // is 'a' + number − 1, so its position minus 25 is that number's slot. For example, number
        // 3 is 'c'; if 'c' is found at index 32, slot 7 is marked.
        BingoManager bingo = UI.bingo;
        Assert.True(TapUntil(() => bingo.AppearObject.activeSelf, 130));   // after 75 to 124 hits
        string save = BingoManager.GetSaveData();
        char[] marks = save.Substring(0, 25).ToCharArray();
        foreach (var number in new[] { bingo.AppearObjectNumber, bingo.AppearObjectNumber2 })
            marks[save.IndexOf((char)('a' + int.Parse(number.text) - 1), 25) - 25] = '1';
        Player.Exec("fingers BingoManager/AppearObject BingoManager/AppearObject2");
        return marks;
    }

    /// <summary>
    /// Nine pairs set 18 marks and the tenth pair makes 20, which ends the board. The gem reward is
    /// then taken from the count of complete lines.
    /// </summary>
    [Fact]
    public void J32_BingoBoardFillsFromCaughtPairsAndPaysByLines()
    {
        GameRun.ToGameScene();
        UI.FeverUpRate = 0f;                               // no fever or minigame while tapping
        char[] marks = null;
        for (int pair = 0; pair < 9; pair++)
        {
            marks = CatchNextPair();
            Assert.Equal(new string(marks), BingoManager.GetSaveData().Substring(0, 25));
        }
        string jam = moneymanager.GetJam();
        marks = CatchNextPair();                           // the 20th mark ends the board
        // Counts full rows, full columns, the main diagonal (slots 0, 6, 12, 18, 24) and the other
        // diagonal (slots 4, 8, 12, 16, 20).
        int lines = Enumerable.Range(0, 5).Count(i => Enumerable.Range(0, 5).All(j => marks[i * 5 + j] == '1'))
            + Enumerable.Range(0, 5).Count(i => Enumerable.Range(0, 5).All(j => marks[j * 5 + i] == '1'))
            + (Enumerable.Range(0, 5).All(j => marks[j * 6] == '1') ? 1 : 0)
            + (Enumerable.Range(0, 5).All(j => marks[4 + j * 4] == '1') ? 1 : 0);
        // Reward by line count, e.g. 3 lines pay "3" gems, 4 lines pay "5" and 6 or more pay "20".
        string reward = new[] { "0", "1", "2", "3", "5", "10", "15", "20", "20", "20", "20" }[lines];
        Assert.Equal(moneymanager.AddNumString(jam, reward), moneymanager.GetJam());
        // One board finished and a fresh all-zero board written to the save.
        Assert.Equal(1u, PlayInfoManager.BingoCount);
        Assert.Equal(new string('0', 25), BingoManager.GetSaveData().Substring(0, 25));   // a new board
        Engine.Run(1);
        Assert.True(UI.bingo.isOnUI());
        // The result text depends on the line count. The popup is closed before "确认" when it is
        // shown.
        Assert.NotNull(Engine.FindGui(lines == 0 ? "一次bingo也没达成" : lines + " 因完成bingo"));
        if (UI.isOnPopup()) Click("是");                  // 6 lines also open the copy-ability popup over the board
        Click("确认");
        Assert.False(UI.bingo.isOnUI());
    }

    /// <summary>
    /// After one caught pair, the whole save string, marks and slot letters, must come back
    /// unchanged on a second start.
    /// </summary>
    [Fact]
    public void BingoBoardIsKeptInItsSaveSlotAcrossARestart()
    {
        string data = GameRun.ToGameScene();
        UI.FeverUpRate = 0f;
        CatchNextPair();
        string board = BingoManager.GetSaveData();
        Engine.Quit();
        GameRun.ToGameScene(data);
        Assert.Equal(board, BingoManager.GetSaveData());
    }

    [Fact]
    public void NewMoneyWarRoundIsAnnouncedAndResetsTheDailyCounters()
    {
        GameRun.ToGameScene();
        // Set below 50 so that the reset to 50 by the new round is visible.
        PlayInfoManager.Minigame1_TodayLeftCount = 3;
        Player.Exec("press UI/Rullet_Button");
        Player.Exec("press UI/Rullet_Tab_VIP_Button");
        Player.Exec("press UI/VIPButton");                 // the VIP check's reply carries the round
        Assert.Equal(ingameUI.MenuState.VIP, UI.mState);
        Assert.True(Engine.RunUntil(() => PlayInfoManager.Minigame1_TodayLeftCount == 50, 100));
        Player.Exec("key Escape");                         // announced once the menu is closed
        // The announcement is checked after the VIP menu closes, within three frames.
        Assert.True(Engine.RunUntil(() => Engine.FindGui("新一轮的金钱大战已经开始！") != null, 3));
        Assert.Equal(RankUI.State.RankWar, UI.Rank.mState);
    }

    /// <summary>
    /// For both roulette tabs, an ad spin, whether earned earlier or watched now, must leave the
    /// paid spin unable to take gems. The 40 gems stay at "40".
    /// </summary>
    [Theory]
    [InlineData("Rullet_Tab_Normal_Button", "Rullet_Start_ADs_Button", "Rullet_Start_Button", false)]
    [InlineData("Rullet_Tab_VIP_Button", "Rullet_VIP_Start_ADs_Button", "Rullet_VIP_Start_Button", false)]
    [InlineData("Rullet_Tab_Normal_Button", "Rullet_Start_ADs_Button", "Rullet_Start_Button", true)]
    [InlineData("Rullet_Tab_VIP_Button", "Rullet_VIP_Start_ADs_Button", "Rullet_VIP_Start_Button", true)]
    public void AdSpinBlocksAPaidSpinUntilItEnds(string tab, string adSpin, string paidSpin, bool watchAdNow)
    {
        GameRun.ToGameScene();
        UI.SetVip(1);
        // Both ad counters are seeded, so one pending ad spin exists without watching an ad.
        if (!watchAdNow) moneymanager.RulletAdCount = moneymanager.RulletVIPAdCount = 1;   // a spin earned by an earlier ad
        moneymanager.AddJam("40");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/Rullet_Button");
        Player.Exec("press UI/" + tab);
        Player.Exec("press UI/" + adSpin);
        if (watchAdNow)
        {
            Assert.True(Engine.RunUntil(() => UI.isOnJamusePopup(), 100));   // after the server time check
            Click("是");
            // If the confirm popup has already closed, the ad's reward callback is invoked
            // directly.
            if (!UI.isOnJamusePopup()) Player.Exec("call TORROVAN GetReward");   // the ad service reports the watched ad
            Engine.Run(1);
        }
        Click("是");
        // Watching now leaves the counter at 2, while the pre-earned spin is used up to 0.
        Assert.Equal(watchAdNow ? 2 : 0, tab.Contains("VIP") ? moneymanager.RulletVIPAdCount : moneymanager.RulletAdCount);
        Player.Exec("press UI/" + paidSpin);
        Assert.Equal("40", moneymanager.GetJam());
    }

    [Fact]
    public void ShownTextsKeepTheirLineBreaks()
    {
        GameRun.ToGameScene();
        UI.SetVip(1);
        // Money in the bank makes a VIP spin ask first; the asserted text must keep its "\n".
        moneymanager.bank_money = new Money("1000");       // a VIP with money in the bank is warned before a spin
        Player.Exec("press UI/Rullet_Button");
        Player.Exec("press UI/Rullet_Start_Button");
        Engine.Run(1);
        Assert.Equal("目前银行有存款\n是否不取款转动转盘呢？", Engine.FindGui("目前银行有存款").Text);
        Click("否");
        Player.Exec("key Escape");
        Player.Exec("press UI/SkinButton");
        Engine.Run(1);
        // The skin purchase condition also spans two lines and includes the current click count.
        Assert.Equal("购买条件：点击1万次以上\n(目前 " + PlayInfoManager.ClickCount + "次)", Engine.FindGui("购买条件").Text);
    }
}

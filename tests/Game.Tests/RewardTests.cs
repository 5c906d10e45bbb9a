/*
 * Plays the minigames, the tower builder, the egg screens and the boss through Player.Exec
 * commands and Engine clicks, then checks the money, gems, prices and screen text they leave.
 * OnlyDrop rigs the shared drops table so a draw has one possible outcome, which turns each reward
 * into a fixed number to assert. Give and StartMinigame put the player in a known state, and
 * StartMinigame asserts 80 gems left after the 20-gem stake is paid from 100. Tests that restart
 * with GameRun.ToGameScene(data) reuse the same data path, so they check what the game saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J17 minigames, J18 build tower, J19 eggs, J20 boss, and their reward and price rules.</summary>
public class RewardTests
{
    /// <summary>
    /// Finds the scene object named after the component type, so it works only where the object and
    /// its component share that name.
    /// </summary>
    static T Scene<T>() where T : Component { return Player.Find(typeof(T).Name).GetComponent<T>(); }
    /// <summary>
    /// int.Parse throws on a gem count beyond int range, so this suits the small counts these tests
    /// use.
    /// </summary>
    static int Gems() { return int.Parse(moneymanager.GetJam()); }

    // Leaves only this row of its drop type with odds, so the drawn drop is known.
    static void OnlyDrop(uint id)
    {
        // Every other row of the same drop type gets zero odds, compared by reference, while the
        // kept row's odds stay as they are; the rows are changed in place in the shared table.
        var keep = DropsTable.GetSingleton().Get(id);
        foreach (var d in DropsTable.GetSingleton().mMap.Values) if (d.mType == keep.mType && d != keep) d.mOdds = 0;
    }

    // Money and gems complete treasures; their popups are closed as a player would.
    static void Give(string money, string gems)
    {
        moneymanager.AddMoney(money);
        moneymanager.AddJam(gems);
        GameRun.CloseNewTreasures();
    }

    // Opens a minigame from btn_game and starts it on the 20-gem stake.
    static void StartMinigame(string touch)
    {
        Give("1000", "100");
        Player.Exec("press UI/btn_game");
        Player.Exec("call miniGame " + touch);
        Engine.Run(1);
        // The second button with empty text is the 20-gem stake; the challenge and its
        // confirmation follow, and 100 - 20 = 80 gems must remain.
        GameRun.Click(Engine.LastGuiControls.Where(c => c.Kind == "Button" && c.Text == "").ElementAt(1).Rect);
        Assert.True(Engine.ClickGui("挑战"));
        Assert.True(Engine.ClickGui("是"));
        Engine.Run(1);
        Assert.Equal(80, Gems());
    }

    [Fact]
    public void J17_CountGameChargesTheStakeAndPaysMoneyTimesItsRate()
    {
        GameRun.ToGameScene();
        StartMinigame("touch2");
        // Keeps only the digits of the target label, so a label ending in 25 gives 25.
        int target = int.Parse(new string(Engine.FindGui("目标为").Text.Where(char.IsDigit).ToArray()));
        Assert.True(Engine.ClickGui("开始!!"));
        Assert.True(Engine.RunUntil(() => Engine.LastGuiControls.Any(c => c.Text == (target - 1).ToString("00")), 60)); // the counter label alone, not "20个宝石" or "30倍" holding its digits
        Assert.True(Engine.ClickGui("停止!!"));
        Engine.Run(20);
        // Start money plus the 1000 × 500 payout: 1000 + 500000 = 501000, written as 1000 * 501.
        Assert.Equal((1000 * 501).ToString(), moneymanager.GetMoney().number); // the 20-gem table pays x500 on the first try
    }

    [Fact]
    public void J18_Build10ChargesRaisesThePriceAndPostsTheFloor()
    {
        string data = GameRun.ToGameScene();
        lock (GameRun.Server.State) GameRun.Server.State.Tops.Clear(); // the server keeps each user's best floor
        Give("1000", "0");
        Player.Exec("press UI/btn_made");
        Assert.True(Scene<BuildLayer>().isOnUI());
        Player.Exec("call BuildLayer touch_build10");
        Assert.Equal("900", moneymanager.GetMoney().number);
        Assert.Equal("10层", Scene<BuildLayer>().Label_Floor.text);
        Assert.Equal("110", BuildLayer.build_price.number);
        // The build is saved to a per-user file in the data path, named BuildData followed by the
        // user id.
        Assert.True(File.Exists(Path.Combine(data, "BuildData" + NetworkConstant.GetUserID())));
        // The floor is posted in the background, so the test runs up to 50 frames until the server
        // holds a record with Vi "2" and DataVal 10.
        Assert.True(Engine.RunUntil(() => { lock (GameRun.Server.State) return GameRun.Server.State.Tops.Any(t => t.Vi == "2" && t.DataVal == 10); }, 50));
    }

    [Fact]
    public void TowerPriceRebuiltFromTheFloorMatchesTheBuiltPrice()
    {
        GameRun.ToGameScene();
        StartMinigame("touch3");
        Engine.MouseDown(320, 60); // a finger held down drops each floor where it appears
        // Waits up to 300 frames for the minigame to end; the finger is lifted only after it has.
        Assert.True(Engine.RunUntil(() => !Scene<MinigameManager>().isMinigameProcess, 300));
        Engine.MouseUp(320, 60);
        // At least three floors, so the compared price comes from several dropped floors.
        Assert.True(BuildLayer.Floor >= 3);
        string price = BuildLayer.build_price.number;
        Player.Exec("load GameScene"); // the tower was not saved: the price comes from the floor count
        Engine.Run(3);
        Assert.Equal(price, BuildLayer.build_price.number);
    }

    [Fact]
    public void J19_CopperEggDropIsGrantedOnceThenWaitsForItsRefresh()
    {
        string data = GameRun.ToGameScene();
        OnlyDrop(1); // copper egg: 5 gems
        Player.Exec("press UI/BtnHitEgg");
        Assert.True(Scene<HitEggs>().isOnUI());
        Player.Exec("call HitEggs OnTypeBtnClick 1");
        Player.Exec("call HitEggs OnItemBtnClick 1");
        // A second hit on the same screen gives nothing: gems end at 5, not 10.
        Player.Exec("call HitEggs OnItemBtnClick 2");
        Assert.Equal(5, Gems());
        Assert.Equal("已完成", Scene<HitEggs>().StateText[0].text);
        // Moves the stored copper time back 25 × 3600 = 90000 seconds, so the refresh time has
        // passed by the restart.
        PlayerPrefs.SetString("copperTime", (int.Parse(PlayerPrefs.GetString("copperTime")) - 25 * 3600).ToString()); // a day later
        GameRun.ToGameScene(data);
        OnlyDrop(1);
        Assert.Equal("每日福袋", Scene<HitEggs>().StateText[0].text);
        int gems = Gems();
        Player.Exec("call HitEggs OnTypeBtnClick 1");
        Player.Exec("call HitEggs OnItemBtnClick 1");
        Assert.Equal(gems + 5, Gems());
    }

    [Fact]
    public void J19_FreeSilverEggAfterItsRefreshStaysTakenAfterARestart()
    {
        string data = GameRun.ToGameScene();
        PlayerPrefs.SetString("silverTime", (System.DateTimeOffset.Now.ToUnixTimeSeconds() - 25 * 3600).ToString()); // the last silver round ended a day ago
        GameRun.ToGameScene(data);
        // The restart reads the moved silverTime, so the silver egg shows as free.
        Assert.Equal("免费福袋", Scene<HitEggs>().StateText[1].text);
        Player.Exec("call HitEggs OnTypeBtnClick 2");
        Player.Exec("call HitEggs OnItemBtnClick 1");
        Assert.Equal("宝石X20", Scene<HitEggs>().StateText[1].text);
        // A second restart must keep the taken state, which shows it was saved and not only shown.
        GameRun.ToGameScene(data);
        Assert.Equal("宝石X20", Scene<HitEggs>().StateText[1].text);
    }

    [Fact]
    public void J20_BossOpensOnTheSwitchTapsKillItAndTheWinDrops()
    {
        GameRun.ToGameScene();
        OnlyDrop(52); // boss: 100 gems
        BossLayer boss = Scene<BossLayer>();
        // With the boss switch off, pressing the boss button brings up only a popup, and after ten
        // frames the boss screen is still closed.
        lock (GameRun.Server.State) GameRun.Server.State.BossSwitch = "0";
        Player.Exec("press UI/buttonBoss");
        Engine.Run(10);
        Assert.False(boss.isOnUI());
        Assert.True(Engine.ClickGui("是")); // "the boss is getting ready"
        lock (GameRun.Server.State) GameRun.Server.State.BossSwitch = "1";
        Player.Exec("press UI/buttonBoss");
        Assert.True(Engine.RunUntil(() => boss.isOnUI(), 20));
        // Taps up to 500 times, stopping as soon as the screen closes on the kill.
        for (int i = 0; i < 500 && boss.isOnUI(); i++) Player.Exec("call BossLayer touchLister");
        Assert.False(boss.isOnUI());
        Assert.StartsWith("0/", boss.Boss_blood.text);
        // 100 gems is exactly the one rigged drop of row 52.
        Assert.Equal(100, Gems());
    }

    [Fact]
    public void BossHpAndDamageKeepTheMagnitudeOfAHugeMoneyPerGet()
    {
        GameRun.ToGameScene();
        // Adds 10^24 money per get, a 25-digit number.
        moneymanager.AddMPG("1" + new string('0', 24));
        // Adds nothing; the call only closes any treasure popups.
        Give("0", "0");
        BossLayer boss = Scene<BossLayer>();
        Player.Exec("press UI/buttonBoss");
        Assert.True(Engine.RunUntil(() => boss.isOnUI(), 20));
        Player.Exec("call BossLayer touchLister");
        string mpg = charactercontrol.Instance.GetTotalMPG().ToWon();
        // The floating damage text must be the total money per get as ToWon writes it, with its
        // last character dropped and a minus sign in front.
        Assert.Equal("-" + mpg.Substring(0, mpg.Length - 1), Player.Find("PlusMoneyTxt1(Clone)").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Matches("^[0-9.]+秭/[0-9.]+秭$", boss.Boss_blood.text); // 60 to 120 taps of 10^24 and more
        // taps counts the tap already made, and each loop pass taps once and then counts it, so
        // when the boss closes, taps equals the taps made, or 200 if the screen never closes.
        int taps = 1;
        for (; taps < 200 && boss.isOnUI(); taps++) Player.Exec("call BossLayer touchLister");
        Assert.InRange(taps, 60, 121);
    }

    [Theory]
    [InlineData("HitEggs")]
    [InlineData("TestEggs")]
    public void GemTimesTwoDropDoublesTheGemsHeld(string screen)
    {
        GameRun.ToGameScene();
        // Turns drop row 5, the copper egg's x2 drop, into a gem item by setting its item id to 6,
        // so the doubling applies to gems: 10 gems become 20.
        var drop = DropsTable.GetSingleton().Get(5); // copper egg: x2, made a gem drop
        drop.mItemId = 6;
        OnlyDrop(5);
        moneymanager.AddJam("10");
        Player.Exec("call " + screen + " OnTypeBtnClick 1");
        Player.Exec("call " + screen + " OnItemBtnClick 1");
        Assert.Equal(20, Gems());
    }

    [Fact]
    public void TestEggsFreeEggsGiveTheirDropOnceAndOnlyPaidHitsCostGems()
    {
        GameRun.ToGameScene();
        OnlyDrop(3);  // copper egg: 1000 money
        OnlyDrop(13); // silver egg: 10000 money
        moneymanager.AddJam("100");
        Player.Exec("call TestEggs OnTypeBtnClick 1");
        Player.Exec("call TestEggs OnItemBtnClick 1");
        // The second copper hit gives no second drop, so money stays 1000.
        Player.Exec("call TestEggs OnItemBtnClick 2");
        Assert.Equal("1000", moneymanager.GetMoney().number);
        Assert.Equal("已完成", Scene<TestEggs>().StateText[0].text);
        Player.Exec("call TestEggs OnTypeBtnClick 2");
        Player.Exec("call TestEggs OnItemBtnClick 1");
        // The first silver hit is free: gems remain 100.
        Assert.Equal(100, Gems());
        Player.Exec("call TestEggs OnItemBtnClick 2");
        // The second silver hit needs the OK press and costs 20 gems, 100 - 20 = 80, and both
        // silver drops pay: 1000 + 2 × 10000 = 21000.
        Player.Exec("call TestEggs onBtnOkPress");
        Assert.Equal(80, Gems());
        Assert.Equal("21000", moneymanager.GetMoney().number);
    }
}

/*
 * Drives the shops, bank, treasure screens, skins and HUD through button presses and GUI clicks,
 * checking money, gems and levels after each step. UI and Toast find their scene objects on every
 * read, so they follow a reboot. Click picks a button by its drawn text from the last frame's
 * controls, and Yes waits a frame, confirms, and closes any new-treasure popups. Xlsx and
 * LoadAsTable write a one-sheet workbook, read it into a DBCFileObject and load a PotionTable from
 * it through a temporary resources path. Time.timeScale is set to 0 wherever idle income would
 * make exact money values drift.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>J3 tables, J9 potion shop, J11 gem shop, J12 bank, J13 treasures, J28 skins and auto-touch, J34 HUD.</summary>
public class ShopBankTreasureTests
{
    static ingameUI UI { get { return GameObject.Find("UI").GetComponent<ingameUI>(); } }
    static string Toast { get { return GameObject.Find("IngameMessageUI").GetComponent<IngameMessageUI>().MessageText; } }

    /// <summary>
    /// nth counts matching buttons in drawing order; ElementAt throws, failing the test, when fewer
    /// are drawn.
    /// </summary>
    static void Click(string text, int nth = 0) { GameRun.Click(Engine.LastGuiControls.Where(x => x.Kind == "Button" && x.Text == text).ElementAt(nth).Rect); }
    static void Yes() { Engine.Run(1); Click("是"); GameRun.CloseNewTreasures(); } // the popup is drawn from the next frame
    /// <summary>
    /// The y is flipped to ScreenHeight - y, so Tap(247, 390) clicks at height ScreenHeight - 390.
    /// </summary>
    static void Tap(float x, float y) { Engine.ClickAt(x, Engine.ScreenHeight - y); } // GUI coordinates
    /// <summary>
    /// Makes a vertical drag at x, then runs 5 steps for the list to settle.
    /// </summary>
    static void Drag(float x, float y0, float y1) { Player.Drag(new[] { x, y0, x, y1 }); Engine.Run(5); }

    // A workbook of one sheet, cells as inline strings.
    static string Xlsx(params string[][] rows)
    {
        string path = Path.Combine(GameRun.NewDataPath(), "sheet.xlsx"), R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships", S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            // Each entry's writer is disposed before the next CreateEntry, because a ZipArchive in
            // Create mode writes one entry at a time.
            void Put(string name, string xml) { using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(xml); }
            Put("xl/workbook.xml", $"<workbook xmlns=\"{S}\" xmlns:r=\"{R}\"><sheets><sheet name=\"S\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>");
            Put("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{R}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            // Cells carry no references, so columns follow the order of the cells in each row.
            Put("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"{S}\"><sheetData>" + string.Concat(rows.Select(r =>
                "<row>" + string.Concat(r.Select(c => $"<c t=\"inlineStr\"><is><t>{c}</t></is></c>")) + "</row>")) + "</sheetData></worksheet>");
        }
        return path;
    }

    // The editor saves the read sheet as the asset the game loads from Resources/DBC.
    static bool LoadAsTable(PotionTable table, DBCFileObject dbc)
    {
        // The resources path is swapped to the temporary folder and restored in finally, even if
        // loading throws.
        string res = GameRun.NewDataPath(), keep = Engine.ResourcesPath;
        Directory.CreateDirectory(Path.Combine(res, "DBC"));
        // The asset holds cn, rn, Columns and Rows as JSON under DBC/Sheet.asset.
        File.WriteAllText(Path.Combine(res, "DBC", "Sheet.asset"), JsonSerializer.Serialize(new { dbc.cn, dbc.rn, dbc.Columns, dbc.Rows }));
        Engine.ResourcesPath = res;
        try { return table.LoadFromDbc("Sheet"); }
        finally { Engine.ResourcesPath = keep; }
    }

    [Fact]
    public void J3_SheetRowsBecomeTableRows_IdZeroDropped_RepeatedIdThrows()
    {
        GameRun.Boot(GameRun.NewDataPath());
        // The first sheet row holds notes and the second holds the column names; data rows follow.
        string[] notes = { "编号", "名称", "图标", "价格" }, names = { "Id", "Name", "Icon", "UpgradePrice" };
        var dbc = (DBCFileObject)ScriptableObject.CreateInstance(typeof(DBCFileObject));
        Assert.True(dbc.ReadFromExcel(Xlsx(notes, names, new[] { "1", "Juice", "potion_1", "130" }, new[] { "0", "None", "potion_0", "9" }, new[] { "2", "Tea", "potion_2", "" })));
        Assert.Equal(names, dbc.Columns);
        // Each data row becomes its cells joined by '^', with Tea's empty price kept as an empty
        // last field.
        Assert.Equal(new[] { "1^Juice^potion_1^130", "0^None^potion_0^9", "2^Tea^potion_2^" }, dbc.Rows);
        var table = new PotionTable();
        Assert.True(LoadAsTable(table, dbc));
        // The Id 0 row is not in the map, so only ids 1 and 2 remain.
        Assert.Equal(new uint[] { 1, 2 }, table.mMap.Keys.OrderBy(k => k));
        Assert.Equal(130u, table.Get(1).mUpgradePrice);
        Assert.Equal("Tea", table.Get(2).mName);
        Assert.Null(table.Get(0));
        // Id 1 appearing twice makes LoadFromDbc throw ArgumentException.
        dbc.ReadFromExcel(Xlsx(notes, names, new[] { "1", "Juice", "potion_1", "130" }, new[] { "1", "Again", "potion_1", "1" }));
        Assert.Throws<ArgumentException>(() => LoadAsTable(table, dbc));
    }

    [Fact]
    public void J9_PotionShopBuysOneTenAndMax_PriceRisesToLevel70_AddsIncome()
    {
        GameRun.ToGameScene();
        charactercontrol.Instance.BuySubRod(0); // the first helper: potions 5% cheaper
        Player.Exec("press UI/Button1");
        Engine.Run(1);
        Assert.Equal(ingameUI.MenuState.Menu1, UI.mState);
        var juice = moneymanager.Menu1_Nodes[0];
        Click("+1 : 47元"); // 50 x 0.95
        // With no money, the +1 row only shows the shortage toast and the level stays 0.
        Assert.Equal("金额不足", Toast);
        Assert.Equal(0, juice.level);
        moneymanager.AddMoney("100000");
        GameRun.CloseNewTreasures();
        Time.timeScale = 0f; // no idle income between the checks
        Click("+1 : 47元");
        // 100000 - 47 = 99953; level 1 raises the price to 65 and root MPS to 1.
        Assert.Equal("99953", moneymanager.GetMoney().number);
        Assert.Equal((1, "65", "1"), (juice.level, juice.price.number, moneymanager.GetRootMPS().number));
        Engine.Run(1);
        // The +10 price with the same 5% off is worked out before the click, and it must equal the
        // money spent.
        string ten = moneymanager.MulNumString(juice.price_10, 0.95f).number;
        var before = new Money(moneymanager.GetMoney());
        GameRun.Click(Engine.LastGuiControls.First(c => c.Kind == "Button" && c.Text.StartsWith("+10 : ")).Rect);
        Assert.Equal(ten, GameRun.Diff(before, moneymanager.GetMoney()));
        // Ten more levels make 11, each adding 1 MPS.
        Assert.Equal((11, "11"), (juice.level, moneymanager.GetRootMPS().number));
        moneymanager.AddMoney("1" + new string('0', 30));
        GameRun.CloseNewTreasures();
        Click("+MAX : 无穷多的钱");
        // After MAX the level is 999, and the price equals that of a fresh node set to level 70,
        // so the price stops rising at 70.
        var at70 = new moneymanager.Price_Node("", "50", "1", 70);
        at70.SetPriceByLevel(true);
        Assert.Equal((999, at70.price.number, "999"), (juice.level, juice.price.number, moneymanager.GetRootMPS().number));
    }

    [Fact]
    public void J11_GemRowsChargeGemsAndTakeEffect_RealMoneyRowGoesToBillingUnpaid()
    {
        GameRun.ToGameScene();
        moneymanager.AddJam("1000");
        moneymanager.AddMoney("5000");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/Button3");
        Drag(100, 100, 1100);
        Drag(100, 100, 1100); // down to the gem rows 10-13
        Time.timeScale = 0f; // no idle income in the x2 check
        // Today_GetMoney is snapshotted so the x2 can be checked to add 5000 to it exactly once.
        var today = new Money(RankWarInfoManager.Today_GetMoney);
        Click("100宝石", 0); // type 3: money x2
        Yes();
        // x2 turns 5000 into 10000 and costs 100 of the 1000 gems.
        Assert.Equal(("10000", "900"), (moneymanager.GetMoney().number, moneymanager.GetJam()));
        Assert.Equal("5000", GameRun.Diff(RankWarInfoManager.Today_GetMoney, today)); // the gain counted once
        moneymanager.AddMPS("7");
        Click("100宝石", 1); // type 4: income x2
        Yes();
        // 7 MPS doubles to 14.
        Assert.Equal("14", moneymanager.GetRootMPS().number);
        var before = new Money(moneymanager.GetMoney());
        Click("50宝石"); // type 5: 10800 seconds of income (closed popups let a second of it run too)
        Yes();
        // 10800 seconds at 14 per second is 151200; up to three more seconds of income are
        // allowed.
        Assert.InRange(long.Parse(GameRun.Diff(moneymanager.GetMoney(), before)), 151200, 151200 + 14 * 3);
        Click("150宝石"); // type 6: all fingers
        Yes();
        // Gems: 1000 - 100 - 100 - 50 - 150 = 600.
        Assert.Equal((SupportObjManager.maxcount, "600"), (SupportObjManager.ObjList.Count, moneymanager.GetJam()));
        Time.timeScale = 1f;
        Drag(100, 1100, 100);
        Drag(100, 1100, 100);
        int orders;
        // Records the order count before buying, so that exactly one new order can be checked.
        lock (GameRun.Server.State) orders = GameRun.Server.State.PayOrders.Count;
        Click("￥ 6"); // 60 gems for money
        Assert.True(UI.uipay.isOnUI());
        Player.Exec("call UIPay onPayClick 微信");
        Engine.Run(20);
        // The payment is left unconfirmed, so gems stay at 600 and the newest order is not
        // Confirmed.
        Assert.Equal("600", moneymanager.GetJam());
        lock (GameRun.Server.State)
        {
            Assert.Equal(orders + 1, GameRun.Server.State.PayOrders.Count);
            Assert.False(GameRun.Server.State.PayOrders.Values.Last().Confirmed);
        }
    }

    static void Deposit(string kind, string confirm)
    {
        Player.Exec("press Bank/ShowDepositButton");
        Player.Exec("press Bank/" + kind);
        Player.Exec("press Bank/" + confirm);
        // Waits up to 50 steps for the deposit to reach the bank.
        Assert.True(Engine.RunUntil(() => moneymanager.bank_money.number != "0", 50));
        GameRun.CloseNewTreasures();
    }

    static void WithdrawAfter(TimeSpan wait)
    {
        // Moving the server clock forward by wait makes the deposit age without any real waiting.
        lock (GameRun.Server.State) GameRun.Server.State.TimeOffset += wait;
        Player.Exec("press Bank/WidthdrawButton");
        Assert.True(Engine.RunUntil(() => UI.bank.WidthdrawMessageLabel.text.Contains("是否要取款"), 50));
        Player.Exec("press Bank/WidthdrawOKButton");
        GameRun.CloseNewTreasures();
    }

    [Fact]
    public void J12_BankDepositsWithdrawsWithInterestAndGambles()
    {
        GameRun.ToGameScene();
        moneymanager.AddJam("100");
        moneymanager.AddMoney("100000");
        GameRun.CloseNewTreasures();
        Engine.ClickAt(30, 740); // the bank tab
        Engine.Run(60); // the first-time bank tip goes away
        try
        {
            Deposit("ToDepositNormalButton", "DepositNormalButton");
            // The whole 100000 goes in, and the cap is twice that: 200000.
            Assert.Equal(("100000", "200000", "0"), (moneymanager.bank_money.number, moneymanager.bank_max_money.number, moneymanager.GetMoney().number));
            WithdrawAfter(TimeSpan.FromMinutes(65)); // two periods of 1%
            // 100000 x 1.01 x 1.01 = 102010, and the bank empties.
            Assert.Equal(("102010", "0"), (moneymanager.GetMoney().number, moneymanager.bank_money.number));
            Deposit("ToDepositVIPButton", "DepositVIPButton");
            // A VIP deposit of 102010 sets the cap to six times that, 612060, and costs 10 gems.
            Assert.Equal(("612060", "90"), (moneymanager.bank_max_money.number, moneymanager.GetJam()));
            WithdrawAfter(TimeSpan.FromDays(30)); // 2% a period, up to the x6 cap
            // Thirty days at 2% a period would pass the cap, so the withdrawal comes to exactly
            // 612060.
            Assert.Equal("612060", moneymanager.GetMoney().number);
            Deposit("ToDepositGambleButton", "DepositGambleButton");
            Assert.True(Engine.RunUntil(() => moneymanager.bank_money.number == "0", 20));
            // The gamble costs 30 gems and ends with the bank empty.
            Assert.Equal("60", moneymanager.GetJam());
            var payouts = new (float times, string says)[] { (0.8f, "本金的20%"), (0.9f, "本金的10%"), (5, "\n5倍的"), (10, "\n10倍的"), (50, "\n50倍的"), (100, "\n100倍的"), (1000, "\n1000倍的") };
            string text = UI.bank.WidthdrawMessageLabel.text;
            // Exactly one payout must match both the message and money of 612060 times its factor;
            // for example, 0.8 gives 489648.
            Assert.Single(payouts, p => text.Contains(p.says) && moneymanager.MulNumString("612060", p.times) == moneymanager.GetMoney().number);
        }
        finally
        {
            // The clock offset is reset even on failure, so later tests use the normal server
            // time.
            lock (GameRun.Server.State) GameRun.Server.State.TimeOffset = TimeSpan.Zero;
        }
    }

    /// <summary>
    /// Lists the indices of completed treasures, comma-joined, for comparison before and after a
    /// restart.
    /// </summary>
    static string Owned() { return string.Join(",", Enumerable.Range(0, AbilityManager.Abilitys.Count).Where(i => AbilityManager.Abilitys[i].isComplete())); }
    /// <summary>
    /// Counts completed treasures among count indices starting at from.
    /// </summary>
    static int OwnedIn(int from, int count) { return Enumerable.Range(from, count).Count(i => AbilityManager.Abilitys[i].isComplete()); }

    [Fact]
    public void J13_TreasuresCompleteOnTheirRule_GemUnlockAndDrawInBothScreens_KeptOnRestart()
    {
        string data = GameRun.ToGameScene();
        var all = AbilityManager.Abilitys;
        PlayInfoManager.ClickCount = 999;
        float gauge = AbilityManager.AddFevergauge;
        // 999 + 1 = 1000 taps completes treasure 7, which adds 0.02 to the fever gauge bonus.
        Player.Exec("tap"); // the 1000th tap: TouchCount_Bronze
        Engine.Run(2);
        Assert.True(all[7].isComplete());
        Assert.Equal(gauge + 0.02f, AbilityManager.AddFevergauge, 4);
        Assert.True(UI.achievementUI.isnewAbility);
        moneymanager.AddJam("200");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/btn_achievement");
        Player.Exec("call AchievementUI OnAchievementSlotClick 3"); // Buymenu1_Bronze, 30 gems in its table row
        Player.Exec("call AchievementUI OnBuyAchievementBtnClick");
        float mps = AbilityManager.AddMPS;
        Yes();
        Assert.True(all[2].isComplete());
        // Treasure 2, bought for 30 gems, adds 0.02 to AddMPS; gems go from 200 to 170.
        Assert.Equal(mps + 0.02f, AbilityManager.AddMPS, 4);
        // Counts completed treasures in indices 18-35 before the 10-gem draw; the draw adds one
        // there and leaves 160 gems.
        int tier = OwnedIn(18, 18);
        Player.Exec("call AchievementUI OnDiamond10BtnClick");
        Yes();
        // Lets the draw run 60 steps before its popups are closed.
        Engine.Run(60);
        GameRun.CloseNewTreasures();
        Assert.Equal((tier + 1, "160"), (OwnedIn(18, 18), moneymanager.GetJam()));
        Player.Exec("call AchievementUI OnCloseBtnClick");
        Player.Exec("call AbilityUI SetMenu True");
        Player.Exec("press AbilityIcon(Clone)"); // the first icon, 第一个千元
        Engine.Run(1);
        // The unlabeled AbilityUI button is the 10-gem buy on page 1; it completes treasure 0 and
        // leaves 150 gems.
        GameRun.Click(Engine.LastGuiControls.First(c => c.Owner == "AbilityUI" && c.Kind == "Button" && c.Text == "").Rect); // 10 gems on page 1
        Yes();
        Click("关闭");
        Assert.True(all[0].isComplete());
        // Counts indices 25-49 before the silver draw, which adds one there for another 10 gems,
        // leaving 140.
        tier = OwnedIn(25, 25);
        Player.Exec("press AbilityUI/SlotSilver");
        Yes();
        Engine.Run(60);
        Click("关闭");
        Assert.Equal((tier + 1, "140"), (OwnedIn(25, 25), moneymanager.GetJam()));
        string owned = Owned();
        // After Quit and a reboot on the same data path, the same treasures must be complete.
        Engine.Quit();
        GameRun.ToGameScene(data);
        Assert.Equal(owned, Owned());
    }

    [Fact]
    public void J13_TreasureTabReleasedWhileAMenuIsOpenLeavesThePanelInPlace()
    {
        GameRun.ToGameScene();
        Vector3 place = UI.ability.transform.position;
        Rect tab = ScreenRateUI.mRect(0f, 492f, 60f, 169f);
        Player.Press("UI/Button1");
        // The click lands in the middle of the tab at the panel's x, taken as a fraction of
        // Screen.width, while Menu1 is open; the panel must not move.
        Engine.ClickAt(Screen.width * place.x + tab.width / 2, tab.y + tab.height / 2);
        Assert.Equal(place, UI.ability.transform.position);
    }

    [Fact]
    public void J28_SkinChoiceSavedAndApplied_AutoTouchBoughtUpgradedRecharged()
    {
        string data = GameRun.ToGameScene();
        var c = charactercontrol.Instance;
        PlayInfoManager.ClickCount = 10000; // auto-touch is sold after 10000 taps
        moneymanager.AddJam("300");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/SkinButton");
        Engine.Run(1);
        // The choice is stored as PlayerPrefs "Skin" and shown on the cloud sprite.
        Tap(247, 390); // the coupon skin
        Assert.Equal("SkinCoupon", PlayerPrefs.GetString("Skin"));
        Assert.Same(c.Aniset_Cloud_Coupon, c.cloud_anim.GetComponent<SpriteRenderer>().sprite);
        Player.Exec("press UI/SkinButton");
        Engine.Run(1);
        Click("购买100个宝石");
        Yes();
        // 100 gems buy auto-touch at level 1 with a gauge of 10.
        Assert.Equal((1, 10f), (c.GetAutoUseLevel(), c.GetAutoGauge()));
        Click("增加使用时间 10 宝石");
        Yes();
        Click("减少充值时间 10宝石");
        Yes();
        // The two 10-gem upgrades give use level 2, a gauge of 15 and recharge level 1; gems go
        // 300 - 100 - 10 - 10 = 180.
        Assert.Equal((2, 15f, 1), (c.GetAutoUseLevel(), c.GetMaxAutoGauge(), c.GetAutoRecoverLevel()));
        // 15 x 0.991 = 14.865.
        Assert.Equal(15f * 0.991f, c.GetAutoGaugeRecoverTime(), 3); // 99.1% of the use time, as the menu says
        Tap(580, 250); // close
        Player.Exec("tap");
        GameRun.CloseNewTreasures();
        Engine.MouseDown(320, 568); // hold: the auto-touch works the cloud
        // Holds for at most 200 popup-closing rounds, stopping once the gauge falls under 14.
        for (int i = 0; i < 200 && c.GetAutoGauge() >= 14f; i++) GameRun.CloseNewTreasures();
        Engine.MouseUp(320, 568);
        GameRun.CloseNewTreasures();
        Assert.True(c.GetAutoGauge() < 14f);
        Player.Exec("press UI/SkinButton");
        Engine.Run(1);
        Click("立即充值 30宝石");
        Yes();
        // Recharging for 30 gems fills the gauge to 15 and leaves 150 gems.
        Assert.Equal((15f, "150"), (c.GetAutoGauge(), moneymanager.GetJam()));
        Engine.Quit();
        GameRun.ToGameScene(data);
        c = charactercontrol.Instance;
        Assert.Same(c.Aniset_Cloud_Coupon, c.cloud_anim.GetComponent<SpriteRenderer>().sprite);
        // The skin, use level and recharge level all come back after the reboot.
        Assert.Equal((2, 1), (c.GetAutoUseLevel(), c.GetAutoRecoverLevel()));
        Assert.InRange(c.GetAutoGauge(), 14.5f, 15f); // closing the start notice holds the finger down a frame
    }

    [Fact]
    public void J34_HudNumbersToastTipsAndRewardTips()
    {
        GameRun.ToGameScene();
        moneymanager.AddMoney("100");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/Button1");
        Engine.Run(1);
        // With 100 money, the first juice level costs 50.
        Click("+1 : 50元");
        Assert.NotNull(Engine.FindGui("果蔬汁购买！"));
        Engine.Run(40);
        Assert.Null(Engine.FindGui("果蔬汁购买！")); // the toast rose away
        // The message component's text is empty once the toast is gone.
        Assert.Equal("", Toast);
        moneymanager.AddMoney("123456789012345");
        GameRun.CloseNewTreasures();
        // 50 + 123456789012345 shows in 万 as 12,345,678,901 with the rest dropped; one juice level
        // gives 1 per second.
        Assert.Equal(("12,345,678,901万元", "1元 / 秒"), (NumberUI.Instance.TotalMoney.text, NumberUI.Instance.MoneyPerSec.text));
        Player.Exec("call UI SetMenuOff");
        Player.Exec("press UI/btn_achievement");
        Player.Exec("call AchievementUI OnAchievementSlotClick 3");
        Player.Exec("call AchievementUI OnBuyAchievementBtnClick"); // no gems: offers the shop
        var tips = TipsShow.GetSingleton();
        Assert.True(tips.isOnUI());
        Assert.Equal(tips.shopTips, tips.MsgText.text);
        Player.Exec("call TipsShow OnOkBtnClick");
        Assert.False(tips.isOnUI());
        // OK closes the tips and switches to Menu3.
        Assert.Equal(ingameUI.MenuState.Menu3, UI.mState);
        // Loading 100 into treasures 0-17 completes page 1, whose reward is 50 gems, shown as X50.
        for (int i = 0; i < 18; i++) AbilityManager.Abilitys[i].LoadData(100f); // page 1 collected
        Player.Exec("call AchievementUI OnPuzzleCompleteBtnClick");
        Assert.True(UI.rwdtips.gameObject.activeSelf);
        Assert.Equal(("X50", "50"), (UI.rwdtips.TextCount.text, moneymanager.GetJam()));
        Player.Exec("call RwdTips OnpressBtnOk");
        Assert.False(UI.rwdtips.gameObject.activeSelf);
    }
}

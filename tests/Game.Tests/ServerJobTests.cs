/*
 * Runs the login scene, the ticker and the bank against a server whose switches, notices and clock
 * the tests set through GameRun.Server.State. WithServer swaps in the switches and one notice
 * category under the state's lock. It puts the old values back in a finally block, so a failing
 * test does not leave its settings to the next. The bank test moves the server clock with
 * TimeOffset instead and resets it to zero in its own finally block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J4 login scene, J25 notices and ticker, J12's server part (bank on server time), against the server stand-in.</summary>
public class ServerJobTests
{
    // Runs a test with the server holding these switches and notices, then puts the defaults back.
    static void WithServer(Dictionary<string, string> switches, int category, List<string> notices, Action test)
    {
        var s = GameRun.Server.State;
        Dictionary<string, string> oldSwitches;
        List<string> oldNotices;
        // A null switches argument keeps the current ones; TryGetValue leaves oldNotices null when
        // the category had none, and the restore then removes the category instead of storing
        // null.
        lock (s) { oldSwitches = s.Switches; s.Switches = switches ?? oldSwitches; s.Notices.TryGetValue(category, out oldNotices); s.Notices[category] = notices; }
        try { test(); }
        finally { lock (s) { s.Switches = oldSwitches; if (oldNotices == null) s.Notices.Remove(category); else s.Notices[category] = oldNotices; } }
    }

    [Fact]
    public void J4_LoginSceneTakesSwitchesShowsNoticeAndGuestReachesGameScene()
    {
        // switch001, switch002 and switch003 are expected to set adver_switch, login_switch and
        // pay_switch, with "1" reading as true.
        var switches = new Dictionary<string, string> { ["switch001"] = "1", ["switch002"] = "0", ["switch003"] = "1" };
        // The first notice holds HTML tags and a literal backslash-n, which the login scene must
        // strip and turn into a real newline.
        WithServer(switches, 1, new List<string> { "<p>第一条</p>\\n公告", "第二条" }, () =>
        {
            // Boots on a fresh data path, so no earlier save is read.
            GameRun.Boot(GameRun.NewDataPath());
            Assert.True(Engine.RunUntil(() => LoginScene.GetSingle() != null, 200));
            var login = LoginScene.GetSingle();
            Engine.Step();
            Assert.False(login.btn_start.gameObject.activeSelf);    // hidden until the switch answer
            Assert.True(Engine.RunUntil(() => login.btn_start.gameObject.activeSelf, 20));
            Assert.True(GameSwitch.adver_switch);
            Assert.False(GameSwitch.login_switch);
            Assert.True(GameSwitch.pay_switch);
            Assert.True(login.NoticeWindow.activeSelf);            // notices[0] of category 1, cleaned
            Assert.Equal("第一条\n公告", login.NoticeMsg.text);
            Player.Exec("call LoginScene OnNoticeBtnClick");
            Assert.False(login.NoticeWindow.activeSelf);

            Player.Exec("call LoginScene onLoginClick btn_youke");
            Assert.True(login.pnTips.gameObject.activeSelf);
            Player.Exec("call LoginScene onLoginClick btn_ok");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 20));
            // The guest name is the guest prefix followed by the first six characters of the
            // device id.
            Assert.Equal("游客" + SystemInfo.deviceUniqueIdentifier.Substring(0, 6), GameSwitch.UserName);
        });
    }

    [Fact]
    public void J25_TickerShowsTheServersTickerNoticesInTurn()
    {
        var notices = new List<string> { "一号公告", "二号公告", "三号公告" };
        WithServer(null, 2, notices, () =>
        {
            GameRun.ToGameScene();
            var ticker = TickerManager.Instance;
            // The scene's interval counts wall-clock seconds; -1 readies the next notice every frame. The ticker
            // clip shows the ready one every 100 frames, so with three notices each showing is the next one.
            ticker.sendInterval = -1;
            Engine.Run(100);
            var shown = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                string before = ticker.Text.text;
                // Each showing is awaited for up to 101 frames, one more than the ticker clip's
                // 100.
                Assert.True(Engine.RunUntil(() => ticker.Text.text != before, 101));
                shown.Add(ticker.Text.text);
            }
            // Whichever notice shows first, the next three must follow it in list order, modulo 3:
            // a start at index 2 gives 0, 1, 2.
            int first = notices.IndexOf(shown[0]);
            Assert.True(first >= 0, shown[0]);
            for (int i = 1; i < 4; i++) Assert.Equal(notices[(first + i) % 3], shown[i]);
            // The shadow text must match the last notice shown.
            Assert.Equal(shown[3], ticker.Shadow.text);
        });
    }

    [Fact]
    public void J12_BankDepositAndWithdrawUseServerTimeAndPayInterestPerPeriod()
    {
        GameRun.ToGameScene();
        var ui = GameObject.Find("UI").GetComponent<ingameUI>();
        var bank = ui.bank;
        moneymanager.AddMoney("10000");
        Engine.Run(2);
        while (ui.achievementUI.isOnUI()) Player.Exec("call AchievementUI OnAchievementCompletedCloseBtn");
        Engine.ClickAt(30, 700);                 // the bank tab
        Engine.Run(60);                          // the first-open bank tip holds the bank for 5 seconds
        Assert.True(bank.isShow);
        var state = GameRun.Server.State;
        try
        {
            lock (state) state.TimeOffset = TimeSpan.FromDays(-2);      // the server's clock, not the device's
            Player.Exec("press Bank/ShowDepositButton");
            Player.Exec("press Bank/ToDepositNormalButton");
            // Server time taken just before the deposit; the stored deposit time must lie within
            // -1 to 2 seconds of it, which a device-clock stamp two days away would miss.
            DateTime server = state.Now();
            Player.Exec("press Bank/DepositNormalButton");
            Assert.True(Engine.RunUntil(() => moneymanager.bank_money.number == "10000", 20));
            Assert.InRange((moneymanager.bank_deposit_time - server).TotalSeconds, -1, 2);
            Assert.Equal("0", moneymanager.GetMoney().number);

            lock (state) state.TimeOffset += TimeSpan.FromMinutes(95);  // three 30-minute periods later
            Player.Exec("press Bank/WidthdrawButton");
            // Withdrawing asks for confirmation, so the OK button is awaited first.
            Assert.True(Engine.RunUntil(() => bank.WidthdrawOKButton.gameObject.activeSelf, 20));
            Player.Exec("press Bank/WidthdrawOKButton");
        }
        finally { lock (state) state.TimeOffset = TimeSpan.Zero; }
        Assert.Equal("0", moneymanager.bank_money.number);
        // Three whole 30-minute periods fit in 95 minutes: 10000 × 1.01³ = 10303.01, held as
        // 10303.
        Assert.Equal("10303", moneymanager.GetMoney().number); // 10000 x 1.01^3
    }
}

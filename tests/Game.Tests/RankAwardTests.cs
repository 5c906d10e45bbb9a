/*
 * Drives the running game through its rank, holiday award and settings screens, then checks the
 * result against the game's static managers and the server's recorded state. Each test starts from
 * GameRun.ToGameScene and seeds GameRun.Server.State under its lock. It then acts through
 * Player.Exec commands and Engine clicks, running frames with Engine.Run so that network replies
 * arrive before the asserts. Reply feeds a chosen JSON reply straight into a RankUI handler, so a
 * test can check how the screen reacts to that reply without a network round trip.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>J21 rankings, J22 red packet and holiday items, J23 settings and redeem code; the hall-of-fame refresh.</summary>
public class RankAwardTests
{
    /// <summary>
    /// Looks up a scene object by its name and returns its component of type T; GameObject.Find
    /// returns null when no active object has that name.
    /// </summary>
    static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>
    /// ScreenRateUI.mRect maps the design point (x, 140) to screen space, and the y is flipped by
    /// subtracting it from ScreenHeight before ClickAt uses it.
    /// </summary>
    static void ClickTab(float x) { var r = ScreenRateUI.mRect(x, 140, 1, 1); Engine.ClickAt(r.x, Engine.ScreenHeight - r.y); }

    static void OpenRankUI()
    {
        // Any new-treasure popups are closed before the press, and three frames then let the rank
        // screen open and load.
        GameRun.CloseNewTreasures();
        Player.Exec("press RankUI/RankTotalButton");
        Engine.Run(3);
    }

    [Fact]
    public void J21_PostedFloorShowsInRankLayerAndDonationTakesHalf()
    {
        GameRun.ToGameScene();
        // Empties the server's floor records so the player's posted floor is the only row and
        // lands in slot 0.
        lock (GameRun.Server.State) GameRun.Server.State.Tops.Clear();
        moneymanager.AddMoney("100000");
        Player.Exec("press UI/btn_made");
        Player.Exec("call BuildLayer touch_build10");   // posts the floor with top/save.do
        Player.Exec("call BuildLayer touch_close");
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/ButtonRank");              // top/query.do
        Engine.Run(3);
        var rank = Get<RankLayer>("RankLayer");
        Assert.True(rank.UserHeads[0].activeSelf);
        Assert.Equal(GameSwitch.UserName, rank.Names[0].text);
        // The expected value label is BuildLayer.Floor times ten followed by the floor suffix.
        Assert.Equal(BuildLayer.Floor * 10 + "层", rank.Velues[0].text);
        Player.Exec("call RankLayer Touch_Close");

        // Cash is first emptied and then set to exactly 1000, with 400 in the bank, so the halves
        // taken are known: 1000 / 2 = 500 left in hand, 400 / 2 = 200 left in the bank, and 500 +
        // 200 = 700 recorded as donated.
        moneymanager.SubMoney(moneymanager.GetMoney());
        moneymanager.AddMoney("1000");
        moneymanager.bank_money = new Money("400");
        OpenRankUI();
        ClickTab(560);                                   // donation tab
        Engine.ClickGui("捐赠财产");                      // no nickname yet: the nickname popup
        Engine.Run(1);
        // T11 becomes the nickname, which the rank screen later shows beside the donation count
        // and score.
        Player.Exec("type T11");
        Engine.ClickGui("设置");
        Engine.ClickGui("确认");
        Engine.ClickGui("捐赠财产");                      // protocolDateCheck
        Engine.Run(2);
        Engine.ClickGui("确认");                          // protocolDateCheck, then the donation
        Engine.Run(2);
        Assert.Equal("500", moneymanager.GetMoney().number);
        Assert.Equal("200", moneymanager.bank_money.number);
        Assert.Equal(1, moneymanager.DonateCount);
        Assert.Equal("700", moneymanager.DonateMoney.number);
        Engine.ClickGui("确认");                          // protocolDonateRankR
        Engine.Run(2);
        Assert.NotNull(Engine.FindGui("名  T11"));
        Assert.NotNull(Engine.FindGui("次数 : 1 / 分数 : 3"));
        Engine.ClickGui("捐赠财产");                      // again within 10 minutes of server time: refused
        Engine.Run(2);
        Assert.NotNull(Engine.FindGui("距离下次捐款剩余"));
        Assert.Null(Engine.FindGui("取消"));
    }

    [Fact]
    public void J21_HallOfFameUpdateButtonFetchesTheHallOfFame()
    {
        GameRun.ToGameScene();
        var s = GameRun.Server.State;
        // Seeds a hall-of-fame entry under the key of the hour before the server's current hour,
        // formatted yyyyMMddHH from s.Kst().
        lock (s) s.MoneyWar[s.Kst().AddHours(-1).ToString("yyyyMMddHH")] = new System.Collections.Generic.Dictionary<string, State.RankEntry>
            { ["t11-fame"] = new State.RankEntry { UserID = "t11-fame", Nickname = "T11Fame", Score = 7 } };
        OpenRankUI();
        // Points HTTP traffic at loopback port 1 so the first hall-of-fame request cannot reach
        // the server; the finally block restores the proxy even if a click throws, so later
        // requests in the run still get through.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
        try
        {
            Engine.ClickGui("荣誉的殿堂");                  // the request fails: no refresh timer set
            Engine.Run(2);
        }
        finally { Environment.SetEnvironmentVariable("http_proxy", GameRun.Server.ProxyUrl); }
        // Dismisses the popup left by the failed request.
        Engine.ClickGui("是");
        // Nothing was fetched, so the seeded entry must not show yet; only the update button's
        // request brings it in.
        Assert.Null(Engine.FindGui("T11Fame"));
        Engine.ClickGui("更新");                          // protocolMoneyWarRankResultR
        Engine.Run(2);
        Assert.NotNull(Engine.FindGui("T11Fame"));
    }

    // A server reply, as NetworkHandler hands it to the rank screen's handler.
    static void Reply(string handler, string json)
    {
        // Finds the non-public instance handler by name and calls it on the live RankUI, with the
        // JSON encrypted by NetworkConstant.Encrypt as the handler takes a network reply.
        typeof(RankUI).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(Get<RankUI>("RankUI"), new object[] { NetworkConstant.Encrypt(json) });
    }

    [Fact]
    public void J21_TeamWarUpdatesAfterTheSoloScoresAndAnErrorReplyKeepsTheRound()
    {
        GameRun.ToGameScene();
        // Stores a nickname as Base64 of its UTF-8 bytes under the nickname key, so the team war
        // flow already has a nickname when it starts.
        PlayerPrefs.SetString(NetworkConstant.GetNicknameKey(), Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("T21")));
        OpenRankUI();
        Assert.True(Engine.ClickGui("轮次分数"));          // the solo war's live scores
        Engine.Run(2);
        ClickTab(400);                                      // team war
        GameRun.Click(ScreenRateUI.mRect(434, 952, 190, 50)); // upload/update: protocolWarRankCU
        Engine.Run(2);
        Assert.NotNull(Engine.FindGui("轮次变更!"));
        // The round number set by the update reply; the error reply that follows must leave it
        // unchanged.
        string round = RankWarInfoManager.WarCount;
        Assert.False(string.IsNullOrEmpty(round));

        // A marker value: if the error reply reset the daily build count, it would no longer read
        // 4.
        RankWarInfoManager.Today_BuildCount = 4;
        // A reply with resultCode 0 counts as the error case here; the message text plays no part.
        Reply("onRequestWarRankTeamSucess", "{\"resultCode\":0,\"resultMessage\":\"busy\"}");
        Assert.Equal(round, RankWarInfoManager.WarCount);
        Assert.Equal(4, RankWarInfoManager.Today_BuildCount);
    }

    [Fact]
    public void J21_EmptyRoundHistoryStillLetsTheScoresLoad()
    {
        GameRun.ToGameScene();
        OpenRankUI();
        // A successful history reply with no rounds and server time 0; the handler must cope with
        // the empty list so the scores request can still follow.
        Reply("onRequestWarRankGetHistorySuccess", "{\"resultCode\":1,\"moneyWarRankHistoryList\":[],\"currentTimeAtServer\":0}");
        Engine.Run(1);
        Assert.True(Engine.ClickGui("轮次分数"));            // protocolMoneyWarRankR
        Engine.Run(2);
        Assert.NotNull(Engine.FindGui("参加人数：0"));
    }

    [Fact]
    public void J22_RedPacketGemsAreGrantedAfterTheClaim()
    {
        GameRun.ToGameScene();
        // Puts a red packet of item 6, amount 20, at the front of the server's list.
        lock (GameRun.Server.State) GameRun.Server.State.RedPackets.Insert(0, new State.RedPacket { ItemId = "6", Amount = "20" });
        // One of each holiday item, ids 1 through 4, completes the set, which turns on the award
        // button checked next.
        for (uint id = 1; id <= 4; id++) ChristmasManager.Instance.AddChristmasFromSever((int)id, 1);
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/btn_touch");
        Assert.True(Get<Blessing>("Blessing").btn_award.gameObject.activeSelf);  // the holiday set is complete
        Player.Exec("call Blessing Award_touch");
        // Claiming uses up the set, so it no longer reads as complete.
        Assert.False(ChristmasManager.Instance.Getcomplete());
        // Gems before the claim: opening the packet only shows X20, and the 20 gems arrive after
        // the share and confirm step.
        string gems = moneymanager.GetJam();
        Player.Exec("call LayerAward onButtonClick btn_open");   // omsxiaoxiaofuweng
        Engine.Run(2);
        var award = Get<LayerAward>("LayerAward");
        Assert.Equal("X20", award.propCount.text);
        Assert.Equal(gems, moneymanager.GetJam());
        Player.Exec("call LayerAward onButtonClick btn_prop");   // share, then omsxiaoxiaofuwengconfirm
        Engine.Run(2);
        Assert.Equal(moneymanager.AddNumString(gems, "20"), moneymanager.GetJam());
        Assert.False(award.isOnUI());
    }

    [Fact]
    public void J23_RedeemCodeGrantsGemsAndSoundSwitchSurvivesRestart()
    {
        string data = GameRun.ToGameScene();
        // Registers redeem code T11GEMS worth 30 of item001; once the code is honoured, the server
        // keeps it in UsedRedeemCodes.
        lock (GameRun.Server.State) GameRun.Server.State.RedeemCodes["T11GEMS"] = new System.Collections.Generic.List<State.Goods> { new State.Goods { Code = "item001", Num = 30 } };
        GameRun.CloseNewTreasures();
        Player.Exec("press UI/Button4");
        Assert.True(Get<LayerSet>("LayerSet").isOnUI());
        string gems = moneymanager.GetJam();
        // The code is typed first, and touch_open and touch_exchange then submit it.
        Player.Exec("type T11GEMS");
        Player.Exec("call LayerSet touch_open");
        Engine.Run(1);
        Player.Exec("call LayerSet touch_exchange");             // redeem.do, then redeem/notify.do
        Engine.Run(3);
        Assert.Equal(moneymanager.AddNumString(gems, "30"), moneymanager.GetJam());
        lock (GameRun.Server.State) Assert.Contains("T11GEMS", GameRun.Server.State.UsedRedeemCodes);
        Player.Exec("call LayerSet touch_sound2");               // sound off
        Assert.False(SoundManager.Instance.SoundBGM.enabled);

        // Restarts on the same data path, so the sound setting can only come back from what the
        // game saved there.
        GameRun.ToGameScene(data);
        Assert.False(SoundManager.Instance.SoundBGM.enabled);
        Assert.False(SoundManager.Instance.SoundEffects[0].enabled);
    }
}

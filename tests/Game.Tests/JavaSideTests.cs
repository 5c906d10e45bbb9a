/*
 * Drives the game's payment, ad and share flows from the game scene and checks how many gems, read
 * through moneymanager.GetJam, each flow adds. Each test snapshots the gem count, acts through
 * Player, Engine and the server state, then compares the result with Gained. BuyGemsWithWeChat
 * sets the billing answer, picks the 68 row in the shop and starts the WeChat payment. It then
 * marks the server's orders paid or unpaid and waits for a new payment callback line in the engine
 * log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J29 payments, J30 ads, J24 share: the game's Java side answered by the stand-ins in stubs/Android.</summary>
public class JavaSideTests
{
    /// <summary>
    /// Returns current gems minus the snapshot as a decimal string; 0 before and 680 after gives
    /// "680".
    /// </summary>
    static string Gained(Money before) { return GameRun.Diff(new Money(moneymanager.GetJam()), before); }

    static void BuyGemsWithWeChat(bool pay)
    {
        JavaSide.Billing.PayNext = pay;
        Player.Press("UI/Button3");
        Assert.True(Engine.ClickGui("￥ 68"));
        Player.Exec("call UIPay onPayClick 微信"); // opens the order on the pay server, then the SDK pays it
        // Every stored order, earlier ones included, gets the same Paid flag, set under the lock
        // on State.
        lock (GameRun.Server.State) foreach (var o in GameRun.Server.State.PayOrders.Values) o.Paid = pay;
        // Counting the callback lines first makes the wait below need a new one, because the
        // unpaid attempt has already logged one.
        int answers = Engine.Log.Count(l => l.Contains("callBackAndroid_Tired"));
        Assert.True(Engine.RunUntil(() => Engine.Log.Count(l => l.Contains("callBackAndroid_Tired")) > answers, 50));
        Engine.Run(20);
    }

    [Fact]
    public void RealMoneyRowIsUnpaidUnlessTheTestPays()
    {
        GameRun.ToGameScene();
        Money before = new Money(moneymanager.GetJam());
        BuyGemsWithWeChat(false);
        Assert.Equal("0", Gained(before));

        BuyGemsWithWeChat(true);
        Assert.Equal("680", Gained(before));
    }

    [Fact]
    public void InterstitialGivesAGemAndRewardedAdGivesRouletteSpins()
    {
        GameRun.ToGameScene();
        Money before = new Money(moneymanager.GetJam());
        Player.Press("UI/buttonReward");
        Engine.Run(3);
        Assert.Equal("1", Gained(before));

        Player.Press("UI/Rullet_Button");
        Engine.Run(2);
        Player.Press("UI/Rullet_Start_ADs_Button");
        Assert.True(Engine.RunUntil(() => Engine.FindGui("要观看广告吗") != null, 50));
        Assert.True(Engine.ClickGui("是"));
        Assert.True(Engine.RunUntil(() => moneymanager.RulletAdCount == 3, 10));
        Assert.NotNull(Engine.FindGui("现在可以旋转 3次转盘"));
    }

    [Fact]
    public void UserInfoShareGivesFiveGems()
    {
        GameRun.ToGameScene();
        Money before = new Money(moneymanager.GetJam());
        Player.Press("UI/buttonHead");
        for (int i = 0; i < 2; i++)
        {
            Player.Exec("call LayerUserInfo touchshare");
            Engine.Run(3);
        }
        Assert.Equal("5", Gained(before));
    }

    [Fact]
    public void RankShareGivesFiveGemsOnceADay()
    {
        GameRun.ToGameScene();
        Money before = new Money(moneymanager.GetJam());
        Player.Press("UI/ButtonRank");
        for (int i = 0; i < 3; i++)
        {
            Player.Exec("call RankLayer OnBtnSahreClick");
            Engine.Run(3);
        }
        Assert.Equal("5", Gained(before));
        // Moving shareTime back 86401, one more than 86400, puts the last share over a day ago, so
        // the next share pays again: 5 + 5 = 10.
        PlayerPrefs.SetInt("shareTime", PlayerPrefs.GetInt("shareTime") - 86401); // a day later
        Player.Exec("call RankLayer OnBtnSahreClick");
        Engine.Run(3);
        Assert.Equal("10", Gained(before));
    }
}

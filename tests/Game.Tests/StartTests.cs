/*
 * Every test first boots the game into GameScene with GameRun.ToGameScene, then drives it with
 * Player.Exec commands and advances it with Engine.Run. Results are checked through money, tables,
 * the engine log and files in the data directory. The last two tests keep the directory that boot
 * returns: one checks for a save file there, and the other boots again on it to check loading.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J1 start, J5 tap for money, J6 idle income and autosave, J7 local save and load (also on leaving the game).</summary>
public class StartTests
{
    [Fact]
    public void BootLoadsTablesAndReachesGameScene()
    {
        GameRun.ToGameScene();
        Assert.Contains("player: scene LoginScene built", Engine.Log);
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Equal(435, MagicSticksTable.GetSingleton().mMap.Count);
        Assert.NotNull(BossTable.GetSingleton().Get(1));
        Assert.DoesNotContain(Engine.Log, l => l.Contains("Failed to load"));
        Engine.Run(5);
        Assert.NotNull(GameObject.Find("UI").GetComponent<ingameUI>());
    }

    [Fact]
    public void TapOnTheCharacterAddsMoneyPerGet()
    {
        GameRun.ToGameScene();
        moneyapear.Instance.GoldMoneyRate = 0f; // no gold-coin hit this time
        Money before = new Money(moneymanager.GetMoney());
        Player.Exec("tap");
        Engine.Run(2);
        // The expected gain is money-per-get times the main clone count times AddMPG. The product
        // is built with moneymanager's string multiplication so it matches the digit string from
        // GameRun.Diff.
        string mpg = moneymanager.MulNumString(moneymanager.MulNumString(moneymanager.GetMPG(), charactercontrol.GetMainCloneCount()), AbilityManager.AddMPG).number;
        Assert.Equal(mpg, GameRun.Diff(moneymanager.GetMoney(), before));
        Assert.True(PlayInfoManager.ClickCount > 0);
    }

    [Fact]
    public void IdleIncomeEverySecondAndAutosave()
    {
        string data = GameRun.ToGameScene();
        moneymanager.AddMPS("100");
        Money before = new Money(moneymanager.GetMoney());
        Engine.Run(50); // 5 game seconds
        // At 100 per second, 5 seconds gives about 500. The range allows one tick of 100 either
        // way.
        Assert.InRange(int.Parse(GameRun.Diff(moneymanager.GetMoney(), before)), 400, 600);
        // After a longer run, a save file named with the user ID is expected in the data
        // directory.
        Engine.Run(300);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "SaveData" + NetworkConstant.GetUserID())));
    }

    [Fact]
    public void MoneySinceTheLastAutosaveIsKeptAfterQuitAndANewStart()
    {
        string data = GameRun.ToGameScene();
        moneymanager.AddMoney("123456");
        // Quit returns false here. The money added since the last autosave must still be written
        // on leaving.
        Assert.False(Player.Exec("quit"));
        // Booting again on the same directory makes the load read the save written at quit.
        GameRun.ToGameScene(data);
        Assert.Equal("123456", moneymanager.GetMoney().number);
    }
}

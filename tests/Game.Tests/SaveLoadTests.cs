/*
 * Checks that game state outlives a restart, both through the local save in the data directory and
 * through the save blob kept in the server state. Tests boot with GameRun.ToGameScene, change
 * money, levels or flags, pause the engine, then boot again on the same data path and compare.
 * ToLogoScene boots to the login start button, loads LogoScene and accepts the agreement on a
 * first visit. ChooseServerData then picks the server data and waits for GameScene. The server
 * state is read and changed only under its lock.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J7 local save, J8 server save and load, J27 fingers, J31 logo scene, J33 rank-war counters; a zero MPS reward, the nickname date and the rate flag.</summary>
public class SaveLoadTests
{
    /// <summary>
    /// The user id names the local save file (SaveData plus the id) and keys the server's save
    /// blobs.
    /// </summary>
    static string User { get { return NetworkConstant.GetUserID(); } }

    // Boots to the login scene's start button, then goes through LogoScene instead (its local/server choice).
    static LogoScene ToLogoScene(string dataPath)
    {
        GameRun.Boot(dataPath);
        // Waits up to 200 steps for the login scene to show its start button before LogoScene
        // replaces it.
        Assert.True(Engine.RunUntil(() => LoginScene.GetSingle() != null && LoginScene.GetSingle().btn_start.gameObject.activeSelf, 200));
        Player.Exec("load LogoScene");
        LogoScene logo = GameObject.Find("LogoScene").GetComponent<LogoScene>();
        // AgreementKey 0 means the agreement was never accepted; the clicks use ScreenRateUI.mRect
        // rectangles.
        if (PlayerPrefs.GetInt("AgreementKey") == 0)
        {
            Engine.Run(12); // the version check, then a second before the agreement shows
            GameRun.Click(ScreenRateUI.mRect(185, 827, 42, 42)); // tick "agree"
            GameRun.Click(ScreenRateUI.mRect(213, 892, 214, 82)); // accept
        }
        return logo;
    }

    // In LogoScene's data screen: tick all checks, pick the server data, confirm, and wait for GameScene.
    static void ChooseServerData(LogoScene logo)
    {
        Assert.True(Engine.RunUntil(() => logo.LoadDataScene.activeSelf, 50));
        Player.Press("LogoScene/Data_Check_All_Button");
        Engine.Run(1);
        Player.Press("LogoScene/LoadFromServer_Button");
        Engine.Run(1);
        // The old-data warning button is pressed only when the warning is showing.
        if (logo.Data_Old_Warning_Popup.activeSelf) Player.Press("LogoScene/Data_Old_Warning_Button");
        Engine.Run(1);
        Player.Press("LogoScene/LoadData_Complete_Button");
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 50));
        Engine.Run(2);
    }

    [Fact]
    public void J7_LocalSaveRestoresOnRestart_AndAnotherDevicesSaveResets()
    {
        string data = GameRun.ToGameScene();
        // Records the first row's price before any purchase, for comparison after the reset.
        string firstPrice = moneymanager.Menu1_Nodes[0].price.number;
        moneymanager.AddMoney("123456789");
        moneymanager.AddJam("77");
        moneymanager.BuyMenu1(0, false);
        Engine.Pause(true);
        string money = moneymanager.GetMoney().number;
        int level = moneymanager.Menu1_Nodes[0].level;

        GameRun.ToGameScene(data);
        Assert.Equal(money, moneymanager.GetMoney().number);
        Assert.Equal("77", moneymanager.GetJam());
        Assert.Equal(level, moneymanager.Menu1_Nodes[0].level);

        // Copies the same save under another device id; booting as that device gives money, gems
        // and price back at their starting values, so the save is not taken over.
        File.Copy(Path.Combine(data, "SaveData" + User), Path.Combine(data, "SaveDataother-device"));
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "other-device");
        try
        {
            GameRun.ToGameScene(data);
            Engine.Run(10);
            Assert.Equal("0", moneymanager.GetMoney().number);
            Assert.Equal("0", moneymanager.GetJam());
            Assert.Equal(firstPrice, moneymanager.Menu1_Nodes[0].price.number);
        }
        finally { Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null); }
    }

    [Fact]
    public void ZeroMpsTimesALargeRewardRateStaysZero_NicknameNeverChangedAndRateFlagSurviveARestart()
    {
        string data = GameRun.ToGameScene();
        // MulNumString turns a root MPS of 0 times 299 into 0, so MPS and money both stay at one
        // digit after 15 steps.
        moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), 299f)); // a minigame's MPS reward at MPS 0
        Engine.Run(15);
        Assert.Equal(1, moneymanager.GetMPS().length);
        Assert.Equal(1, moneymanager.GetMoney().length);
        moneymanager.PassTutorial_Fever = true;
        moneymanager.PassTutorial_Rate = false;
        Engine.Pause(true);

        // After the restart the rate flag stays false, and a nickname that was never changed reads
        // DateTime.MaxValue.
        GameRun.ToGameScene(data);
        Assert.False(moneymanager.PassTutorial_Rate);
        Assert.Equal(DateTime.MaxValue, moneymanager.LastChangeNickname);
    }

    [Fact]
    public void J8_ServerSaveThenLoadOnAnotherInstallRestoresMoneyAndFloors()
    {
        GameRun.ToGameScene();
        moneymanager.AddMoney("5000000");
        // With 5000000 money, the build-100 call ends at floor 10.
        Player.Exec("call BuildLayer touch_build100");
        Assert.Equal(10, BuildLayer.Floor);
        string money = moneymanager.GetMoney().number;
        bool saved = false;
        GameObject.Find("GameManager").GetComponent<GameManager>().RequestServerSaveData(() => saved = true);
        Assert.True(Engine.RunUntil(() => saved, 50));
        // The server blob starts with the money digits followed by a comma.
        lock (GameRun.Server.State) Assert.StartsWith(money + ",", GameRun.Server.State.SaveBlobs[User]);

        // A new data path is a second install with no local save, so money and floors can only
        // come from the server.
        string fresh = GameRun.NewDataPath();
        ChooseServerData(ToLogoScene(fresh));
        Assert.Equal(money, moneymanager.GetMoney().number);
        Assert.Equal(10, BuildLayer.Floor);

        // Saving locally here lets the restart on the fresh path restore floor 10 from its own
        // files.
        Player.Exec("call GameManager SaveAllData"); // the floors loaded from the server are saved locally too
        GameRun.ToGameScene(fresh);
        Assert.Equal(10, BuildLayer.Floor);
    }

    [Fact]
    public void ServerLoadTwiceInOneRunDoesNotStackTreasureBonuses()
    {
        GameRun.ToGameScene();
        // Keeps the first '#' section of the current save, replaces the second with 108 '!|'
        // entries, and follows them with sections 2 to 5.
        string blob = moneymanager.GetTotalSaveData().Split('#')[0] + "#" + string.Concat(System.Linq.Enumerable.Repeat("!|", 108))
            + "#" + string.Join("#", moneymanager.GetTotalSaveData().Split('#'), 2, 4);
        lock (GameRun.Server.State) GameRun.Server.State.SaveBlobs[User] = blob;

        ChooseServerData(ToLogoScene(GameRun.NewDataPath()));
        // After the first load AddMPS is above 1; loading again in the same run must leave both
        // bonuses as they were.
        float mps = AbilityManager.AddMPS, mpg = AbilityManager.AddMPG;
        Assert.True(mps > 1f);
        Player.Exec("load LogoScene");
        ChooseServerData(GameObject.Find("LogoScene").GetComponent<LogoScene>());
        Assert.Equal(mps, AbilityManager.AddMPS);
        Assert.Equal(mpg, AbilityManager.AddMPG);
    }

    [Fact]
    public void J27_FingersAndTheirMoneySurviveARestart()
    {
        string data = GameRun.ToGameScene();
        moneymanager.AddJam("150");
        Player.Exec("call UI OpenMinigamePassShop");
        Engine.Run(2);
        Assert.True(Engine.ClickGui("150宝石"));
        Assert.True(Engine.ClickGui("是"));
        Assert.Equal(SupportObjManager.maxcount, SupportObjManager.ObjList.Count);
        // Twenty steps let the fingers earn before the pause; after the restart, the restored
        // total must pass CompareStr against this snapshot.
        Engine.Run(20);
        Engine.Pause(true);
        Money earned = new Money(SupportObjManager.TotalMoney_bySupport);
        Assert.NotEqual("0", earned.number);

        GameRun.ToGameScene(data);
        Assert.Equal(SupportObjManager.maxcount, SupportObjManager.ObjList.Count);
        Assert.True(moneymanager.CompareStr(SupportObjManager.TotalMoney_bySupport, earned));
    }

    [Fact]
    public void J31_LogoSceneKeepsTheAgreementShowsTheLocalSaveAndGoesOn()
    {
        string data = GameRun.ToGameScene();
        // With no server blob, LogoScene has no data to choose and goes on to GameScene by itself.
        lock (GameRun.Server.State) GameRun.Server.State.SaveBlobs.Remove(User); // no server save: nothing to choose
        ToLogoScene(data); // the first visit asks for the agreement
        Assert.Equal(1, PlayerPrefs.GetInt("AgreementKey"));
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 50));
        moneymanager.AddMoney("4321");
        Engine.Pause(true);
        string money = moneymanager.GetMoney().number;

        LogoScene logo = ToLogoScene(data); // kept: no agreement this time
        Engine.Run(1);
        // No LayoutLabel control drawn means the agreement was not shown again.
        Assert.Null(Engine.LastGuiControls.Find(c => c.Kind == "LayoutLabel"));
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 50));
        // The local data labels show the saved money in NumToWon form and the time of the save.
        Assert.Equal("现有金额 ：" + moneymanager.NumToWon(money), logo.Data_Local_Label[0].text);
        Assert.StartsWith("存储时间：", logo.Data_Local_Label[5].text);
        Engine.Run(2);
        Assert.Equal(money, moneymanager.GetMoney().number);
    }

    [Fact]
    public void J33_RankWarCountersSurviveARestart()
    {
        string data = GameRun.ToGameScene();
        moneymanager.AddMoney("5000000");
        Player.Exec("call BuildLayer touch_build100");
        Player.Exec("call GameManager SaveAllData");
        Assert.Equal(10, RankWarInfoManager.Today_BuildCount);

        GameRun.ToGameScene(data);
        Assert.Equal(10, RankWarInfoManager.Today_BuildCount);
        // Both rank-war build counters come back as 10.
        Assert.Equal(10, RankWarInfoManager.Today_BuildCount2);
    }
}

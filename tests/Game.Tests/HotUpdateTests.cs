using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>J2 hot update: check.do, download, LZMA, UPK, updatefiles.xml, bundles, then the tables.</summary>
public class HotUpdateTests : IDisposable
{
    // An update package as the game's own tools make it: a base bundle holding a Boss table with a second
    // row only the package has, listed in updatefiles.xml with its MD5; noise makes the download several chunks.
    static byte[] Package(int noiseBytes)
    {
        string dir = GameRun.NewDataPath(), src = Path.Combine(dir, "src");
        Directory.CreateDirectory(src);
        string boss = "{\"Filename\":\"Boss\",\"cn\":5,\"rn\":2,\"Columns\":[\"Id\",\"MinMul\",\"MaxMul\",\"Time\",\"Cost\"],\"Rows\":[\"1^1^2^60^20\",\"2^3^4^90^30\"]}";
        File.WriteAllText(Path.Combine(src, "tables.ab"), "BUNDLE\nDBC/Boss\tDBCFileObject\t" + Convert.ToBase64String(Encoding.UTF8.GetBytes(boss)) + "\n");
        var noise = new byte[noiseBytes];
        new System.Random(10).NextBytes(noise);
        File.WriteAllBytes(Path.Combine(src, "noise.bin"), noise);
        File.WriteAllText(Path.Combine(src, "updatefiles.xml"), "<UpdateFiles><PackageFiles><Group><BasePackageFile Filename=\"tables.ab\" MD5=\""
            + ResourceManager.GetMD5HashFromFile(Path.Combine(src, "tables.ab")) + "\"><Res>DBC/Boss</Res></BasePackageFile></Group></PackageFiles></UpdateFiles>");
        ResourceManager.UpkPack(src, Path.Combine(dir, "p.upk"), null);
        ResourceManager.LzmaPack(Path.Combine(dir, "p.upk"), Path.Combine(dir, "p.lzma"), null);
        return File.ReadAllBytes(Path.Combine(dir, "p.lzma"));
    }

    static void Offer(byte[] package, int upgradeType = 2, int fileId = 1, int cuts = 0)
    {
        var s = GameRun.Server.State;
        lock (s) { s.UpdatePackage = package; s.UpdateVersion = "1.0.1"; s.UpgradeType = upgradeType; s.UpdateFileId = fileId; s.DownloadCuts = cuts; }
    }

    public void Dispose() { Offer(null); }

    // Boots (the first scene checks for updates) and waits for the login scene; while the download runs on its
    // own thread, the player's frames take their real length.
    static bool BootWithUpdate()
    {
        GameRun.Boot(GameRun.NewDataPath());
        return Engine.RunUntil(() => Application.loadedLevelName == "LoginScene", 2000);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J2_BootAppliesTheOfferedUpdateElseLoadsLocalResources(bool offered)
    {
        Offer(offered ? Package(100) : null);
        Assert.True(BootWithUpdate());
        Assert.Equal(ResourceManager.CheckResourceStateEnum.UpdateFinished, ResourceManager.GetSingleton().CheckResourceState);
        Assert.NotNull(BossTable.GetSingleton().Get(1));
        Assert.Equal(offered, BossTable.GetSingleton().Get(2) != null);
        Assert.Equal(offered, File.Exists(Path.Combine(Application.persistentDataPath, "melveria", "tables.ab")));
    }

    // An APK upgrade or a missing file id ended the check without raising ResourceUpdateFinished.
    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 0)]
    public void UpdateThatCannotBeAppliedStillGoesOn(int upgradeType, int fileId)
    {
        Offer(Package(100), upgradeType, fileId);
        Assert.True(BootWithUpdate());
        Assert.Null(BossTable.GetSingleton().Get(2));
    }

    // Each chunk needs its own request; after a transfer cut mid-chunk the next passes go on
    // from where the file stands and the package arrives whole.
    [Fact]
    public void DownloadCutMidChunkResumesAndCompletes()
    {
        Offer(Package(60000), cuts: 2);
        Assert.True(BootWithUpdate());
        Assert.NotNull(BossTable.GetSingleton().Get(2));
        Assert.Contains(Engine.Log, l => l.StartsWith("Warning: Download: "));
    }

    // When every transfer breaks off, the download gives up after its retries and the game goes on
    // with the local resources.
    [Fact]
    public void DownloadThatKeepsBreakingOffGivesUpAndGoesOn()
    {
        Offer(Package(60000), cuts: int.MaxValue);
        Assert.True(BootWithUpdate());
        Assert.Null(BossTable.GetSingleton().Get(2));
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game through the player as Unity would, against the server stand-in on loopback.</summary>
public static class GameRun
{
    static GameServer server;

    public static GameServer Server
    {
        get
        {
            if (server == null)
            {
                server = new GameServer();
                server.Start();
                Environment.SetEnvironmentVariable("http_proxy", server.ProxyUrl);
            }
            return server;
        }
    }

    // The game's statics as they are when the app loads: each Boot restores a fresh copy, as a new process would have.
    static List<(FieldInfo field, object value)> statics;

    static void RestoreStatics()
    {
        if (statics == null)
        {
            statics = new List<(FieldInfo, object)>();
            foreach (var t in typeof(moneymanager).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, Copy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance))));
            }
        }
        foreach (var (f, v) in statics) f.SetValue(null, Copy(v, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
    }

    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    // Deep copy of the game's own objects and collections; anything else is shared as it is.
    static object Copy(object o, Dictionary<object, object> seen)
    {
        if (o == null || o is string || o is Delegate || o is UnityEngine.Object) return o is UnityEngine.Object ? null : o;
        var t = o.GetType();
        if (t.IsPrimitive || t.IsEnum) return o;
        bool mine = t.Assembly == typeof(moneymanager).Assembly || t.IsArray || o is ICollection || t.Namespace == "System.Collections.Generic";
        if (!mine) return o;
        if (seen.TryGetValue(o, out var done)) return done;
        var copy = memberwiseClone.Invoke(o, null);
        seen[o] = copy;
        if (copy is Array a) { for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), seen), i); return copy; }
        for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.FieldType.IsPrimitive) f.SetValue(copy, Copy(f.GetValue(copy), seen));
        return copy;
    }

    public static string NewDataPath()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the game from its first scene, as a new app start (the game's statics as at load);
    /// the same data path means a second start on the same device.</summary>
    public static void Boot(string dataPath)
    {
        _ = Server;
        RestoreStatics();
        Engine.DataPath = dataPath;
        Player.Boot();
    }

    /// <summary>Boots, waits for the login scene's start button, presses start, closes the first-game guide,
    /// skips the tutorial of a new game (unless asked to keep it) and closes the notice that opens after it, ticked as read.</summary>
    public static string ToGameScene(string dataPath = null, bool keepTutorial = false)
    {
        dataPath = dataPath ?? NewDataPath();
        Boot(dataPath);
        Assert.True(Engine.RunUntil(() => LoginScene.GetSingle() != null, 200));
        Engine.Step(); // LoginScene.Start hides the start button until the switch answer (the notice comes with it)
        Assert.True(Engine.RunUntil(() => LoginScene.GetSingle().btn_start.gameObject.activeSelf, 20));
        Player.Exec("call LoginScene onLoginClick startGame");
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 20));
        Engine.Run(3);
        if (GameObject.Find("GuideManager").GetComponent<GuideManager>().isOnUI()) Player.Exec("call GuideManager SetStep 6");
        if (keepTutorial) return dataPath;
        if (Engine.ClickGui("退出教程"))
        {
            Engine.Run(1);
            moneymanager.SubMoney(moneymanager.GetMoney()); // a new game: that click may also have been a tap on the character
        }
        if (Player.Find("UI/NoticeView").activeSelf)
        {
            if (PlayerPrefs.GetInt(NoticeManager.ViewNoticeKey) == 0) Player.Press("UI/Button_DonotShowToday");
            Player.Press("UI/Button_CloseNotice");
        }
        return dataPath;
    }

    /// <summary>Closes the "new treasure" cards that gains open, as a player would, so the menus open again.</summary>
    public static void CloseNewTreasures()
    {
        Engine.Run(2);
        for (int i = 0; i < 20 && GameObject.Find("AchievementUI").GetComponent<AchievementUI>().isnewAbility; i++)
        {
            Player.Exec("call AchievementUI OnAchievementCompletedCloseBtn");
            Engine.Run(1);
        }
    }

    /// <summary>Clicks the middle of a rect in GUI coordinates (origin top-left).</summary>
    public static void Click(Rect r) { Engine.ClickAt(r.x + r.width / 2, Engine.ScreenHeight - (r.y + r.height / 2)); }

    public static string Diff(Money big, Money small) { var m = new Money(big); m.SubMoney(small); return m.number; }
}

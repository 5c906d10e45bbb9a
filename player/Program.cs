// The start (not part of the game): does Unity's part. It builds each scene the game loads from the
// tables below (one instance of each MonoBehaviour on the object names the code finds, serialized
// fields filled with that instance or a blank placeholder), runs the frame loop and feeds input read
// from standard input. Engine scene files are not rebuilt; the scene data is these tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    // Scene -> object name -> component types. Objects of the first scene's "TORROVAN" persist.
    static readonly Dictionary<string, Dictionary<string, string[]>> Scenes = new Dictionary<string, Dictionary<string, string[]>>
    {
        ["FirstScene"] = new Dictionary<string, string[]>
        {
            ["TORROVAN"] = new[] { "GlobalObjects", "ResourceManager", "DownloadManager", "NetworkHandler", "MainConnection",
                "HuaweiBillingLogic", "TencentBillingLogic", "mAdsManager", "AndroidManager", "IGAWorksManager", "ADBanner",
                "MelveriaUnityAds", "myIOSPurchase" },
            ["FirstScene"] = new[] { "FirstScene" },
        },
        ["LoginScene"] = new Dictionary<string, string[]> { ["LoginScene"] = new[] { "LoginScene" } },
        ["LogoScene"] = new Dictionary<string, string[]> { ["LogoScene"] = new[] { "LogoScene" } },
        ["GameScene"] = new Dictionary<string, string[]>
        {
            ["UI"] = new[] { "ingameUI", "NoticeManager" }, // NoticeManager finds ingameUI on its root
            ["MoneyApearManager"] = new[] { "moneyapear" },
            ["Cloud"] = new[] { "Animator", "SpriteRenderer" },
            ["Character"] = new[] { "charactercontrol", "Animator" },
            ["GameManager"] = new[] { "GameManager", "moneymanager" },
            ["TickerManager"] = new[] { "TickerManager", "Animator" },
            ["*"] = null, // every other MonoBehaviour of the game, each on an object named after its type
        },
    };

    // Types made anew for each field that holds one (buttons, items); the rest are one per scene.
    static readonly HashSet<string> PerField = new HashSet<string> { "UIButton", "UISpriteButton", "SubCharacter",
        "AchievementItem", "AchievementCompleted", "MoneyObject", "explosion_effect", "boss_animation",
        "ScreenRateText", "ScreenRateUI" };
    // Objects that start inactive: panels that start closed, sub characters not yet bought ("Type.field").
    static readonly HashSet<string> Hidden = new HashSet<string> { "TipsShow", "RwdTips", "charactercontrol.SubCharacters",
        "LogoScene.Data_Local_Label", "LogoScene.Data_Server_Label", "AchievementUI.AchievementCompleteUI", "UIHelp.pnHelp" };
    static readonly HashSet<string> NotInGameScene = new HashSet<string> { "FirstScene", "LoginScene", "LogoScene", "CheckScene",
        "RankWarInfoManager" };

    // "Type.field" -> "@self" (the component on the owner's object), an object name, or "#N" (array length).
    static readonly Dictionary<string, string> Fields = new Dictionary<string, string>
    {
        ["charactercontrol.anim"] = "@self",
        ["charactercontrol.cloud_anim"] = "Cloud",
        ["charactercontrol.SubCharacters"] = "#8",
        ["SubCharacter.anim"] = "@self",
        ["Boss_test.BossAnimator"] = "@self",
        ["HitEggs.TypeBtn"] = "#3",
        ["TestEggs.TypeBtn"] = "#3",
        ["BossLayer.Rewords"] = "#6",
        ["BossLayer.RewordCounts"] = "#6",
        ["AchievementUI.AchievementItemArray"] = "#108",
    };
    const int DefaultArrayLength = 16;
    // Values the scene sets ("Type.field"): the shipped first scene checks for updates.
    static readonly Dictionary<string, object> Values = new Dictionary<string, object> { ["ResourceManager.Check_Update"] = true };

    // A blank placeholder object carries the usual visual parts, so GetComponent on it finds them.
    static readonly Type[] Blank = { typeof(GUITexture), typeof(GUIText), typeof(SpriteRenderer), typeof(TextMesh),
        typeof(Rigidbody), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Text) };

    // What else an object carries, by script type or "Type.field" (a prefab the field names); "child/Type" is on a child.
    static readonly Dictionary<string, string[]> Carries = new Dictionary<string, string[]>
    {
        ["UIButton"] = new[] { "GUITexture" },
        ["ScreenRateUI"] = new[] { "GUITexture" },
        ["LogoScene"] = new[] { "GUITexture" }, // the local/server data boxes its labels sit on
        ["moneyapear.money"] = new[] { "MoneyObject", "Rigidbody", "SpriteRenderer" },
        ["AbilityUI.AbilityIcon"] = new[] { "UIButton", "ScreenRateUI" },
        ["BossLayer.Effect"] = new[] { "explosion_effect" },
        ["ingameUI.Rullet_Spinner"] = new[] { "Animation" },
        ["ingameUI.RulletRebirth_Spinner"] = new[] { "Animation" },
        ["ScreenRateText"] = new[] { "GUIText" },
        ["Bank.WidthdrawOKButton"] = new[] { "ScreenRateUI", "label/ScreenRateText" },
        ["LogoScene.PopupBox_Text"] = new[] { "ScreenRateText" },
        ["ingameUI.Rullet_Today_Start_Button"] = new[] { "Label/TextMesh" },
    };
    // Placeholders that are objects of the scene, not children of their owner: the first scene's download screen
    // goes when LoginScene loads, while ResourceManager stays.
    static readonly HashSet<string> InScene = new HashSet<string> { "ResourceManager.mDownloadUI", "ResourceManager.mSlider",
        "ResourceManager.mDownloadTips", "ResourceManager.mDownloadProgress" };
    // Prefab fields whose copies start shown (other GameObject fields start hidden).
    static readonly HashSet<string> Shown = new HashSet<string> { "AbilityUI.AbilityIcon" };
    // Empty child points a script picks from by index (coin spawn points).
    static readonly Dictionary<string, int> Points = new Dictionary<string, int> { ["moneyapear"] = 11 };
    // Placeholders that hold parts as children ("Type.field" -> count, what each part carries besides the
    // blank parts): the bingo board's 25 number sprites; a bingo ball or a wing ball is caught on its first child.
    static readonly Dictionary<string, (int n, string[] with)> Parts = new Dictionary<string, (int, string[])>
    {
        ["BingoManager.BoardImgRoot"] = (25, new[] { "Animator" }),
        ["BingoManager.AppearObject"] = (1, new string[0]),
        ["BingoManager.AppearObject2"] = (1, new string[0]),
        ["RulletPointManager.PointObjRoot0"] = (1, new string[0]),
        ["RulletPointManager.PointObjRoot1"] = (1, new string[0]),
    };

    // Animation events: the clip of a state sends a message to the object's scripts.
    // owner type -> (parameter, message, delay in game seconds); no parameter: a looping clip sends it every delay
    static readonly (string owner, string param, string message, float delay)[] AnimEvents =
    {
        ("charactercontrol", "click", "HitCloud", 0.1f),
        ("charactercontrol", "fever", "EndFever", 10f),
        ("SubCharacter", "click", "HitCloud", 0.1f),
        ("SubCharacter", "fever", "EndFever", 10f),
        ("Boss_test", "click", "HitCloud", 0.1f),
        ("TickerManager", null, "GetPlayMsg", 10f),
    };

    static readonly Assembly Game = typeof(moneymanager).Assembly;
    static readonly Dictionary<Type, Component> sceneInstances = new Dictionary<Type, Component>();

    /// <summary>Resets the engine and builds the first scene, as Unity does when the game starts.</summary>
    public static void Boot()
    {
        Engine.Reset();
        Engine.SceneLoader = BuildScene;
        Engine.RealTimeFrame = () => ResourceManager.GetSingleton() != null    // the update package downloads on its own thread
            && ResourceManager.GetSingleton().CheckResourceState == ResourceManager.CheckResourceStateEnum.WaitForDownloadPackageFile;
        Application.LoadLevel("FirstScene");
        Engine.Step();
    }

    public static void BuildScene(string scene)
    {
        if (!Scenes.TryGetValue(scene, out var table)) { Debug.LogWarning("player: no scene " + scene); return; }
        foreach (var k in sceneInstances.Keys.ToList()) if (sceneInstances[k] == null) sceneInstances.Remove(k);
        var roots = new List<GameObject>();
        var made = new List<Component>();
        foreach (var entry in table)
        {
            var names = entry.Value ?? Game.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract
                && !PerField.Contains(t.Name) && !NotInGameScene.Contains(t.Name) && !Scenes["FirstScene"]["TORROVAN"].Contains(t.Name)
                && !table.Values.Any(v => v != null && v.Contains(t.Name))).Select(t => t.Name).ToArray();
            foreach (var name in names)
            {
                var type = TypeOf(name);
                var go = entry.Value == null ? NewRoot(name, roots) : roots.FirstOrDefault(r => r.name == entry.Key) ?? NewRoot(entry.Key, roots);
                made.Add(Add(go, type));
            }
        }
        for (int i = 0; i < made.Count; i++) Fill(made[i], made);
        if (table.ContainsKey("TORROVAN")) UnityEngine.Object.DontDestroyOnLoad(roots.First(r => r.name == "TORROVAN"));
        foreach (var r in roots) r.SetActive(!Hidden.Contains(r.name));
        Debug.Log("player: scene " + scene + " built");
    }

    static Component Carry(GameObject go, string spec)
    {
        var p = spec.Split('/');
        if (p.Length == 1) return Add(go, TypeOf(spec));
        var child = new GameObject(p[0]);
        child.transform.parent = go.transform;
        return Add(child, TypeOf(p[1]));
    }

    static GameObject NewRoot(string name, List<GameObject> roots)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static Type TypeOf(string name)
    {
        return Game.GetType(name) ?? typeof(Animator).Assembly.GetType("UnityEngine." + name);
    }

    static Component Add(GameObject go, Type type)
    {
        if (Carries.TryGetValue(type.Name, out var more)) foreach (var m in more) Carry(go, m);
        if (Points.TryGetValue(type.Name, out var n) && go.transform.childCount == 0)
            for (int i = 0; i < n; i++) new GameObject("point" + i).transform.parent = go.transform;
        var c = go.GetComponent(type);
        if (c != null) return c;
        c = go.AddComponent(type);
        var anim = go.GetComponent<Animator>();
        if (anim != null)
            foreach (var e in AnimEvents)
                if (e.owner == type.Name || (c is Animator && go.GetComponent(TypeOf(e.owner)) != null)) anim.AddEvent(e.param, e.message, e.delay);
        if (type.Assembly == Game && !PerField.Contains(type.Name)) sceneInstances[type] = c;
        return c;
    }

    // Fills what the scene file would have set: null serialized fields get the scene's instance or a placeholder.
    static void Fill(Component c, List<Component> made)
    {
        var t = c.GetType();
        if (t.Assembly != Game) return;
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
            if (Values.TryGetValue(t.Name + "." + f.Name, out var value)) { f.SetValue(c, value); continue; }
            if (f.GetValue(c) != null) continue;
            if (f.FieldType == typeof(string)) { f.SetValue(c, ""); continue; } // Unity serializes strings as ""
            Fields.TryGetValue(t.Name + "." + f.Name, out var spec);
            if (f.FieldType.IsArray)
            {
                var et = f.FieldType.GetElementType();
                if (!typeof(UnityEngine.Object).IsAssignableFrom(et)) continue;
                int n = spec != null && spec.StartsWith("#") ? int.Parse(spec.Substring(1)) : DefaultArrayLength;
                var arr = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++) arr.SetValue(Make(c, et, f.Name + i, f.Name, null, made), i);
                f.SetValue(c, arr);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                f.SetValue(c, Make(c, f.FieldType, f.Name, f.Name, spec, made));
        }
    }

    static object Make(Component owner, Type type, string name, string field, string spec, List<Component> made)
    {
        if (spec == "@self") return Add(owner.gameObject, type);
        if (spec != null)
        {
            var go = Engine.FindAny(spec);
            if (go == null) throw new Exception("player: no object " + spec + " for " + owner.GetType().Name + "." + name);
            return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }
        if (type.Assembly == Game && typeof(MonoBehaviour).IsAssignableFrom(type) && !PerField.Contains(type.Name))
        {
            if (sceneInstances.TryGetValue(type, out var inst) && inst != null) return inst;
            return UnityEngine.Object.FindObjectOfType(type); // none in this scene: stays null, as across scenes in Unity
        }
        if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type))
        {
            var child = new GameObject(name);
            if (!InScene.Contains(owner.GetType().Name + "." + field)) child.transform.parent = owner.transform;
            foreach (var b in Blank) child.AddComponent(b);
            child.GetComponent<GUITexture>().texture = Resources.Load("placeholder/" + name, typeof(Texture2D)) as Texture2D;
            child.GetComponent<SpriteRenderer>().sprite = child.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("placeholder/" + name, typeof(Sprite)) as Sprite;
            if (Carries.TryGetValue(owner.GetType().Name + "." + name, out var more))
                foreach (var m in more) made.Add(Carry(child, m));
            if (Parts.TryGetValue(owner.GetType().Name + "." + name, out var parts))
            {
                for (int i = 0; i < parts.n; i++)
                {
                    var part = new GameObject(name + "_" + i);
                    part.transform.parent = child.transform;
                    foreach (var b in Blank.Concat(parts.with.Select(TypeOf))) part.AddComponent(b);
                    part.GetComponent<SpriteRenderer>().sprite = child.GetComponent<SpriteRenderer>().sprite;
                }
                UnityEngine.Object.Destroy(child.GetComponent<SpriteRenderer>()); // the holder draws nothing itself
            }
            if ((type == typeof(GameObject) && !Shown.Contains(owner.GetType().Name + "." + field)) || Hidden.Contains(owner.GetType().Name + "." + field))
                child.SetActive(false); // panels and effects start hidden
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.transform;
            var c = Add(child, type);
            made.Add(c);
            return c;
        }
        return Resources.Load("placeholder/" + name, type);
    }

    /// <summary>Runs one input line; returns false on quit.</summary>
    public static bool Exec(string line)
    {
        var a = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        switch (a[0])
        {
            case "run": Engine.Run(a.Length > 1 ? int.Parse(a[1]) : 1); break;
            case "seconds": Engine.Run((int)Math.Round(float.Parse(a[1], CultureInfo.InvariantCulture) / Engine.FrameTime)); break;
            case "click":
                if (!Engine.ClickGui(line.Trim().Substring(6))) Console.WriteLine("player: no button " + line.Trim().Substring(6));
                break;
            case "clickat": Engine.ClickAt(F(a[1]), F(a[2])); break;
            case "tap": Engine.ClickAt(Engine.ScreenWidth / 2f, Engine.ScreenHeight / 2f); break;
            case "fingers": Fingers(a.Skip(1).ToArray()); break;
            case "drag": Drag(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(F).ToArray()); break;
            case "call":
                var go = Find(a[1]);
                if (go == null) Console.WriteLine("player: no object " + a[1]);
                else Call(go, a[2], a.Length > 3 ? a[3] : null);
                break;
            case "press": Press(a[1]); break;
            case "type": Engine.KeyboardText = line.Trim().Substring(5); Engine.SetTextField(Engine.KeyboardText); break;
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); Engine.Step(); break;
            case "load": Application.LoadLevel(a[1]); Engine.Step(); break;
            case "gui":
                foreach (var c in Engine.LastGuiControls) Console.WriteLine("  " + c);
                foreach (var t in Engine.ShownTexts()) Console.WriteLine("  " + t);
                break;
            case "money": Console.WriteLine("player: money " + moneymanager.NumToMoneyWon(moneymanager.GetMoney()) + " MPS " + moneymanager.NumToMoneyWon(moneymanager.GetMPS())); break;
            case "quit": Engine.Quit(); return false;
            default: Console.WriteLine("player: commands are run N | seconds S | click TEXT | clickat X Y | tap | fingers OBJECT OBJECT | drag X1 Y1 X2 Y2 | press OBJECT[/FIELD] | call OBJECT METHOD [ARG] | type TEXT | key KEY | load SCENE | gui | money | quit"); break;
        }
        return true;
    }

    // "Object" or "Object/child" (a field's placeholder is a child named after the field); inactive ones too.
    public static GameObject Find(string path)
    {
        var parts = path.Split('/', 2);
        var go = Engine.FindAny(parts[0]);
        if (go == null || parts.Length == 1) return go;
        var t = go.transform.Find(parts[1]);
        return t == null ? null : t.gameObject;
    }

    /// <summary>Presses a scene button (a UIButton's GUITexture or a UISpriteButton's sprite) as a finger would.</summary>
    public static void Press(string path)
    {
        var go = Find(path);
        if (go == null) { Console.WriteLine("player: no object " + path); return; }
        var gt = go.GetComponent<GUITexture>();
        var inset = gt != null ? gt.pixelInset : default(Rect);
        var layout = go.GetComponent<ScreenRateUI>(); // would move the inset back each frame
        if (layout != null) layout.enabled = false;
        if (go.GetComponent<UISpriteButton>() != null) Engine.RaycastTarget = go.transform;
        else if (gt != null) gt.pixelInset = new Rect(0, 0, 8, 8);
        Engine.ClickAt(4, 4); // a corner: not on the character, so the press is not also a tap
        Engine.RaycastTarget = null;
        if (gt != null) gt.pixelInset = inset;
        if (layout != null) layout.enabled = true;
    }

    /// <summary>Holds a finger on each object for a frame (multi-touch); a ray from a finger hits the object's first
    /// child (the part a ball is caught on), or the object when it has none.</summary>
    public static void Fingers(string[] paths)
    {
        foreach (var path in paths)
        {
            var go = Find(path);
            if (go == null) { Console.WriteLine("player: no object " + path); Engine.Fingers.Clear(); return; }
            float at = 100 * (Engine.Fingers.Count + 1);
            Engine.Fingers.Add((new Vector2(at, at), go.transform.childCount > 0 ? go.transform.GetChild(0) : go.transform));
        }
        Engine.Step();
        Engine.Fingers.Clear();
    }

    /// <summary>A finger drag from one screen point to another (origin bottom-left): down, moved over 5 frames,
    /// held still a frame (so a list stops where it was dragged to), up.</summary>
    public static void Drag(float[] p)
    {
        Engine.MouseDown(p[0], p[1]);
        Engine.Step();
        for (int i = 1; i <= 5; i++)
        {
            Engine.MouseMove(p[0] + (p[2] - p[0]) * i / 5, p[1] + (p[3] - p[1]) * i / 5);
            Engine.Step();
        }
        Engine.Step(); // held still
        Engine.MouseUp(p[2], p[3]);
        Engine.Step();
    }

    // What a scene button's OnClick does: the named method of a script on the object, with its one argument.
    public static void Call(GameObject go, string method, string arg)
    {
        foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true).Where(x => x.gameObject == go))
        {
            var m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && (arg == null ? x.GetParameters().All(p => p.IsOptional) : x.GetParameters().Length == 1));
            if (m == null) continue;
            var args = arg == null ? m.GetParameters().Select(p => p.DefaultValue).ToArray() : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        Console.WriteLine("player: no method " + method + " on " + go.name);
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Exec(line)) return;
        Engine.Quit();
    }
}

// The host's part of the start (what Unity does before and around the game's scripts): the settings,
// scene 0, the frame loop, and the typed input standing in for the touch screen and keys. Used by
// Program (the start example) and by the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;

public sealed class HostOptions
{
    /// <summary>The checkout (holding src/Download and src/Resources); found from the working folder if null.</summary>
    public string Root;
    /// <summary>Application.persistentDataPath (the downloads and PlayerPrefs are saved there).</summary>
    public string DataDir = Path.Combine(Path.GetTempPath(), "card-game-start", "persistent");
    /// <summary>Port of the download server; 0: a free one.</summary>
    public int DownloadPort;
    /// <summary>True: a download server already listens on DownloadPort; none is started.</summary>
    public bool DownloadRunning;
    /// <summary>Where the log, the screens and show go; null: nowhere.</summary>
    public TextWriter Out = Console.Out;
    /// <summary>Frames played after each input command.</summary>
    public int StepFrames = 10;
    /// <summary>Port of the game-server stand-in (the client connects to 15800, GameServerStandIn.DefaultPort); 0: none is started.</summary>
    public int GamePort;
    /// <summary>When set, the game server answers each account's first login with the gateway redirect 1,7 to this IP.</summary>
    public string Redirect;
}

public sealed class Host : IDisposable
{
    public readonly HostOptions Opt;
    public DownloadServer Server { get; private set; }
    /// <summary>The game-server stand-in (null when GamePort is 0).</summary>
    public GameServerStandIn GameServer { get; private set; }
    public string ServerUrl { get; private set; }
    /// <summary>Every log line of the game since Start.</summary>
    public readonly List<string> Log = new List<string>();
    readonly HashSet<BaseUI> mOpen = new HashSet<BaseUI>();
    readonly Dictionary<UILabel, string> mTexts = new Dictionary<UILabel, string>();
    int mRequestsSeen;
    string mTool, mGuiButtons = "", mGuiLabels = "";

    public Host(HostOptions opt) { Opt = opt; }

    TextWriter Out => Opt.Out ?? TextWriter.Null;

    /// <summary>The checkout folder: the first of start and its parents that holds src/Download.</summary>
    public static string FindRoot(string start = null)
    {
        foreach (var s in new[] { start, Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = s == null ? null : new DirectoryInfo(s); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Download"))) return d.FullName;
        throw new DirectoryNotFoundException("no src/Download above " + Directory.GetCurrentDirectory());
    }

    /// <summary>Sets the host's settings, starts the download server (unless running) and builds scene 0,
    /// or (tool) the named tool scene instead (see BuildTool).</summary>
    public void Start(string tool = null)
    {
        string root = Opt.Root ?? FindRoot();
        mTool = tool;
        ResetGame();
        Engine.EchoLog = false;
        Engine.LogWritten -= OnLog;
        Engine.LogWritten += OnLog;
        Engine.LevelBuilder = tool == null ? (Action<int>)BuildLevel : level => { if (level == 0) BuildTool(tool); };
        Application.SetPersistentDataPath(Opt.DataDir);
        Application.SetDataPath(Path.Combine(root, "src"));
        // Unity merges every Resources folder of the project: src/Resources and src/FirstData/Resources
        Resources.Root = Path.Combine(root, "src", "Resources") + Path.PathSeparator + Path.Combine(root, "src", "FirstData", "Resources");
        if (Opt.DownloadRunning) ServerUrl = "http://127.0.0.1:" + Opt.DownloadPort + "/";
        else
        {
            Server = new DownloadServer(Path.Combine(root, "src", "Download"), Opt.DownloadPort);
            ServerUrl = Server.Url;
        }
        RMSGlobal.SERVER_PATH = ServerUrl;
        Out.WriteLine("[host] download server " + ServerUrl + (Opt.DownloadRunning ? " (already running)" : "") + ", data folder " + Application.persistentDataPath);
        if ((tool == null || tool == "CreateNewRole") && Opt.GamePort != 0 && GameServer == null)
        {
            // the accounts live in the data folder; a first start gets the seed accounts shipped in start/
            string accounts = Path.Combine(Opt.DataDir, "accounts.json");
            Directory.CreateDirectory(Opt.DataDir);
            if (!File.Exists(accounts)) File.Copy(Path.Combine(root, "start", "accounts.json"), accounts);
            GameServer = new GameServerStandIn(Opt.GamePort, accounts) { RedirectIp = Opt.Redirect, Log = s => Out.WriteLine("[game-server] " + s) }.Start();
        }
        Engine.LevelBuilder(0);
        // CreateNewRole sends on the game's connection, made by the login before it: here the host connects it
        if (tool == "CreateNewRole") GSocket.Connect("127.0.0.1", GameServer?.Port ?? GameServerStandIn.DefaultPort);
    }

    // scene 1 (RMSData.ReLoadScene passes through it) holds nothing the code finds
    static void BuildLevel(int level) { if (level == 0) BuildScene(true); }

    /// <summary>Scene 0: the NGUI root and camera, and (withMain) the object holding Main (Main.Awake runs here).</summary>
    public static void BuildScene(bool withMain)
    {
        var root = new GameObject("UI Root (2D)");
        root.AddComponent<UIRoot>();
        var cam = new GameObject("Camera");
        cam.transform.parent = root.transform;
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        if (withMain) new GameObject("Main").AddComponent<Main>();
    }

    /// <summary>The tool scenes that start by class name instead of Main.</summary>
    public static readonly string[] Tools = { "BattleTestScene", "TestUI", "TestLoadSave", "TestTalk", "TestCorMgr", "PreviewModelTool", "PreviewEffect", "CreateNewRole" };

    /// <summary>A tool scene: scene 0's root and camera, the objects the tool's code finds, and the
    /// object holding the tool (its Awake runs here). Null for a name not in Tools.</summary>
    public static MonoBehaviour BuildTool(string tool)
    {
        if (Array.IndexOf(Tools, tool) < 0) return null;
        BuildScene(false);
        var go = new GameObject(tool);
        if (tool == "TestUI") // the labels TestUI translates (text ids of TextData, one with a symbol for UITextParserUtil)
            foreach (var (name, text) in new[] { ("L01", "@24501@"), ("L02", "@24197@"), ("L03", "<t=Ready,c=2/>") })
            {
                var l = new GameObject(name);
                l.transform.parent = go.transform;
                l.AddComponent<UILabel>().text = text;
            }
        if (tool == "CreateNewRole") go.transform.parent = GameObject.Find("UI Root (2D)").transform;
        var t = (MonoBehaviour)go.AddComponent(tool);
        if (t is PreviewModelTool pm) pm.FixPosition = new GameObject("FixPosition").transform;
        if (t is PreviewEffect pe)
        {
            pe.Sp = new GameObject("Sp").transform;
            pe.Scene = new GameObject("Scene");
            pe.Scene.AddComponent<MeshRenderer>();
        }
        return t;
    }

    /// <summary>Empties the scene and drops the game's plain singletons (their instances are static), so a
    /// start in the same process begins as a fresh one. Component singletons go with the scene; the static
    /// state of the game's scripts is cleared as well: GSocket's socket, request-pending and redirect flags,
    /// UIManager's screen history.</summary>
    public static void ResetGame()
    {
        Engine.Reset();
        GSocket.Disconnect();
        // the fields behind the flags: ProtocalFlag's setter opens or closes the busy screen, and there is no scene yet
        foreach (var f in new[] { "mProtocalFlag", "bReDirectGate" })
            typeof(GSocket).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        foreach (var f in new[] { "mMyStack", "mWaitStack" })
        {
            var stack = typeof(UIManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            stack.GetType().GetMethod("Clear").Invoke(stack, null);
        }
        foreach (var t in typeof(Main).Assembly.GetTypes())
        {
            var b = t.BaseType;
            if (t.IsAbstract || b == null || !b.IsGenericType || b.GetGenericTypeDefinition() != typeof(WelbeTec.DesignPattern.Singleton<>)) continue;
            var isExist = (bool)b.GetProperty("IsExist").GetValue(null);
            if (isExist) b.GetMethod("DestroyInst").Invoke(null, null);
        }
    }

    void OnLog(string kind, string msg)
    {
        string line = kind == "Log" ? msg : "[" + kind + "] " + msg;
        Log.Add(line);
        Out.WriteLine(line);
    }

    // ---- frames ---------------------------------------------------------------------------------
    /// <summary>Plays n frames, reporting the downloads served and each screen that opens or closes.</summary>
    public void Tick(int n = 1)
    {
        for (int i = 0; i < n && !Application.IsQuitRequested; i++)
        {
            Engine.Tick(1);
            Report();
        }
    }

    /// <summary>Plays frames until done() or the game asks to quit, for at most the given wall time
    /// (downloads run on threads, so each frame waits a millisecond). False if it timed out.</summary>
    public bool RunUntil(Func<bool> done, double seconds = 60)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && !Application.IsQuitRequested)
        {
            if (DateTime.UtcNow > end) return false;
            Tick(1);
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>Plays n frames, each waiting a millisecond (for downloads on threads).</summary>
    public void Wait(int n) => RunUntil(() => n-- <= 0, 600);

    /// <summary>Runs Main.Start to its end (the login screen shown, LoginManager.IsLoadEnd).</summary>
    public bool RunStart(double seconds = 60) => RunUntil(() => LoginManager.Inst.IsLoadEnd, seconds);

    void Report()
    {
        if (Server != null)
            lock (Server.Requests)
                for (; mRequestsSeen < Server.Requests.Count; mRequestsSeen++) Out.WriteLine("[download] " + Server.Requests[mRequestsSeen]);
        if (mTool != null) // a tool scene: its OnGUI controls, when they change
        {
            string b = string.Join(" | ", GUI.Buttons), l = string.Join(" | ", GUI.Labels).Replace("\n", "\\n");
            if (b != mGuiButtons) Out.WriteLine("[gui] buttons: " + (mGuiButtons = b));
            if (l != mGuiLabels) Out.WriteLine("[gui] labels: " + (mGuiLabels = l));
        }
        var now = new HashSet<BaseUI>(OpenScreens());
        foreach (var ui in mOpen.Where(u => !now.Contains(u)).ToArray()) { mOpen.Remove(ui); Out.WriteLine("[screen] " + Name(ui) + " closed"); }
        foreach (var ui in now.Where(u => !mOpen.Contains(u)).ToArray()) { mOpen.Add(ui); Out.WriteLine("[screen] " + Name(ui) + " opened"); Out.Write(Labels(ui)); }
        // a label of an open screen that changed (e.g. the loading progress that LoadingMgr reports)
        foreach (var ui in mOpen)
            foreach (var l in ui.GetComponentsInChildren<UILabel>())
            {
                string text = l.text ?? "";
                if (mTexts.TryGetValue(l, out string was) && was != text) Out.WriteLine("[label] " + PathOf(l.transform) + ": " + text.Replace("\n", "\\n"));
                mTexts[l] = text;
            }
    }

    // ---- screens ----------------------------------------------------------------------------------
    /// <summary>The screens UIManager holds that are shown, in screen-number order.</summary>
    public static IEnumerable<BaseUI> OpenScreens() =>
        Engine.Objects.Select(g => g.GetComponent<BaseUI>()).Where(u => u != null && u.gameObject.activeInHierarchy && u.Visible).OrderBy(u => u.UINum);

    public static BaseUI OpenScreen(int num) => OpenScreens().FirstOrDefault(u => u.UINum == num);

    static string Name(BaseUI ui) => ui.gameObject.name + " (" + ui.GetType().Name + ")";

    /// <summary>The shown labels under a screen, one a line: path and text.</summary>
    public static string Labels(BaseUI ui)
    {
        var w = new StringWriter();
        foreach (var l in ui.GetComponentsInChildren<UILabel>())
            w.WriteLine("    " + PathOf(l.transform) + ": " + (l.text ?? "").Replace("\n", "\\n"));
        return w.ToString();
    }

    static string PathOf(Transform t)
    {
        string p = t.name;
        for (var q = t.parent; q != null && q.GetComponent<UIManager>() == null && q.parent != null; q = q.parent) p = q.name + "/" + p;
        return p;
    }

    public string Show()
    {
        var w = new StringWriter();
        foreach (var ui in OpenScreens()) { w.WriteLine("[show] " + Name(ui)); w.Write(Labels(ui)); }
        // a tool scene: the OnGUI controls drawn in the last frame, and the labels under the tool's object
        if (GUI.Buttons.Count > 0) w.WriteLine("[gui] buttons: " + string.Join(" | ", GUI.Buttons));
        if (GUI.Labels.Count > 0) w.WriteLine("[gui] labels: " + string.Join(" | ", GUI.Labels.Select(l => l.Replace("\n", "\\n"))));
        if (mTool == null) return w.ToString();
        var tool = GameObject.Find(mTool);
        if (tool != null)
            foreach (var l in tool.GetComponentsInChildren<UILabel>()) w.WriteLine("    " + tool.name + "/" + l.name + ": " + l.text);
        // the objects the tool made: each root but the UI root and the coroutine host, and below them the
        // models and effects, with their pose and the clips playing
        foreach (var r in Engine.Roots.Where(g => g.name != "UI Root (2D)" && g.name != "CoroutineManager" && g != tool))
            foreach (var t in r.GetComponentsInChildren<Transform>())
                if (t == r.transform || t.GetComponent<Animation>() != null || t.GetComponent<EffectControl>() != null || t.GetComponent<Renderer>()?.sharedMaterial?.mainTexture != null)
                    w.WriteLine("[scene] " + Pose(t, r.transform));
        return w.ToString();
    }

    static string Pose(Transform t, Transform root)
    {
        string p = t.name;
        for (var q = t.parent; q != null && t != root; q = q.parent) { p = q.name + "/" + p; if (q == root) break; }
        Vector3 e = t.eulerAngles, sc = t.localScale;
        var ani = t.GetComponent<Animation>();
        string playing = ani == null ? "" : string.Join(",", ani.Cast<AnimationState>().Where(a => ani.IsPlaying(a.name)).Select(a => a.name));
        var tex = t.GetComponent<Renderer>()?.sharedMaterial?.mainTexture;
        return p + " position=" + F(t.position) + " rotation=" + F(e) + " scale=" + F(sc) + (ani == null ? "" : " playing=" + (playing == "" ? "-" : playing)) + (tex == null ? "" : " texture=" + tex.name);
    }

    static string F(Vector3 v) => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##})", v.x, v.y, v.z);

    /// <summary>A typed number, read in the invariant culture as the typed commands' examples write it.</summary>
    static bool Number(string s, out float f) => float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);

    // ---- typed input ---------------------------------------------------------------------------------
    public const string Help = "commands: click <node path> | type <node path> <text> | gui <button text> [#N] | guitype <text> | guislide <value> | drag x1 y1 x2 y2 | scroll <panel path> dx dy | key escape | pause | resume | wait N | show | quit";

    /// <summary>Runs one input line; false once the program should end (quit, or the game quit).</summary>
    public bool Command(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        Out.WriteLine("> " + line);
        switch (cmd)
        {
            case "click":
                {
                    var go = GameObject.Find(arg);
                    if (go == null) { Out.WriteLine("[host] no shown node " + arg); return true; }
                    if (!UICamera.Click(go)) { Out.WriteLine("[host] " + arg + " takes no touch: its collider is off"); return true; }
                    Tick(Opt.StepFrames);
                    break;
                }
            case "type":
                {
                    int s2 = arg.IndexOf(' ');
                    string path = s2 < 0 ? arg : arg.Substring(0, s2), text = s2 < 0 ? "" : arg.Substring(s2 + 1);
                    var go = GameObject.Find(path);
                    var input = go == null ? null : go.GetComponent<UIInput>();
                    if (input == null) { Out.WriteLine("[host] no shown text field " + path); return true; }
                    input.Type(text);
                    Tick(Opt.StepFrames);
                    break;
                }
            case "gui": // "gui <text> #N": the Nth button with that text
                {
                    var m = System.Text.RegularExpressions.Regex.Match(arg, @"^(.*) #(\d+)$");
                    GUI.PressButton(m.Success ? m.Groups[1].Value : arg, m.Success ? int.Parse(m.Groups[2].Value) : 1);
                    Tick(Opt.StepFrames);
                    break;
                }
            case "guitype": GUI.TypeText(arg); Tick(Opt.StepFrames); break;
            case "guislide":
                {
                    if (!Number(arg, out float v)) { Out.WriteLine("[host] guislide <value>"); return true; }
                    GUI.Slide(v);
                    Tick(Opt.StepFrames);
                    break;
                }
            case "drag": // left button down at (x1, y1), held and moved to (x2, y2) in the next frame, released
                {
                    var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => Number(x, out float f) ? f : float.NaN).ToArray();
                    if (p.Length != 4 || p.Any(float.IsNaN)) { Out.WriteLine("[host] drag x1 y1 x2 y2"); return true; }
                    Input.SetMousePosition(new Vector3(p[0], p[1], 0f)); Input.PressMouse(0); Tick(1);
                    Input.SetMousePosition(new Vector3(p[2], p[3], 0f)); Input.PressMouse(0); Tick(Opt.StepFrames);
                    break;
                }
            case "scroll": // a drag panel's content moved by dx dy, as a finger drags it: the panel one way, its clip the other
                {
                    var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var go = p.Length == 3 ? GameObject.Find(p[0]) : null;
                    var panel = go == null ? null : go.GetComponent<UIPanel>();
                    if (panel == null || !Number(p[1], out float dx) || !Number(p[2], out float dy)) { Out.WriteLine("[host] scroll <panel path> dx dy"); return true; }
                    go.transform.localPosition += new Vector3(dx, dy, 0f);
                    panel.clipRange -= new Vector4(dx, dy, 0f, 0f);
                    Tick(Opt.StepFrames);
                    break;
                }
            case "key":
                {
                    if (!Enum.TryParse(arg, true, out KeyCode key)) { Out.WriteLine("[host] unknown key " + arg); return true; }
                    Input.PressKey(key);
                    Tick(Opt.StepFrames);
                    break;
                }
            case "pause": Engine.Pause(true); Tick(Opt.StepFrames); break;
            case "resume": Engine.Pause(false); Tick(Opt.StepFrames); break;
            case "wait":
                {
                    if (!int.TryParse(arg, out int n) || n < 0) { Out.WriteLine("[host] wait N: N frames"); return true; }
                    Wait(n);
                    break;
                }
            case "show": Out.Write(Show()); break;
            case "quit": Quit(); return false;
            default: Out.WriteLine("[host] " + Help); break;
        }
        if (Application.IsQuitRequested) { Quit(); return false; }
        return true;
    }

    /// <summary>Ends the run as the engine does: OnApplicationQuit, then the scene is destroyed (Main.OnDestroy).</summary>
    public void Quit()
    {
        Engine.Quit();
        Report();
        Out.WriteLine("[host] quit: OnApplicationQuit sent, the scene destroyed (OnDestroy sent to Main and the rest)");
    }

    public void Dispose()
    {
        Engine.LogWritten -= OnLog;
        Server?.Dispose();
        Server = null;
        GameServer?.Dispose();
        GameServer = null;
    }
}

/*
 * Starts each tool scene by name on a Host that shares one temp data folder, and drives it with
 * typed commands such as gui, guitype, guislide and drag. Each test then checks the scene objects,
 * labels, buttons or log that the scene's code changed. Tool builds and starts the host, and Done
 * asserts that the engine logged no errors before disposing it, so every test ends through Done.
 * Label and the button checks read what the scene drew through GUI.Labels and GUI.Buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The tool scenes: each started by its class name as the start example does, driven through
// its OnGUI controls by the typed input, and checked by the state its own code changed.
public class ToolSceneTests
{
    /// <summary>
    /// One data folder for the whole class, named by a GUID so each run starts from a new one.
    /// </summary>
    static readonly string Data = Path.Combine(Path.GetTempPath(), "tool-tests", Guid.NewGuid().ToString("N"));

    static Host Tool(string name, int gamePort = 0)
    {
        // Only CreateNewRole passes a non-zero gamePort, because it needs the host's game server.
        var host = new Host(new HostOptions { DataDir = Data, Out = null, GamePort = gamePort });
        host.Start(name);
        return host;
    }

    static void Done(Host host) { Assert.Empty(Engine.Errors); host.Dispose(); }

    static bool Label(string text) => GUI.Labels.Contains(text);

    [Fact]
    public void TestUITranslatesTheLabelsUnderIt()
    {
        var host = Tool("TestUI");
        var label = GameObject.Find("TestUI/L01").GetComponent<UILabel>();
        // The label starts out holding the raw @24501@ key; waiting until it changes gives the
        // translation time to load.
        Assert.True(host.RunUntil(() => label.text != "@24501@", 30));
        Assert.Equal("Choose a server", label.text);
        Assert.Equal("[0000ff]Ready[-]", GameObject.Find("TestUI/L03").GetComponent<UILabel>().text);
        Done(host);
    }

    [Fact]
    public void TestLoadSaveAddsAndDeletesTheLoadedModel()
    {
        var host = Tool("TestLoadSave");
        host.Command("gui Add");
        Assert.True(host.RunUntil(() => GameObject.Find("C01102(Clone)") != null, 30));
        // The loaded model's yaw must be 135 degrees, compared to two decimal places.
        Assert.Equal(135f, GameObject.Find("C01102(Clone)").transform.eulerAngles.y, 2);
        host.Command("gui Del");
        // Del removes the clone at once, with no further ticks.
        Assert.Null(GameObject.Find("C01102(Clone)"));
        host.Command("gui Clear");
        Done(host);
    }

    [Fact]
    public void TestCorMgrLoadsTheTypedResourceAndShowsTheAssetInfo()
    {
        var host = Tool("TestCorMgr");
        host.Command("guitype C01103");
        host.Command("gui Load");
        // A button named after the loaded resource appears once loading finishes; pressing that
        // button below removes it again.
        Assert.True(host.RunUntil(() => GUI.Buttons.Contains("C01103"), 30));
        host.Command("gui ShowInfo");
        Assert.Contains("GetList Num : 0", host.Log);
        host.Command("gui C01103");
        Assert.DoesNotContain("C01103", GUI.Buttons);
        Done(host);
    }

    [Fact]
    public void TestTalkStepsThroughTheTypedTalk()
    {
        var host = Tool("TestTalk");
        // Waits for the talk data to load so that the typed ID 1 can be found.
        Assert.True(host.RunUntil(() => GTalkData.Inst.GetCount() > 0, 30));
        host.Command("guitype 1");
        host.Command("gui 確定");
        Assert.True(Label("對話標題:First meeting") && Label("Welcome, commander.") && Label("對話中"));
        host.Command("gui 下一句");
        Assert.True(Label("Welcome, commander.") && Label("Where am I?"));
        // Each press shows the next line, and after three presses the last line and the closing
        // label are drawn.
        host.Command("gui 下一句");
        host.Command("gui 下一句");
        Assert.True(Label("At the gate of the city.") && Label("對話結束"));
        Done(host);
    }

    [Fact]
    public void PreviewModelToolLoadsTurnsScalesAndAnimatesTheModel()
    {
        var host = Tool("PreviewModelTool");
        host.Command("gui C01102");
        var model = GameObject.Find("FixPosition/C01102(Clone)");
        host.Command("gui attack");
        Assert.True(model.animation.IsPlaying("B0001@attack"));
        // A 30-pixel horizontal drag must leave FixPosition at 350 degrees yaw, and the model
        // turns with it as its child.
        host.Command("drag 500 300 530 300");
        Assert.Equal(350f, GameObject.Find("FixPosition").transform.eulerAngles.y, 2);
        // Slider value 2 must show up as a model scale of 2 on x.
        host.Command("guislide 2");
        Assert.Equal(2f, model.transform.localScale.x);
        Done(host);
    }

    [Fact]
    public void PreviewEffectLoadsPlaysAndClearsTheEffectAndSetsTheScene()
    {
        var host = Tool("PreviewEffect");
        host.Command("gui E00001");
        var sp = GameObject.Find("Sp").transform;
        // Loading places the effect as the only child of Sp; the reset button later empties Sp
        // again.
        Assert.Equal(1, sp.childCount);
        host.Command("gui play");
        Assert.True(GameObject.Find("Sp/E00001(Clone)/Anim").animation.IsPlaying("E00001@play"));
        host.Command("gui TB003");
        Assert.Equal("TB003", GameObject.Find("Scene").GetComponent<Renderer>().sharedMaterial.mainTexture.name);
        host.Command("gui 重置");
        Assert.Equal(0, sp.childCount);
        Done(host);
    }

    [Fact]
    public void BattleTestScenePlaysTheFightAndTheEffectTest()
    {
        var host = Tool("BattleTestScene");
        // Waits up to 60 for the scene's setup to draw its action label before fighting.
        Assert.True(host.RunUntil(() => Label("動作: Attack"), 60));
        var me = GameObject.Find("BattlePoint/L1/C01102").transform;
        host.Command("gui Fight!!");
        Assert.Equal(4.3f, me.position.x, 2); // moved in front of the rival (R1 at x 3)
        // The hit effect must appear on the rival, and once the Fight button is back the fighter
        // stands at x -3 again.
        Assert.True(host.RunUntil(() => GameObject.Find("BattlePoint/R1/C01102/E00002(Clone)") != null, 10));
        Assert.True(host.RunUntil(() => GUI.Buttons.Contains("Fight!!"), 10));
        Assert.Equal(-3f, me.position.x, 2);
        // Counting EffectControl objects before and after the effect test shows that it adds
        // exactly one.
        int effects = Engine.Objects.Count(g => g.GetComponent<EffectControl>() != null);
        host.Command("gui 特效測試!!");
        Assert.Equal(effects + 1, Engine.Objects.Count(g => g.GetComponent<EffectControl>() != null));
        Done(host);
    }

    [Fact]
    public void CreateNewRoleSendsTheRoleTypedAndChosen()
    {
        // Binding port 0 lets the OS choose a free port, and stopping the listener at once frees
        // that port for the host's game server.
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var host = Tool("CreateNewRole", port);
        var log = new List<string>();
        // The server callback and the RunUntil check both touch log, so both take the lock.
        host.GameServer.Log = s => { lock (log) log.Add(s); };
        host.Command("gui FEMALE");
        host.Command("guitype Alice");
        host.Command("gui Create");
        Assert.True(Label("CreateIng"));
        // The server must log the typed name with sex 1, the value sent after FEMALE was chosen.
        Assert.True(host.RunUntil(() => { lock (log) return log.Contains("create role 'Alice', sex 1"); }, 10));
        // Closes the game socket before Done disposes the host.
        GSocket.Disconnect();
        Done(host);
    }
}

using System;
using System.IO;
using System.Text.Json.Nodes;
using StandIn.Servers;
using UnityEngine;
using WelbeTec.DesignPattern;
using Xunit;

/// <summary>What the screen tests do around the game: start it with a game-server stand-in of its own (a free port)
/// holding the given accounts, log in with the client's own 1,71, and feed the server's replies.</summary>
static class Client
{
    /// <summary>Writes the accounts to a fresh data folder, starts the game-server stand-in on them and Main with the
    /// shipped files, plays the start, connects GSocket and sends the 1,71 login of the first account.</summary>
    public static (Host, GameServerStandIn) Login(string accounts, TextWriter log = null, double start = 60, Action<string> serverLog = null)
    {
        string data = Path.Combine(Path.GetTempPath(), "screen-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        string file = Path.Combine(data, "accounts.json");
        File.WriteAllText(file, accounts);
        var host = new Host(new HostOptions { DataDir = data, GamePort = 0, Out = log });
        var server = new GameServerStandIn(0, file) { Log = serverLog ?? (s => { }) }.Start();
        host.Start();
        Assert.True(host.RunStart(start));
        Assert.True(GSocket.Connect("127.0.0.1", server.Port));
        var account = JsonNode.Parse(accounts)[0];
        TPacket.PushDWord(1019); TPacket.PushByte(1); TPacket.PushByte(0);
        TPacket.PushString((string)account["Account"]); TPacket.PushString((string)account["Password"]); TPacket.PushByte(1);
        GSocket.SendMsg(1, 71);
        return (host, server);
    }

    /// <summary>The seed accounts of the start example (start/accounts.json): demo01, then role01.</summary>
    public static JsonNode SeedAccounts() => JsonNode.Parse(File.ReadAllText(Path.Combine(Host.FindRoot(), "start", "accounts.json")));

    /// <summary>The text of a shown label.</summary>
    public static string Text(string path)
    {
        var go = GameObject.Find(path);
        Assert.True(go != null, "no shown node " + path);
        return go.GetComponent<UILabel>().text;
    }

    /// <summary>A tap on a shown node, as the start example's "click" does.</summary>
    public static void Click(Host host, string path)
    {
        Assert.True(GameObject.Find(path) != null, "no shown node " + path);
        Assert.True(host.Command("click " + path));
    }

    static UI107_Celebration Cel => MonoSingleton<UIManager>.Inst.GetUIComponent(107) as UI107_Celebration;

    /// <summary>The celebration screen on event id's page (UI002_Main.GoCelebration's way: NextPage(107, id)).</summary>
    public static void OpenPage(Host host, CelebrationSys.CelID id)
    {
        MonoSingleton<UIManager>.Inst.NextPage(107, (int)id);
        host.Tick(5);
        Assert.Equal((int)id, Cel.GetNowCelID);
    }

    /// <summary>Label n of the celebration page.</summary>
    public static string PageLabel(int n) => Text(string.Format("UI107/G04/G01/L{0:00}", n));

    /// <summary>Page button n as its click reaches UI107 (ButtonCkick, the buttons' UIBtnMsg target).</summary>
    public static void PageButton(Host host, int n)
    {
        Cel.ButtonCkick(Cel.transform.Find(string.Format("G04/G03/B{0:00}", n)).gameObject);
        host.Tick(5);
    }

    /// <summary>A reply from the server, queued in GSocket's command ring as TPacket.SocketRead does and
    /// dispatched by Main.Update in the next frames.</summary>
    public static void Feed(Host host, byte msg, byte sub, byte[] b, int frames = 3)
    {
        ref var c = ref GSocket.Cmds;
        c.Cmds[c.Tail] = new TNetMsg { MsgNo = msg, SubNo = sub, Value = new ByteArray { Data = b.Length == 0 ? new byte[1] : b, Size = b.Length } };
        c.Tail = (c.Tail + 1) % c.Cmds.Length;
        host.Tick(frames);
    }
}

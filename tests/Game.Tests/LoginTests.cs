using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Login to the main screen (issue 6): Main with the download server and the game-server stand-in on 127.0.0.1:15800,
// driven by the start example's typed input; the seed account demo01 is start/accounts.json.
public class LoginTests : IDisposable
{
    Host host;

    static string NewDir()
    {
        string d = Path.Combine(Path.GetTempPath(), "login-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    void Start(string data = null, string redirect = null)
    {
        // the client connects to 15800 only: wait while another program on this machine holds it
        for (int i = 0; i < 120; i++)
            try { var l = new TcpListener(IPAddress.Loopback, GameServerStandIn.DefaultPort); l.Start(); l.Stop(); break; }
            catch (SocketException) { Thread.Sleep(500); }
        host = new Host(new HostOptions { DataDir = data ?? NewDir(), Out = null, GamePort = GameServerStandIn.DefaultPort, Redirect = redirect });
        host.Start();
        // GSocket's state is static: a login starts from a fresh process's (no socket, no request pending)
        GSocket.Disconnect();
        GSocket.ProtocalFlag = false;
        Assert.True(host.RunStart(60));
    }

    void Do(params string[] lines) { foreach (var l in lines) host.Command(l); }
    bool Until(Func<bool> done) => host.RunUntil(done, 40);
    static bool Shown(int ui) => Host.OpenScreen(ui) != null;
    static string Label(string path) => GameObject.Find(path)?.GetComponent<UILabel>().text;
    int Count(byte msg, byte sub) => host.GameServer.Received.Count(f => f.MsgNo == msg && f.SubNo == sub);

    static readonly string[] AccountPage = { "click UI005/G01/B005001", "click UI006/G03/B006003", "click UI005/G01/B005003" };
    static string[] Account(string acc, string pwd, string again) =>
        new[] { "type UI007/G02/I01 " + acc, "type UI007/G02/I02 " + pwd, "type UI007/G02/I03 " + again, "click UI007/G02/B007005" };

    public void Dispose()
    {
        host?.Quit();
        host?.Dispose();
    }

    // ---- the jobs --------------------------------------------------------------------------------------
    [Fact]
    public void AccountLoginReachesTheMainScreenWithTheRole()
    {
        Start();
        Do(AccountPage);
        Do(Account("demo01", "demo1234", "demo1234"));
        Assert.True(Until(() => Shown(73) && Count(1, 86) == 1 && Count(15, 5) == 1 && Count(1, 99) == 1));
        Do("click UI073/G01/B073001");
        Assert.True(Until(() => Shown(2)));
        Assert.True(Shown(64));
        Assert.Equal("Demo", Label("UI002/L002006"));
        Assert.Equal("5", Label("UI002/G05/L002002"));
        Assert.Equal("1200", Label("UI002/L002008"));
        Assert.Equal(10001u, GPlayerData.Inst.GetManID());
        foreach (var (m, n) in new[] { (1, 71), (15, 4), (15, 5), (1, 99), (10, 9), (1, 86) }) Assert.True(Count((byte)m, (byte)n) >= 1, m + "," + n);
        host.Tick(600); // past the watchdog's 15 s: every request was answered, so no busy screen and no return to login
        Assert.False(GSocket.ProtocalFlag);
        Assert.False(Shown(9));
        Assert.True(Shown(2));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ANewAccountLogsInAgainFromTheSavedAccountPanel()
    {
        string data = NewDir();
        Start(data);
        Do(AccountPage);
        Do(Account("tester1", "secret12", "secret12"));
        Assert.True(Until(() => Shown(8)));
        host.Quit();
        host.Dispose();

        Start(data); // the account is kept by the server, the last login by the client's PlayerPrefs
        Assert.Equal("Account: tester1", Label("UI005/G03/G02/L01"));
        Do("click UI005/G03/B005005");
        Assert.True(Until(() => Shown(8)));
        Assert.Equal(1, Count(1, 71));
    }

    [Fact]
    public void ANewRoleIsCreatedAndTheTutorialOpens()
    {
        Start();
        Do(AccountPage);
        Do(Account("newbie1", "secret12", "secret12"));
        Assert.True(Until(() => Shown(8)));
        Do("type UI008/I01 Hero", "click UI008/B008004");
        Assert.True(Until(() => Shown(70))); // 1,72 -> intro movie -> 1,77 -> 1,71 code 1: tutorial flag 0, no COURSE flag
        Assert.Equal(1, Count(1, 72));
        Assert.Equal(1, Count(1, 77));
        Assert.Equal("Hero", GPlayerData.Inst.GetName());
        Assert.Equal(GTextConst.Inst[160500], Label("UI070/G01/L070001"));

        UIManager.Inst.OpenUI(69); // the leader choice, as a follow-tutorial step opens it
        Do("click UI069/G02/B069002", "click UI069/B069004");
        // 1,78 [1]: the main screen and the big map open and the tutorial goes on to its next step (the first battle)
        Assert.True(Until(() => Count(1, 78) == 1 && Shown(64) && Label("UI070/G01/L070001") == GTextConst.Inst[160501]));
        Assert.Contains("\"LeaderChoice\": 1", File.ReadAllText(Path.Combine(host.Opt.DataDir, "accounts.json")));
    }

    [Fact]
    public void FacebookLoginFailsOnTheSignInStandIn()
    {
        Start();
        Do("click UI005/G01/B005001", "click UI006/G03/B006003", "click UI005/G01/B005002");
        Assert.Equal("Sign in with Facebook", Label("UI005/G02/B005004/L01"));
        Do("click UI005/G02/B005004", "wait 30");
        Assert.True(Shown(5));
        Assert.False(Shown(9));
        Assert.Contains(host.Log, l => l.Contains("Facebook is not available"));
        Assert.Empty(host.GameServer.Received);
    }

    [Fact]
    public void AGatewayRedirectReconnectsAndLogsInAgain()
    {
        Start(redirect: "127.0.0.1");
        Do(AccountPage);
        Do(Account("demo01", "demo1234", "demo1234"));
        Assert.True(Until(() => Shown(73)));
        Assert.Equal(2, Count(1, 71));
        Assert.Equal("Demo", GPlayerData.Inst.GetName());
    }

    // ---- the rules under them ------------------------------------------------------------------------------
    [Theory]
    [InlineData("", "secret12", "secret12", 24001u)]          // empty account
    [InlineData("test1", "secret12", "secret12", 24001u)]     // account shorter than 6 letters: the same text
    [InlineData("tester1", "abc", "abc", 24084u)]             // short password
    [InlineData("tester1", "secret12", "secret13", 24084u)]   // the passwords differ
    [InlineData("tester1", "secret12", "", 24003u)]           // the password not repeated
    public void CreateAccountChecksShowTheirTextAndSendNothing(string acc, string pwd, string again, uint text)
    {
        Start();
        Do(AccountPage);
        Do(Account(acc, pwd, again));
        Do("wait 20");
        Assert.Equal(GTextConst.Inst[text], Label("UI003/L003001"));
        Assert.True(Shown(7));
        Assert.Empty(host.GameServer.Received);
    }

    [Theory]
    [InlineData("", 24008u)]                  // no name
    [InlineData("myspamlinkhero", 24007u)]    // a word of the IllegalName table
    [InlineData("Averyveryverylongname", 24058u)] // longer than UIInputChecker allows
    public void RoleNameChecksShowTheirTextAndSendNothing(string name, uint text)
    {
        Start();
        Do(AccountPage);
        Do(Account("tester2", "secret12", "secret12"));
        Assert.True(Until(() => Shown(8)));
        Do("type UI008/I01 " + name, "click UI008/B008004", "wait 20");
        Assert.Equal(GTextConst.Inst[text], Label("UI003/L003001"));
        Assert.True(Shown(8));
        Assert.Equal(0, Count(1, 72));
    }
}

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

// Login to the main screen: Main with the download server and the game-server stand-in on 127.0.0.1:15800,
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

    /// <summary>A listener on 15800, the only port the client connects to: waits while another program on this machine holds it.</summary>
    static TcpListener Listen()
    {
        for (int i = 0; ; i++)
            try { var l = new TcpListener(IPAddress.Loopback, GameServerStandIn.DefaultPort); l.Start(); return l; }
            catch (SocketException) when (i < 120) { Thread.Sleep(500); }
    }

    /// <summary>Starts Main with the game-server stand-in on 15800, or (server false) with none: the test listens there itself.</summary>
    void Start(string data = null, string redirect = null, bool server = true)
    {
        if (server) Listen().Stop();
        host = new Host(new HostOptions { DataDir = data ?? NewDir(), Out = TextWriter.Synchronized(log), GamePort = server ? GameServerStandIn.DefaultPort : 0, Redirect = redirect });
        host.Start();
        Assert.True(host.RunStart(60));
    }

    readonly StringWriter log = new StringWriter();
    /// <summary>True once the host's output (the game-server stand-in's log among it) holds text.</summary>
    bool Said(string text) { lock (host.Opt.Out) return log.ToString().Contains(text); }

    void Do(params string[] lines) { foreach (var l in lines) host.Command(l); }
    bool Until(Func<bool> done) => host.RunUntil(done, 40);
    static bool Shown(int ui) => Host.OpenScreen(ui) != null;
    static string Label(string path) => GameObject.Find(path)?.GetComponent<UILabel>().text;
    int Count(byte msg, byte sub) => host.GameServer.Received.Count(f => f.MsgNo == msg && f.SubNo == sub);

    static readonly string[] AccountPage = { "click UI005/G01/B005001", "click UI006/G03/B006003", "click UI005/G01/B005003" };
    static string[] Account(string acc, string pwd, string again) =>
        new[] { "type UI007/G02/I01 " + acc, "type UI007/G02/I02 " + pwd, "type UI007/G02/I03 " + again, "click UI007/G02/B007005" };

    /// <summary>The test as the game server on 15800: takes the client's connection and reads and writes frames by hand.</summary>
    sealed class Peer : IDisposable
    {
        readonly TcpListener listener = Listen();
        Socket socket;
        Socket Client => socket ??= listener.AcceptSocket();

        /// <summary>The next frame from the client as "MsgNo,SubNo" (its payload skipped); null once the client has closed the connection.</summary>
        public string Read()
        {
            Client.ReceiveTimeout = 10000;
            var h = Take(6);
            return h == null || Take(BitConverter.ToUInt16(h, 2) - 6) == null ? null : h[4] + "," + h[5];
        }

        byte[] Take(int n)
        {
            var b = new byte[n];
            for (int at = 0, r; at < n; at += r)
                if ((r = Client.Receive(b, at, n - at, SocketFlags.None)) == 0) return null;
            return b;
        }

        public void Send(byte msg, byte sub, params byte[] payload)
        {
            var f = new byte[6 + payload.Length];
            BitConverter.GetBytes(GameServerStandIn.Magic).CopyTo(f, 0);
            BitConverter.GetBytes((ushort)f.Length).CopyTo(f, 2);
            f[4] = msg;
            f[5] = sub;
            payload.CopyTo(f, 6);
            Client.Send(f);
        }

        public void Dispose() { socket?.Close(); listener.Stop(); }
    }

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
        Assert.Contains(host.Log, l => l.StartsWith("Error Response:"));   // the sign-in's failure, as LoginManager logs it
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

    /// <summary>Logs the seed account demo01 in through the account page and closes the notice board: the main screen shows.</summary>
    void LogIn()
    {
        Start();
        Do(AccountPage);
        Do(Account("demo01", "demo1234", "demo1234"));
        Assert.True(Until(() => Shown(73)));
        Do("click UI073/G01/B073001");
        Assert.True(Until(() => Shown(2)));
    }

    [Fact]
    public void APauseOfThreeMinutesGoesBackToLoginAndAShortOneStays()
    {
        LogIn();
        Do("resume");                                // a resume with no pause before it, as the app's first start sends
        Assert.True(Shown(2));
        Do("pause", "resume");
        Assert.True(Until(() => Count(1, 10) == 1)); // the pause tells the server
        Assert.True(Shown(2));
        Assert.Equal(0, Count(1, 9));

        // Main compares System.DateTime.Now, which a test cannot move: the pause's start, kept by Main, is set three minutes back
        Do("pause");
        var main = GameObject.Find("Main").GetComponent<Main>();
        var start = typeof(Main).GetField("pauseTrueTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        start.SetValue(main, ((DateTime)start.GetValue(main)).AddMinutes(-3));
        Do("resume");
        Assert.Equal(GTextConst.Inst[24035], Label("UI003/L003001"));
        Assert.True(Shown(5));
        Assert.False(Shown(2));
        Assert.True(Until(() => Said("logout, ManID 10001")));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("click UI002/G03/B002013", "click UI068/G01/B068008")] // the settings screen's back-to-login button
    [InlineData("quit")]                                                 // the program ends: Main.OnDestroy
    public void LogoutSendsTheManId(params string[] input)
    {
        LogIn();
        Do(input);
        Assert.True(Until(() => Said("logout, ManID 10001")));
        Assert.Equal(1, Count(1, 9));
        if (input.Length > 1) Assert.True(Shown(5) && !Shown(2) && !Shown(68));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADroppedConnectionShowsItsMessageAndGoesBackToLogin()
    {
        LogIn();
        host.GameServer.Stop(); // the server closes the socket
        Assert.True(Until(() => Said("client disconnected")));
        Do("pause"); // the next message sent fails
        Assert.Equal(GTextConst.Inst[24036], Label("UI003/L003001"));
        Assert.True(Shown(5));
        Assert.False(Shown(2));
        Assert.Null(GSocket.FSocket);

        // with the server back, a message sent without a socket connects to the last server and logs in again
        using (var back = new GameServerStandIn(GameServerStandIn.DefaultPort, Path.Combine(host.Opt.DataDir, "accounts.json")) { Log = s => { } }.Start())
        {
            Do("resume", "pause");
            Assert.True(Until(() => Shown(73)));
            Assert.Equal("1,71", back.Received[0].MsgNo + "," + back.Received[0].SubNo); // the login again (the pause's 1,10 is dropped)
        }
        Assert.Empty(Engine.Errors);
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

    [Theory]
    [InlineData(2, "Wrong account or password.")]
    [InlineData(4, "Request failed, error 4")]
    [InlineData(6, "Request failed, error 6")]
    [InlineData(7, "This account cannot log in right now.")]
    [InlineData(9, "The server is not open right now. Please try again later.")]
    [InlineData(11, "Login refused by the server.")]
    [InlineData(12, "Request failed, error 12-3")] // 12 carries one more byte (3 here), shown after a dash
    public void LoginErrorCodesShowTheirText(byte code, string text)
    {
        using var server = new Peer();
        Start(server: false);
        Do(AccountPage);
        Do(Account("demo01", "demo1234", "demo1234"));
        Assert.True(Until(() => GSocket.ProtocalFlag)); // the login sent (after the data check), waiting
        Assert.True(Shown(9));
        Assert.Equal("1,71", server.Read());
        server.Send(1, 71, code == 12 ? new byte[] { 12, 3 } : new[] { code });
        Assert.True(Until(() => !GSocket.ProtocalFlag));
        Assert.Equal(text, Label("UI003/L003001"));
        Assert.False(Shown(9));
        Assert.True(Shown(7));
        Assert.False(Shown(2));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnUnansweredRequestGoesBackToLoginAfterFifteenSeconds()
    {
        using var server = new Peer();
        Start(server: false);
        Do(AccountPage);
        Do(Account("demo01", "demo1234", "demo1234"));
        Assert.True(Until(() => GSocket.ProtocalFlag));
        Assert.Equal("1,71", server.Read()); // the login, never answered
        host.Tick(14 * 30);
        Assert.True(GSocket.ProtocalFlag && Shown(9) && Shown(7));
        Assert.True(Until(() => !GSocket.ProtocalFlag));
        Assert.Equal(GTextConst.Inst[24035], Label("UI003/L003001"));
        Assert.False(GSocket.ProtocalFlag);
        Assert.True(Shown(5));
        Assert.False(Shown(7));
        Assert.Equal("1,9", server.Read()); // the client logs out and closes the connection
        Assert.Null(server.Read());
        Assert.Null(GSocket.FSocket);
        Assert.Empty(Engine.Errors);
    }
}

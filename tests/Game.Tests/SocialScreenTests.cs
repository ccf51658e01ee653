using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using WelbeTec.DesignPattern;
using Xunit;

/// <summary>One game for the whole class: Main started with the shipped files, the account talk01 (5 diamonds,
/// two big speakers) logged in on a game-server stand-in of its own.</summary>
public sealed class SocialGame : IDisposable
{
    public readonly Host Host;
    public readonly GameServerStandIn Server;

    public SocialGame()
    {
        (Host, Server) = Client.Login("[{\"Account\":\"talk01\",\"Password\":\"talk1234\",\"LeaderChoice\":0,\"Role\":{\"ManID\":10001,\"Name\":\"Talker\"," +
            "\"Sex\":1,\"Level\":{\"Lv\":5,\"Exp\":0},\"Money\":1000,\"KeepData\":{\"GoldMoney\":{\"Real\":5}},\"BagAy\":[{\"ID\":22042,\"NumStack\":2}]},\"Flags\":[6]}]", start: 90);
        Assert.True(Host.RunUntil(() => GPlayerData.Inst.GetManID() != 0, 20));
        Assert.True(Host.RunUntil(() => GData.Inst.CheckServerTime() && Host.OpenScreen(64) != null, 20));   // the clock (1,99) and the map
        Host.Wait(5);
    }

    public void Dispose()
    {
        string log = Environment.GetEnvironmentVariable("SOCIAL_LOG");
        if (log != null) File.WriteAllLines(log, Host.Log.Concat(Engine.Errors.Select(e => "[error] " + e)));
        GSocket.Disconnect();
        Server.Dispose();
        Host.Dispose();
    }
}

// The social side: the preview box and MyCard, talk, Facebook invite, the web view and the web callbacks on
// Main, notifications, account reset, floating and central messages, countdowns and screen switches; each run
// from the logged-in game, its request sent to the game-server stand-in, a reply fed through GSocket's dispatch.
public class SocialScreenTests : IClassFixture<SocialGame>
{
    readonly SocialGame g;
    Host host => g.Host;

    public SocialScreenTests(SocialGame game)
    {
        g = game;
        foreach (int ui in new[] { 1, 68, 103, 108, 115, 118 }) MonoSingleton<UIManager>.Inst.CloseUI(ui);   // left open by a failed test
        try { MonoSingleton<UIManager>.Inst.ReturnToMainUI(); } catch (NullReferenceException) { }
        host.RunUntil(() => Host.OpenScreen(3) == null, 3);      // the last central message gone
        GSocket.ProtocalFlag = false;
        CentralMsgSys.Inst.ShowMsg = string.Empty;
    }

    // ---- helpers ---------------------------------------------------------------------------------------
    void Feed(byte msg, byte sub, Payload p) => Client.Feed(host, msg, sub, p.ToArray());


    int Mark() => g.Server.Received.Length;

    /// <summary>The frames the server received since the mark, as "msg,sub:size"; waits for expect (or a moment).</summary>
    List<string> Sent(int mark, string expect = null)
    {
        Func<List<string>> now = () => g.Server.Received.Skip(mark).Select(f => f.MsgNo + "," + f.SubNo + ":" + f.Size).ToList();
        host.RunUntil(() => expect != null && now().Any(s => s.StartsWith(expect)), expect == null ? 0.3 : 5);
        return now();
    }

    void Click(string path) => Client.Click(host, path);
    void Type(string path, string text) { Assert.NotNull(GameObject.Find(path)); Assert.True(host.Command("type " + path + " " + text)); }

    static string Text(string path) => Client.Text(path);

    /// <summary>The central message shown now (UI003), empty when none.</summary>
    static string Central => GameObject.Find("UI003/L003001")?.GetComponent<UILabel>().text ?? "";

    static string T(uint id) => GTextConst.Inst[id];

    // ---- the jobs -------------------------------------------------------------------------------------------
    [Fact]
    public void PreviewBoxShowsAPrizeAndItsHint()
    {
        ItemSys.Inst.ShowPrizePreview(5001);                      // as the bag's and the VIP pack's preview buttons
        host.Tick(3);
        Assert.NotNull(Host.OpenScreen(103));
        Assert.Equal(T(26003), Text("UI103/G01/L103001"));
        Assert.Equal("[19cfff]Big speaker[-]", Text("UI103/G03/G02/G01/L01"));   // colour of ColorLv 2
        Assert.Equal("x2", Text("UI103/G03/G02/G01/L02"));
        Assert.Null(GameObject.Find("UI103/G03/G02/G02"));      // one prize: the second cell hidden
        Assert.Null(GameObject.Find("UI103/G02"));              // no MyCard entry on this page
        Click("UI103/G03/G02/G01/G02");                          // the icon: HintSys opens the hint of a plain item
        Assert.NotNull(Host.OpenScreen(108));
        Assert.Contains(Host.OpenScreen(108).GetComponentsInChildren<UILabel>(), l => (l.text ?? "").Contains("Big speaker"));
        MonoSingleton<UIManager>.Inst.CloseUI(108);
        Click("UI103/B103001");                                  // back
        Assert.Null(Host.OpenScreen(103));
        Assert.Empty(PreviewBoxSys.Inst.PreviewList);
    }

    [Fact]
    public void MyCardChecksTheCardSendsItAndBuysPointsThatTheStoreLeavesUnpaid()
    {
        Click("UI002/B002003");                                  // the main screen's VIP button
        Click("UI102/B01");                                      // the point shop page
        Click("UI102/G04/B01");                                  // MyCard
        Assert.NotNull(Host.OpenScreen(103));
        Assert.Null(Host.OpenScreen(102));
        Assert.Null(GameObject.Find("UI103/G03"));
        Assert.Null(GameObject.Find("UI103/G02/L02"));           // the card inputs stay hidden on this page
        Assert.Equal("Buy points", Text("UI103/G02/B103004/L01"));

        // the card check and request of MyCardSys (the page's DoBuyMyCard hands it the two inputs)
        int mark = Mark();
        MyCardSys.Inst.SendCode("1234", "abcd");
        Assert.Equal(T((uint)eUITextType.MASTER_MYCARD_ERROR_6), Central);   // both must be 16 characters
        Assert.Empty(Sent(mark));
        MyCardSys.Inst.SendCode("MC12345678901234", "PW12345678901234");
        Assert.Contains("4,168:70", Sent(mark, "4,168"));       // word 2 + two 16-character strings
        Feed(4, 168, new Payload().W(2).B(0));                   // the card was accepted
        Assert.Equal("The points were added.", Central);

        Click("UI103/G02/B103004");                              // to the point list
        Assert.Null(GameObject.Find("UI103/G02"));
        Assert.Contains("NT$ 195", Text("UI103/G03/G02/G02/L01"));
        Assert.Equal("150 points", Text("UI103/G03/G02/G02/L02"));
        Assert.Contains("NT$ 3160", Text("UI103/G03/G06/G02/L01"));   // row 4, the last slot
        mark = Mark();
        Click("UI103/G03/G02/G02");                              // 150 points for NT$ 195
        Assert.Contains("StoreFacade: purchase not completed, payment not completed", host.Log);
        Assert.Empty(Sent(mark));
        Click("UI103/B103001");                                  // back to the MyCard page
        Assert.NotNull(GameObject.Find("UI103/G02/B103004"));
        Click("UI103/B103001");
        Assert.Null(Host.OpenScreen(103));
    }

    [Fact]
    public void TalkSendsALineWithASpeakerAndShowsTheBoard()
    {
        Click("UI002/G03/B002016");                               // the main screen's chat button
        Assert.NotNull(Host.OpenScreen(115));
        Assert.Equal("2", Text("UI115/G02/L115001"));             // the big speakers held
        int mark = Mark();
        Type("UI115/G02/I01", "Hello all");
        Assert.Equal("Hello all", Text("UI115/G02/I01/L115002"));
        Click("UI115/G02/B115002");
        Assert.Contains("8,1:21", Sent(mark, "8,1"));             // the line and the kind Valet
        Assert.Equal("", Text("UI115/G02/I01/L115002"));
        Assert.True(TalkSys.Inst.IsDown);
        Feed(8, 1, new Payload().B(1));                           // sent
        Assert.False(TalkSys.Inst.IsDown);
        Feed(8, 20, new Payload().B(2, 1).S("Talker").B(3).S("Hello all").B(2).S("Server restarts at noon."));
        Assert.Equal("Talker", Text("UI115/G03/G01/G01/G02/L01"));
        Assert.Equal("VIP 3", Text("UI115/G03/G01/G01/G02/L02"));
        Assert.Equal("Hello all", Text("UI115/G03/G01/G01/G02/L03"));
        Assert.Equal("System", Text("UI115/G03/G01/G01/G03/L01"));
        Assert.Equal("", Text("UI115/G03/G01/G01/G03/L02"));      // VIP 255: none shown
        Assert.Equal("Server restarts at noon.", Text("UI115/G03/G01/G01/G03/L03"));
        Click("UI115/B115001");
        Assert.Null(Host.OpenScreen(115));
    }

    [Fact]
    public void FBInviteShowsTheTiersAndSendsTheInviteTheWebPageReports()
    {
        Feed(8, 8, new Payload().B(1).S("friend-1"));            // the friends invited so far: opens the list
        Assert.NotNull(Host.OpenScreen(118));
        Assert.Contains("friend-1", MonoSingleton<FBFriendSys>.Inst.FBInviteID);
        Assert.Equal("Friends invited: 0", Text("UI118/G02/L01"));
        Assert.StartsWith("Invite 1 friends: ", Text("UI118/G03/G01/G01/G01/L01"));
        Assert.EndsWith("Big speaker[-] x2", Text("UI118/G03/G01/G01/G01/L01"));
        Assert.Equal("x1", Text("UI118/G03/G01/G01/G02/L02"));
        host.Wait(10);                                            // the friend list: Facebook is not reachable
        Assert.Null(MonoSingleton<FBFriendSys>.Inst.FriendAy);
        Assert.Null(GameObject.Find("UI118/G04/G01/G02"));

        // the web page's invite dialog answers through Main (Unity's SendMessage to the object named Main), for the
        // friend row pressed before it (FBFriendSys.CurClick, set by the row's DoSelect)
        var row = Host.OpenScreen(118).GetComponentsInChildren<UIBtnMsg>(true).First(b => b.name == "B01");
        MonoSingleton<FBFriendSys>.Inst.CurClick = row;
        int mark = Mark();
        GameObject.Find("Main").SendMessage("WebFBInvite", "friend-2");
        Assert.Contains("8,101:19", Sent(mark, "8,101"));         // kind 1 and the friend's id
        Assert.Contains("friend-2", MonoSingleton<FBFriendSys>.Inst.FBInviteID);
        Assert.False(row.isEnabled);
        GameObject.Find("Main").SendMessage("WebFBInvite", "");   // the dialog was closed
        Assert.True(row.isEnabled);
        Feed(8, 9, new Payload().B(3));                           // a reward reply: bag full
        Assert.Equal(T(20125), Central);
        Click("UI118/G02/B118001");
        Assert.Null(Host.OpenScreen(118));
    }

    [Fact]
    public void WebViewLoadsAPageOfTheDownloadServerAndReportsAMissingOne()
    {
        var sprite = new GameObject("WebPage").AddComponent<UISprite>();
        WebViewSys.Inst.OpenWebPage(host.ServerUrl + "Version.txt", sprite, 100, Screen.width - 50, 40, Screen.height - 30);
        var view = sprite.GetComponent<UniWebView>();
        Assert.Equal(new UniWebViewEdgeInsets(30, 100, 40, 50), view.insets);   // top, left, bottom, right
        host.Wait(20);
        Assert.DoesNotContain(host.Log, l => l.StartsWith("Something wrong in webview loading"));
        WebViewSys.Inst.CloseWebView();
        host.Tick(1);
        Assert.Null(sprite.GetComponent<UniWebView>());

        WebViewSys.Inst.OpenWebPage(host.ServerUrl + "NoSuchPage.html", sprite, 0, Screen.width, 0, Screen.height);
        host.Wait(20);
        Assert.Contains(host.Log, l => l.StartsWith("Something wrong in webview loading: HTTP 404"));
        WebViewSys.Inst.CloseWebView();
        Assert.False(UniWebViewHelper.RunningOnRetinaIOS());
    }

    [Fact]
    public void MainWebCallbacksFinishAWebFacebookLoginAndAFeed()
    {
        var main = GameObject.Find("Main");
        main.SendMessage("WebFBLogin", "20");                     // no web login started: dropped
        host.Tick(2);
        Assert.Equal("", Central);

        GWebFBLogin.Login("friend");                              // the web page's sign-in, as a web build starts it
        host.Tick(2);
        Assert.NotNull(Host.OpenScreen(9));
        main.SendMessage("WebFBLogin", "20");
        host.Tick(2);
        Assert.Null(Host.OpenScreen(9));
        Assert.Equal("Facebook sign-in failed: no user.", Central);

        main.SendMessage("WebFBLogin", "2&Ann&fb-77&tok-77");     // the friend flow: FBFriendSys has no native token
        host.Tick(2);
        Assert.Equal("fb-77", GWebFBLogin.GetFBID());
        Assert.Equal("Ann", GWebFBLogin.GetFBName());
        Assert.Equal("Facebook sign-in failed: no access token.", Central);
        GWebFBLogin.Clear();

        int mark = Mark();
        main.SendMessage("WebFBFeed", "");                        // the feed dialog was closed: nothing claimed
        Assert.Empty(Sent(mark));
        main.SendMessage("WebFBFeed", "post-1");                  // shared: the doubled blessing prize is claimed
        Assert.Contains("4,26:3", Sent(mark, "4,26"));
        GSocket.ProtocalFlag = false;
    }

    [Fact]
    public void NotificationsAreScheduledAfterTheServerTimeAndSaved()
    {
        // the login's time reply (1,99) schedules them once; the ids are kept in the data folder
        string file = Path.Combine(Application.persistentDataPath, "NotificationsInfo.xml");
        Assert.True(host.RunUntil(() => File.Exists(file), 5));
        var saved = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, NotificationsSys.sNotifications>>(File.ReadAllText(file));
        Assert.Equal(15, saved.Count);                            // five slots a day, three days
        // each of the slots 11:55, 12:00, 17:55, 18:00 and 20:55 comes today if still ahead, else tomorrow, and twice more a
        // day apart: as seconds after the login, the five first ones lie within a day and keep the slots' distances
        var first = saved.Values.Select(n => n.DelayTime).Where(d => d < 86400).OrderBy(d => d).ToList();
        Assert.Equal(5, first.Count);
        Assert.All(saved.Values, n => Assert.Contains(n.DelayTime % 86400, first));
        long x = first.Single(d => new[] { 300L, 21600, 21900, 32400 }.All(o => first.Contains((d + o) % 86400)));
        DateTime login = GData.Inst.ServerDateTime;
        long toSlot = (long)((login.Date.AddHours(11).AddMinutes(55).AddSeconds(login.Second) - login).TotalSeconds + 86400) % 86400;
        Assert.InRange(toSlot, x - 600, x);                       // 11:55 seen from now: at most minutes after the login
        NotificationsSys.Inst.AddNotifications();                 // only once a run: the same ids
        Assert.Equal(saved.Keys.OrderBy(k => k), Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, NotificationsSys.sNotifications>>(File.ReadAllText(file)).Keys.OrderBy(k => k));
    }

    [Fact]
    public void MoveableTextRisesOverItsTargetAndReturnsToThePool()
    {
        var target = new GameObject("Target");
        target.transform.position = new Vector3(0.5f, 0.25f, 3f);
        MonoSingleton<MoveableTextSys>.Inst.ShowText(target, "+120 attack");
        var label = GameObject.Find("UIManager/MoveableTextRoot/MoveabelText").GetComponent<UILabel>();
        Assert.Equal("+120 attack", label.text);
        float y0 = label.transform.localPosition.y;
        host.Wait(70);                                            // more than the one second it rises
        Assert.False(label.gameObject.activeSelf);
        Assert.Equal(y0 + 60, label.transform.localPosition.y, 3);
        MonoSingleton<MoveableTextSys>.Inst.ShowText(target, "+5 speed");
        Assert.True(label.gameObject.activeSelf);                 // the same label, reused
        Assert.Equal("+5 speed", label.text);
        Assert.Single(GameObject.Find("UIManager/MoveableTextRoot").GetComponentsInChildren<UILabel>(true));
    }

    [Fact]
    public void CDTimeCountsACooldownDownEachSecondAndClosesItOnceOver()
    {
        var seen = new List<float>();
        var ob = new Observer<float>();
        GPlayerData.Inst.PowerCDTime = GData.Inst.ServerDateTime.AddSeconds(2.5);
        ob.Subscribe(MonoSingleton<CDTimeSys>.Inst.PowerCDTimeOB, seen.Add);
        host.RunUntil(() => false, 5);
        ob.Unsubscribe();
        Assert.True(seen.Count >= 2);
        Assert.Equal(seen.OrderByDescending(v => v), seen);
        Assert.True(seen[0] <= 2 && seen.Last() == 0);           // whole seconds left, down to 0, then closed
    }

    [Fact]
    public void SwitchDataFromTheServerLocksAScreenAndAStage()
    {
        Feed(9, 1, new Payload().J("{\"UI\":[115],\"Func\":[],\"Stage\":[{\"Chapter\":1,\"No\":2}]}"));
        Click("UI002/G03/B002016");                               // chat: locked
        Assert.Null(Host.OpenScreen(115));
        Assert.Equal(T(160451), Central);
        Assert.False(SwitchSys.Inst.CheckStage(1, 2));
        Assert.True(SwitchSys.Inst.CheckStage(1, 3));
        Feed(9, 1, new Payload().J("{\"UI\":[],\"Func\":[],\"Stage\":[]}"));
        Assert.True(SwitchSys.Inst.CheckUI(115) && SwitchSys.Inst.CheckStage(1, 2));
    }

    // ---- the rules under them -----------------------------------------------------------------------------
    [Fact]
    public void PreviewListMergesTheSameItemAndSkipsMoneyAndNone()
    {
        PreviewBoxSys.Inst.SetData(22042, 2);
        PreviewBoxSys.Inst.SetData(5, 9);                         // never listed
        PreviewBoxSys.Inst.SetData(22087, 1);
        PreviewBoxSys.Inst.SetData(65535, 1);                     // never listed
        PreviewBoxSys.Inst.SetData(22042, 3);
        PreviewBoxSys.Inst.AsSortListData();
        PreviewBoxSys.Inst.ShowPreviewUI();
        host.Tick(3);
        Assert.Equal("x5", Text("UI103/G03/G02/G01/L02"));       // 2 + 3 big speakers
        Assert.Contains("Sweep key", Text("UI103/G03/G02/G02/L01"));
        Assert.Equal("x1", Text("UI103/G03/G02/G02/L02"));
        Assert.Null(GameObject.Find("UI103/G03/G03"));          // two prizes: one row (the drag panel centres row 0 in slot G02)
        Click("UI103/B103001");
    }

    [Fact]
    public void TalkTextChecks()
    {
        Click("UI002/G03/B002016");
        int mark = Mark();
        Click("UI115/G02/B115002");                               // an empty line: nothing happens
        Assert.Equal("", Central);
        Type("UI115/G02/I01", "see spamlink now");                // a word of the IllegalName table (talk)
        Click("UI115/G02/B115002");
        Assert.Equal("Please write something else.", Central);
        GPlayerData.Inst.IsLockTalk = true;                       // the role may not chat
        Type("UI115/G02/I01", "hi");
        Click("UI115/G02/B115002");
        Assert.Equal("You may not chat right now.", Central);
        GPlayerData.Inst.IsLockTalk = false;
        TalkSys.Inst.IsDown = true;                               // a line still waiting for its answer
        CentralMsgSys.Inst.ShowMsg = string.Empty;
        Click("UI115/G02/B115002");
        TalkSys.Inst.IsDown = false;
        Assert.Empty(Sent(mark));

        // no speaker: the line costs 10 diamonds, asked first; 5 are held
        var bag = GPlayerData.Inst.GetBagItem();
        var kept = bag[0];
        bag[0].ID = 0;
        BagSys.Inst.ClearAllSetting();
        try
        {
            Click("UI115/G02/B115002");
            Assert.Equal("You hold no speaker. Send it for 10 diamonds?", Text("UI001/G01/L001002"));
            Click("UI001/G03/B001003");                           // no
            Assert.Equal("The message was not sent.", Central);
            Click("UI115/G02/B115002");
            Click("UI001/G03/B001002");                           // yes
            Assert.Equal(T(26017), Central);
            Assert.Empty(Sent(mark));
        }
        finally { bag[0] = kept; BagSys.Inst.ClearAllSetting(); }
        Click("UI115/B115001");
    }

    [Fact]
    public void MyCardResultCodesShowTheirMessages()
    {
        foreach (var (code, text) in new[] { (1, "That card was not found."), (2, T((uint)eUITextType.MASTER_MYCARD_ERROR_6)), (3, "That card was already used."),
                                           (5, "The card could not be read."), (100, "This device may not buy points.") })
        {
            CentralMsgSys.Inst.ShowMsg = string.Empty;
            GSocket.ProtocalFlag = true;
            Feed(4, 168, new Payload().W(2).B((byte)code));
            Assert.Equal(text, Central);
            Assert.False(GSocket.ProtocalFlag);
        }
    }

    [Fact]
    public void FBInviteRefusesATierWithTooFewFriendsInvited()
    {
        Feed(8, 8, new Payload().B(0));
        Assert.NotNull(Host.OpenScreen(118));
        int mark = Mark();
        Click("UI118/G03/G01/G01/G01/B118001");                   // 1 friend needed, none invited
        Assert.Equal("Not enough friends invited yet.", Central);
        Assert.Empty(Sent(mark));
        Assert.Equal(CelebrationSys.CelState.ACTIVE_POINT, MonoSingleton<FBFriendSys>.Inst.GetState());   // tiers unclaimed
        Click("UI118/G02/B118003");
    }

    [Fact]
    public void ResetAccountNeedsTheWordAndALowLevel()
    {
        Click("UI002/G03/B002013");                               // settings
        Click("UI068/G01/B068007");                               // reset the account: the key-in panel
        Assert.Null(GameObject.Find("UI068/G01"));
        Assert.Equal("Reset account", Text("UI068/G02/L01"));
        Assert.Equal("delete", Text("UI068/G02/G01/I01/L01"));   // the hint in the empty field
        int mark = Mark();
        Type("UI068/G02/G01/I01", "remove it-now 123");          // the field takes letters and digits, 12 at most
        Assert.Equal("removeitnow1", Text("UI068/G02/G01/I01/L01"));
        Click("UI068/G02/B068011");
        Assert.Equal("Type delete to reset the account.", Central);
        Type("UI068/G02/G01/I01", "delete");
        Click("UI068/G02/B068011");                               // level 5, no keep flag: sent
        Assert.Contains("1,6:0", Sent(mark, "1,6"));
        CentralMsgSys.Inst.ShowMsg = string.Empty;
        Click("UI068/G02/B068011");                               // locked until the answer
        Assert.Single(Sent(mark));
        Feed(1, 6, new Payload().B(2));
        Assert.Equal("The account could not be reset.", Central);
        GPlayerData.Inst.SetLevel(6, 0);                          // as a level-up message sets it
        Click("UI068/G02/B068011");
        Assert.Equal("This account can no longer be reset.", Central);
        GPlayerData.Inst.SetLevel(5, 0);
        Assert.Single(Sent(mark));
        Click("UI068/G02/B068010");                               // back to the settings
        Assert.NotNull(GameObject.Find("UI068/G01/B068007"));
        Click("UI068/B068001");
        Assert.Null(Host.OpenScreen(68));
    }

    [Fact]
    public void CentralMessageShowsForOneSecondAndAnEmptyOneNot()
    {
        GMessage.Inst.ShowCentralMsg("");
        host.Tick(1);
        Assert.Null(Host.OpenScreen(3));
        GMessage.Inst.ShowCentralMsg("Hello <t=Ready,c=2/>");
        host.Tick(1);
        Assert.NotNull(Host.OpenScreen(3));
        Assert.Equal(CentralMsgSys.Inst.ShowMsg, Central);
        Assert.DoesNotContain("<t=", Central);                    // parsed by UITextParserUtil
        host.RunUntil(() => false, 1.5);
        Assert.Null(Host.OpenScreen(3));
        Assert.Equal("", CentralMsgSys.Inst.ShowMsg);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using WelbeTec.DesignPattern;
using Xunit;

// The sweeps and the pages beside them: the tower sweep (TowerSweep, TowerSweepView in UI076), the treasure sweep (TreasureSweep,
// TreasureSweepView in UI103), the treasure page's request (TreasureSys), the protection page's egg choice
// (ProtectSys → UI114) and the mahjong page's request (MachiSys); each from a logged-in game, its request
// sent to the game-server stand-in, the reply fed through GSocket's own dispatch; then the rules they rest on.
public class SweepScreenTests : IDisposable
{
    Host host;
    GameServerStandIn server;
    int errorsAtLogin;

    /// <summary>Starts Main with the shipped files and logs demo01 in (the seed account, changed by seed) on a game
    /// server of its own (a free port); plays frames until the role and the server's clock are in.</summary>
    void Login(Action<JsonNode> seed = null)
    {
        var account = Client.SeedAccounts();
        seed?.Invoke(account[0]);
        (host, server) = Client.Login(account.ToJsonString());
        Assert.True(host.RunUntil(() => GPlayerData.Inst.GetManID() != 0 && GData.Inst.CheckServerTime(), 20));
        host.Wait(5);
        errorsAtLogin = Engine.Errors.Count;
    }

    void NoNewErrors() => Assert.Empty(Engine.Errors.Skip(errorsAtLogin));

    public void Dispose()
    {
        GSocket.Disconnect();
        server?.Dispose();
        host?.Dispose();
    }

    // ---- helpers ---------------------------------------------------------------------------------------
    /// <summary>Items in the first bag slots: (id, count) each.</summary>
    static Action<JsonNode> Bag(params (int id, int num)[] items) => role =>
    {
        var bag = new JsonArray();
        foreach (var (id, num) in items) bag.Add(new JsonObject { ["ID"] = id, ["NumStack"] = num, ["Tmp"] = 0 });
        role["Role"]["BagAy"] = bag;
    };

    void Feed(byte msg, byte sub, Payload p) => Client.Feed(host, msg, sub, p.ToArray());


    /// <summary>The battle reply 5,20 (GSocket.SetBattleData): the rounds given (one attack each), then the
    /// battle kind and the win flag.</summary>
    static Payload Battle(bool win, int rounds = 2)
    {
        var men = new Payload().Fighter(810301, 0, 0, 1102, 120, 120, 30).Fighter(810302, 1, 0, 1103, 100, 100, 20);
        var rs = new Payload();
        for (int r = 1; r <= rounds; r++)
            rs.B((byte)r, 1).B(0, 255, 1).B(9, GBatDef.CONDITION_ADDHP).I(10).B(0, 0).I(0);
        return new Payload().S("Demo").W(0).B(0).S("Guard").W(0).B(0)
            .B(2).Z(men).B((byte)rounds).Z(rs).B((byte)BATTLE_TYPE.MARIN_LEE, (byte)(win ? 1 : 0));
    }

    List<string> Sent(int mark) => server.Received.Skip(mark).Select(f => f.MsgNo + "," + f.SubNo).ToList();

    int Mark() => server.Received.Length;

    /// <summary>Plays frames until the server has the frame "msg,sub" (or a little while, when none is expected).</summary>
    List<string> SentAfter(int mark, string expect = null, double seconds = 5)
    {
        host.RunUntil(() => expect != null && Sent(mark).Contains(expect), expect == null ? 0.3 : seconds);
        return Sent(mark);
    }

    static string Text(string path) => Client.Text(path);

    static string Central => CentralMsgSys.Inst.ShowMsg;


    // ---- the screens --------------------------------------------------------------------------------------
    /// <summary>A tower challenge under way (floor 5) and three light marks in the bag. A challenge under way counts
    /// among today's (5,13 sets both; the day's reset clears both): with DayChallenge 0, UI076's result page, where the
    /// sweep runs, would leave at once.</summary>
    static void TowerUnderWay(JsonNode a)
    {
        Bag((22075, 3))(a);
        a["Role"]["WoodieTowerData"] = JsonNode.Parse("{\"DayChallenge\":1,\"ChallengeCount\":5,\"MaxChallengeCount\":9,\"CountScore\":2,\"OpenTowerNum\":3}");
    }

    /// <summary>UI076 on its stage page with sweep ticked (its notice box closed).</summary>
    void OpenTowerWithSweep()
    {
        MonoSingleton<UIManager>.Inst.NextPage(76, 1);
        host.Tick(3);
        Assert.NotNull(Host.OpenScreen(76));
        host.Command("click UI076/G01/G03/G01/B01");                       // sweep on
        Assert.True(TowerSweep.Inst.SweepButtonCheck);
        Assert.Equal("T_ICON_41", GameObject.Find("UI076/G01/G03/G01/B01").GetComponent<UISprite>().spriteName);
        Assert.Equal("Sweep runs the stages for you with light marks.", Text("UI001/G01/L001002"));
        host.Command("click UI001/G04/B001004");                           // its notice read
        Assert.Null(Host.OpenScreen(1));
    }

    /// <summary>One swept battle's replies: the battle record, then the tower's counts (5,12, which unlocks the tower).</summary>
    void TowerBattle(bool win, ushort floor, ushort score)
    {
        Feed(5, 20, Battle(win));
        Feed(5, 12, new Payload().B(1).W(floor, 9).B(1).D(2).W(score, 0).B(0));
    }

    [Fact]
    public void TowerSweepFightsTheChosenStageThreeTimesAndShowsEachResult()
    {
        Login(TowerUnderWay);
        OpenTowerWithSweep();
        int mark = Mark();
        host.Command("click UI076/G01/G03/G03/G02");                       // the hard stage
        Assert.Contains("5,20", SentAfter(mark, "5,20"));
        Assert.Equal(2, server.Received.Last().Size);                     // the stage, then the sweep's "once"
        Assert.NotNull(Host.OpenScreen(76));
        Assert.Null(GameObject.Find("UI076/G01/G03"));                     // swapped for its result page
        Assert.Equal("Sweeping", Text("UI076/G01/G04/G02/G03/S03/L01"));
        Assert.False(GameObject.Find("UI076/B076001").GetComponent<BoxCollider>().enabled);   // no leaving meanwhile
        for (int i = 0; i < 3; i++)
        {
            if (i > 0) Assert.Contains("5,20", SentAfter(mark, "5,20", 10));
            Assert.Single(Sent(mark));
            mark = Mark();
            TowerBattle(true, (ushort)(6 + i), (ushort)(6 * (i + 1)));
            Assert.Null(Host.OpenScreen(21));                              // no battle is shown
        }
        Assert.True(host.RunUntil(() => TowerSweep.Inst.State == TowerSweep.eSweepState.None, 10));
        Assert.Equal("Floor 5  won\nFloor 6  won\nFloor 7  won\n", Text("UI076/G01/G04/G02/G06/L01"));
        Assert.Equal("Score 6\nScore 6\nScore 6\n", Text("UI076/G01/G04/G02/G06/L02"));   // two rounds each: full score
        Assert.Equal("H_ICON_11", GameObject.Find("UI076/G01/G04/G02/G02/S01").GetComponent<UISprite>().spriteName);
        Assert.True(GameObject.Find("UI076/B076001").GetComponent<BoxCollider>().enabled);
        Assert.Empty(SentAfter(mark));                                      // three at most
        NoNewErrors();
    }

    void OpenPage(CelebrationSys.CelID id) => Client.OpenPage(host, id);

    static string PageLabel(int n) => Client.PageLabel(n);

    void PageButton(int n) => Client.PageButton(host, n);

    /// <summary>Level 6, a treasure sweep key and five star keys, treasure stage 13 reached (dynamic flag 1003),
    /// and the treasure's sweep opened to the player (flag 5027).</summary>
    static void TreasureReady(JsonNode a)
    {
        Bag((22087, 1), (22059, 5))(a);
        a["Role"]["Level"]["Lv"] = 6;
        a["Role"]["DynamicFlag"] = JsonNode.Parse("[{\"ID\":1003,\"Status\":13}]");
        a["Flags"].AsArray().Add(5027);
    }

    [Fact]
    public void TreasureSweepFightsTheStagesLeftAndListsTheSpoils()
    {
        Login(TreasureReady);
        OpenPage(CelebrationSys.CelID.TREASURE);
        int mark = Mark();
        PageButton(4);                                                      // sweep
        Assert.Contains("5,29", SentAfter(mark, "5,29"));
        Feed(5, 29, new Payload().B(1));                                    // go ahead
        Assert.NotNull(Host.OpenScreen(103));
        Assert.True(TreasureSweepView.Inst.SweepButtonCheck);
        for (int i = 0; i < 3; i++)                                         // stages 13, 14 and 15 of 16
        {
            Assert.Contains("5,25", SentAfter(mark, "5,25", 10));
            Assert.Equal(2, server.Received.Last().Size);                  // the treasure chapter (195), the stage
            Assert.Equal(13 + i, StageSys.Inst.NowStageNo);
            mark = Mark();
            Feed(5, 25, new Payload().B(1));
            Feed(5, 20, Battle(true));
            Feed(5, 2, new Payload().B(1).W(8101).D(1));                   // a sea shell each time
            Assert.Null(Host.OpenScreen(21));                              // no battle is shown
        }
        Feed(18, 3, new Payload().B(0, 1).W(16));                           // the treasure flag (slot 0): all cleared
        Assert.True(host.RunUntil(() => !TreasureSweepView.Inst.SweepButtonCheck, 10));
        Assert.Equal("All stages cleared! Stage 15 reached\nSilver 0 Exp 0\nPrestige 0", Text("UI103/L01"));
        Assert.Equal(new[] { 8101, 8101, 8101 }, PreviewBoxSys.Inst.PreviewList.Select(d => (int)d.ItemID));
        Assert.NotNull(GameObject.Find("UI103/B103002"));                   // sweep again, shown again
        Assert.Empty(SentAfter(mark));
        NoNewErrors();
    }

    [Fact]
    public void TreasureIslandsCostFiveStarKeysAndOpenTheTreasureStages()
    {
        Login(Bag((22059, 5)));
        OpenPage(CelebrationSys.CelID.TREASURE);
        Assert.Equal("Star keys: 5", PageLabel(4));
        int mark = Mark();
        PageButton(2);                                                      // to the islands
        Assert.Contains("5,26", SentAfter(mark, "5,26"));
        Feed(18, 2, new Payload().B(0).J("{\"ID\":1003,\"Status\":1}"));  // the islands open: stage 1 reached
        Feed(5, 26, new Payload().B(1));
        Assert.True(host.RunUntil(() => Host.OpenScreen(61) != null, 10));
        Assert.Equal(195, StageSys.Inst.Chapter);
        Assert.Equal("The chest's guards wait in the cave.", Text("UI061/G02/L061003"));   // the furthest open stage, 2
        Assert.False(GSocket.ProtocalFlag);
        NoNewErrors();
    }

    [Fact]
    public void ProtectionsEggIconOpensTheEggChoiceAndTheChosenEggIsShown()
    {
        Login();
        OpenPage(CelebrationSys.CelID.PROTECT);
        Assert.Equal("Choose an egg to guard.", PageLabel(4));
        int mark = Mark();
        host.Command("click UI107/G04/G03/B02");                            // the egg icon (no egg yet)
        Assert.Contains("2,4", SentAfter(mark, "2,4"));                     // UI114 asks for the sale list first
        Feed(2, 4, new Payload().B(2).W(902).W(903));
        Assert.True(host.RunUntil(() => Host.OpenScreen(114) != null, 5));
        Assert.Equal("Green egg", Text("UI114/G01/G02/G02/L114001"));
        Assert.Equal("Owned: unlimited", Text("UI114/G01/G02/G02/L114002"));   // a store egg: no count of its own
        Assert.Equal("Owned: 0", Text("UI114/G01/G03/G02/L114002"));           // an egg the bag does not hold
        mark = Mark();
        host.Command("click UI114/G01/G02");                                // the free egg
        Assert.Contains("4,24", SentAfter(mark, "4,24"));
        Assert.Null(Host.OpenScreen(114));
        Feed(4, 24, new Payload().B(1, 1, 1).B(1).W(21001));               // set: egg 21001, guarded one day so far
        Assert.Equal(21001, GPlayerData.Inst.UseGuardEgg);
        Assert.Equal("Guarded 1 of 3 days", PageLabel(1));
        Assert.Equal("Guard", Text("UI107/G04/G03/B03/L01"));               // the ground's button, shown now
        mark = Mark();
        host.Command("click UI107/G04/G03/B02");                            // with an egg set the icon opens nothing
        Assert.Null(Host.OpenScreen(114));
        Assert.Empty(SentAfter(mark));
        NoNewErrors();
    }

    [Fact]
    public void MahjongIsBoughtAfterItsConfirmationAndTheReplyIsShown()
    {
        Login(a => a["Role"]["KeepData"] = JsonNode.Parse("{\"GoldMoney\":{\"Real\":500,\"Fake\":0}}"));
        OpenPage(CelebrationSys.CelID.MACHI);
        int mark = Mark();
        host.Command("click UI107/G04/G03/B02");                            // the 7-day mahjong, 160 gold
        Assert.Equal("Buy for 160 gold (7 days)?", Text("UI001/G01/L001002"));
        Assert.Empty(SentAfter(mark));
        host.Command("click UI001/G04/B001004");
        Assert.Contains("4,17", SentAfter(mark, "4,17"));
        Assert.Equal(2, server.Received.Last().Size);                       // buy, tier 1
        var until = DateTime.Today.AddDays(7).AddHours(12);
        Feed(4, 17, new Payload().B(1, 1, 1).F(until.ToOADate()));          // bought tier 1, until then
        Assert.Equal("Mahjong bought!", Central);
        Assert.Equal(1, GPlayerData.Inst.GetVIPKind());
        Assert.Equal("Mahjong until " + until.ToString("yyyy/MM/dd HH:mm"), PageLabel(14));   // now on its prize page
        Assert.Equal("Take prize", Text("UI107/G04/G03/B01/L01"));
        NoNewErrors();
    }

    // ---- the rules under them ------------------------------------------------------------------------------
    [Fact]
    public void TowerSweepNeedsALightMarkAndEndsAtTheFirstLoss()
    {
        Login(a => { TowerUnderWay(a); a["Role"]["BagAy"] = new JsonArray(); });   // no light mark
        OpenTowerWithSweep();
        int mark = Mark();
        host.Command("click UI076/G01/G03/G03/G05");                       // the easy stage
        Assert.Equal("You have no light mark to sweep with.", Text("UI001/G01/L001002"));
        Assert.False(SweepSys.Inst.Lock);
        Assert.NotNull(GameObject.Find("UI076/G01/G03"));                  // still picking
        Assert.Empty(SentAfter(mark));
        host.Command("click UI001/G03/B001003");                           // not now (the other button goes to the store)
        Assert.Null(Host.OpenScreen(1));
        Feed(3, 50, new Payload().B(1).W(0).W(22075).B(1));                // a light mark arrives in bag slot 0
        Assert.Equal(1, TowerSys.Inst.GetLightMarkNum());
        host.Command("click UI076/G01/G03/G03/G05");
        Assert.Contains("5,20", SentAfter(mark, "5,20"));
        mark = Mark();
        TowerBattle(false, 5, 0);                                           // lost
        Assert.True(host.RunUntil(() => TowerSweep.Inst.State == TowerSweep.eSweepState.None, 10));
        Assert.Equal("Floor 5  lost\n", Text("UI076/G01/G04/G02/G06/L01"));
        Assert.Equal("H_ICON_10", GameObject.Find("UI076/G01/G04/G02/G02/S01").GetComponent<UISprite>().spriteName);
        Assert.Empty(SentAfter(mark));                                      // no second battle
        NoNewErrors();
    }

    [Fact]
    public void TreasureSweepWantsVipFiveAndHasNothingToDoOnceAllStagesAreCleared()
    {
        Login(a => { TreasureReady(a); a["Flags"] = new JsonArray(6); });   // level 6 and the keys, but VIP 0
        OpenPage(CelebrationSys.CelID.TREASURE);
        int mark = Mark();
        PageButton(4);
        Assert.Equal("Sweeping the treasure needs VIP 5.", Text("UI001/G01/L001002"));
        Assert.Empty(SentAfter(mark));
        MonoSingleton<UIManager>.Inst.CloseUI(1);
        Feed(18, 10, new Payload().B(1).W(5027));                           // the sweep opened to the player (flag 5027)
        Feed(18, 3, new Payload().B(0, 1).W(16));                           // and every treasure stage cleared
        PageButton(4);
        Assert.Contains("5,29", SentAfter(mark, "5,29"));
        mark = Mark();
        Feed(5, 29, new Payload().B(1));
        Assert.NotNull(Host.OpenScreen(103));
        Assert.Equal("All stages cleared!", Text("UI103/L01"));
        Assert.False(SweepSys.Inst.Lock);
        Assert.Empty(SentAfter(mark));
        NoNewErrors();
    }
}

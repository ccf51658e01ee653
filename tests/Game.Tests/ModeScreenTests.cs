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

// The game modes (tower, point battle, ranking, dungeon expedition, arena, marauder, war):
// each screen opened through UIManager from a logged-in game, its request sent to the game-server
// stand-in, the reply fed through GSocket's own dispatch; then the rules they rest on.
public class ModeScreenTests : IDisposable
{
    readonly Host host;
    readonly GameServerStandIn server;

    /// <summary>Starts Main with the shipped files, logs demo01 in with the client's own 1,71 on a game server of its
    /// own (a free port) and plays frames until the role and the server's clock are in.</summary>
    public ModeScreenTests()
    {
        // the seed account, with one friend (20005) on its war paper and the marauder's tutorial seen (flag 5030)
        var seed = Client.SeedAccounts();
        seed[0]["Role"]["FriendsAy"] = new System.Text.Json.Nodes.JsonArray(20005, 0);
        seed[0]["Flags"].AsArray().Add(5030);
        (host, server) = Client.Login(seed.ToJsonString());
        // the role arrives and the login asks for the server's clock (CDTimeSys, 1,99)
        Assert.True(host.RunUntil(() => GPlayerData.Inst.GetManID() != 0 && GData.Inst.CheckServerTime(), 20));
        host.Wait(5);
    }

    public void Dispose()
    {
        GSocket.Disconnect();
        server.Dispose();
        host.Dispose();
    }

    // ---- helpers ---------------------------------------------------------------------------------------
    void Feed(byte msg, byte sub, Payload p) => Client.Feed(host, msg, sub, p.ToArray());


    /// <summary>The frames the server received since the mark, as "msg,sub".</summary>
    List<string> Sent(int mark = 0) => server.Received.Skip(mark).Select(f => f.MsgNo + "," + f.SubNo).ToList();

    int Mark() => server.Received.Length;

    /// <summary>Waits a little for the frames in flight to reach the server.</summary>
    List<string> SentAfter(int mark, string expect = null)
    {
        host.RunUntil(() => expect == null ? false : Sent(mark).Contains(expect), expect == null ? 0.3 : 5);
        return Sent(mark);
    }

    static string Text(string path) => Client.Text(path);

    /// <summary>The texts the message box UI001 shows.</summary>
    static string[] MessageBox() => GameObject.Find("UI001").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();

    static T Ui<T>(int num) where T : BaseUI => (T)MonoSingleton<UIManager>.Inst.GetUIComponent(num);

    /// <summary>The last central message (what UI003 shows).</summary>
    static string Central => CentralMsgSys.Inst.ShowMsg;

    // ---- the screens --------------------------------------------------------------------------------------
    [Fact]
    public void TowerShowsTheStagesAndSendsTheChosenOne()
    {
        GPlayerData.Inst.ChallengeCount = 5;
        GPlayerData.Inst.MaxChallengeCount = 9;
        GPlayerData.Inst.CountScore = 20;
        Feed(5, 15, new Payload().B(1, 1, 3, 5));                      // three attributes drawn
        int mark = Mark();
        MonoSingleton<UIManager>.Inst.NextPage(76, 1);
        host.Tick(3);
        Assert.NotNull(Host.OpenScreen(76));
        Assert.Null(Host.OpenScreen(82));                              // attributes are offered on floors 1, 4, 7, ... only
        Assert.Contains("5,11", SentAfter(mark, "5,11"));          // the three enemies asked for
        Assert.Equal("Floor 5", Text("UI076/G01/G03/G02/L01"));
        Assert.Equal("9", Text("UI076/G01/G03/G03/G03/G02/L02"));
        Assert.Equal("Prize in 1 floors", Text("UI076/G01/G03/G03/G04/L01"));   // 6 - 5 % 5
        Assert.Equal("Full score 6", Text("UI076/G01/G03/G03/G02/L02"));
        Feed(5, 11, new Payload().B(1).W(7601, 7602, 7603));
        host.RunUntil(() => GameObject.Find("UI076/G01/G03/G03/G05/T01").GetComponent<UITexture>().mainTexture != null, 5);
        Assert.Equal("C01102_b1", GameObject.Find("UI076/G01/G03/G03/G05/T01").GetComponent<UITexture>().mainTexture.name);
        mark = Mark();
        UICamera.Click(GameObject.Find("UI076/G01/G03/G03/G02"));   // the hard stage: the battle request (s8a plays it)
        Assert.Contains("5,20", SentAfter(mark, "5,20"));
        Assert.True(TowerSys.Inst.IsDown);
    }

    [Fact]
    public void TowerPrizesThenTheAttributePickSendTheChoiceAndShowTheReply()
    {
        GPlayerData.Inst.ChallengeCount = 4;                          // (4 - 1) % 3 == 0: an attribute is offered
        GPlayerData.Inst.CountScore = 20;
        GPlayerData.Inst.MultipleAward = 2;
        Feed(5, 14, new Payload().B(1, 1).W(22042).D(4));            // the floor prizes
        Feed(5, 15, new Payload().B(1, 1, 3, 5));                      // the three offered attributes
        MonoSingleton<UIManager>.Inst.NextPage(76, 1);
        host.Tick(3);
        Assert.NotNull(Host.OpenScreen(77));
        Assert.Null(Host.OpenScreen(82));                              // waits behind the prizes
        Assert.Equal("Prize x2", Text("UI077/G01/G01/L01"));
        Assert.True(GameObject.Find("UI077/G02/G03/G01").activeSelf);
        Assert.Null(GameObject.Find("UI077/G02/G03/G02"));
        UICamera.Click(GameObject.Find("UI077/B077001"));
        host.Tick(3);
        Assert.Null(Host.OpenScreen(77));
        Assert.NotNull(Host.OpenScreen(82));
        Assert.Equal("Strength", Text("UI082/G01/G03/G03/G01/L01"));
        Assert.Equal("20", Text("UI082/G01/G03/G04/G03/L02"));
        Assert.Equal("Challenges: 3", Text("UI082/G01/G03/G04/G02/L01"));
        // 20 points: the first (30) cannot be bought, the second (15) can
        Assert.False(GameObject.Find("UI082/G01/G03/G03/G01").GetComponent<BoxCollider>().enabled);
        Assert.True(GameObject.Find("UI082/G01/G03/G02/G01").GetComponent<BoxCollider>().enabled);
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI082/G01/G03/G02/G01"));
        Assert.Contains("5,16", SentAfter(mark, "5,16"));
        Feed(5, 16, new Payload().B(1, 2).W(5).D(5));                 // attribute 2 now 5, 5 points left
        Assert.Null(Host.OpenScreen(82));
        Assert.Equal("Agility +5", Text("UI076/G01/G03/G01/G05/L01"));
        Assert.False(TowerSys.Inst.IsDown);
    }

    [Fact]
    public void TowerRankAsksForTheListAndShowsThePlayersPlace()
    {
        OpenPage(CelebrationSys.CelID.TOWER);
        int mark = Mark();
        PageButton(1);                                                 // the tower page's ranking button
        Assert.NotNull(Host.OpenScreen(79));
        Assert.Contains("5,17", SentAfter(mark, "5,17"));
        uint me = GPlayerData.Inst.GetManID();
        mark = Mark();
        // with the player's yesterday rank (2), team of 3, two entries: someone, then the player
        Feed(5, 17, new Payload().B(1, 1, 2, 3, 2).D(20001).W(40, 12).D(me).W(30, 9));
        Assert.Contains("1,5", SentAfter(mark, "1,5"));             // the names of the first ten
        TowerSys.Inst.UpdateTowerUI();
        host.Tick(2);
        Assert.Equal("Today's rank: 2", Text("UI079/G03/L03"));
        Assert.Equal("Yesterday's rank: 2", Text("UI079/G03/L04"));
        Assert.Equal("40", Text("UI079/G03/G01/G01/G02/G03/L01"));     // the list starts at the centre bar
        Assert.Equal("2", Text("UI079/G03/G01/G01/G03/G04/L01"));
        Assert.Equal("Floors 9", Text("UI079/G03/G01/G01/G03/L03"));
    }

    [Fact]
    public void TowerStartFromTheTowerPageAsksTheCountThenSendsTheAccept()
    {
        Ui<UI002_Main>(2).GoCelebration((int)CelebrationSys.CelID.TOWER);
        host.Tick(10);
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI107/G04/G03/B02"));         // start at level 5
        host.Tick(2);
        Assert.Equal("The tower opens at level 8.", Central);
        GPlayerData.Inst.SetLevel(8, 0);
        UICamera.Click(GameObject.Find("UI107/G04/G03/B02"));         // the count of challenges: 1 to 3
        host.Tick(2);
        Assert.Contains("How many challenges?", MessageBox());
        UICamera.Click(GameObject.Find("UI001/G04/B001004"));
        host.Tick(2);
        Assert.Contains("Challenge 1 times? 2 left today; the prizes count x1.", MessageBox());
        Assert.Empty(SentAfter(mark));
        UICamera.Click(GameObject.Find("UI001/G03/B001003"));         // go: the tower's stage page sends the accept
        Assert.Contains("5,13", SentAfter(mark, "5,13"));
        Assert.Null(Host.OpenScreen(76));                                // and leaves until the reply opens it
    }

    [Fact]
    public void TowerRankPrizeIsClaimedFromTheTowerPageAndShowsTheRankAndMoney()
    {
        GPlayerData.Inst.RankingReward = 3;                            // yesterday's rank, in a tower of three
        GPlayerData.Inst.OpenTowerNum = 3;
        Ui<UI002_Main>(2).GoCelebration((int)CelebrationSys.CelID.TOWER);
        host.Tick(10);
        Assert.Equal("Claim the ranking prize", Text("UI107/G04/G03/B02/L01"));
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI107/G04/G03/B02"));
        Assert.Contains("5,18", SentAfter(mark, "5,18"));
        Feed(5, 18, new Payload().B(1).D(500, 7));
        Assert.NotNull(Host.OpenScreen(81));
        Assert.Equal("Demo, you ranked 3", Text("UI081/G01/G01/G01/L01"));
        Assert.Equal("You got 500 money and 7 gold", Text("UI081/G01/G01/G01/L03"));
        Assert.Equal(0, GPlayerData.Inst.RankingReward);
        Assert.NotEqual("Claim the ranking prize", Text("UI107/G04/G03/B02/L01"));
        UICamera.Click(GameObject.Find("UI081/B081001"));
        host.Tick(2);
        Assert.Null(Host.OpenScreen(81));
    }

    [Fact]
    public void PointBattleShowsBothTeamsAndFightsOnlyWhileTheEventRuns()
    {
        int mark = Mark();
        OpenPage(CelebrationSys.CelID.ACTIVITY);                       // the point battle's page asks for the teams
        Assert.Contains("15,15", SentAfter(mark, "15,15"));
        mark = Mark();
        PageButton(1);                                                 // and its button opens the battle screen, asking again
        Assert.NotNull(Host.OpenScreen(83));
        Assert.Contains("15,15", SentAfter(mark, "15,15"));
        Feed(15, 15, new Payload().B(1).B(1).W(12).I(2500).W(1).S("Ann").B(2).W(8).I(4000).W(0).S("Bob"));
        Assert.Equal("Shaolin 4000", Text("UI083/G03/L02"));          // SetTeamData takes team B first
        Assert.Equal("Wudang 2500", Text("UI083/G04/L02"));
        Assert.Equal("Bonus from Ann", Text("UI083/G04/L03"));
        Assert.NotNull(GameObject.Find("UI083/G04/G02/S03"));          // team A's attribute bonus
        Assert.Null(GameObject.Find("UI083/G03/G02/S03"));
        Assert.Equal("The event has ended.", Text("UI083/G05/L02"));
        // the event is not running: the code's message, nothing sent
        mark = Mark();
        UICamera.Click(GameObject.Find("UI083/G07/B083006"));         // dig for gold
        Assert.Equal("The event has ended.", Central);
        Assert.DoesNotContain("15,16", SentAfter(mark));
        Feed(15, 10, new Payload().B(1, (byte)ACTMSG.KEEPING));        // the event starts: the page is left (GetPBUIOut)
        Assert.Null(Host.OpenScreen(83));
        MonoSingleton<UIManager>.Inst.NextPage(83);
        host.Tick(3);
        Assert.Equal("Battle", Text("UI083/G07/B083010/L01"));
        UICamera.Click(GameObject.Find("UI083/G07/B083010"));
        Assert.Contains("15,13", SentAfter(mark, "15,13"));           // the battle request (s8a plays battles)
    }

    [Fact]
    public void RankingListAsksForTodaysRanksThenNamesAndShowsThem()
    {
        DragonFestivalSys.Inst.Day = 2;                                // the festival's day (15,15 kind 4 sets it)
        int mark = Mark();
        // what UI107's festival "ranking" button does (DragonFestivalSys.OpenDragonAwardUI)
        RankingListSys.Inst.ClearToDayRankList();
        RankingListSys.Inst.CurUIKind = RankingListSys.eUIKind.ToDay;
        RankingListSys.Inst.RankKind = RankingListSys.eRankKind.ToDay;
        RankingListSys.Inst.SendProtocol((byte)eRankType.ADVENTURE, (byte)eRankOpt.GET_RANK, 15, 18);
        Assert.Contains("15,18", SentAfter(mark, "15,18"));
        uint me = GPlayerData.Inst.GetManID();
        mark = Mark();
        Feed(15, 18, new Payload().B(4, 2).D(20001, 900).D(me, 300));
        Assert.Contains("1,5", SentAfter(mark, "1,5"));               // the two players' names
        Feed(1, 5, new Payload().B(4, 2).J("{\"ManID\":20001,\"Name\":\"Ann\",\"Lv\":12}").J("{\"ManID\":" + me + ",\"Name\":\"Demo\",\"Lv\":5}"));
        Assert.NotNull(Host.OpenScreen(85));
        // the rows start at the centre bar G02: two ranked prizes, then the points prize
        Assert.Equal("1", Text("UI085/G03/G01/G02/G03/L01"));
        Assert.Equal("Ann", Text("UI085/G03/G01/G02/L01"));
        Assert.Equal("Points 900", Text("UI085/G03/G01/G02/L02"));
        Assert.Equal("Top: 1000 points", Text("UI085/G03/G01/G02/L03"));
        Assert.Equal("Demo", Text("UI085/G03/G01/G03/L01"));
        Assert.Equal("Reach 100 points", Text("UI085/G03/G01/G04/L03"));
        Assert.Equal("Today's best win prizes.", Text("UI085/G04/L01"));
    }

    static string Rival(uint id, string name, int lv, uint rank, uint power) =>
        "{\"Info\":{\"ManID\":" + id + ",\"Name\":\"" + name + "\",\"Lv\":" + lv + ",\"ManAy\":[{\"ID\":1,\"BatTemp\":{\"BattlePoint\":" + power + "}}]},\"TotalRank\":" + rank + "}";

    /// <summary>UI002's arena button (ArenaSys.SendOpenArenaUI) and the server's rivals: UI105 opens.</summary>
    void OpenArena()
    {
        int mark = Mark();
        ArenaSys.Inst.SendOpenArenaUI();
        Assert.Contains("6,1", SentAfter(mark, "6,1"));
        uint me = GPlayerData.Inst.GetManID();
        string set = "{\"RivalData\":[" + Rival(me, "Demo", 5, 3, 0) + "," + Rival(20002, "Bo", 9, 2, 800) + "," + Rival(0, "", 0, 0, 0) + "],\"TopTen\":[" + Rival(20001, "Ann", 30, 0, 5000) + "]}";
        Feed(6, 1, new Payload().B(1).D(4, 300).J(set));
        Assert.NotNull(Host.OpenScreen(105));
    }

    [Fact]
    public void ArenaShowsTheRivalsByRankAndChallengesTheChosenOne()
    {
        OpenArena();
        Assert.Equal("Bo", Text("UI105/G02/G01/L02"));                  // sorted by rank
        Assert.Equal("Lv 9", Text("UI105/G02/G01/L01"));
        Assert.Equal("Power 800 Rank 3", Text("UI105/G02/G01/L03"));
        Assert.Equal("Demo", Text("UI105/G02/G02/L02"));
        Assert.Equal("Empty", Text("UI105/G02/G03/L02"));
        Assert.Equal(" Rank 2", Text("UI105/G03/G01/L01"));             // the player's place in the list
        Assert.Equal("Challenges left 5/5", Text("UI105/G03/L01"));
        Assert.Equal("Rivals", Text("UI105/B105006/L01"));
        UICamera.Click(GameObject.Find("UI105/B105006"));             // the top ten instead
        Assert.Equal("Ann", Text("UI105/G02/G01/L02"));
        UICamera.Click(GameObject.Find("UI105/B105006"));
        UICamera.Click(GameObject.Find("UI105/G02/G01"));             // Bo: the formation screen (UI024) comes next
        Assert.Equal(0, ArenaSys.Inst.CurrentSelect);
        int mark = Mark();
        ArenaSys.Inst.SendChallenge(ArenaSys.Inst.CurrentSelect);     // UI024's challenge button: the battle request
        Assert.Contains("6,2", SentAfter(mark, "6,2"));
    }

    [Fact]
    public void ArenaPrizeShowsYesterdaysRankAndClaimsIt()
    {
        GPlayerData.Inst.AddFlag(5006);   // the daily prize open, as the day's reset sets it from level 6: else the claim button takes no tap
        OpenArena();
        UICamera.Click(GameObject.Find("UI105/B105003"));
        host.Tick(2);
        Assert.NotNull(Host.OpenScreen(116));
        Assert.Equal("Yesterday's rank: 5", Text("UI116/G01/L03"));    // LastRank is zero-based
        Assert.Equal("Gold box x5", Text("UI116/G02/G01/G01/L01"));     // ranks 4 to 5
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI116/G02/B116002"));
        Assert.Contains("6,3", SentAfter(mark, "6,3"));
        Feed(6, 3, new Payload().B(1).D(4));
        Assert.True(GPlayerData.Inst.DaylyRewardTake);
        Assert.Equal(string.Format(GTextConst.Inst[26214], 300), Central);
    }

    [Fact]
    public void ArenaRefusesAnEmptyRivalOrAChallengeWhileOneIsPending()
    {
        OpenArena();
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI105/G02/G03"));             // the empty row: nothing happens
        Assert.Equal(-1, ArenaSys.Inst.CurrentSelect);
        ArenaSys.Inst.SendChallenge(2);                                // an empty slot
        ArenaSys.Inst.SendChallenge(7);                                // out of range
        ArenaSys.Inst.SendChallenge(3);                                // past the three rivals
        UICamera.Click(GameObject.Find("UI105/G02/G04"));             // the row past them: nothing happens
        Assert.Equal(-1, ArenaSys.Inst.CurrentSelect);
        GSocket.ProtocalFlag = true;                                   // a request in flight
        ArenaSys.Inst.SendChallenge(0);
        ArenaSys.Inst.SendOpenArenaUI();
        Assert.Empty(SentAfter(mark));
    }

    static string Raider(uint id, string name, int lv) =>
        "{\"Info\":{\"ManID\":" + id + ",\"Name\":\"" + name + "\",\"Lv\":" + lv + ",\"ManAy\":[" + string.Join(",", Enumerable.Range(0, 5).Select(i => "{\"ID\":0,\"ModelID\":" + (i < 2 ? 1102 : 0) + "}")) + "]},\"TotalRank\":0}";

    /// <summary>UI002's marauder button (MarauderSys.OpenUI), then the blue raid: the rivals arrive and UI110 opens.</summary>
    void OpenRivals()
    {
        MarauderSys.Inst.OpenUI();
        host.Tick(3);
        Assert.NotNull(Host.OpenScreen(109));
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI109/G03/B104008"));
        Assert.Contains("7,1", SentAfter(mark, "7,1"));
        Feed(7, 1, new Payload().B(1).J("{\"RivalData\":[" + Raider(20002, "Bo", 9) + "," + Raider(20003, "Cy", 7) + "," + Raider(20004, "Di", 6) + "],\"No\":[1,2,3]}"));
        Assert.NotNull(Host.OpenScreen(110));
    }

    [Fact]
    public void MarauderRaidShowsTheRivalsAndFightsTheChosenOne()
    {
        GPlayerData.Inst.SetStarEnergy(3, 5);        // purple energy at the cap of 5
        OpenRivals();
        Assert.Equal("Bo", Text("UI110/G02/G02/L01"));
        Assert.Equal("Lv 7", Text("UI110/G03/G02/L02"));
        Assert.Equal("Soul 10/" + GPlayerData.Inst.GetMaxSoul(), Text("UI110/G05/L02"));
        Assert.Equal(2, MarauderSys.Inst.CurrentColor);
        UICamera.Click(GameObject.Find("UI110/B110004"));              // back to the raids
        Assert.Equal("0/5", Text("UI109/G03/G01/L02"));
        Assert.Equal("5/5", Text("UI109/G03/G02/L02"));
        Assert.False(GameObject.Find("UI109/G03/B104009").GetComponent<BoxCollider>().enabled);   // purple is full
        Assert.True(GameObject.Find("UI109/G03/B104008").GetComponent<BoxCollider>().enabled);
        OpenRivals();
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI110/G03/B01"));              // Cy: the battle request
        Assert.Contains("7,2", SentAfter(mark, "7,2"));
        Assert.Equal(20003u, MarauderSys.Inst.CurrentManID);
        Assert.Null(Host.OpenScreen(110));
    }

    [Fact]
    public void MarauderWithoutSoulOffersToBuyAndDoesNotFight()
    {
        OpenRivals();
        GPlayerData.Inst.SetSoul(0);
        int mark = Mark();
        UICamera.Click(GameObject.Find("UI110/G02/B01"));
        host.Tick(2);
        Assert.NotNull(Host.OpenScreen(1));                            // the offer to buy soul
        GSocket.ProtocalFlag = true;                                   // and a raid while a request is pending
        MarauderSys.Inst.GetRiver(2);
        Assert.DoesNotContain("7,2", SentAfter(mark));
        Assert.DoesNotContain("7,1", Sent(mark));
    }

    [Fact]
    public void WarPaperListsTheFriendsWithTheirNamesAndFightsOne()
    {
        int mark = Mark();
        MonoSingleton<UIManager>.Inst.NextPage(112, 1);                // UI002's war button
        host.Tick(3);
        Assert.NotNull(Host.OpenScreen(112));
        Assert.Equal("No war reports yet.", Text("UI112/G03/L01"));
        Assert.Equal("War reports", Text("UI112/G01/L112006"));
        UICamera.Click(GameObject.Find("UI112/B112005"));             // the friends: their names are asked for
        Assert.Contains("1,5", SentAfter(mark, "1,5"));
        Assert.Equal("Friends 1/5", Text("UI112/G01/L112009"));
        Assert.Null(GameObject.Find("UI112/G03/G01"));                 // the list waits for the names
        Feed(1, 5, new Payload().B(1, 1).J("{\"ManID\":20005,\"Name\":\"Eve\",\"Lv\":14,\"VIPLv\":2}"));
        Assert.Equal("Eve", Text("UI112/G03/G01/G02/G03/G02/L01"));
        Assert.Equal("Lv 14", Text("UI112/G03/G01/G02/G03/G02/L02"));
        Assert.Equal("VIP 2", Text("UI112/G03/G01/G02/G03/G02/L03"));
        mark = Mark();
        UICamera.Click(GameObject.Find("UI112/G03/G01/G02/G03/B01"));  // fight Eve: the battle request
        Assert.Contains("6,4", SentAfter(mark, "6,4"));
        Assert.True(WarSys.Inst.IsDown);
    }

    [Fact]
    public void WarPaperShowsAReportWhoseTextIsAName()
    {
        // a won duel (kind 3) carries the rival's name as its text, where the other kinds carry a text id
        Feed(8, 51, new Payload().J("{\"Kind\":3,\"Text\":\"Eve\",\"SendManID\":20005,\"SendName\":\"Eve\",\"Lv\":14}"));
        MonoSingleton<UIManager>.Inst.NextPage(112, 1);
        host.Tick(3);
        Assert.Contains(GameObject.Find("UI112").GetComponentsInChildren<UILabel>(), l => l.text == "You beat Eve.");
    }

    [Fact]
    public void WarPaperSearchSendsANameButRefusesTheOwnOne()
    {
        int mark = Mark();
        MonoSingleton<UIManager>.Inst.NextPage(112, 3);                // the friends tab
        SentAfter(mark, "1,5");
        Feed(1, 5, new Payload().B(1, 1).J("{\"ManID\":20005,\"Name\":\"Eve\",\"Lv\":14}"));
        UICamera.Click(GameObject.Find("UI112/B112007"));             // add a friend: the search field
        Assert.Equal("Search", Text("UI112/B112007/L01"));
        Assert.NotNull(GameObject.Find("UI112/G04/G01/I01"));
        mark = Mark();
        GameObject.Find("UI112/G04/G01/I01").GetComponent<UIInput>().value = "Demo";
        UICamera.Click(GameObject.Find("UI112/B112007"));
        Assert.Equal("You cannot add yourself.", Central);
        Assert.Empty(SentAfter(mark));
        GameObject.Find("UI112/G04/G01/I01").GetComponent<UIInput>().value = "Ann";
        UICamera.Click(GameObject.Find("UI112/B112007"));
        Assert.Contains("8,2", SentAfter(mark, "8,2"));
        Assert.Equal("Ann", WarSys.Inst.RecomeSelectName);
        Assert.Equal("", GameObject.Find("UI112/G04/G01/I01").GetComponent<UIInput>().value);
    }

    [Fact]
    public void DungeonExpeditionOpensOnTheDungeonListAndShowsTheChosenOne()
    {
        int mark = Mark();
        MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol(1, 15, 30);   // UI107's expedition button with no expedition yet
        Assert.Contains("15,30", SentAfter(mark, "15,30"));
        Feed(15, 30, new Payload().B(1, 1));                                  // state 1: choosing a dungeon
        Assert.NotNull(Host.OpenScreen(86));
        Assert.Equal("Choose a dungeon", Text("UI086/G01/G01/L01"));
        Assert.Equal("Misty Cave", Text("UI086/G02/G01/G01/G02/L01"));   // sorted, from the centre row
        Assert.Equal("Demo", Text("UI086/G07/G01/G01/G01/L01"));           // the team: the player first
        Assert.Equal("Damage 50-500", Text("UI086/G02/G02/G01/G01/G01/L01"));   // 5 floors of 10-100
        UICamera.Click(GameObject.Find("UI086/G02/G01/G01/G03"));          // Fire Peak
        Assert.Equal("Damage 240-2400", Text("UI086/G02/G02/G01/G01/G01/L01"));
        Assert.Equal("Silver 1500", Text("UI086/G02/G02/G01/G01/G01/L02"));
        Assert.Equal("80 minutes", Text("UI086/G02/G02/G01/G01/G01/L03"));
        mark = Mark();
        UICamera.Click(GameObject.Find("UI086/G07/G01/B01"));              // OK: the dungeon is chosen
        UICamera.Click(GameObject.Find("UI086/G07/G01/B01"));              // a second tap while waiting sends nothing
        Assert.Equal(new[] { "15,30" }, SentAfter(mark, "15,30"));
        Feed(15, 30, new Payload().B(1, 3, 2));                            // state 3: confirm, dungeon 2
        Assert.Equal(2, GPlayerData.Inst.DungeonExpedition.DungeonID);
        Assert.Equal("Ready?", Text("UI086/G01/G01/L01"));
    }

    // ---- the rules under them ----------------------------------------------------------------------------
    [Theory]
    [InlineData(7, 20u, "Prize in 4 floors", true)]     // attributes on floors 1, 4, 7, ...
    [InlineData(7, 2u, "Prize in 4 floors", false)]     // fewer than 3 points: no attribute offered
    public void TowerCountsFloorsToThePrizeAndOffersAttributesEveryThirdFloor(int floor, uint points, string prize, bool offered)
    {
        GPlayerData.Inst.ChallengeCount = (ushort)floor;
        GPlayerData.Inst.CountScore = points;
        Feed(5, 15, new Payload().B(1, 1, 3, 5));
        MonoSingleton<UIManager>.Inst.NextPage(76, 1);
        host.Tick(3);
        Assert.Equal(prize, Text("UI076/G01/G03/G03/G04/L01"));
        Assert.Equal(offered, Host.OpenScreen(82) != null);
    }

    [Theory]
    [InlineData("Bo:2,Cy:5", " Rank 7")]                // not in a full list: below the last one
    [InlineData("Cy:5,Bo:2,-", " Rank 7")]              // not in a list with room: just after the last rival
    [InlineData("-", " Rank 0")]                        // no rivals at all
    public void ArenaPlacesThePlayerByTheRivalsRanks(string rivals, string rank)
    {
        uint me = GPlayerData.Inst.GetManID();
        var list = rivals.Split(',').Select(r => r == "-" ? Rival(0, "", 0, 0, 0)
            : Rival(r.StartsWith("me") ? me : (uint)(20000 + r[0]), r.Split(':')[0], 9, uint.Parse(r.Split(':')[1]), 100));
        ArenaSys.Inst.SendOpenArenaUI();
        Feed(6, 1, new Payload().B(1).D(4, 300).J("{\"RivalData\":[" + string.Join(",", list) + "],\"TopTen\":[" + Rival(20001, "Ann", 30, 0, 5000) + "]}"));
        Assert.Equal(rank, Text("UI105/G03/G01/L01"));
    }

    [Theory]
    [InlineData(0, 0, 1, 0, 0, "Attributes +0%, points x1")]
    [InlineData(2, 1, 1, 0, 3, "Attributes +5%, points x6")]        // the score bonus doubles the kind's 3
    [InlineData(2, 1, 2, 1, 3, "Attributes +105%, points x12")]     // and the team bonus doubles again, +100%
    [InlineData(1, 0, 1, 1, 10, "Attributes +70%, points x2")]      // the other camp's bonus does not count
    public void PointBattleMultipliesThePointsByKindBonusAndTeam(byte kind, ushort scoreBonus, byte camp, ushort teamBonus, byte bonusLv, string text)
    {
        GPlayerData.Inst.SetPlayerActData(new sPlayerActData { ActKind = kind, ScoreBouns = scoreBonus, ActCamp = camp, ActBounsLv = bonusLv, ActLv = 1 });
        MonoSingleton<UIManager>.Inst.NextPage(83);
        host.Tick(3);
        // SetTeamData takes the marker-2 block first: camp 2 checks that one, camp 1 the marker-1 block
        Feed(15, 15, new Payload().B(1).B(1).W(3).I(100).W(0).S("").B(2).W(3).I(100).W(teamBonus).S(""));
        Assert.Equal(text, Text("UI083/G06/L03"));
    }

    // ---- the celebration pages of these modes (UI107 on the mode's page, as NextPage(107, id) opens it) ----

    void OpenPage(CelebrationSys.CelID id) => Client.OpenPage(host, id);

    static string PageLabel(int n) => Client.PageLabel(n);

    void PageButton(int n) => Client.PageButton(host, n);

    [Fact]
    public void TowerPageShowsTheBestFloorAndTheChallengesLeftToday()
    {
        GPlayerData.Inst.MaxChallengeCount = 12;
        OpenPage(CelebrationSys.CelID.TOWER);
        Assert.Equal("Best: floor 12", PageLabel(2));
        Assert.Equal("Today: 0 done, 3 left", PageLabel(3));
    }

    /// <summary>The server's clock (1,99) at the given hour of today.</summary>
    void ServerClock(int hour) => Feed(1, 99, new Payload().F(DateTime.Today.AddHours(hour).AddMinutes(30).ToOADate()));

    [Theory]
    [InlineData(12, "Eat now!", true)]                 // lunch is served from 12 to 13
    [InlineData(10, "Not yet", false)]
    [InlineData(15, "Missed", false)]
    public void SpecialFoodIsServedOnlyAtMealTimes(int hour, string lunch, bool sent)
    {
        int mark = Mark();
        OpenPage(CelebrationSys.CelID.SPECIAL_FOOD);
        SentAfter(mark, "1,99");                                      // the page asks for the clock
        host.Wait(20);
        ServerClock(hour);                                            // and its reply redraws the page
        Assert.Equal(lunch, PageLabel(4));
        mark = Mark();
        PageButton(1);
        Assert.Equal(sent, SentAfter(mark, sent ? "15,3" : null).Contains("15,3"));
    }

    [Fact]
    public void TreasurePageCountsTheKeysAndRefusesWhatTheCodeChecks()
    {
        OpenPage(CelebrationSys.CelID.TREASURE);
        Assert.Equal("Star keys: 0", PageLabel(4));
        int mark = Mark();
        PageButton(4);                                                // clearing: level 5 is below 6
        Assert.Equal(GTextConst.Inst[24355], Central);
        PageButton(2);                                                // the islands without 5 keys: buy some first
        Assert.NotNull(Host.OpenScreen(1));
        Assert.Empty(SentAfter(mark));
    }

    [Fact]
    public void ProtectionPlantsOnlyAChosenEggAndMahjongRefusesWithoutGold()
    {
        OpenPage(CelebrationSys.CelID.PROTECT);
        int mark = Mark();
        PageButton(3);                                                // the ground with no egg chosen: nothing
        Assert.Empty(SentAfter(mark));
        GPlayerData.Inst.UseGuardEgg = 22001;                         // an egg chosen (the egg choice's reply sets it)
        PageButton(3);
        Assert.Contains("4,24", SentAfter(mark, "4,24"));
        Assert.True(ProtectSys.Inst.IsDown);
        OpenPage(CelebrationSys.CelID.MACHI);
        mark = Mark();
        PageButton(3);                                                // buy the 15-day mahjong
        Assert.Equal("Not enough gold.", Central);
        Assert.Empty(SentAfter(mark));
    }

    [Fact]
    public void AnExchangeCodeNeedsTwelveCharactersAndItsReplyIsShown()
    {
        int mark = Mark();
        VirtualTreasureSys.Inst.SendCode("ABC");                       // UI068's exchange button with a short code
        Assert.Equal("The code must have 12 characters.", Central);
        Assert.Empty(SentAfter(mark));
        VirtualTreasureSys.Inst.SendCode("ABCDEFGH1234");
        Assert.Contains("4,168", SentAfter(mark, "4,168"));
        VirtualTreasureSys.Inst.SendCode("ABCDEFGH1234");              // locked until the reply
        Feed(4, 168, new Payload().W(0).B(3));
        Assert.Equal("This code was already used.", Central);
        Assert.Single(Sent(mark));
    }
}

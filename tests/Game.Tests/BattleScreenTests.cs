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

// The stage and battle side: the stage screen, a battle played from fed data to its result, the
// boss and the sweeps; each opened from a logged-in game, its request sent to the game-server stand-in,
// the reply fed through GSocket's own dispatch; then the rules they rest on.
public class BattleScreenTests : IDisposable
{
    Host host;
    GameServerStandIn server;
    readonly StringWriter log = new StringWriter();
    int errorsAtLogin;

    /// <summary>Starts Main with the shipped files and logs in, on a game server of its own (a free port), a role of
    /// level 6 with 30 gems and the given stamina, one warrior (a Scout, warrior type 8101) in the first position and
    /// stage 1-1 cleared (flag 1101), or the given accounts' first; plays frames until the role is in GPlayerData, then gives the server's time.</summary>
    void Login(int power = 20, string accounts = null)
    {
        (host, server) = Client.Login(accounts ?? "[{\"Account\":\"battle01\",\"Password\":\"battle1234\",\"LeaderChoice\":0,\"Role\":{\"ManID\":10001,\"Name\":\"Demo\",\"Sex\":1," +
            "\"Level\":{\"Lv\":6,\"Exp\":0},\"Money\":1200,\"Power\":" + power + ",\"KeepData\":{\"GoldMoney\":{\"Real\":30,\"Fake\":0}}," +
            "\"ManAy\":[{\"ID\":8101,\"Level\":{\"Lv\":5,\"Exp\":0}}],\"Star\":{\"PosAy\":[0,-1,-1,-1,-1,-1,-1,-1,-1],\"Use\":0}},\"Flags\":[6,1101]}]", log);
        Assert.True(host.RunUntil(() => GPlayerData.Inst.GetManID() != 0, 20));
        // the messages the client sends on entering have reached the server (1,86 is the last)
        Assert.True(host.RunUntil(() => server.Received.Any(f => f.MsgNo == 1 && f.SubNo == 86), 20));
        Feed(1, 99, new Payload().F(Now));                                 // the server's clock (the month VIP runs out by it)
        errorsAtLogin = Engine.Errors.Count;
    }

    /// <summary>No error was logged since the login.</summary>
    void NoNewErrors() => Assert.Empty(Engine.Errors.Skip(errorsAtLogin));

    public void Dispose()
    {
        GSocket.Disconnect();
        server?.Dispose();
        host?.Dispose();
    }

    // ---- helpers ---------------------------------------------------------------------------------------
    void Feed(byte msg, byte sub, Payload p) => Client.Feed(host, msg, sub, p.ToArray());


    /// <summary>One plain attack (skill 255) of a round: attacker, the targets hit with their damage (hit kind 4), no strike back.</summary>
    static Payload Attack(Payload p, byte atk, params (byte def, int damage)[] hits)
    {
        p.B(atk, 255, (byte)hits.Length);
        foreach (var h in hits) p.B(h.def, GBatDef.CONDITION_ADDHP).I(h.damage);
        return p.B(0, 0).I(0);
    }

    /// <summary>The battle reply 5,20 (GSocket.SetBattleData): both sides' headers, the fighters block, the
    /// rounds block, the battle kind and the win flag. Two rounds: my fighter (slot 0, of the given model) beats the rival's (slot 9).</summary>
    static Payload Battle(byte kind, bool win, ushort model = 1102)
    {
        var men = new Payload().Fighter(810301, 0, 0, model, 120, 120, 30).Fighter(810302, 1, 0, 1103, 100, 100, 20);
        var rounds = new Payload();
        rounds.B(1, 2); Attack(rounds, 0, (9, 60)); Attack(rounds, 9, (0, 20));
        rounds.B(2, 1); Attack(rounds, 0, (9, win ? 40 : 10));
        return new Payload().S("Demo").W(0).B(0).S("Bandits").W(0).B(0)
            .B(2).Z(men).B(2).Z(rounds).B(kind, (byte)(win ? 1 : 0));
    }

    /// <summary>Now as the server sends times: a Delphi date (days since 1899-12-30).</summary>
    static double Now => (DateTime.Now - new DateTime(1899, 12, 30)).TotalDays;

    static T Ui<T>(int num) where T : BaseUI => (T)MonoSingleton<UIManager>.Inst.GetUIComponent(num);

    /// <summary>The frames the server received since the mark, as "msg,sub".</summary>
    List<string> Sent(int mark) => server.Received.Skip(mark).Select(f => f.MsgNo + "," + f.SubNo).ToList();

    int Mark() => server.Received.Length;

    /// <summary>Plays frames until the server has the frame "msg,sub" (or a little while, when none is expected).</summary>
    List<string> SentAfter(int mark, string expect = null)
    {
        host.RunUntil(() => expect != null && Sent(mark).Contains(expect), expect == null ? 0.3 : 5);
        return Sent(mark);
    }

    static string Text(string path) => Client.Text(path);

    static string Central => GameObject.Find("UI003/L003001")?.GetComponent<UILabel>().text;

    /// <summary>Chapter 1 opened by its island on the big map (UI064, shown after the login).</summary>
    void OpenStage()
    {
        Assert.True(host.RunUntil(() => Host.OpenScreen(64) != null, 10));
        host.Command("click UI064/B064001");
        Assert.True(host.RunUntil(() => Host.OpenScreen(61) != null, 10));
    }

    /// <summary>Stage 1 chosen on the stage screen and its battle asked for; the server's go-ahead 5,1 fed.</summary>
    void StartBattle()
    {
        OpenStage();
        host.Command("click UI061/G02/G02/G01/B061007");
        int mark = Mark();
        host.Command("click UI061/G02/B061005");
        Assert.Contains("5,1", SentAfter(mark, "5,1"));
        Feed(5, 1, new Payload().B(0));
    }

    /// <summary>Plays the battle fed as 5,20 and its prize 5,2 until the result screen shows.</summary>
    void PlayBattle(bool win, Payload prize = null)
    {
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, win));
        Feed(5, 2, prize ?? new Payload().B(1).W(2).D(150));
        Assert.True(host.RunUntil(() => Host.OpenScreen(21) != null, 10));
        Assert.True(host.RunUntil(() => Host.OpenScreen(62) != null, 60));
    }

    // ---- the screens --------------------------------------------------------------------------------------
    [Fact]
    public void StageScreenShowsTheChapterAndSendsTheChosenStage()
    {
        Login();
        OpenStage();
        Assert.Equal("Green IsleLv 1-10", Text("UI061/L061001"));  // the map's name and level range, as the code joins them
        Assert.Equal("Stages cleared 1/3", Text("UI061/L061010"));
        Assert.Equal("Their chief waits in the cliff fort.", Text("UI061/G02/L061003"));   // the furthest open stage is chosen
        Assert.Equal("Battle (3/3 left)", Text("UI061/G02/B061005/L061009"));
        host.Command("click UI061/G02/G02/G01/B061007");
        Assert.Equal("Bandits hold the beach camp.", Text("UI061/G02/L061003"));
        Assert.Equal("Gold 150", Text("UI061/G02/L061005"));
        Assert.Equal("Sea shell", Text("UI061/G02/G03/G01/G01/L061007"));
        int mark = Mark();
        host.Command("click UI061/G02/B061005");
        Assert.Contains("5,1", SentAfter(mark, "5,1"));
        Assert.Equal(3, server.Received.Last(f => f.MsgNo == 5 && f.SubNo == 1).Size);  // chapter, stage, difficulty
        Assert.Equal(1, StageSys.Inst.NowStageNo);
    }

    [Fact]
    public void ABattleFedThroughTheDispatchPlaysToItsResult()
    {
        Login();
        StartBattle();
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, true));
        Feed(5, 2, new Payload().B(1).W(2).D(150));
        Assert.True(host.RunUntil(() => Host.OpenScreen(21) != null && Text("UI021/G01/G11/L02") == "Demo", 10));
        Assert.Equal("Bandit", Text("UI021/G01/G11/L03"));
        // the models of both sides stand on their battle points
        Assert.NotNull(GameObject.Find("BattlePoint/L1/C01102"));
        Assert.NotNull(GameObject.Find("BattlePoint/R1/C01103"));
        var rival = BattleSys.Inst.GetBatBody(9);
        Assert.True(host.RunUntil(() => rival.IsDie, 30));              // 60 + 40 taken from 100
        Assert.Equal(0, rival.CurrentHp);
        Assert.Equal(100, BattleSys.Inst.GetBatBody(0).CurrentHp);    // 20 taken from 120
        Assert.True(host.RunUntil(() => Host.OpenScreen(62) != null, 60));
        Assert.Equal("H_ICON_11", GameObject.Find("UI062/S01").GetComponent<UISprite>().spriteName);   // won
        Assert.Equal("Star gold 150", Text("UI062/G03/L062004"));
        Assert.Equal("Rounds 2/5", Text("UI062/L062003"));
        NoNewErrors();
    }

    [Fact]
    public void ABattleOfTheSeedRoleWithItsFoxPlaysToItsResult()
    {
        // role01 of the seed accounts: its fox (warrior type 2701, model 2701) in the first position
        var seed = Client.SeedAccounts();
        Login(accounts: "[" + seed[1].ToJsonString() + "]");
        StartBattle();
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, true, 2701));
        Feed(5, 2, new Payload().B(1).W(2).D(150));
        Assert.True(host.RunUntil(() => GameObject.Find("BattlePoint/L1/C02701") != null, 10));   // the fox stands on its point
        Assert.True(host.RunUntil(() => Host.OpenScreen(62) != null, 60));
        host.Quit();   // quit on the result screen: the battle's OnDestroy still reaches UIManager
        NoNewErrors();
    }

    [Fact]
    public void TheBossStageTalksBeforeItsBattle()
    {
        Login();
        OpenStage();                                   // stage 2 (not yet cleared, with talk 8101 before it) is chosen
        int mark = Mark();
        host.Command("click UI061/G02/B061005");
        Assert.Contains("5,1", SentAfter(mark, "5,1"));
        Feed(5, 1, new Payload().B(0));
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, true));
        Feed(5, 2, new Payload().B(1).W(2).D(150));
        var tap = Ui<UI067_BattleTalk>(67).GetComponent<BoxCollider>();     // off while a speaker's picture loads
        Assert.True(host.RunUntil(() => GameObject.Find("UI067/G03/L01") != null && tap.enabled, 20));
        Assert.Equal("Nobody takes my fort.", Text("UI067/G03/L01"));   // the rival speaks first
        Assert.Equal("Bandit", Text("UI067/G03/L02"));
        Assert.True(BattleActShow.Inst.IsWait);                        // the battle waits for the talk
        host.Command("click UI067");
        Assert.Equal("We will see about that.", Text("UI067/G01/L01"));
        Assert.True(host.RunUntil(() => tap.enabled, 5));
        host.Command("click UI067");
        Assert.Null(Host.OpenScreen(67));
        Assert.True(host.RunUntil(() => Host.OpenScreen(62) != null, 60));
        NoNewErrors();
    }

    [Fact]
    public void AnItemWonIsShownOnTheRewardScreenAfterTheResult()
    {
        Login();
        StartBattle();
        PlayBattle(true, new Payload().B(1).W(8101).D(1));             // the prize: one sea shell
        host.Command("click UI062/B062001");
        Assert.True(host.RunUntil(() => Host.OpenScreen(63) != null, 10));
        Assert.Equal("Sea shell", Text("UI063/G01/G02/L063002"));
        NoNewErrors();
    }

    [Fact]
    public void StageSweepFightsTheClearedStageThreeTimesAndShowsTheSpoils()
    {
        Login();
        OpenStage();
        host.Command("click UI061/G02/G02/G01/B061007");                   // stage 1, cleared
        host.Command("click UI061/G02/G05/B01");                           // sweep on
        Assert.Equal("T_ICON_41", GameObject.Find("UI061/G02/G05/B01").GetComponent<UISprite>().spriteName);
        Assert.Equal("Sweep", Text("UI061/G02/B061005/L061009"));
        host.Command("click UI061/G02/B061005");
        Assert.NotNull(Host.OpenScreen(1));                                  // the sweep's box, its OK hidden while it runs
        Assert.Equal("Sweeping", Text("UI001/G01/L001001"));
        Assert.Null(GameObject.Find("UI001/G04/B001004"));
        for (int i = 0; i < 3; i++)                                        // 20 stamina: three sweeps (the most) at 5 each
        {
            int mark = Mark();
            Assert.Contains("5,1", SentAfter(mark, "5,1"));
            Feed(5, 1, new Payload().B(0));
            Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, true));
            Feed(5, 2, new Payload().B(1).W(8101).D(1));                   // a sea shell each time
        }
        Assert.True(host.RunUntil(() => GameObject.Find("UI001/G04/B001004") != null, 10));
        Assert.Equal("Sweep 1: 勝利\nSweep 2: 勝利\nSweep 3: 勝利\n", Text("UI001/G01/L001002"));
        Assert.Null(Host.OpenScreen(21));                                    // no battle was shown
        Assert.Equal(3u, StageSweepReward.Inst.GetSomeOneReward(8101));
        host.Command("click UI001/G04/B001004");
        Assert.True(host.RunUntil(() => Host.OpenScreen(103) != null, 10)); // the spoils
        Assert.Contains(PreviewBoxSys.Inst.PreviewList, d => d.ItemID == 8101 && d.Num == 3);
        NoNewErrors();
    }

    /// <summary>The server's answer 10,6 to joining the world boss (asked from the celebration page): the boss's
    /// hp 100000, 25000 dealt by all, 4000 by me, the server time, the fight cooldown, buff level and cooldown count.</summary>
    void EnterBoss(byte buffLv = 2)
    {
        Feed(10, 9, new Payload().B(1).J("{\"No\":1,\"LastNo\":0,\"KillItem\":8101,\"Bosskind\":1,\"Killer\":\"\"}"));   // boss 1 is up
        Feed(10, 6, new Payload().B(1).D(100000, 25000, 4000).F(Now).J("{\"IsLock\":false}").B(buffLv, 1));
        Assert.True(host.RunUntil(() => Host.OpenScreen(42) != null, 10));
    }

    [Fact]
    public void FightBossShowsTheBossAndSendsTheFight()
    {
        Login();
        int mark = Mark();
        if (Host.OpenScreen(73) != null) host.Command("click UI073/G01/B073001");   // the notice board the login opens
        host.Command("click UI002/B002023");                                 // the main screen's boss button: the boss page
        Assert.Contains("10,1", SentAfter(mark, "10,1"));
        var prize = GameObject.Find("UI107").transform.Find("G04/G01/L11").GetComponent<UILabel>();
        EnterBoss();
        Assert.Equal("Kill prize: Big speaker", prize.text);                  // the boss stage's shown prize (Prize 8501)
        Assert.Equal("Sea Dragon", Text("UI042/G06/G02/L01"));
        Assert.Equal("30", Text("UI042/G01/L02"));                           // my gems
        mark = Mark();
        host.Command("click UI042/G06/G03/B01");
        Assert.Contains("10,5", SentAfter(mark, "10,5"));
        NoNewErrors();
    }

    [Fact]
    public void BossPrizeShowsTheTopTenAndMyShare()
    {
        Login();
        Feed(10, 14, new Payload().J("{\"CanGet\":true,\"TopTenPrizeID\":8101,\"SelfDamage\":4000,\"BossTotalHP\":100000,\"PrizeMoney\":500,\"Success\":true}"));
        Feed(10, 17, new Payload()
            .J("{\"FightBossSort\":{\"TopTen\":[{\"Name\":\"Ann\",\"Damage\":30000},{\"Name\":\"Demo\",\"Damage\":4000}],\"Success\":true,\"Killer\":\"Ann\",\"BossTotalHP\":100000}}")
            .J("{\"TopTenPrizeItem\":[8101,0,0,0,0,0,0,0,0,0]}"));
        Assert.True(host.RunUntil(() => Host.OpenScreen(43) != null, 10));
        Assert.Equal("1.Ann", Text("UI043/G04/G05/L01"));
        Assert.Equal("30000(30%)", Text("UI043/G04/G02/L01"));
        Assert.Equal("2.Demo", Text("UI043/G04/G05/L02"));
        Assert.Contains("Sea shell", Text("UI043/G04/G03/L01"));             // the first place's prize
        Assert.Equal("Ann", Text("UI043/G04/G02/L11"));                      // the killer
        Assert.Equal("Sea shell", Text("UI043/G03/G02/L01"));                // my top-ten prize
        NoNewErrors();
    }

    // ---- the rules under them ------------------------------------------------------------------------------
    [Fact]
    public void TheStageScreenRefusesALockedStageAndASweepOfAStageNeverCleared()
    {
        Login();
        OpenStage();
        int mark = Mark();
        host.Command("click UI061/G02/G02/G01/B061009");                  // stage 3 waits for stage 2
        Assert.Equal("That stage is not open yet.", Central);
        Assert.Equal(2, StageSys.Inst.NowStageNo);
        host.Command("click UI061/G02/G05/B01");                           // sweep the chosen stage 2, never cleared
        host.Command("click UI061/G02/B061005");
        Assert.Equal("Clear this stage once before sweeping it.", Central);
        Assert.False(SweepSys.Inst.Lock);
        Assert.Empty(SentAfter(mark));
        NoNewErrors();
    }

    [Fact]
    public void WithTooLittleStaminaTheBattleOffersToBuySomeAndSendsNothing()
    {
        Login(power: 3);
        OpenStage();
        host.Command("click UI061/G02/G02/G01/B061007");                   // 5 stamina a battle
        int mark = Mark();
        host.Command("click UI061/G02/B061005");
        Assert.NotNull(Host.OpenScreen(1));
        Assert.Equal("Not enough stamina", Text("UI001/G01/L001001"));
        Assert.Empty(SentAfter(mark));
        NoNewErrors();
    }

    [Fact]
    public void ALostBattlePlaysItsRoundsInOrderAndEndsOnTheLoss()
    {
        Login();
        StartBattle();
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, false));
        Feed(5, 2, new Payload().B(2).W(0).D(0));
        var rival = BattleSys.Inst.GetBatBody(9);
        Assert.True(host.RunUntil(() => Host.OpenScreen(21) != null && Text("UI021/G01/G11/L01") == "2/5", 30));
        Assert.Equal(40, rival.CurrentHp);                             // round 1 played: 60 taken
        Assert.True(host.RunUntil(() => rival.CurrentHp == 30, 30));   // then round 2: 10 more
        Assert.Equal(0.3f, BattleSys.Inst.GetTeamHpPropotion(1), 3);
        Assert.True(host.RunUntil(() => Host.OpenScreen(62) != null, 60));
        Assert.Equal("H_ICON_10", GameObject.Find("UI062/S01").GetComponent<UISprite>().spriteName);   // lost
        Assert.NotNull(GameObject.Find("UI062/B062003"));              // off to strengthen the warriors
        NoNewErrors();
    }

    [Fact]
    public void ABattleRecordWithoutRoundsOrDuringABattleIsDropped()
    {
        Login();
        StartBattle();
        // no fighters and no rounds: each block a zlib stream of nothing
        byte[] none = { 0x78, 0x9C, 0x03, 0x00, 0x00, 0x00, 0x00, 0x01 };
        var empty = new Payload().S("Demo").W(0).B(0).S("Bandits").W(0).B(0).B(0).W(8).B(none).B(0).W(8).B(none).B(1, 1);
        Feed(5, 20, empty);
        Assert.Contains("[Error] BattleRound is 0! Skip this Rec", log.ToString());
        Assert.False(BattleSys.Inst.IsInBattle);
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, true));
        Assert.True(BattleSys.Inst.IsInBattle);
        Feed(5, 20, Battle((byte)BATTLE_TYPE.MARIN_LEE, false));       // a second record while the first plays
        Assert.Contains("[Error] 重複戰鬥", log.ToString());
        Assert.True(BattleSys.Inst.IsWin);
        Feed(5, 2, new Payload().B(1).W(2).D(150));
        Assert.True(host.RunUntil(() => Host.OpenScreen(62) != null, 60));
        Assert.Equal("H_ICON_11", GameObject.Find("UI062/S01").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void TheBossIsCheeredOnUpToLevelTen()
    {
        Login();
        EnterBoss(buffLv: 10);
        int mark = Mark();
        host.Command("click UI042/G06/G03/B02");
        Assert.Equal("Your team is already fully cheered.", Central);
        Assert.DoesNotContain("10,10", SentAfter(mark));                   // (the boss timer may ask 10,9 meanwhile)
        Feed(10, 6, new Payload().B(1).D(100000, 25000, 4000).F(Now).J("{\"IsLock\":false}").B(9, 1));
        host.Command("click UI042/G06/G03/B02");
        Assert.Contains("10,10", SentAfter(mark, "10,10"));
        Feed(10, 10, new Payload().B(1, 10));                              // cheered: level 10
        Assert.Equal("Your team is cheered on.", Central);
        Assert.Equal("Strength 200%", Text("UI042/G03/L02"));            // 100 + 10 a level
        NoNewErrors();
    }

    [Theory]
    [InlineData(1, 4, new[] { 4 })]                        // one target
    [InlineData(2, 8, new[] { 8, 5, 2 })]                  // its column
    [InlineData(2, 4, new[] { 4, 1 })]                     // the column stops at the grid's edge
    [InlineData(3, 13, new[] { 13, 12, 14 })]              // its row, on the rival's side
    [InlineData(4, 10, new[] { 9, 10, 11, 12, 13, 14, 15, 16, 17 })]   // the whole side
    [InlineData(5, 4, new[] { 4, 1, 5, 3, 2, 0 })]
    [InlineData(6, 3, new[] { 3, 6, 0, 4 })]               // a plus, cut at the left edge
    [InlineData(7, 1, new[] { 1 })]                        // the slot six before falls off the grid
    public void ASkillsRangeStaysOnItsTargetsSide(int kind, int target, int[] slots)
    {
        Host.ResetGame();
        Host.BuildScene(false);
        Assert.Equal(slots, BattleSys.Inst.GetSkillRangeIndex(kind, target));
    }
}

using System;
using System.IO;
using System.Linq;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The role side: the player info, star position, role, warrior detail, rank-up, blood, eat-soul, disassemble
// and wash-equipment screens (UI030, UI024, UI027, UI040, UI041, UI035, UI036, UI046, UI037, UI034) on a role
// logged in through the game-server stand-in, and the rules under them (GCalculate, GCheck, the systems).
public class RoleScreenTests : IDisposable
{
    /// <summary>The role of the test account (merged over the stand-in's default role): level 10, two warriors in
    /// the team (the first with reinforced equipment, a worn helm and a blood point; the second also leads team 2),
    /// two more out of the teams (levels 3 and 1), a bag with a sword and two refine stones.</summary>
    const string Role = "\"Level\":{\"Lv\":10,\"Exp\":40},\"Money\":15000,\"Power\":20,\"Soul\":30,\"Honour\":30," +
        "\"KeepData\":{\"GoldMoney\":{\"Real\":100,\"Fake\":20}}," +
        "\"ManAy\":[{\"ID\":2701,\"Level\":{\"Lv\":8,\"Exp\":10},\"Rank\":1,\"EquipAy\":\"AwIBAAA=\",\"Blood\":[{\"ID\":1,\"Level\":1,\"Exp\":5}]}," +
        "{\"ID\":2702,\"Level\":{\"Lv\":5,\"Exp\":0},\"Rank\":0},{\"ID\":2703,\"Level\":{\"Lv\":3,\"Exp\":0},\"Rank\":0},{\"ID\":2704,\"Level\":{\"Lv\":1,\"Exp\":0},\"Rank\":0}]," +
        "\"BagAy\":[{\"ID\":2721,\"NumStack\":5,\"Tmp\":255},{\"ID\":2722,\"NumStack\":3,\"Tmp\":0},{\"ID\":22022,\"NumStack\":2,\"Tmp\":255}]," +
        "\"Star\":{\"PosAy\":[0,1,-1,-1,-1,-1,-1,-1,-1],\"Use\":0},\"StarBuffer\":{\"PosAy\":[-1,1,-1,-1,-1,-1,-1,-1,-1],\"Use\":0}";

    readonly Host host;
    readonly GameServerStandIn server;
    readonly StringWriter log = new StringWriter();

    /// <summary>Starts Main with the shipped files, logs the test account in on a game server of its own (a free
    /// port) through the client's 1,71 login, and plays frames until the main screen shows.</summary>
    public RoleScreenTests()
    {
        (host, server) = Client.Login("[{\"Account\":\"role01\",\"Password\":\"role1234\",\"LeaderChoice\":0,\"Role\":{\"ManID\":10007,\"Name\":\"Rhea\",\"Sex\":1," + Role + "},\"Flags\":[6,6802,5040]}]", log);
        host.RunUntil(() => GPlayerData.Inst.GetManID() == 10007 && Host.OpenScreen(2) != null, 20);
        host.Wait(5);
        if (Host.OpenScreen(73) != null) { UIManager.Inst.LastPage(); host.Wait(3); }   // the notice board the login opens
    }

    public void Dispose()
    {
        GSocket.Disconnect();
        server.Dispose();
        host.Dispose();
    }

    // ---- helpers ---------------------------------------------------------------------------------------
    static string Text(string path) => Client.Text(path);

    void Click(string path) => Client.Click(host, path);

    int Sent(byte msg, byte sub) => server.Received.Count(f => f.MsgNo == msg && f.SubNo == sub);

    void AssertSent(byte msg, byte sub, int before) => Assert.True(host.RunUntil(() => Sent(msg, sub) > before, 5), "no " + msg + "," + sub + " sent");

    string Central => Text("UI003/L003001");

    void Feed(byte msg, byte sub, Payload p) => Client.Feed(host, msg, sub, p.ToArray());


    static void AssertBackTo(int ui, int closed)
    {
        Assert.Null(Host.OpenScreen(closed));
        Assert.NotNull(Host.OpenScreen(ui));
    }

    // ---- one test per screen ----------------------------------------------------------------------------
    [Fact]
    public void PlayerInfoShowsTheRoleAndPicksTheLeader()
    {
        Click("UI002/B002001");                                   // the main screen's big head
        Assert.NotNull(Host.OpenScreen(30));
        Assert.Equal("Name: Rhea", Text("UI030/G02/G01/L01"));
        Assert.Equal("Level 10 (40/1000)", Text("UI030/G02/G02/L01"));
        Assert.Equal("Warrior level limit: 50", Text("UI030/G02/G03/L01"));   // 10 * 3 + 20
        Assert.Equal("Gold: 15000", Text("UI030/G02/G04/L01"));
        Assert.Equal("Diamonds: 120", Text("UI030/G02/G10/L01"));              // real + fake
        Assert.Equal("Ember Fox", Text("UI030/G03/G01/L01"));
        Assert.Equal("Stone Crab", Text("UI030/G03/G02/L01"));
        int before = Sent(4, 5);
        Click("UI030/G03/G04");                                   // a locked slot: level 10 leads three warriors
        Assert.Equal("Reach level 13 to open this slot.", Central);
        Assert.Equal(before, Sent(4, 5));
        Click("UI030/G03/G02");                                   // the crab as leader
        AssertSent(4, 5, before);
        AssertBackTo(2, 30);
        Feed(4, 5, new Payload().B(1).W(2702));
        Assert.Equal(2702, GPlayerData.Inst.GetLeaderID());
    }

    [Fact]
    public void StarPositionShowsTheTeamAndSetsIt()
    {
        Click("UI002/B002006");                                   // the main screen's star button
        Assert.NotNull(Host.OpenScreen(24));
        Assert.Equal("Team 2/3", Text("UI024/G04/G02/G02/G01/L01"));
        var power = GPlayerData.Inst.GetBatTemp(0).BattlePoint + GPlayerData.Inst.GetBatTemp(1).BattlePoint;   // GCalculate's
        Assert.Equal("Team power " + power, Text("UI024/G04/G01/G02/L02"));
        Assert.Equal("Ember sword", Text("UI024/G04/G01/G01/L02"));
        Assert.Null(GameObject.Find("UI024/G04/G02/G02/B01"));   // the team in use cannot be set again
        Click("UI024/G02/B024019");                               // the second team (the crab leads it) is set
        Assert.Equal("Team 1/3", Text("UI024/G04/G02/G02/G01/L01"));
        int before = Sent(4, 9);
        Click("UI024/G04/G02/G02/B01");
        AssertSent(4, 9, before);
        Feed(4, 9, new Payload().B(1));                           // the server swapped the teams
        Assert.Equal(-1, GPlayerData.Inst.GetSaveStar(0).PosAy[0]);
        Assert.Equal(0, GPlayerData.Inst.GetSaveStar(1).PosAy[0]);
        AssertSent(4, 5, 0);                                      // and the new leader is told (ChangeNowStar)
        Click("UI024/G02/B024004");
        AssertBackTo(2, 24);
    }

    /// <summary>The main screen's star button, then the first star position: the warrior detail of its warrior.</summary>
    void OpenDetailFromStar()
    {
        Click("UI002/B002006");
        Click("UI024/G04/G02/G01/B024005");
        Assert.NotNull(Host.OpenScreen(40));
    }

    [Fact]
    public void WarriorDetailShowsTheStarWarriorAndOpensItsRole()
    {
        OpenDetailFromStar();
        Assert.Equal("Ember Fox", Text("UI040/G01/G02/L01"));
        Assert.Equal("A fox of the red hills.", Text("UI040/G01/G02/G02/L01"));
        Assert.Equal("Beast", Text("UI040/G01/G02/G02/L07"));
        Assert.Equal(GPlayerData.Inst.GetBatTemp(0).ManTemp.Str.ToString(), Text("UI040/G01/G03/G03/L02"));  // GCalculate's strength
        Assert.Equal("74", Text("UI040/G01/G03/G03/L02"));
        Click("UI040/B040001");                                   // close: the star position stays
        Assert.Null(Host.OpenScreen(40));
        Assert.NotNull(Host.OpenScreen(24));
        Click("UI024/G04/G02/G01/B024005");
        Click("UI040/G01/B040002");                               // the warrior's role screen
        Assert.NotNull(Host.OpenScreen(27));
        Assert.Equal("Ember Fox", Text("UI027/G03/L01"));
    }

    [Fact]
    public void RoleShowsTheWarriorAndReinforcesItsEquipment()
    {
        OpenDetailFromStar();
        Click("UI040/G01/B040002");
        Assert.NotNull(Host.OpenScreen(27));
        Assert.Equal("Ember Fox", Text("UI027/G03/L01"));
        Assert.Equal("Lv 8", Text("UI027/G03/L02"));
        Assert.Equal("Exp 10/800", Text("UI027/G03/L03"));
        Assert.Equal("Race: Beast", Text("UI027/G03/L04"));
        Assert.Equal("Hill friends", Text("UI027/G03/G02/G01"));  // its tie with the crab, who is in the team
        Assert.Equal("Shell helm", Text("UI027/P01/G02/G01/B02/L01"));
        Assert.Equal("3", Text("UI027/P01/G02/G01/B01/L02"));      // the weapon part's reinforce level
        Assert.Equal("Fire Bite", Text("UI027/P01/G02/G02/B01/L01"));
        Click("UI027/G02/B02");                                   // the equipment page
        Click("UI027/P02/G03/B027019");                           // the weapon part
        int before = Sent(3, 12);
        Click("UI027/B027026");                                   // reinforce
        AssertSent(3, 12, before);
        Feed(3, 12, new Payload().B(1, 1, 0, 0, 1));              // once, success: warrior 0, part 0, +1
        Assert.Equal(4, GPlayerData.Inst.GetSaveMan(0).EquipAy[0]);
        Click("UI027/B027001");                                   // back to the star position
        AssertBackTo(24, 27);
    }

    /// <summary>The role screen of the first warrior, reached from the main screen through the star position.</summary>
    void OpenRoleFromStar()
    {
        OpenDetailFromStar();
        Click("UI040/G01/B040002");
        Assert.NotNull(Host.OpenScreen(27));
    }

    [Fact]
    public void RankUpShowsTheWarriorAndNeedsAFood()
    {
        OpenRoleFromStar();
        Click("UI027/B027029");                                   // rank up
        Assert.NotNull(Host.OpenScreen(41));
        Assert.Equal("Ember Fox", Text("UI041/G03/G03/G01/L01"));
        Assert.Equal("Rank 1", Text("UI041/G03/G03/G01/G01/L01"));
        Assert.Equal("Attributes +1%", Text("UI041/G03/G03/G01/G01/L02"));   // RANK_ADD_PERCENT of rank 1 and 2
        Assert.Equal("Next rank 2", Text("UI041/G03/G03/G01/G02/L01"));
        Assert.Equal("Attributes +3%", Text("UI041/G03/G03/G01/G02/L02"));
        Assert.Equal("Strength 74", Text("UI041/G03/G03/G01/G01/L03"));
        Assert.Equal("Strength 75", Text("UI041/G03/G03/G01/G02/L03"));
        Assert.Equal("Chance 0%", Text("UI041/G03/G03/G02/L02"));
        int before = Sent(4, 6);
        Click("UI041/G03/G03/G04/B041005");                       // upgrade with no food chosen: nothing is sent
        Assert.Equal(before, Sent(4, 6));
        Click("UI041/G03/G01/B041006");                           // the leaders' list: the level-1 mole (the toad is level 3)
        var food = GameObject.Find("UI041/G03/G01/G01/G02").GetComponentsInChildren<UILabel>().Where(l => l.text == "Sand Mole").ToArray();
        Assert.Single(food);
        Click(NodePath(food[0].transform.parent, "UI041"));
        Assert.Equal("Chance 12%", Text("UI041/G03/G03/G02/L02"));   // RankSys: score 50 of a grade-1 food, rank 2 of a grade-3 eater
        Click("UI041/G03/G03/G04/B041005");
        AssertSent(4, 6, before);
        Feed(4, 6, new Payload().B(1));                           // ranked up: the result shows after the effect
        host.Wait(30);
        Assert.Equal("Rank up done!", Text("UI041/G03/G03/G03/L01"));
        Click("UI041/B041001");
        AssertBackTo(27, 41);
    }

    [Fact]
    public void BloodUpShowsTheBloodPoint()
    {
        OpenRoleFromStar();
        Click("UI027/G02/B03");                                   // the blood page
        Assert.Equal("Blood of might", Text("UI027/P03/G02/G06/L01"));
        Assert.Equal("Lv 1", Text("UI027/P03/G02/G01/L01"));
        Click("UI027/P03/G03/B01");                               // the first blood point
        Click("UI027/B027024");                                   // grow it
        Assert.NotNull(Host.OpenScreen(35));
        Assert.Equal("Blood of might", Text("UI035/G03/G02/G01/L01"));
        Assert.Equal("Lv 1", Text("UI035/G03/G02/G01/L03"));
        Assert.Equal("Vitality +5", Text("UI035/G03/G02/G01/L06"));   // V 5 a level: now and at level 2
        Assert.Equal("Vitality +10", Text("UI035/G03/G02/G01/L07"));
        Assert.Equal("Exp 5/50", Text("UI035/G03/G02/G01/L09"));       // LevelSys.GetBloodNeedExp(1, grade 1)
        int before = server.Received.Length;
        Click("UI035/B035005");                                   // eat with nothing chosen: nothing is sent
        Assert.Equal(before, server.Received.Length);
        Click("UI035/G03/G01/B035006");                           // souls -> leaders: the level-1 mole
        var mole = GameObject.Find("UI035/G03/G01/G01/G01").GetComponentsInChildren<UILabel>().Single(l => l.text == "Sand Mole");
        Click(NodePath(mole.transform.parent, "UI035"));
        Assert.Equal("Cost 500", Text("UI035/G03/G02/G01/L10"));   // BLOOD_WARRIOR_COST_MONEY of a grade-1 warrior
        before = Sent(4, 16);
        Click("UI035/B035005");
        AssertSent(4, 16, before);
        Feed(4, 16, new Payload().B(2, 1, 0, 0, 2).W(7));         // level up: warrior 0, slot 0, level 2, exp 7
        Assert.Equal(2, GPlayerData.Inst.GetSaveMan(0).Blood[0].Level);
        Assert.Equal("Lv 2", Text("UI035/G03/G02/G01/L03"));
        Click("UI035/B035001");
        AssertBackTo(27, 35);
    }

    [Fact]
    public void EatSoulFeedsTheChosenWarriorAndAsksFirst()
    {
        EatSoulSys.Inst.OpenEatSoulUI(0);                         // the role screen's eat-soul button (EatSoulSys)
        host.Wait(3);
        Assert.NotNull(Host.OpenScreen(36));
        Assert.Equal("Ember Fox", Text("UI036/G03/G02/G01/G01/L01"));
        int before = Sent(4, 15);
        Click("UI036/G03/B036004");                               // eat with no warrior chosen
        Assert.Equal("Choose a warrior to eat.", Central);
        // the list holds the level-3 toad only: the team's warriors and level-1 ones are left out
        var labels = GameObject.Find("UI036/G03/G01/G01/G01").GetComponentsInChildren<UILabel>().Where(l => l.name == "L01").Select(l => l.text).ToArray();
        Assert.DoesNotContain("Sand Mole", labels);
        var food = GameObject.Find("UI036/G03/G01/G01/G01").GetComponentsInChildren<UILabel>().Where(l => l.name == "L01" && l.text == "Moss Toad").ToArray();
        Assert.Single(food);
        Click(NodePath(food[0].transform.parent, "UI036"));
        Click("UI036/G03/B036004");                               // the spring of life: asked first
        Assert.NotNull(Host.OpenScreen(1));
        Assert.Equal(before, Sent(4, 15));
        Click("UI001/G03/B001002");
        AssertSent(4, 15, before);
        Assert.NotEqual(-1, EatSoulSys.Inst.GetBeEaterIdx());
        Feed(4, 15, new Payload().B(1));                          // eaten: the choice is dropped
        Assert.Equal(-1, EatSoulSys.Inst.GetBeEaterIdx());

        UIManager.Inst.OpenUI(46);                                // the check box over it
        host.Wait(3);
        Assert.Equal("Eat these souls?", Text("UI046/G01/L01"));
        Assert.Equal("Spring of life", Text("UI046/G01/L02"));
        Assert.Equal("x0", Text("UI046/G02/G01/G01/L02"));        // wings owned
        Click("UI046/G02/G01/G02");                               // use a wing: none
        Assert.Equal("You have no wings.", Central);
        Click("UI046/B046001");
        Assert.Null(Host.OpenScreen(46));
        Assert.NotNull(Host.OpenScreen(36));
        Click("UI036/B036002");
        AssertBackTo(2, 36);
    }

    [Fact]
    public void RemovedTeamWarriorsLeaveTheRosterSorted()
    {
        int errors = Engine.Errors.Count;
        for (int idx = 0; idx < 3; idx++)                         // 4,2 code 2: both team-1 warriors, then the toad
            Feed(4, 2, new Payload().B(2).I(idx));
        Assert.Empty(Engine.Errors.Skip(errors));                 // the roster's team slices shrink with it
        Assert.Equal(new[] { 3 }, RoleInfoSys.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.AllData).Select(r => r.Index));
    }

    static string NodePath(Transform t, string screen)
    {
        string p = t.name;
        for (var q = t.parent; q != null && q.GetComponent<UIManager>() == null; q = q.parent) p = q.name + "/" + p;
        return p.Substring(p.IndexOf(screen));
    }

    [Fact]
    public void DisassembleTakesTheChosenEquipmentApart()
    {
        Click("UI002/G04/G02/B002009");                           // the celebration: its strip scrolled to the event
        for (int i = 0; i < 3; i++) host.Command("scroll UI107/G03 -155 0");
        Assert.Equal("Disassemble", Text("UI107/G03/G03/L01"));
        Click("UI107/G03/G03");
        Assert.Equal("Take equipment apart for its materials", Text("UI107/G04/G01/L01"));
        Click("UI107/G04/G03/B01");                               // the page's button (BagSys.OpenDisassembleEquip)
        Assert.NotNull(Host.OpenScreen(37));
        Assert.Equal("[19cfff]Ember sword[-]", Text("UI037/G03/G01/G01/G02/G02/L01"));   // the worn helm is not listed
        Assert.Equal("Growth 1.5", Text("UI037/G03/G01/G01/G02/G02/L02"));             // GrowData of its stage 5
        int before = Sent(3, 4);
        Click("UI037/G03/G02/B037006");                           // nothing chosen: nothing is sent
        host.Wait(30);
        Assert.Equal(before, Sent(3, 4));
        Click("UI037/G03/G01/G01/G02");                           // the sword
        Click("UI037/G03/G02/B037006");
        host.Wait(30);                                            // after the effect's 0.8 s
        AssertSent(3, 4, before);
        Feed(3, 4, new Payload().B(1, 1).W(2722).D(2));           // two refine stones came out of it

        Assert.Equal("item22012", GameObject.Find("UI037/G03/G02/G02/S01").GetComponent<UISprite>().spriteName);   // the stone's icon: the blank atlas's fallback
        Click("UI037/B037003");
        AssertBackTo(107, 37);
    }

    [Fact]
    public void WashEquipFromTheRoleScreenNeedsTheGold()
    {
        OpenRoleFromStar();
        Click("UI027/P01/G02/G01/B02");                           // the worn helm: its hint
        Assert.NotNull(Host.OpenScreen(108));
        var refine = GameObject.Find("UI108/G01").GetComponentsInChildren<UILabel>().Single(l => l.text == "Refine");
        Click("UI108/G01/" + refine.transform.parent.name);
        Assert.NotNull(Host.OpenScreen(34));
        Assert.Equal("[cb5af7]Shell helm[-]", Text("UI034/G03/L01"));
        Assert.Equal("20000", Text("UI034/G04/G02/L04"));           // a purple one costs more than the 15000 gold
        int before = Sent(3, 3);
        Click("UI034/B034004");
        Assert.Equal("Not enough gold.", Central);
        Assert.Equal(before, Sent(3, 3));
        Click("UI034/B034002");
        AssertBackTo(27, 34);
    }

    [Fact]
    public void WashEquipShowsTheGrowthAndRefines()
    {
        BagSys.Inst.OpenWashEquip(BagSys.Inst.GetEquipList(1)[0]);   // the bag's and the role screen's wash button
        host.Wait(3);
        Assert.NotNull(Host.OpenScreen(34));
        Assert.Equal("[19cfff]Ember sword[-]", Text("UI034/G03/L01"));
        Assert.Equal("Agility+5", Text("UI034/G03/G02/L02"));
        Assert.Equal("1.5", Text("UI034/G03/G02/L04"));             // growth of stage 5
        Assert.Equal("3", Text("UI034/G03/G02/L05"));               // of stage 20, the top
        Assert.Equal("10000", Text("UI034/G04/G02/L04"));           // the price of a blue one
        Assert.Equal("Needs 2 stones", Text("UI034/G04/G02/L02"));
        int before = Sent(3, 3);
        Click("UI034/B034004");
        AssertSent(3, 3, before);
        Feed(3, 3, new Payload().B(1).W(0).B(12));                // bag slot 0 refined to growth stage 12
        Assert.Equal("The equipment is refined.", Central);
        Assert.Equal(12, BagSys.Inst.GetEquipList(1)[0].StackNum);
        Assert.Equal("[fcff22]Superb[-]", Text("UI034/G04/G01/G02/L01"));   // before and after
        Assert.Equal("2.2", Text("UI034/G04/G01/G04/L01"));
        Click("UI034/B034002");
        AssertBackTo(2, 34);
    }
}

/// <summary>The rules the role screens rest on, without a login: GCalculate's sums, GCheck's index checks,
/// the blood level and grade rules.</summary>
public class RoleScreenTestsRules
{
    [Fact]
    public void CountManTemp2AppliesPerMilleThenFlatBonusesAndDerivesTheStats()
    {
        var t = new sManTemp { Str = 100, Vit = 80, Dex = 55, Imp = 40, Hp = 20 };
        var t2 = new sManTemp2 { PStr = 100, Vit = 20, PAttack = 200, Attack = 10 };
        GCalculate.CountManTemp2(ref t, t2);
        Assert.Equal(110, t.Str);                 // 100 * 1.1
        Assert.Equal(100, t.Vit);                 // 80 + 20
        Assert.Equal(142, t.Attack);              // 110 * 1.2 + 10
        Assert.Equal(150, t.Defense);             // 100 * 1.5
        Assert.Equal(120, t.Hp);                  // Vit + the Hp it had
        Assert.Equal(16, t.Hit);                  // (int)(55 * 0.3)
        Assert.Equal(33, t.Critical);             // (int)(110 * 0.3)
        Assert.Equal(55, t.Speed);
    }

    [Fact]
    public void ArrayAndWarriorIndexesAreChecked()
    {
        Assert.True(GCheck.ChkIdx(new[] { "a" }, 0));
        Assert.False(GCheck.ChkIdx(new string[] { null }, 0));
        Assert.False(GCheck.CheckWarriorIdx(-1));
        Assert.True(GCheck.CheckWarriorIdx(0));
        Assert.False(GCheck.CheckWarriorIdx(GConst.MAX_GETWARRIORNUM));
    }

    [Fact]
    public void BloodNeedsMoreExpForHigherGradesAndIdsGroupByTen()
    {
        Assert.Equal(300u, LevelSys.GetBloodNeedExp(3, 3));   // 3 * 50 * 2
        Assert.Equal(50u, LevelSys.GetBloodNeedExp(1, 1));
        Assert.Equal(1, BloodSys.Inst.GetBloodApt(10));
        Assert.Equal(2, BloodSys.Inst.GetBloodApt(11));
        Assert.Equal(3, BloodSys.Inst.GetBloodApt(25));
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

// The item side: the evolution, item, collection, bag, VIP, experience, announcement, hint and message screens
// (UI047, UI048, UI044, UI045, UI038, UI039, UI101, UI102, UI072, UI073, UI108, UI003, UI001) on a role logged in
// through the game-server stand-in.
public class ItemScreenTests : IDisposable
{
    /// <summary>The role of the test account (merged over the stand-in's default role): two warriors, the first
    /// evolved and training on road 1 (level 10), the second growing its type-1 equipment (stage 65); a bag with
    /// two part stacks of herbs and the evolution items; VIP level 1.</summary>
    const string Role = "\"Money\":1000,\"Soul\":40,\"Honour\":30," +
        "\"ManAy\":[{\"ID\":1701,\"Level\":{\"Lv\":20,\"Exp\":0},\"Rank\":1},{\"ID\":1702,\"Level\":{\"Lv\":12,\"Exp\":0},\"Rank\":0}]," +
        "\"ManEvoData\":[{\"Kind\":3,\"Level\":10,\"Road\":1},{\"Kind\":1,\"Level\":65,\"Road\":0}]," +
        "\"BagAy\":[{\"ID\":23001,\"NumStack\":5,\"Tmp\":255},{\"ID\":23001,\"NumStack\":3,\"Tmp\":255},{\"ID\":22076,\"NumStack\":4,\"Tmp\":255}," +
        "{\"ID\":22084,\"NumStack\":1,\"Tmp\":255},{\"ID\":22080,\"NumStack\":20,\"Tmp\":255},{\"ID\":22081,\"NumStack\":10,\"Tmp\":255}]," +
        "\"VipData\":{\"Lv\":1,\"Exp\":50,\"Kind\":0,\"EffectTime\":0},\"DayMission\":{\"CountAy\":\"AAMBAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA\"}";

    readonly ITestOutputHelper mOut;
    Host host;
    GameServerStandIn server;
    readonly StringWriter log = new StringWriter();

    public ItemScreenTests(ITestOutputHelper o) { mOut = o; }

    /// <summary>Starts Main with the shipped files, logs the test account (the given role fields, merged over the
    /// stand-in's default role, and player flags) in on a game server of its own (a free port) through the client's 1,71 login, and plays frames
    /// until the main screen shows with the notice board over it.</summary>
    void Login(string role = Role, string flags = "6,6802")
    {
        (host, server) = Client.Login("[{\"Account\":\"item01\",\"Password\":\"item1234\",\"LeaderChoice\":0,\"Role\":{\"ManID\":10001,\"Name\":\"Ivy\",\"Sex\":1,\"Level\":{\"Lv\":20,\"Exp\":0}," + role + "},\"Flags\":[" + flags + "]}]", log);
        Assert.True(host.RunUntil(() => Host.OpenScreen(73) != null && GData.Inst.CheckServerTime(), 20));
        host.Wait(5);
    }

    public void Dispose()
    {
        if (host == null) return;
        if (Environment.GetEnvironmentVariable("ITEM_LOG") != null) { mOut.WriteLine(host.Show()); mOut.WriteLine(log.ToString()); }
        var errors = Engine.Errors.ToArray();
        GSocket.Disconnect();
        server.Dispose();
        host.Dispose();
        Assert.Empty(errors);
    }

    // ---- helpers ---------------------------------------------------------------------------------------
    static string Text(string path) => Client.Text(path);

    void Click(string path) => Client.Click(host, path);

    /// <summary>The shown label under root whose text is text (a row of a drag list, whose slots turn).</summary>
    static UILabel Row(string root, string text)
    {
        var l = GameObject.Find(root).GetComponentsInChildren<UILabel>().FirstOrDefault(x => x.text == text && x.gameObject.activeInHierarchy);
        Assert.True(l != null, "no row " + text + " under " + root);
        return l;
    }

    int Sent(byte msg, byte sub) => server.Received.Count(f => f.MsgNo == msg && f.SubNo == sub);

    /// <summary>Waits until the server stand-in has logged one more msg,sub frame than before.</summary>
    void AssertSent(byte msg, byte sub, int before) => Assert.True(host.RunUntil(() => Sent(msg, sub) > before, 5), "no " + msg + "," + sub + " sent");

    /// <summary>The text of an auto-subscribed label (Lnnnnnn, LabelAutoSubscribe) by its id.</summary>
    static string Lab(int id) => UIManager.Inst.GetLabel(id).text;

    /// <summary>Clicks an auto-subscribed button (Bnnnnnn, BtnAutoSubscribe) by its id.</summary>
    void ClickBtn(int id)
    {
        var go = UIManager.Inst.GetBtnGameObject(id);
        Assert.True(go != null && go.activeInHierarchy, "no shown button " + id);
        UICamera.Click(go);
        host.Tick(10);
    }

    string Central => Lab(3001);

    void Feed(byte msg, byte sub, Payload p) => Client.Feed(host, msg, sub, p.ToArray());


    /// <summary>Closes the notice board the login opened: the main screen shows.</summary>
    void ToMain()
    {
        Click("UI073/G01/B073001");
        Assert.NotNull(Host.OpenScreen(2));
    }

    // ---- one test per screen ----------------------------------------------------------------------------
    [Fact]
    public void BagShowsTheItemTabAndTidiesTheSplitHerbStacks()
    {
        Login();
        ToMain();
        Click("UI002/B002005");                                  // the bag
        Assert.NotNull(Host.OpenScreen(101));
        Assert.Equal("6/100", Text("UI101/G01/L01"));           // six used slots of the VIP 1 capacity
        ClickBtn(101006);                                        // the item tab
        Assert.Equal("[4eee75]Healing herb[-]", Text("UI101/G03/G01/G01/L01"));
        Assert.Equal("Restores 10 power.", Text("UI101/G03/G01/G01/G01/L01"));
        int before = Sent(3, 30);
        Click("UI101/G02/G02/B02");                              // tidy: the two herb stacks merge
        AssertSent(3, 30, before);
        Feed(3, 30, new Payload().B(1));
        Assert.Equal("The bag is tidied.", Central);
        ClickBtn(101001);                                        // back
        Assert.Null(Host.OpenScreen(101));
        Assert.NotNull(Host.OpenScreen(2));
    }

    [Fact]
    public void HintShowsABagItemAndUsesIt()
    {
        Login();
        ToMain();
        Click("UI002/B002005");
        ClickBtn(101006);
        Click("UI101/G03/G01/G01/B01");                          // the herb's icon: its hint
        Assert.NotNull(Host.OpenScreen(108));
        Assert.Equal("[4eee75]Healing herb[-]", Text("UI108/G01/L01"));
        Assert.Equal("Restores 10 power.", Text("UI108/G01/L04"));
        Assert.Equal("Use", Text("UI108/G01/B03/L01"));
        int before = Sent(3, 2);
        Click("UI108/G01/B03");                                  // use: the hint closes, the bag asks
        AssertSent(3, 2, before);
        Assert.Null(Host.OpenScreen(108));
        Assert.NotNull(Host.OpenScreen(101));
        Feed(3, 2, new Payload().B(5, 18, 1));                   // used (code 5), a power item (18), result 1
        Assert.Equal("Power restored.", Central);
    }

    [Fact]
    public void VipShowsTheLevelProgressAndBuysThePack()
    {
        Login();
        ToMain();
        Click("UI002/B002003");                                  // VIP
        Assert.NotNull(Host.OpenScreen(102));
        Assert.Equal("VIP 1", Text("UI102/G02/L02"));
        Assert.Equal("20/120", Text("UI102/G02/L01"));           // 50 exp: 20 of the 120 between VIP 1 (30) and VIP 2 (150)
        Assert.Equal("Top up 100 more to reach VIP 2", Text("UI102/G02/L03"));
        Assert.Equal("VIP 1 privileges", Text("UI102/G03/G01/G02/G01/L02"));
        Assert.Equal("Bag space +10", Text("UI102/G03/G01/G02/G03/L01"));
        Assert.Equal("VIP 1 pack", Text("UI102/G03/G01/G02/G05/L01"));
        int before = Sent(2, 3);
        Click("UI102/G03/G01/G02/B01");                          // buy the VIP 1 pack
        AssertSent(2, 3, before);
        ClickBtn(102001);                                        // close
        Assert.Null(Host.OpenScreen(102));
        Assert.NotNull(Host.OpenScreen(2));
    }

    [Fact]
    public void ExperienceListsTheMissionsAndClaimsAReward()
    {
        Login();
        ToMain();
        Click("UI002/G04/G02/B002012");                          // experience
        Assert.NotNull(Host.OpenScreen(72));
        Assert.Equal("Done: 1/3", Lab(72001));                   // mission 2 (3 of 3 wins) of the three
        Assert.Equal("1", Lab(72002));                           // one reward to claim
        Assert.Equal("Win three battles", Text("UI072/G03/G01/G01/G02/L01"));
        Assert.Equal("3/3", Text("UI072/G03/G01/G01/G02/L03"));
        Assert.Equal("Silver * 100\n", Text("UI072/G03/G01/G01/G02/L04"));
        Assert.Equal("1/5", Text("UI072/G03/G01/G01/G03/L03"));
        Assert.Equal("Not done yet", Text("UI072/G03/G01/G01/G03/L05"));
        int before = Sent(4, 18);
        Click("UI072/G03/G01/G01/G02/B01");                      // claim
        AssertSent(4, 18, before);
        Feed(4, 18, new Payload().B(2, 2));
        Assert.Equal("Reward received.", Central);
        ClickBtn(72002);                                         // close
        Assert.Null(Host.OpenScreen(72));
        Assert.NotNull(Host.OpenScreen(2));
    }

    [Fact]
    public void EncyclopediaCountsTheCollectedMonstersAndShowsTheSteps()
    {
        Login();
        ToMain();
        Click("UI002/G04/G02/B002012");
        ClickBtn(72001);                                         // the collection book
        Assert.NotNull(Host.OpenScreen(38));
        Assert.Equal("Fire Fox", Text("UI038/G03/G02/G02/L01"));  // collected (flag 6802)
        Assert.Equal("Frost Wolf", Text("UI038/G03/G02/G03/L01"));
        ClickBtn(38007);                                         // the collection bonus page: one monster gives step 1
        Assert.Equal("Next step at 3 collected", Text("UI038/G04/G02/G01/G01/G01/L01"));
        Assert.Equal("Vitality+20", Text("UI038/G04/G02/G01/G01/G01/L02"));   // the next step's bonuses
        Assert.Equal("Agility+10", Text("UI038/G04/G02/G01/G01/G01/L03"));
        Assert.StartsWith("1/", Text("UI038/G04/G02/G01/G01/G01/L04"));
        Click("UI038/G04/G02/G01/G01/G02");                      // the monster steps
        Assert.NotNull(Host.OpenScreen(39));
        Assert.Equal("Monster collection", Text("UI039/G01/L01"));
        var step2 = Row("UI039/G02/G01", "Step 2");
        Assert.Equal("Collect 3", step2.transform.parent.Find("L02").GetComponent<UILabel>().text);
        Click("UI039/G01/B01");
        Assert.Null(Host.OpenScreen(39));
        ClickBtn(38001);                                         // back to the experience screen
        Assert.Null(Host.OpenScreen(38));
        Assert.NotNull(Host.OpenScreen(72));
        Feed(18, 10, new Payload().B(1).W(7056));                // a monster of the second kind, which has no steps
        Assert.Equal(1, EncyclopediaSys.Inst.GetKindCollectCount(1));
    }

    [Fact]
    public void AnnouncementShowsTheNotices()
    {
        Login();
        Assert.NotNull(Host.OpenScreen(73));                    // opened by the login
        Assert.Equal("Notices", Lab(73003));
        Assert.Equal("Welcome", Text("UI073/G03/G01/G01/G02/L01"));
        Assert.Equal("Maintenance", Text("UI073/G03/G01/G01/G03/L01"));
        Assert.Equal("Welcome", Lab(73001));
        Click("UI073/G03/G01/G01/G03");                          // the second notice
        Assert.Equal("Maintenance", Lab(73001));
        Assert.Equal("The servers rest every Monday from 6:00 to 8:00.", Lab(73002));
        ClickBtn(73002);                                         // return
        Assert.Null(Host.OpenScreen(73));
        Assert.NotNull(Host.OpenScreen(2));
    }

    [Fact]
    public void EvoPreviewListsTheStagesOfAPieceAndTheNewTies()
    {
        Login();
        ToMain();
        RoleInfoSys.Inst.InfoUI.InitData(1);                    // Frost Wolf (type 1 at stage 65)'s role screen, as the warrior list opens it
        UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
        UIManager.Inst.NextPage(27);
        host.Wait(3);
        Click("UI027/G02/B05");                                  // its evolution page
        Click("UI027/P06/G02/G02/B01");                          // the growth preview
        Assert.NotNull(Host.OpenScreen(47));
        Assert.Equal("Fire gloves", Text("UI047/G03/B03/L01"));
        Click("UI047/G03/B03");                                  // the third piece: stages 61..90, reached up to 65
        Assert.Equal("Fire gloves", Text("UI047/G01/L02"));
        var stage5 = Row("UI047/G04/G01", "Stage 5");
        Assert.Equal("Vitality : 2", stage5.transform.parent.Find("L02").GetComponent<UILabel>().text);
        Assert.Equal(GColor.Yellow, stage5.color);
        Assert.Equal(GColor.Gray, Row("UI047/G04/G01", "Stage 6").color);
        Click("UI047/G03/B06");                                  // the ties gained by evolving
        Assert.StartsWith("Hunting pair:Fire Fox and Frost Wolf fight side by side", Text("UI047/G05/G01/G02/L01"));
        Assert.Equal("", Text("UI047/G05/G01/G02/L02"));
        Click("UI047/G02/B02");                                  // return
        Assert.Null(Host.OpenScreen(47));
        Assert.NotNull(Host.OpenScreen(27));
    }

    const string SaveMan = "{\"ID\":1701,\"Level\":{\"Lv\":20,\"Exp\":0},\"Rank\":1,\"EquipAy\":\"AAAAAAA=\",\"Blood\":[{},{},{},{},{},{},{},{}],\"Ties\":0}";

    [Fact]
    public void EvoTrainingTrainsTheChosenSkillAndResetsThroughTheMessageBox()
    {
        Login();
        ToMain();
        RoleInfoSys.Inst.InfoUI.InitData(0);                    // Fire Fox (evolved, road 1 at level 10)'s role screen
        UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
        UIManager.Inst.NextPage(27);
        host.Wait(3);
        Click("UI027/G02/B05");                                  // its evolution page
        Click("UI027/B027030");                                  // the training button
        host.Wait(3);
        Assert.NotNull(Host.OpenScreen(48));
        Assert.Equal("Fire Fox", Text("UI048/G04/G02/G01/L01"));
        Assert.Equal("Skill points: 10", Text("UI048/G04/G02/G01/L03"));
        Assert.Equal("Fire path", Text("UI048/G02/L01"));
        Assert.Equal("4", Text("UI048/G02/L03"));                // fire seals in the bag
        Assert.Equal("10/30", Text("UI048/G04/G02/G03/L03"));
        Assert.Equal("Training skill 1", Text("UI048/G04/G02/L02"));
        Assert.Equal("[19cfff]Training scroll[-]: 20/2", Text("UI048/G04/G02/G03/L08"));
        Assert.Equal("0", Text("UI048/G03/G02/L01"));             // skill 2 is not on road 1
        int before = Sent(4, 43);
        Click("UI048/G02/B048004");                              // train skill 1
        AssertSent(4, 43, before);
        Feed(4, 2, new Payload().B(3).I(0).J(SaveMan).J("{\"Kind\":3,\"Level\":11,\"Road\":1}").B(0));
        Feed(4, 43, new Payload().B(1, 0, 0));
        Assert.Equal("11/30", Text("UI048/G04/G02/G03/L03"));
        Assert.Equal("Skill points: 11", Text("UI048/G04/G02/G01/L03"));
        ClickBtn(48003);                                         // reset: the message box asks
        Assert.NotNull(Host.OpenScreen(1));
        Assert.Equal("Reset training", Lab(1001));
        Assert.Equal("Reset the training with a reset stone? You have 1.", Lab(1002));
        before = Sent(4, 44);
        ClickBtn(1002);                                          // confirm
        AssertSent(4, 44, before);
        Assert.Null(Host.OpenScreen(1));
        Feed(4, 2, new Payload().B(3).I(0).J(SaveMan).J("{\"Kind\":3,\"Level\":0,\"Road\":0}").B(0));
        Feed(4, 44, new Payload().B(1));
        Assert.Equal("0/30", Text("UI048/G04/G02/G03/L03"));
        ClickBtn(48001);                                         // return
        Assert.Null(Host.OpenScreen(48));
        Assert.NotNull(Host.OpenScreen(27));
    }

    [Fact]
    public void ModelScreenLoadsTheWarriorsModel()
    {
        Login();
        ToMain();
        RoleInfoSys.Inst.InfoUI.InitData(0);                    // Fire Fox's role screen, as the warrior list opens it
        UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
        UIManager.Inst.NextPage(27);
        host.Wait(3);
        Click("UI027/G03/G03/G03/G02");                          // the warrior's picture: its model
        Assert.True(host.RunUntil(() => GameObject.Find("UI045/G02").transform.childCount > 0 && Host.OpenScreen(9) == null, 10));
        Assert.NotNull(Host.OpenScreen(45));
        var pos = GameObject.Find("UI045/G02").transform;       // placed for skeleton 0
        Assert.Equal(new Vector3(0f, -100f, 0f), pos.localPosition);
        Assert.Equal(new Vector3(350f, 350f, 350f), pos.localScale);
        ClickBtn(45001);                                         // return
        Assert.Null(Host.OpenScreen(45));
        Assert.NotNull(Host.OpenScreen(27));
    }

    [Fact]
    public void ChooseItemListsTheBloodStonesAndRerollsWithOne()
    {
        // Fire Fox's first blood is "Blood of might" at level 2; the bag holds three plain blood stones
        Login(Role.Replace("\"Rank\":1}", "\"Rank\":1,\"Blood\":[{\"ID\":1,\"Level\":2,\"Exp\":0}]}")
            .Replace("{\"ID\":22084,", "{\"ID\":22027,\"NumStack\":3,\"Tmp\":255},{\"ID\":22084,"), "6,6802");
        ToMain();
        RoleInfoSys.Inst.InfoUI.InitData(0);                    // Fire Fox's role screen, as the warrior list opens it
        UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
        UIManager.Inst.NextPage(27);
        host.Wait(3);
        var man = GPlayerData.Inst.GetSaveMan(0);
        BloodSys.Inst.SetNowBlood(man.Blood[0]);
        Click("UI027/B027025");                                  // the blood reroll button
        host.Wait(3);
        Assert.NotNull(Host.OpenScreen(44));
        Assert.Equal("Blood of might", Text("UI044/G01/L01"));
        Assert.Equal("Lv 2", Text("UI044/G01/L02"));
        var stone = Row("UI044/G02", "Blood stone");
        Assert.Equal("Owned: 3", stone.transform.parent.Find("L02").GetComponent<UILabel>().text);
        Assert.Equal("Owned: 0", Row("UI044/G02", "Bright blood stone").transform.parent.Find("L02").GetComponent<UILabel>().text);

        UICamera.Click(Row("UI044/G02", "Bright blood stone").transform.parent.Find("B01").gameObject);   // none owned
        host.Tick(10);
        Assert.Equal("You have no Bright blood stone.", Central);
        Assert.Equal(0, Sent(4, 16));
        UICamera.Click(stone.transform.parent.Find("B01").gameObject);                                   // a level 2 blood: asked first
        host.Tick(10);
        Assert.Equal("Reroll this blood?", Lab(1002));
        ClickBtn(1002);
        AssertSent(4, 16, 0);
        Feed(4, 16, new Payload().B(1, 1, 0, 0, 2));              // rerolled: warrior 0, slot 0 now holds blood 2
        Assert.Equal(2, GPlayerData.Inst.GetSaveMan(0).Blood[0].ID);
        Assert.Equal(1, GPlayerData.Inst.GetSaveMan(0).Blood[0].Level);
        ClickBtn(44001);                                         // close
        Assert.Null(Host.OpenScreen(44));
        Assert.NotNull(Host.OpenScreen(27));
    }

    // ---- the rules the jobs rest on ------------------------------------------------------------------
    [Fact]
    public void BagCapacityComesFromTheVipLevelAndTheItemTabSortsByKindColourAndId()
    {
        Login();
        Assert.Equal(100, GData.Inst.GetVIPData((byte)GDefine.eVipBuff.BagMax));   // VIP 1's bag size
        Assert.False(GPlayerData.Inst.CheckBagIsFull());
        var names = BagSys.Inst.GetTabList(BagSys.eTabKind.Props).Select(b => GTextConst.Inst[b.ItemData.NameNo] + "@" + b.RealIndex);
        // kind 15 before kind 18; then the higher colour, then the higher id, then the lower slot
        Assert.Equal(new[] { "Fire seal@2", "Training reset stone@3", "Training crystal@5", "Training scroll@4", "Healing herb@0", "Healing herb@1" }, names);
    }

    /// <summary>A role whose bag holds one herb stack, whose power is near its top and who bought the VIP 1 pack.</summary>
    const string Full = "\"Money\":1000,\"Power\":250," +
        "\"ManAy\":[{\"ID\":1701,\"Level\":{\"Lv\":20,\"Exp\":0},\"Rank\":1}],\"ManEvoData\":[{\"Kind\":3,\"Level\":10,\"Road\":1}]," +
        "\"BagAy\":[{\"ID\":23001,\"NumStack\":5,\"Tmp\":255}],\"VipData\":{\"Lv\":1,\"Exp\":50,\"Kind\":0,\"EffectTime\":0}";

    [Fact]
    public void CheckedMistakesShowTheCodesMessageAndSendNothing()
    {
        Login(Full, "6,6802,901");
        ToMain();
        Click("UI002/B002005");
        ClickBtn(101006);
        Click("UI101/G02/G02/B02");                              // tidy: one stack, nothing to merge
        Assert.Equal("Nothing to tidy.", Central);
        UICamera.Click(Row("UI101/G03", "[4eee75]Healing herb[-]").transform.parent.Find("B01").gameObject);
        host.Tick(10);
        Click("UI108/G01/B03");                                  // use a herb with the power near its top
        Assert.Equal("It is full already.", Central);
        ClickBtn(101001);

        Click("UI002/B002003");                                  // the VIP 1 pack was bought (flag 901): its button is off
        Assert.Equal("Already bought", Text("UI102/G03/G01/G02/B01/L01"));
        Assert.False(GameObject.Find("UI102/G03/G01/G02/B01").GetComponent<BoxCollider>().enabled);
        ClickBtn(102001);

        EvolutionSys.Inst.NowManIdx = 0;
        UIManager.Inst.NextPage(48);
        Click("UI048/G03/G02");                                  // skill 2 is not on road 1: training it is off
        Assert.False(GameObject.Find("UI048/G02/B048004").GetComponent<BoxCollider>().enabled);
        ClickBtn(48001);
        foreach (var (m, n) in new[] { (3, 30), (3, 2), (2, 3), (4, 43) }) Assert.Equal(0, Sent((byte)m, (byte)n));   // nothing was asked
    }
}

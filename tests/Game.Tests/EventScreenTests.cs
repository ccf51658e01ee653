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

// The event side: UI107 celebration and its events, UI113 continuous login, UI114 select egg, UI120 bingo and
// UI117 blessing, each reached from a logged-in game; replies the game-server stand-in does not give are fed
// through GSocket's own command ring.
public class EventScreenTests
{
    // ---- fixture: a logged-in game --------------------------------------------------------------------
    sealed class Game : IDisposable
    {
        public Host Host;
        public GameServerStandIn Server;
        public readonly StringWriter Log = new StringWriter();
        public int ErrorsAtLogin;
        /// <summary>The errors (exceptions included) the game logged since the login.</summary>
        public string[] NewErrors => Engine.Errors.Skip(ErrorsAtLogin).Select(e => e.ToString()).ToArray();
        public void Dispose()
        {
            GSocket.Disconnect();
            Server.Dispose();
            Host.Dispose();
        }

        /// <summary>Everything the game logged and showed since the given mark.</summary>
        public string Since(int mark) => Log.ToString().Substring(mark);
        public int Mark => Log.ToString().Length;
        public void Tick(int n = 10) => Host.Tick(n);

        /// <summary>Whether the game-server stand-in received frame msg,sub (at least n of them), after waiting a moment.</summary>
        public bool Sent(int msg, int sub, int n = 1)
        {
            Host.RunUntil(() => Count(msg, sub) >= n, 3);
            return Count(msg, sub) >= n;
        }
        public int Count(int msg, int sub) => Server.Received.Count(f => f.MsgNo == msg && f.SubNo == sub);

        public void Click(string path) => Client.Click(Host, path);
    }

    /// <summary>Starts Main with the shipped files and a game-server stand-in of its own (a free port) holding one
    /// account whose role fields (JSON members merged over the default role) and player flags are given, logs it
    /// in with the client's own 1,71 and plays until UI002 shows.</summary>
    static Game Login(string role = "", string flags = "6")
    {
        var g = new Game();
        (g.Host, g.Server) = Client.Login("[{\"Account\":\"event01\",\"Password\":\"event1234\",\"LeaderChoice\":0,\"Role\":{\"ManID\":10001,\"Name\":\"Eve\",\"Sex\":1," + (role.Contains("\"Level\"") ? "" : "\"Level\":{\"Lv\":10,\"Exp\":0},") + "\"Money\":1000,\"ManAy\":[{\"ID\":1790}]" + (role == "" ? "" : "," + role) + "},\"Flags\":[" + flags + "]}]", g.Log, 120, s => g.Log.WriteLine("[game-server] " + s));
        // the main screen, under the announcement a login without login prize opens (closed by its button), or the
        // continuous-login page
        Func<bool> main = () => Host.OpenScreen(2) != null || Host.OpenScreen(113) != null;
        Assert.True(g.Host.RunUntil(() => main() || Host.OpenScreen(73) != null, 30), g.Log.ToString());
        g.Tick(10);
        if (Host.OpenScreen(73) != null) g.Click("UI073/G01/B073001");
        Assert.True(g.Host.RunUntil(() => main() && GData.Inst.CheckServerTime(), 20), g.Log.ToString());
        g.Tick(10);
        g.ErrorsAtLogin = Engine.Errors.Count;
        return g;
    }

    /// <summary>A reply payload as TPacket reads it: little-endian numbers, Str = u16 byte count + UTF-16LE.</summary>
    sealed class Pay
    {
        readonly List<byte> b = new List<byte>();
        public Pay B(int v) { b.Add((byte)v); return this; }
        public Pay W(int v) { b.AddRange(BitConverter.GetBytes((ushort)v)); return this; }
        public Pay D(uint v) { b.AddRange(BitConverter.GetBytes(v)); return this; }
        public Pay F(double v) { b.AddRange(BitConverter.GetBytes(v)); return this; }
        public Pay T(DateTime t) => F((t - new DateTime(1899, 12, 30)).TotalDays);
        public Pay S(string s) { var u = Encoding.Unicode.GetBytes(s); W(u.Length); b.AddRange(u); return this; }
        public byte[] Bytes => b.ToArray();
    }

    static void Feed(Game g, int msg, int sub, Pay p) => Client.Feed(g.Host, (byte)msg, (byte)sub, p.Bytes, 5);

    static string Label(string path) => GameObject.Find(path)?.GetComponent<UILabel>()?.text;
    static string Page(int n) => Label(string.Format("UI107/G04/G01/L{0:00}", n));
    static UI107_Celebration Cel => MonoSingleton<UIManager>.Inst.GetUIComponent(107) as UI107_Celebration;

    /// <summary>UI002's celebration button (function 2009: DoCelebration, NextPage(107)).</summary>
    static void OpenCelebration(Game g) => g.Click("UI002/G04/G02/B002009");

    /// <summary>Shows event id's page: its strip slot when shown, else from UI002 as UI002_Main.GoCelebration does
    /// (the blessing screen's way in: NextPage(107, id)).</summary>
    static void OpenEvent(Game g, int id)
    {
        if (Host.OpenScreen(107) != null)
        {
            var slot = Enumerable.Range(1, 8).Select(i => GameObject.Find(string.Format("UI107/G03/G{0:00}", i))).FirstOrDefault(o => o != null && o.GetComponent<UIBtnMsg>().Index == id);
            if (slot != null) { UICamera.Click(slot); g.Tick(10); }
            else g.Click("UI107/B107001");                  // back to UI002
        }
        if (Host.OpenScreen(107) == null)
        {
            (MonoSingleton<UIManager>.Inst.GetUIComponent(2) as UI002_Main).GoCelebration(id);
            g.Tick(10);
        }
        Assert.Equal(id, Cel.GetNowCelID);
    }

    // ---- the jobs, as the program joins them -------------------------------------------------------------
    [Fact]
    public void CelebrationOpensFromMainListsItsEventsAndSigningInSendsTheRequestAndShowsTheReply()
    {
        using (var g = Login("\"DayPunchIn\":{\"PunchInDay\":4,\"ContinuousDay\":2}"))
        {
            OpenCelebration(g);
            Assert.NotNull(Host.OpenScreen(107));
            // the strip lists the open events with something to do first (in table order), then the rest; the page
            // shown is the first of them
            var list = Enumerable.Range(0, CelebrationSys.Inst.GetCelCount()).Select(i => CelebrationSys.Inst.GetCelIdx(i)).ToArray();
            Assert.Equal(CelebrationSys.Inst.GetCelebrationdID(0), Cel.GetNowCelID);
            Assert.Equal(list.OrderBy(c => c.State == CelebrationSys.CelState.ACTIVE_POINT ? 0 : 1).Select(c => c.ID), list.Select(c => c.ID));
            Assert.Equal(new byte[] { 5, 12, 18, 19, 3, 17 }, list.Select(c => c.ID).Where(id => new byte[] { 3, 5, 10, 11, 12, 17, 18, 19 }.Contains(id)));
            var strip = Enumerable.Range(1, 8).Select(i => GameObject.Find(string.Format("UI107/G03/G{0:00}", i))).Where(o => o != null).ToArray();
            Assert.All(strip, o => Assert.Equal(GTextConst.Inst[GData.Inst.GetCelebrationData(o.GetComponent<UIBtnMsg>().Index).Name], o.GetComponentInChildren<UILabel>().text));
            Assert.Contains(strip, o => o.GetComponentInChildren<UILabel>().text == "Daily sign-in");

            OpenEvent(g, 5);
            Assert.Equal("Signed in this week: 2 days", Page(8));
            Assert.Equal("Signed in in all: 4 days", Page(9));
            Assert.Equal("1 more sign-ins to the next bonus", Page(10));
            Assert.Equal("Front row HP +0%", Page(1));
            Assert.Equal("Front row HP +2%", Page(4));      // the next tier (5 sign-ins)

            g.Click("UI107/G04/G03/B01");
            Assert.True(g.Sent(4, 20));
            int mark = g.Mark;
            Feed(g, 4, 20, new Pay().B(1).B(3).W(5));       // signed: 3 days this week, 5 in all
            g.Tick(20);
            Assert.Equal("Signed in in all: 5 days", Page(9));
            Assert.Equal("Signed in this week: 3 days", Page(8));
            Assert.Equal("Front row HP +2%", Page(1));      // the tier of 5 is reached
            Assert.Equal("5 more sign-ins to the next bonus", Page(10));
            Assert.Contains("Signed in: 300 gold and 3 diamonds received", g.Since(mark));
            Assert.Equal(5, GPlayerData.Inst.DayPunchInfo.PunchInDay);
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void ContinuousLoginOpensAtLoginAndTakingACardSendsTheRequestAndTurnsIt()
    {
        // two sign-in days: two cards to take; prize 2100 holds the eight cards
        using (var g = Login("\"DayPrize\":{\"ContinuousDay\":2,\"TakeNum\":0,\"TakeFlag\":3,\"DayPrize\":2100,\"TakeMultiple\":2}", "6,5007"))
        {
            Assert.NotNull(Host.OpenScreen(113));
            Assert.Equal("2", Label("UI113/G03/G02/G09/L01"));
            Assert.Equal("Day 1", Label("UI113/G03/G01/G01/L01"));
            Assert.Equal("Day N", Label("UI113/G03/G01/G03/L01"));
            g.Click("UI113/G03/G02/G03");
            Assert.True(g.Sent(4, 21));
            Feed(g, 4, 21, new Pay().B(1).B(1));
            g.Host.Wait(60);                                 // the card turns over in 0.03 s steps
            Assert.Equal("Green egg", Label("UI113/G03/G02/G03/G01/L01"));   // the first earned card of prize 2100
            Assert.Null(GameObject.Find("UI113/G01/B01"));  // one card left: no exit yet
            g.Click("UI113/G03/G02/G03");                   // a turned card is not taken twice
            Assert.Equal(1, g.Count(4, 21));
            g.Click("UI113/G03/G02/G05");
            Assert.True(g.Sent(4, 21, 2));
            Feed(g, 4, 21, new Pay().B(1).B(2));
            g.Host.Wait(120);
            Assert.Equal("Blue egg", Label("UI113/G03/G02/G05/G01/L01"));
            Assert.NotNull(GameObject.Find("UI113/G01/B01"));   // two days, two cards: the rest turn and the exit shows
            Assert.Equal(8, Enumerable.Range(1, 8).Count(i => GameObject.Find(string.Format("UI113/G03/G02/G{0:00}/G01", i)) != null));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void BingoOpensFromItsEventAndASpinLandsOnThePrizeTheServerDrew()
    {
        // the ring holds prizes 1..16 in some order; one spin coin
        string dish = Convert.ToBase64String(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
        using (var g = Login("\"KeepData\":{\"GoldMoney\":{\"Real\":500,\"Fake\":0}},\"BingoCoin\":1,\"BingoExp\":23456,\"BingoDish\":\"" + dish + "\""))
        {
            OpenEvent(g, 17);
            g.Click("UI107/G04/G03/B01");
            Assert.NotNull(Host.OpenScreen(120));
            Assert.Equal("Full bars: 2", Label("UI120/G03/G02/G01/L01"));
            Assert.Equal("3456/10000", Label("UI120/G03/G02/G01/L03"));
            Assert.Equal("500", Label("UI120/G02/G01/L01"));     // diamonds
            g.Click("UI120/G03/G02/B02");                   // offer
            Assert.True(g.Sent(3, 15));

            g.Click("UI120/G02/B05");                       // the wheel page
            Assert.True(g.Sent(3, 19));                      // the latest winners are asked for
            Assert.Equal("Spin", Label("UI120/G04/G02/B04/L01"));
            Assert.Equal("Spin coins: 0", Label("UI120/G04/G02/L01"));
            Feed(g, 3, 19, new Pay().B(1).S("Bob").B(1));
            Assert.Contains("Bob won a big prize Lucky box x1", Label("UI120/G04/G03/L01"));

            g.Click("UI120/G04/G02/B04");
            Assert.True(g.Sent(3, 17));
            Feed(g, 3, 21, new Pay().B(1).B(7));             // the server drew prize 7
            g.Host.Wait(600);
            var lit = LitCells();
            Assert.Single(lit);
            Assert.Equal(7, BingoCell(lit[0]));
            Assert.Equal(0, GPlayerData.Inst.GetBingoCoin());
            Assert.Empty(g.NewErrors);
        }
    }

    /// <summary>The ring cells (1-based) whose light is on.</summary>
    static int[] LitCells()
    {
        var ui = MonoSingleton<UIManager>.Inst.GetUIComponent(120);
        return Enumerable.Range(1, 16).Where(i => ui.transform.Find(string.Format("G04/G01/G{0:00}/S06", i)).gameObject.activeSelf).ToArray();
    }

    /// <summary>The prize in ring cell n (1-based) as the screen laid it out.</summary>
    static int BingoCell(int n)
    {
        var ui = MonoSingleton<UIManager>.Inst.GetUIComponent(120);
        var dish = (byte[])typeof(UI120_Bingo).GetField("mReRandomDishAy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui);
        return dish[n - 1];
    }

    [Fact]
    public void ABlessingShowsItsWarriorAndGoesToItsPageWhereBuyingSendsTheRequest()
    {
        string slot = "{\"ID\":0,\"PrizeKind\":0,\"WIdx\":0,\"CDTime\":0,\"IsBuy\":false}";
        using (var g = Login("\"ManBlessingAy\":[" + slot + "," + slot + "," + slot + "]"))
        {
            MonoSingleton<UIManager>.Inst.AddWaitUI(68);    // a screen queued before the blessing's
            // a blessing of warrior 0 for prize kind 2 (gold), running for another hour
            Feed(g, 4, 26, new Pay().B(10).B(0).B(0).W(901).B(0).B(2).T(GData.Inst.ServerDateTime.AddHours(1)));
            Assert.True(MonoSingleton<UIManager>.Inst.OpenWaitUI());
            g.Tick(10);
            Assert.NotNull(Host.OpenScreen(117));           // the last queued opens first
            Assert.Null(Host.OpenScreen(68));
            Assert.Equal("Red Dragon has left you a blessing!", Label("UI117/G01/B117002/L117002"));
            g.Click("UI117/G01/B117002");                   // to the blessing's page: UI002.GoCelebration(25 + slot)
            Assert.Null(Host.OpenScreen(117));
            Assert.NotNull(Host.OpenScreen(107));
            Assert.Equal(25, Cel.GetNowCelID);
            Assert.Equal("Red Dragon blesses you with gold", Page(1));
            Assert.Equal("105", Page(5));                    // 70% of the store price 150
            Assert.Equal("150", Page(6));
            Assert.Equal("Lucky box", Page(9));
            g.Click("UI107/G04/G03/B01");                   // buy
            Assert.True(g.Sent(2, 3));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void TheInvitationCodeChecksTheCodeBeforeSendingIt()
    {
        using (var g = Login())
        {
            OpenEvent(g, 3);
            Assert.Equal("Your code: 2711   Friends who entered it: 0", Page(3));   // ManID 10001 in hex
            Assert.Equal("Lucky box", Page(4));
            int sent = g.Count(15, 1);
            foreach (var (code, msg) in new[] { ("", "Please enter a valid code."), ("xyz", "Please enter a valid code."), ("2711", "That is your own code.") })
            {
                int mark = g.Mark;
                g.Host.Command("type UI107/G04/I01 " + code);
                g.Click("UI107/G04/G03/B01");
                g.Tick(20);
                Assert.Contains(msg, g.Since(mark));
            }
            int mark2 = g.Mark;
            g.Click("UI107/G04/G03/B02");                   // claim: its collider is off until enough friends entered the code
            g.Tick(20);
            Assert.Contains("UI107/G04/G03/B02 takes no touch", g.Since(mark2));
            Assert.Equal(sent, g.Count(15, 1));
            g.Host.Command("type UI107/G04/I01 2712");
            g.Click("UI107/G04/G03/B01");
            Assert.True(g.Sent(15, 1, sent + 1));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void DaySpendDragonFestivalAndStarTreeShowWhatTheirRowsAndFlagsHold()
    {
        // day spend: spent 60 of 100 (dynamic flag 40), reward item 20030 x3 (flags 41, 42)
        using (var g = Login("\"DynamicFlag\":[{\"ID\":40,\"Status\":60},{\"ID\":41,\"Status\":20030},{\"ID\":42,\"Status\":3}]"))
        {
            OpenEvent(g, 19);
            Assert.Equal("60/100", Page(3));
            Assert.Equal("60", Page(4));
            Assert.Equal("Lucky box3", Page(2));
            Assert.Equal("Go and spend", Label("UI107/G04/G03/B01/L01"));   // below the day's target: off to the top-up
            Assert.Equal(0, g.Count(15, 16));                // both flags known: today's reward is not asked for
            OpenEvent(g, 12);                               // star tree: VIP 0 gives 5 free prayers a day
            Assert.Equal("Free prayers left: 5/5", Page(5));
            Assert.Equal("0", Page(1));                      // free prayers left: no gold
            Assert.Equal("40000", Page(2));                  // silver at level 10: 10000 + 100*10^2 + 2000*10
            g.Click("UI107/G04/G03/B02");
            Assert.True(g.Sent(4, 27));
            int mark = g.Mark;
            Feed(g, 4, 27, new Pay().B(1).B(1).D(500));      // a free prayer brought 500
            g.Tick(20);
            Assert.Equal("Free prayers left: 4/5", Page(5));
            Assert.Contains("Your prayer brought Star gold x500", g.Since(mark));

            OpenEvent(g, 18);
            Assert.Equal("20", Page(3));                     // the star points of the festival's row
            Assert.Equal("40", Page(4));
            Assert.Equal("60", Page(5));
            Assert.Equal("80", Page(2));
            Assert.Equal("0 days left", Page(6));
            Assert.True(g.Sent(15, 15));                     // the festival's info is asked for (RankingListSys)
            Assert.Empty(g.NewErrors);
        }
    }

    // ---- the rules under them -------------------------------------------------------------------------------
    [Theory]
    [InlineData(-2, 3.5, 1, "3 days left")]      // running: marked, the whole days left counted
    [InlineData(1, 3, 2, "The event has not started.")]   // open on the server but not yet on the clock: listed, not marked
    [InlineData(-5, -1, 2, "The event has ended.")]
    public void TheReservePrizeEventFollowsItsTimeWindow(double startDays, double endDays, int state, string text)
    {
        using (var g = Login())
        {
            var now = GData.Inst.ServerDateTime;
            var p = new Pay().B(1).T(now.AddDays(startDays)).T(now.AddDays(endDays)).B(4);
            foreach (var store in new[] { 901, 902, 903, 901 }) p.D((uint)store).W(5101).D(100);
            Feed(g, 15, 4, p.B(0));
            Assert.Equal((CelebrationSys.CelState)state, CelebrationSys.Inst.GetState(10));
            OpenEvent(g, 10);
            Assert.StartsWith(text, Page(3));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void SignInRules()
    {
        // already signed today (flag 5006): the button is greyed and nothing is sent; tiers at 20 and beyond
        using (var g = Login("\"DayPunchIn\":{\"PunchInDay\":25,\"ContinuousDay\":7}", "6,5006"))
        {
            OpenEvent(g, 5);
            Assert.Equal(CelebrationSys.CelState.PASSIVE, LoginPrizeSys.Inst.GetSignDailyState());
            Assert.Equal("All bonuses reached", Page(10));
            Assert.Equal("Front row HP +6%", Page(1));       // the highest tier reached (20)
            Assert.Null(Page(4));                             // no next tier: hidden
            g.Click("UI107/G04/G03/B01");
            g.Tick(10);
            Assert.Equal(0, g.Count(4, 20));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void SelectEggRules()
    {
        // 100 diamonds: a bought egg (250 on sale) is refused; an egg only owned ones can open closes the list
        using (var g = Login("\"KeepData\":{\"GoldMoney\":{\"Real\":100,\"Fake\":0}}"))
        {
            MonoSingleton<UIManager>.Inst.OpenUI(114);
            g.Tick(10);
            Feed(g, 2, 4, new Pay().B(2).W(902).W(903));
            g.Tick(10);
            g.Click("UI114/G01/G03");                       // Blue egg, not owned: asked to buy it
            Assert.Null(Host.OpenScreen(114));
            Assert.Equal("Spend 250 diamonds to buy Blue egg?", Label("UI001/G01/L001002"));
            int mark = g.Mark;
            g.Click("UI001/G03/B001002");
            g.Tick(20);
            Assert.Contains("Not enough diamonds.", g.Since(mark));

            MonoSingleton<UIManager>.Inst.OpenUI(114);      // the sale list is known now: it opens at once
            g.Tick(10);
            Assert.NotNull(Host.OpenScreen(114));
            mark = g.Mark;
            g.Click("UI114/G01/G04");                       // Gold egg: only an owned one can be opened
            g.Tick(20);
            Assert.Contains("You do not own this egg.", g.Since(mark));
            Assert.Null(Host.OpenScreen(114));
            Assert.Equal(0, g.Count(4, 24));
            Assert.Equal(1, g.Count(2, 4));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void BingoRules()
    {
        // no spin coin and four refreshes used: a spin only books a place, a refresh is refused
        using (var g = Login("\"BingoCoin\":0,\"BingoReFresh\":4"))
        {
            OpenEvent(g, 17);
            g.Click("UI107/G04/G03/B01");
            g.Click("UI120/G02/B05");
            Assert.Equal("Get a coin", Label("UI120/G04/G02/B04/L01"));
            Assert.Equal("Refresh (-1/3)", Label("UI120/G04/G02/B02/L01"));
            Assert.NotNull(GameObject.Find("UI120/G04/G02/G02"));   // from the third refresh on, gold is needed
            int mark = g.Mark;
            g.Click("UI120/G04/G02/B02");
            g.Tick(20);
            Assert.Contains("You need a spin coin to refresh.", g.Since(mark));
            Assert.Equal(0, g.Count(3, 18));
            g.Click("UI120/G04/G02/B03");                   // several spins need a coin too
            g.Click("UI120/G04/G02/B04");
            Assert.True(g.Sent(3, 16));
            Assert.Equal(0, g.Count(3, 17));

            // the server deals a new ring (and a coin); a draw of three prizes lights the three cells holding them
            Feed(g, 3, 20, new Pay().B(16).B(15).B(14).B(13).B(12).B(11).B(10).B(9).B(8).B(7).B(6).B(5).B(4).B(3).B(2).B(1));
            Assert.Equal("Spin", Label("UI120/G04/G02/B04/L01"));
            g.Click("UI120/G04/G02/B04");
            Assert.True(g.Sent(3, 17));
            Feed(g, 3, 21, new Pay().B(3).B(4).B(9).B(13));
            g.Host.Wait(900);
            Assert.Equal(new[] { 4, 9, 13 }, LitCells().Select(BingoCell).OrderBy(x => x).ToArray());
            Assert.NotNull(Host.OpenScreen(103));            // the prizes are shown in the preview
            Assert.Equal("x13", Label("UI103/G03/G03/G01/L02"));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void ABlessingThatHasRunOutIsClaimed()
    {
        string slot = "{\"ID\":0,\"PrizeKind\":0,\"WIdx\":0,\"CDTime\":0,\"IsBuy\":false}";
        using (var g = Login("\"ManBlessingAy\":[" + slot + "," + slot + "," + slot + "]"))
        {
            Assert.Equal(CelebrationSys.CelState.PASSIVE, BlessingSys.Inst.GetBlessState(1));   // an empty slot
            Feed(g, 4, 26, new Pay().B(10).B(1).B(0).W(901).B(0).B(2).T(GData.Inst.ServerDateTime.AddMinutes(-1)));
            Assert.Equal(CelebrationSys.CelState.POINT, BlessingSys.Inst.GetBlessState(1));     // run out: to be claimed
            MonoSingleton<UIManager>.Inst.ClearWaitUI();
            OpenEvent(g, 26);
            Assert.Equal("Red Dragon gives gold x4500", Page(3));   // kind 2 at level 10: 10*10*25 + 2000
            Assert.Equal("Claim x2", GameObject.Find("UI107/G04/G03/B03/L01").GetComponent<UILabel>().text);
            Assert.Null(Page(5));                            // no price: nothing to buy any more
            Assert.Null(GameObject.Find("UI107/G04/G03/B01"));
            g.Click("UI107/G04/G03/B02");                   // claim
            Assert.True(g.Sent(4, 26));
            Assert.Empty(g.NewErrors);
        }
    }

    [Fact]
    public void ContinuousLoginRules()
    {
        // one of three cards already taken: the first pick turns without a request, the second sends one
        using (var g = Login("\"DayPrize\":{\"ContinuousDay\":5,\"TakeNum\":1,\"TakeFlag\":7,\"DayPrize\":2100,\"TakeMultiple\":1}", "6,5007"))
        {
            Assert.NotNull(Host.OpenScreen(113));
            g.Click("UI113/G03/G02/G01");
            g.Host.Wait(60);
            Assert.Equal("Green egg", Label("UI113/G03/G02/G01/G01/L01"));
            Assert.Equal(0, g.Count(4, 21));
            g.Click("UI113/G03/G02/G02");
            Assert.True(g.Sent(4, 21));
        }
        // every card taken (TakeNum equals the cards earned): no page at login
        using (var g = Login("\"DayPrize\":{\"ContinuousDay\":2,\"TakeNum\":2,\"TakeFlag\":3,\"DayPrize\":2100,\"TakeMultiple\":1}", "6,5007"))
            Assert.Null(Host.OpenScreen(113));
    }

    [Fact]
    public void TheGaugeEventAsksForATargetAndRefusesABattleBelowItsLevel()
    {
        // level 5, below the event's 6; the gauge (dynamic flag 43) at 40%, no target yet (flag 44)
        using (var g = Login("\"Level\":{\"Lv\":5,\"Exp\":0},\"DynamicFlag\":[{\"ID\":43,\"Status\":40}]"))
        {
            OpenEvent(g, 15);
            Assert.True(g.Sent(15, 16));                     // a target is drawn first
            Assert.Equal("40%", Page(2));
            Assert.Equal("Battle", Label("UI107/G04/G03/B01/L01"));
            int mark = g.Mark;
            g.Click("UI107/G04/G03/B01");
            g.Tick(20);
            Assert.Contains("You need level 6 to join.", g.Since(mark));
            Assert.Equal(0, g.Count(15, 13));
            Assert.Empty(g.NewErrors);
        }
    }

    [Theory]
    [InlineData(120, "", "Claim", true)]                  // target reached: the claim is sent
    [InlineData(120, ",5105", "Already claimed", false)]  // claimed today (flag 5105): nothing to send
    public void TheDaySpendButtonFollowsTheSpendAndTheClaim(int spent, string flag, string button, bool sends)
    {
        using (var g = Login("\"DynamicFlag\":[{\"ID\":40,\"Status\":" + spent + "},{\"ID\":41,\"Status\":20030},{\"ID\":42,\"Status\":3}]", "6" + flag))
        {
            OpenEvent(g, 19);
            Assert.Equal(button, Label("UI107/G04/G03/B01/L01"));
            if (sends) g.Click("UI107/G04/G03/B01");
            Assert.Equal(sends, g.Sent(15, 17));
            Assert.Empty(g.NewErrors);
        }
    }
}

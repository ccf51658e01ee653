/*
 * Handles the account and session replies in message group 001: login results, role creation,
 * Facebook linking, server switch, the daily refresh and server time sync. Each handler reads its
 * fields from Msg.Value one after another through TPacket reads, so the order of those reads must
 * match the order of the fields in the message. The results go to shared singletons: LoginManager
 * state, GPlayerData, message boxes and UIManager pages. Most handlers clear GSocket.ProtocalFlag
 * once a reply has been handled. A successful login result also sends message 1/86 back, carrying
 * the store kind.
 */
using WelbeTec.DesignPattern;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GSocket : TPacket
{
    /// <summary>
    /// Reads one status byte and shows a warning box for it. Every code except 99 then reaches
    /// GoLogin at the bottom, including codes with no case such as 6 or 14, which show no box at
    /// all. Code 99 instead clears both flags, disconnects and returns, so GoLogin is skipped only
    /// for that code.
    /// </summary>
    private static void netmsg_001_008(ref TNetMsg Msg)
    {
        // Sets the UI camera mask back to DefaultLayer before the status byte is read, so it
        // happens for every code. This undoes the tutorial layer that netmsg_001_078 may have set.
        WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.SetUICameraMaskLayer(WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.DefaultLayer);
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        byte code = bufToByte;
        switch (code)
        {
            // Shows a fixed text that does not include the status code.
            case 1:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20131u], null, UIWidget.Pivot.Center);
                break;
            case 2:
                // Most codes share text 20132, with the status byte passed as format argument 0.
                // For code 7, a {0} in that text is replaced by 7.
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 3:
                // This is the only case that passes a callback, which calls ReturnToLogoin. The
                // break still leads to GoLogin below as soon as the box has been shown, without
                // waiting for that callback.
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24006u], () =>
                {
                    MonoSingleton<UIManager>.Inst.ReturnToLogoin();
                }, UIWidget.Pivot.Center);
                break;
            case 4:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20133u], null, UIWidget.Pivot.Center);
                break;
            case 5:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 7:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 8:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 9:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 10:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 11:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 12:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 13:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 16:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 17:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 19:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 20:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 22:
                // Code 22 formats a different text, 20020, but it still gets the status byte as
                // its argument.
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20020u], code), null, UIWidget.Pivot.Center);
                break;
            case 25:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 26:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 27:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 28:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20134u], null, UIWidget.Pivot.Center);
                break;
            case 29:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 30:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 31:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 32:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            case 33:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26533u], string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code), null, UIWidget.Pivot.Center);
                break;
            // Clears ProtocalFlag and LoginFlag before Disconnect. The return then skips the
            // GoLogin call below the switch.
            case 99:
                GSocket.ProtocalFlag = false;
                WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.LoginFlag = false;
                Disconnect();
                return;
        }
        // Reached by every code except 99, whether or not a case matched.
        WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.GoLogin();
    }
    /// <summary>
    /// Reads one string from the payload and passes it unchanged to LoginManager.ChangeServer.
    /// </summary>
    private static void netmsg_001_016(ref TNetMsg Msg)
    {
        string bufToStr = TPacket.GetBufToStr(ref Msg.Value);
        WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.ChangeServer(bufToStr);
    }
    /// <summary>
    /// Runs only while LoginManager reports the player as logged in, so a message that arrives
    /// before login has no effect. Fix_PlayerData runs before UpdateVisibleUI, so the visible UI is
    /// redrawn from the adjusted data. The point battle, celebration and bingo data are reset after
    /// that.
    /// </summary>
    private static void netmsg_001_019(ref TNetMsg Msg)
    {
        if (!WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.IsLogin)
        {
            return;
        }
        WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20135u]);
        WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.Fix_PlayerData();
        WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.UpdateVisibleUI();
        WelbeTec.DesignPattern.Singleton<PointBattleSys>.Inst.ClearData();
        WelbeTec.DesignPattern.Singleton<CelebrationSys>.Inst.RefreshUI();
        WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.DayResetBingoFresh();
    }
    /// <summary>
    /// Handles the login result. LoginFlag is cleared for every code before the result byte is
    /// read. Code 1 carries a word, an int and a JSON sBaseType; codes 3 and 5 move to the
    /// create-role page or the main UI; code 12 carries one extra byte; the other listed codes only
    /// show a message. ProtocalFlag is cleared for every code after the switch.
    /// </summary>
    private static void netmsg_001_071(ref TNetMsg Msg)
    {
        WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.LoginFlag = false;
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        byte code = bufToByte;
        switch (code)
        {
            case 1:
            {
                // The fields are read as word, then int, then JSON, in that order. The word is
                // kept for SetDBID and LoginReSetData, but both are called only if the JSON that
                // follows parses.
                ushort bufToWord = TPacket.GetBufToWord(ref Msg.Value);
                int range = TPacket.GetBufToInt(ref Msg.Value);
                // The time range is stored before the JSON is parsed, so it is applied even when
                // the parse fails.
                WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetTimeRange(range);
                sBaseType bytes = new sBaseType();
                bool flag = TPacket.GetBufToJSON<sBaseType>(ref Msg.Value, ref bytes, true);
                if (flag)
                {
                    WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetDBID(bufToWord);
                    WelbeTec.DesignPattern.Singleton<GData>.Inst.LoginReSetData(bufToWord);
                    WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.LoginSuccess(bytes);
                    MonoSingleton<CDTimeSys>.Inst.Initialization();
                    GSocket.bReDirectGate = false;
                    // The store kind byte is pushed before SendMsg(1, 86), so it goes out as that
                    // message's payload. Sending first would leave the byte for a later message.
                    TPacket.PushByte(MonoSingleton<StoreFacade>.Inst.StoreKind);
                    SendMsg(1, 86);
                    break;
                }
                // When the JSON fails to parse, only an error is logged. The DB id is not set, no
                // reply is sent, and the busy-loading page stays open, because the close at the
                // bottom skips code 1.
                D.error("~~Client BaseType Error~~");
                break;
            }
            case 2:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24004u]);
                break;
            case 3:
                // Code 3 opens the create-role page and shows no message.
                MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI008_CreateRole);
                break;
            case 4:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
            case 5:
                MonoSingleton<UIManager>.Inst.OpenMainUI();
                break;
            case 6:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                // Besides showing the message, code 6 is the only code that calls LoginError.
                WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.LoginError();
                break;
            case 7:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24082u]);
                break;
            case 8:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
            case 9:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20134u]);
                break;
            case 10:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24082u]);
                break;
            case 11:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20136u]);
                break;
            case 12:
                // Code 12 reads one more byte and appends it after a dash. For example, an extra
                // byte of 3 gives the formatted text followed by "-3".
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code) + "-" + TPacket.GetBufToByte(ref Msg.Value));
                break;
            case 13:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
            case 15:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
            case 16:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
            case 17:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
        }
        GSocket.ProtocalFlag = false;
        // The busy-loading page is closed for every code except 1, so on code 1 it stays open
        // whether or not the JSON parsed.
        if (code != 1)
        {
            MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);
        }
    }
    /// <summary>
    /// Reads a result byte. Code 1 plays a movie, code 5 and any code without a case show nothing,
    /// and the other listed codes show a central message. ProtocalFlag is cleared for every code.
    /// </summary>
    private static void netmsg_001_072(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        byte code = bufToByte;
        switch (code)
        {
            case 1:
                MonoSingleton<MultimediaSys>.Inst.PlayMovie();
                break;
            case 2:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20137u], code));
                break;
            case 3:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20138u]);
                break;
            case 4:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24007u]);
                break;
            case 6:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20139u]);
                break;
            case 7:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24005u]);
                break;
            case 8:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20140u]);
                break;
            case 9:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24196u]);
                break;
            case 10:
                // Code 10 reuses text 20132, formatted with the code, the same text netmsg_001_008
                // uses.
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20132u], code));
                break;
            case 11:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24007u]);
                break;
        }
        GSocket.ProtocalFlag = false;
    }
    /// <summary>
    /// Clears ProtocalFlag before reading the result. Code 0 records the Facebook link; codes 1 and
    /// 2 show a message; any other code does nothing further.
    /// </summary>
    private static void netmsg_001_073(ref TNetMsg Msg)
    {
        GSocket.ProtocalFlag = false;
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        byte code = bufToByte;
        switch (code)
        {
            case 0:
                MonoSingleton<FBFriendSys>.Inst.FirstSetFB = false;
                // Flag 4 is added together with the stored id, so the player data records the link
                // even though the payload holds only the result byte.
                WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.AddFlag(4);
                // The id comes from FB.UserId at the moment this reply is handled, not from the
                // message payload.
                WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetFBID(FB.UserId);
                break;
            case 1:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26478u]);
                break;
            case 2:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26481u]);
                break;
        }
    }
    /// <summary>
    /// Sets the stored Facebook id to an empty string and reads nothing from the payload.
    /// </summary>
    private static void netmsg_001_074(ref TNetMsg Msg)
    {
        WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetFBID(string.Empty);
    }
    /// <summary>
    /// LockChoseLeaderBtn is cleared whatever the byte says. Only a byte of 1 goes on to preload
    /// the team model, play audio 2, open the main UI and the big map, focus the map, and then step
    /// the tutorial.
    /// </summary>
    private static void netmsg_001_078(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.LockChoseLeaderBtn = false;
        byte b = bufToByte;
        if (b == 1)
        {
            // The team model preload runs as a coroutine, so the UI steps below run without
            // waiting for it.
            CoroutineManager.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.PreLoadMyTeamModel());
            MonoSingleton<MultimediaSys>.Inst.PlayAudio(2);
            MonoSingleton<UIManager>.Inst.OpenMainUI();
            MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI064_BigMap);
            // Fetches the big map page opened on the line above, so FocusRecentProgress runs on
            // that page.
            UI064_BigMap uI064_BigMap = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI064_BigMap) as UI064_BigMap;
            uI064_BigMap.FocusRecentProgress();
            // While the COURSE flag is not set, the camera is switched to the tutorial layer
            // before CheckNewHandStep runs.
            if (!WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckFlagAy(UIFuncType.COURSE))
            {
                WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.SetUICameraMaskLayer(WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.NewHandLayer);
            }
            WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.CheckNewHandStep();
        }
    }
    /// <summary>
    /// Reads the server time as a double. A value at double.MaxValue returns at once and leaves
    /// everything unchanged, including ServerTime and ProtocalFlag. Any other value is stored, and
    /// then the pages that are open are refreshed.
    /// </summary>
    private static void netmsg_001_099(ref TNetMsg Msg)
    {
        double bufToDouble = TPacket.GetBufToDouble(ref Msg.Value);
        if (bufToDouble >= double.MaxValue)
        {
            return;
        }
        WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerTime = bufToDouble;
        UI002_Main uI002_Main = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI002_Main) as UI002_Main;
        // CheckPoint is called only when the main page is active in the hierarchy.
        if (uI002_Main.gameObject.activeInHierarchy)
        {
            uI002_Main.CheckPoint();
        }
        // The message box is closed whether or not it is open.
        MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI001_MessageBox);
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI073_Announcement))
        {
            UI073_Announcement uI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI073_Announcement) as UI073_Announcement;
            uI.RefreshAnnouncement();
        }
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI101_Bag))
        {
            UI101_Bag uI101_Bag = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI101_Bag) as UI101_Bag;
            uI101_Bag.RenewBag();
        }
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI107_Celebration))
        {
            WelbeTec.DesignPattern.Singleton<CelebrationSys>.Inst.RefreshUI();
        }
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI112_WarPaper))
        {
            WelbeTec.DesignPattern.Singleton<WarSys>.Inst.UpdateData();
        }
        // When the expedition state is 4, FirstInitUnLock runs before GetUINeedData, in that
        // order.
        if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.DungeonExpedition.State == 4)
        {
            MonoSingleton<DungeonExpeditionSys>.Inst.FirstInitUnLock();
            MonoSingleton<DungeonExpeditionSys>.Inst.GetUINeedData();
        }
        // ProtocalFlag is cleared only after all the refreshes above, and notifications are added
        // last.
        GSocket.ProtocalFlag = false;
        WelbeTec.DesignPattern.Singleton<NotificationsSys>.Inst.AddNotifications();
    }
}

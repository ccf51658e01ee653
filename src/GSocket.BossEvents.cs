/*
 * Decodes server messages for a boss fight and for several timed events, and pushes the decoded
 * values into game singletons and the UI. Each private static handler receives a TNetMsg and reads
 * its payload from front to back with the GetBufTo* readers. It copies the results into singletons
 * such as BossSys, GPlayerData, HeapPrizeSys and PointBattleSys, then refreshes UI or shows a
 * central message taken from GTextConst. Most handlers first read a status byte and switch on it,
 * so the order and width of every read must match the sender exactly; one misplaced read shifts
 * every later field. Many handlers clear the shared static ProtocalFlag, and netmsg_010_005 sets
 * it just before it sends a follow-up request. The #define applies to this file only.
 */
#define DEBUG_LEVEL_ERROR

using System;
using UnityEngine;
using WelbeTec.DesignPattern;


public partial class GSocket : TPacket
{
    /// <summary>
    /// Handles a boss-fight notice whose first byte selects the action. Values other than 1 and 2
    /// are ignored, and unlike many handlers here, ProtocalFlag is not cleared on entry.
    /// </summary>
    private static void netmsg_010_005(ref TNetMsg Msg)
    {
        byte Include = GetBufToByte(ref Msg.Value);
        switch (Include)
        {
            case 1:
                MonoSingleton<BossSys>.Inst.SetFightingState();
                break;
            case 2:
                // For status 2 the payload continues with a JSON-encoded sFightBossSort, which
                // feeds both the top-ten update and the success check below.
                sFightBossSort BossSort = new sFightBossSort();

                GetBufToJSON(ref Msg.Value, ref BossSort, true);
                MonoSingleton<BossSys>.Inst.UpdateTopTen(BossSort);

                // FightBossTimeLock is released before UpdateFightState, so the fight-state
                // refresh runs with the lock already cleared.
                Singleton<GPlayerData>.Inst.FightBossTimeLock = false;
                MonoSingleton<BossSys>.Inst.UpdateFightState();
                string strMsg = string.Empty;
                // The celebration page is opened, with argument 9, only when the boss info screen
                // is visible at that moment.
                if (MonoSingleton<UIManager>.Inst.IsUIVisible(UID.BOSS_INFO))
                {
                    MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI107_Celebration, new int[] { 9 });
                }
                // The Success flag in the received ranking picks between two text entries. strMsg
                // starts empty, but both branches replace it.
                if (BossSort.FightBossSort.Success)
                {
                    strMsg = Singleton<GTextConst>.Inst[61189];
                }
                else
                {
                    strMsg = Singleton<GTextConst>.Inst[26614];
                }
                // During a battle the message is parked in EndFightBoss instead of being shown, so
                // whatever reads that field later displays it. Outside a battle it is shown at
                // once.
                if (MonoSingleton<BattleSys>.Inst.IsInBattle)
                {
                    MonoSingleton<BossSys>.Inst.EndFightBoss = strMsg;
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowCentralMsg(strMsg);
                }
                // Boss HP is zeroed on every status-2 notice, whether the fight succeeded or not.
                MonoSingleton<BossSys>.Inst.BossHP = 0;
                Singleton<CelebrationSys>.Inst.UpdateUIBtn(); //UPDATE開服活動按鈕
                // ProtocalFlag is raised right before the SendMsg(10, 9) request. Handlers such as
                // netmsg_010_009 lower it again when they run.
                ProtocalFlag = true;
                SendMsg(10, 9);
                break;
        }
    }

    /// <summary>
    /// Handles the reply to entering the boss fight. ProtocalFlag is cleared first, then the status
    /// byte selects either loading fight data (1) or one of several messages. Unlisted statuses do
    /// nothing.
    /// </summary>
    private static void netmsg_010_006(ref TNetMsg msg)
    {
        ProtocalFlag = false;
        byte Include = GetBufToByte(ref msg.Value);

        switch (Include)
        {
            case 1: //進入打王
                // The read order is fixed: three DWords (boss total HP, total damage, own damage),
                // a double server time, a JSON cooling-time record, then two bytes for buff level
                // and CD count. Reordering any read misaligns every field after it.
                MonoSingleton<BossSys>.Inst.BossTotalHP = GetBufToDWord(ref msg.Value);
                MonoSingleton<BossSys>.Inst.TotalDamage = GetBufToDWord(ref msg.Value);
                MonoSingleton<BossSys>.Inst.SelfTotalDamage = GetBufToDWord(ref msg.Value);
                Singleton<GData>.Inst.ServerTime = GetBufToDouble(ref msg.Value);

                sCoolingTime CT = new sCoolingTime();
                GetBufToJSON(ref msg.Value, ref CT, true);
                Singleton<GPlayerData>.Inst.FightBossTime = CT;

                Singleton<GPlayerData>.Inst.BossBuffLv = GetBufToByte(ref msg.Value);
                Singleton<GPlayerData>.Inst.BossCDcount = GetBufToByte(ref msg.Value);
                // Self damage is refreshed only after all fields are stored. The UI is returned to
                // the main screen before BOSS_INFO is opened, so the boss page always opens from
                // that reset state.
                MonoSingleton<BossSys>.Inst.EnterBossUpdateSelfDamage();
                MonoSingleton<UIManager>.Inst.ReturnToMainUI();
                MonoSingleton<UIManager>.Inst.NextPage(UID.BOSS_INFO);

                break;

            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22557]);
                break;

            case 3://王已死
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22558]);
                // When the boss is already dead, its HP is also zeroed locally, besides showing
                // the message.
                MonoSingleton<BossSys>.Inst.BossHP = 0;
                break;

            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22523]);
                break;
            case 5:
                // Status 5 only sets BossCDcount to 1; it reads no more data and shows no message.
                Singleton<GPlayerData>.Inst.BossCDcount = 1;
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[61190]);
                break;
            case 7:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20145]);
                break;
        }
    }

    /// <summary>
    /// Loads the boss schedule. Status 1 carries a JSON sBossActiveTime, while status 2 only shows
    /// a message. ProtocalFlag is cleared whatever the status.
    /// </summary>
    private static void netmsg_010_009(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        byte Include = GetBufToByte(ref Msg.Value);
        switch (Include)
        {
            case 1:
                sBossActiveTime BossActiveTime = new sBossActiveTime();

                GetBufToJSON(ref Msg.Value, ref BossActiveTime, true);

                // BossSys subscribes to CDTimeSys before the new LastNo and Killer values are
                // copied in, and UpdateCelUI then receives the whole record.
                MonoSingleton<BossSys>.Inst.BossInfoCDSubscribe(MonoSingleton<CDTimeSys>.Inst);

                MonoSingleton<BossSys>.Inst.LastNo = BossActiveTime.LastNo;
                // Killer is stored as text through ToString, whatever its type inside
                // sBossActiveTime.
                MonoSingleton<BossSys>.Inst.Killer = BossActiveTime.Killer.ToString();
                MonoSingleton<BossSys>.Inst.UpdateCelUI(BossActiveTime);
                //BOSS圖捲動判斷
                if (MonoSingleton<UIManager>.Inst.IsUIVisible(UID.MAIN))
                {
                    // The main UI component is fetched and cast only while the MAIN screen is
                    // visible, so the boss icon is refreshed only there.
                    UI002_Main tmpUI002 = MonoSingleton<UIManager>.Inst.GetUIComponent(UID.MAIN) as UI002_Main;
                    tmpUI002.SetBossIcon();
                }
                break;

            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[61190]);
                break;
        }
    }

    /// <summary>
    /// Handles a buff-upgrade reply. Only status 1 carries data: one byte holding the new buff
    /// level, which is stored before UpdateBuffLv runs.
    /// </summary>
    private static void netmsg_010_010(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        byte Include = GetBufToByte(ref Msg.Value);
        switch (Include)
        {
            case 1:
                Singleton<GPlayerData>.Inst.BossBuffLv = GetBufToByte(ref Msg.Value);
                MonoSingleton<BossSys>.Inst.UpdateBuffLv();
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22528]);
                break;

            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22334]);
                break;

            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
                break;

            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[61190]);
                break;
        }
    }

    /// <summary>
    /// Boss HP updates carry no status byte. The payload is a single DWord passed straight to
    /// UpdateBossHP, and ProtocalFlag is left untouched.
    /// </summary>
    private static void netmsg_010_013(ref TNetMsg msg)
    {
        uint BossHP = GetBufToDWord(ref msg.Value);
        MonoSingleton<BossSys>.Inst.UpdateBossHP(BossHP);
    }

    /// <summary>
    /// Replaces the stored boss prize with a newly decoded JSON sBossPrize on every call. No status
    /// byte is read and ProtocalFlag is not changed.
    /// </summary>
    private static void netmsg_010_014(ref TNetMsg msg)
    {
        sBossPrize BossPrize = new sBossPrize();
        GetBufToJSON(ref msg.Value, ref BossPrize, true);
        Singleton<GPlayerData>.Inst.BossPrize = BossPrize;        
    }

    /// <summary>
    /// Status 1 reads the new CD count byte, refreshes gold, then unlocks the fight timer and
    /// refreshes fight state, in that order.
    /// </summary>
    private static void netmsg_010_015(ref TNetMsg msg)
    {
        ProtocalFlag = false;
        byte Include = GetBufToByte(ref msg.Value);
        switch (Include)
        {
            case 1: //金錢鼓舞
                Singleton<GPlayerData>.Inst.BossCDcount = GetBufToByte(ref msg.Value);
                MonoSingleton<BossSys>.Inst.UpdateGold();
                Singleton<GPlayerData>.Inst.FightBossTimeLock = false;
                MonoSingleton<BossSys>.Inst.UpdateFightState();
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
                break;
            case 3:
                // Status 3 releases FightBossTimeLock silently, without refreshing fight state or
                // showing a message.
                Singleton<GPlayerData>.Inst.FightBossTimeLock = false;
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[61190]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22525]);
                break;
        }
    }

    /// <summary>
    /// On status 1 all four claim flags are cleared before UpdateBtnState, so the buttons are
    /// redrawn from the cleared state.
    /// </summary>
    private static void netmsg_010_016(ref TNetMsg msg)
    {
        ProtocalFlag = false;
        byte Include = GetBufToByte(ref msg.Value);
        switch (Include)
        {
            case 1: //領取獎勵
                Singleton<GPlayerData>.Inst.BossCanGetMoney = false;
                Singleton<GPlayerData>.Inst.BossCanGetTopten = false;
                Singleton<GPlayerData>.Inst.BossCanGetKiller = false;
                Singleton<GPlayerData>.Inst.BossCanGet = false;
                MonoSingleton<BossSys>.Inst.UpdateBtnState();
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[2003]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24026]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[61190]);
                break;
        }
    }

    /// <summary>
    /// Reads two JSON records back to back, the ranking first and the top-ten prize data second.
    /// Both are stored in BossSys before BOSS_PRIZE opens. Swapping the two reads would decode each
    /// record from the other's bytes.
    /// </summary>
    private static void netmsg_010_017(ref TNetMsg msg)
    {
        ProtocalFlag = false;
        sFightBossSort notopten = new sFightBossSort();
        GetBufToJSON(ref msg.Value, ref notopten, true);
        sTopTenPrizeData notopitem = new sTopTenPrizeData();
        GetBufToJSON(ref msg.Value, ref notopitem, true);

        MonoSingleton<BossSys>.Inst.TopTen = notopten;
        MonoSingleton<BossSys>.Inst.TopTenItem = notopitem;

        MonoSingleton<UIManager>.Inst.NextPage(UID.BOSS_PRIZE);
    }

    /// <summary>
    /// Both bytes are read before the switch, so Result is consumed for every packet type. Types 1
    /// and 2 route it to different EntertainCodeSys callbacks; other types are ignored.
    /// </summary>
    private static void netmsg_015_001(ref TNetMsg msg)
    {
        byte PacketType = GetBufToByte(ref msg.Value);
        byte Result = GetBufToByte(ref msg.Value);
        switch (PacketType)
        {
            case 1://輸入兌換碼
                Singleton<EntertainCodeSys>.Inst.SendCodeResult(Result);
                break;
            case 2://檢查回收兌換碼
                Singleton<EntertainCodeSys>.Inst.GetRewardResult(Result);
                break;
        }
    }

    /// <summary>
    /// A single status byte is read and mapped to one of two messages; any other value shows
    /// nothing.
    /// </summary>
    private static void netmsg_015_002(ref TNetMsg msg)
    {
        byte Type = GetBufToByte(ref msg.Value);
        switch (Type)
        {
            case 1://您已經按過讚了
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26085]);
                break;
            case 2://感謝您的按讚
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20003]);
                break;
        }
    }

    /// <summary>
    /// Status 1 also refreshes SpecialFoodSys data and the celebration button. Status 5 and
    /// unlisted values change nothing.
    /// </summary>
    private static void netmsg_015_003(ref TNetMsg msg)
    {
        ProtocalFlag = false;
        byte Include = GetBufToByte(ref msg.Value);
        switch (Include)
        {
            case 1://領取成功
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26188]);
                Singleton<SpecialFoodSys>.Inst.UpdateData();
                Singleton<CelebrationSys>.Inst.UpdateUIBtn(); //UPDATE開服活動按鈕
                break;
            case 2://今日領滿
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26193]);
                break;
            case 3://背包已滿
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26192]);
                break;
            case 4://不在活動期間
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24189]);
                break;
            case 5://補領成功
                break;
        }
    }

    /// <summary>
    /// Decodes pool state and schedule for HeapPrizeSys.OpenType.RESERVE. netmsg_015_005 reads the
    /// same layout for SPEND.
    /// </summary>
    private static void netmsg_015_004(ref TNetMsg msg)
    {
        //開放狀態 0:截止 1:進行中 2:未開始
        ProtocalFlag = false;
        int openingType = GetBufToByte(ref msg.Value);
        // SetOpen runs before any early return, so the open state is recorded even when no
        // schedule follows. State 2 ends decoding here because no times are read after it.
        Singleton<HeapPrizeSys>.Inst.SetOpen(HeapPrizeSys.OpenType.RESERVE, openingType);
        if (openingType == 2) { return; }

        double doubleStart = GetBufToDouble(ref msg.Value);
        // Times arrive as doubles and are passed through GFunction.DelphiDateTimeToTick, whose
        // result is used as the DateTime tick count.
        System.DateTime start = new System.DateTime(GFunction.DelphiDateTimeToTick(doubleStart));

        double doubleEnd = GetBufToDouble(ref msg.Value);
        // An end value at or above Double.MaxValue stops decoding before SetData is called, so the
        // start time already read is discarded.
        if (doubleEnd >= Double.MaxValue) { return; }
        System.DateTime end = new System.DateTime(GFunction.DelphiDateTimeToTick(doubleEnd));
        // count is a byte, so there are at most 255 entries. With 0 the arrays are empty, the loop
        // is skipped, and isFinish is read next.
        byte count = GetBufToByte(ref msg.Value);
        uint[] pot = new uint[count];
        ushort[] covernum = new ushort[count];
        uint[] maxnum = new uint[count];

        // Each entry is read as DWord maxnum, Word covernum, DWord pot, in that order; for count 2
        // the loop consumes six values before the finish byte. SetData receives the arrays in a
        // different order: pot, maxnum, covernum.
        for (int i = 0; i < count; i++)
        {
            maxnum[i] = GetBufToDWord(ref msg.Value);
            covernum[i] = GetBufToWord(ref msg.Value);
            pot[i] = GetBufToDWord(ref msg.Value);
        }

        byte isFinish = GetBufToByte(ref msg.Value);
        Singleton<HeapPrizeSys>.Inst.SetData(start, end, count, pot, maxnum, covernum, HeapPrizeSys.OpenType.RESERVE, isFinish);
    }

    /// <summary>
    /// Uses the same layout and early exits as netmsg_015_004, but every call targets
    /// HeapPrizeSys.OpenType.SPEND.
    /// </summary>
    private static void netmsg_015_005(ref TNetMsg msg)
    {
        //開放狀態 0:截止 1:進行中 2:未開始
        ProtocalFlag = false;
        int openingType = GetBufToByte(ref msg.Value);
        Singleton<HeapPrizeSys>.Inst.SetOpen(HeapPrizeSys.OpenType.SPEND, openingType);
        if (openingType == 2) { return; }

        double doubleStart = GetBufToDouble(ref msg.Value);
        System.DateTime start = new System.DateTime(GFunction.DelphiDateTimeToTick(doubleStart));

        double doubleEnd = GetBufToDouble(ref msg.Value);
        // When the end time is at the maximum, SetData is never called for the SPEND pool.
        if (doubleEnd >= Double.MaxValue) { return; }
        System.DateTime end = new System.DateTime(GFunction.DelphiDateTimeToTick(doubleEnd));
        byte count = GetBufToByte(ref msg.Value);
        uint[] pot = new uint[count];
        ushort[] covernum = new ushort[count];
        uint[] maxnum = new uint[count];

        for (int i = 0; i < count; i++)
        {
            maxnum[i] = GetBufToDWord(ref msg.Value);
            covernum[i] = GetBufToWord(ref msg.Value);
            pot[i] = GetBufToDWord(ref msg.Value);
        }

        byte isFinish = GetBufToByte(ref msg.Value);
        Singleton<HeapPrizeSys>.Inst.SetData(start, end, count, pot, maxnum, covernum, HeapPrizeSys.OpenType.SPEND, isFinish);
    }

    /// <summary>
    /// Two bytes are always consumed before ProtocalFlag is cleared. Type 1 allows the battle
    /// result to open, type 2 refreshes RateActivitySys and the celebration button, and other types
    /// do nothing.
    /// </summary>
    private static void netmsg_015_006(ref TNetMsg msg)
    {
        byte PacketType = GetBufToByte(ref msg.Value);
        byte IsShowResult = GetBufToByte(ref msg.Value);

        ProtocalFlag = false;
        switch (PacketType)
        {
            case 1://最終結果
                Singleton<BattleResultSys>.Inst.CanOpenResult = true;
                break;

            case 2://開服欣慶調用刷新
                Singleton<RateActivitySys>.Inst.UpdateUI();
                Singleton<CelebrationSys>.Inst.UpdateUIBtn();
                break;
        }
    }

    /// <summary>
    /// The message appears for every status because it is shown before the switch. Only
    /// ACTMSG.KEEPING marks the activity as running and refreshes its UI.
    /// </summary>
    private static void netmsg_015_010(ref TNetMsg msg)
    {
        byte actTypeID = GetBufToByte(ref msg.Value);
        byte Include = GetBufToByte(ref msg.Value);
        
        Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24299]);
        switch (Include)
        {
            case (byte)ACTMSG.KEEPING://開始
                // SetActIng runs before SetActUI, so the UI refresh happens after the activity is
                // flagged as running; GetPBUIOut is called last.
                Singleton<PointBattleSys>.Inst.SetActIng(actTypeID, true);
                Singleton<PointBattleSys>.Inst.SetActUI();
                Singleton<PointBattleSys>.Inst.GetPBUIOut();
                break;
        }
    }

    /// <summary>
    /// The winner byte is read only inside the ACTMSG.CLOSING case, so for any other status
    /// decoding stops after two bytes.
    /// </summary>
    private static void netmsg_015_011(ref TNetMsg msg)
    {
        byte actTypeID = GetBufToByte(ref msg.Value);
        byte Include = GetBufToByte(ref msg.Value);
        byte winner;
        switch (Include)
        {
            case (byte)ACTMSG.CLOSING://結束
                winner = GetBufToByte(ref msg.Value);
                // The activity is flagged as stopped and the winner is stored before SetActUI
                // refreshes the display.
                Singleton<PointBattleSys>.Inst.SetActIng(actTypeID, false);
                Singleton<PointBattleSys>.Inst.SetWinner(winner);
                Singleton<PointBattleSys>.Inst.SetActUI();
                break;
        }
    }

    /// <summary>
    /// When both the type byte and the success byte are 1, the whole player activity record is
    /// rebuilt from the payload. Any other values leave the stored data as it is.
    /// </summary>
    private static void netmsg_015_012(ref TNetMsg msg)
    {
        byte PacketType = GetBufToByte(ref msg.Value);
        switch (PacketType)
        {
            case 1://取得屬性
                byte success = GetBufToByte(ref msg.Value);
                switch (success)
                {
                    case 1:
                        sPlayerActData PlayerActData = new sPlayerActData();
                        // Field widths in read order: three bytes, then ActLv as Word, ActScore as
                        // Int, ScoreBouns as Word, ActBounsLv as byte, AttrBouns as Word, and
                        // finally IsEnd and IsAward as bytes. A new sPlayerActData replaces the
                        // stored one.
                        PlayerActData.ActIdx = GetBufToByte(ref msg.Value);
                        PlayerActData.ActCamp = GetBufToByte(ref msg.Value);
                        PlayerActData.ActKind = GetBufToByte(ref msg.Value);
                        PlayerActData.ActLv = GetBufToWord(ref msg.Value);
                        PlayerActData.ActScore = GetBufToInt(ref msg.Value);
                        PlayerActData.ScoreBouns = GetBufToWord(ref msg.Value);
                        PlayerActData.ActBounsLv = GetBufToByte(ref msg.Value);
                        PlayerActData.AttrBouns = GetBufToWord(ref msg.Value);
                        PlayerActData.IsEnd = GetBufToByte(ref msg.Value);
                        PlayerActData.IsAward = GetBufToByte(ref msg.Value);
                        Singleton<GPlayerData>.Inst.SetPlayerActData(PlayerActData);
                        Singleton<PointBattleSys>.Inst.UpdateUI();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Battle report handler. ProtocalFlag is cleared once on entry, and type 1 enables the result
    /// screen whether the report status is 1 or 2.
    /// </summary>
    private static void netmsg_015_013(ref TNetMsg msg)
    {
        byte PacketType = GetBufToByte(ref msg.Value);
        byte IsSuccess = 0;
        ProtocalFlag = false;
        switch (PacketType)
        {
            case 1://戰報
                IsSuccess = GetBufToByte(ref msg.Value);
                switch (IsSuccess)
                {
                    case 1:
                        byte actTypeId = GetBufToByte(ref msg.Value);
                        byte IsEnd = GetBufToByte(ref msg.Value);
                        byte ActLv = GetBufToByte(ref msg.Value);
                        // Read-modify-write: the stored record is fetched, ActLv and IsEnd are
                        // replaced, and the record is written back, so its other fields keep their
                        // stored values.
                        sPlayerActData act = Singleton<GPlayerData>.Inst.GetPlayerActData();
                        act.ActLv = ActLv;
                        act.IsEnd = IsEnd;
                        Singleton<GPlayerData>.Inst.SetPlayerActData(act);
                        Singleton<BattleResultSys>.Inst.CanOpenResult = true;
                        break;

                    case 2:
                        ProtocalFlag = false;
                        Singleton<BattleResultSys>.Inst.CanOpenResult = true;
                        break;
                }
                break;

            case 2:
                IsSuccess = GetBufToByte(ref msg.Value);
                switch (IsSuccess)
                {
                    case 1:
                        byte Result = GetBufToByte(ref msg.Value);
                        switch (Result)
                        {
                            case 1://領取成功

                                break;

                            case 2://不符合資格

                                break;
                        }
                        break;
                }
                break;

            case 3:
                break;

            case 4://龍魂戰場戰報
                break;
        }
    }

    /// <summary>
    /// Score pushes carry a single Int with no status byte. The score is applied with the same
    /// fetch, modify, store pattern, and the activity UI is then refreshed.
    /// </summary>
    private static void netmsg_015_014(ref TNetMsg msg)
    {
        int ActScore = GetBufToInt(ref msg.Value);
        sPlayerActData act = Singleton<GPlayerData>.Inst.GetPlayerActData();
        act.ActScore = ActScore;
        Singleton<GPlayerData>.Inst.SetPlayerActData(act);
        Singleton<PointBattleSys>.Inst.SetActUI();
    }

    /// <summary>
    /// Type 1 decodes data for both camps. Type 4 carries a day byte and a DWord point total for
    /// DragonFestivalSys.
    /// </summary>
    private static void netmsg_015_015(ref TNetMsg msg)
    {
        byte PacketType = GetBufToByte(ref msg.Value);
        ProtocalFlag = false;
        switch (PacketType)
        {
            case 1://資料
                sRushScoreCamp teamA = new sRushScoreCamp();
                sRushScoreCamp teamB = new sRushScoreCamp();

                // Each camp block starts with a marker byte. Team A's fields follow only when its
                // marker is 1, and team B's only when its marker is 2. Otherwise that team stays
                // default-constructed and the next read moves on to the following marker.
                byte campA = GetBufToByte(ref msg.Value);
                if (campA == 1)
                {
                    teamA.PlayerNum = GetBufToWord(ref msg.Value);
                    teamA.Score = GetBufToInt(ref msg.Value);
                    teamA.AttrBouns = GetBufToWord(ref msg.Value);
                    // Each team block is a Word player count, an Int score, a Word bonus, then a
                    // string read with GetBufToStr.
                    teamA.BounsPlayer = GetBufToStr(ref msg.Value);
                }

                byte campB = GetBufToByte(ref msg.Value);
                if (campB == 2)
                {
                    teamB.PlayerNum = GetBufToWord(ref msg.Value);
                    teamB.Score = GetBufToInt(ref msg.Value);
                    teamB.AttrBouns = GetBufToWord(ref msg.Value);
                    teamB.BounsPlayer = GetBufToStr(ref msg.Value);
                }

                // SetTeamData receives team B as its first argument and team A as its second. The
                // timer is reset after the UI refresh.
                Singleton<PointBattleSys>.Inst.SetTeamData(teamB, teamA);
                Singleton<PointBattleSys>.Inst.SetActUI();
                Singleton<PointBattleSys>.Inst.ResetTimeCount();
                break;

            case 4:
                byte day = GetBufToByte(ref msg.Value);
                uint point = GetBufToDWord(ref msg.Value);
                Singleton<DragonFestivalSys>.Inst.Day = day;
                Singleton<DragonFestivalSys>.Inst.Point = point;
                Singleton<DragonFestivalSys>.Inst.ReflashUI();
                break;
        }
    }

    /// <summary>
    /// For case 1 the first byte is an activity ID. Values 2 to 9 instead take the message path,
    /// each formatting the same text entry with that byte's value. Unlisted values do nothing.
    /// </summary>
    private static void netmsg_015_016(ref TNetMsg msg)
    {
        byte activityID = GetBufToByte(ref msg.Value);
        byte value1 = 0;
        ProtocalFlag = false;
        switch (activityID)
        {
            case 1://點石成金
                byte PacketType = GetBufToByte(ref msg.Value);
                switch (PacketType)
                {
                    case 1://抽取
                        // A draw result carries a kind byte and two Words; value3 is used only in
                        // the log line below.
                        value1 = GetBufToByte(ref msg.Value);
                        ushort value2 = GetBufToWord(ref msg.Value);
                        ushort value3 = GetBufToWord(ref msg.Value);

                        // The record is fetched once before the kind switch. Each branch that
                        // changes it writes it back itself, while tkHole leaves it untouched.
                        sPlayerActData act = Singleton<GPlayerData>.Inst.GetPlayerActData();
                        switch (value1)
                        {
                            case (byte)TouchKind.tkMoney:
                                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24277]);
                                act.ScoreBouns = 1;
                                Singleton<GPlayerData>.Inst.SetPlayerActData(act);
                                Singleton<PointBattleSys>.Inst.SetActUI();
                                break;

                            case (byte)TouchKind.tkAttr:
                                Singleton<PointBattleSys>.Inst.ShowAtrUpMsg(value2);
                                // value2 is a Word, but only its low byte is kept: for value2 =
                                // 300 the stored ActBounsLv is 44 (300 − 256). The same truncation
                                // applies to IsEnd in the tk3xAttr branch.
                                act.ActBounsLv = (byte)value2;
                                Singleton<GPlayerData>.Inst.SetPlayerActData(act);
                                Singleton<PointBattleSys>.Inst.SetActUI();
                                break;

                            case (byte)TouchKind.tkHole:
                                break;

                            case (byte)TouchKind.tkDouble:
                                Singleton<PointBattleSys>.Inst.ShowAtrUpMsg(value2);
                                // tkDouble adds one to ActKind on each such result, rather than
                                // setting ActKind from the payload.
                                act.ActKind++;
                                Singleton<GPlayerData>.Inst.SetPlayerActData(act);
                                Singleton<PointBattleSys>.Inst.SetActUI();
                                
                                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24301]);
                                break;

                            case (byte)TouchKind.tk3xAttr:
                                act.IsEnd = (byte)value2;
                                Singleton<GPlayerData>.Inst.SetPlayerActData(act);
                                Singleton<PointBattleSys>.Inst.SetActUI();
                                break;
                        }
                        // The log line runs for every kind, including values no case matches.
                        D.log(string.Format("kind:{0} value1:{1} value2:{2}", value1, value2, value3));
                        break;

                    case 2:
                        // Sub-types 2 and 5 share a layout: an ID byte and a flag byte. The
                        // matching UI is refreshed first, and the message appears only when the
                        // flag is 1.
                        value1 = GetBufToByte(ref msg.Value);
                        byte isgot = GetBufToByte(ref msg.Value);
                        Singleton<RateActivitySys>.Inst.UpdateUI();
                        if (isgot == 1)
                        {
                            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24316]);
                        }
                        break;

                    case 5:
                        value1 = GetBufToByte(ref msg.Value);
                        byte isget = GetBufToByte(ref msg.Value);
                        Singleton<DaySpendSys>.Inst.UpdateUI();
                        if (isget == 1)
                        {
                            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24316]);
                        }
                        break;
                }
                break;

            case 2://還沒開始
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 3://人數已滿
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 4://已經報名
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 5://沒有這個活動
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 6://等級不足
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 7://未達活動期間
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 8://無法領取
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;

            case 9://已過領取時間
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[24357], activityID));
                break;
        }
    }

    /// <summary>
    /// Reward claim reply. ProtocalFlag is cleared on entry, status 1 refreshes according to the
    /// running celebration ID, statuses 4 and 6 show messages, and the rest do nothing.
    /// </summary>
    private static void netmsg_015_017(ref TNetMsg msg)
    {
        byte PacketType = GetBufToByte(ref msg.Value);
        ProtocalFlag = false;
        switch (PacketType)
        {
            case 1://開服活動獎勵
                // Only IDs 16, 15, 18 and 19 react. ID 16 also marks the award as taken in the
                // activity record and reinitialises the PointBattleSys UI. ID 18 refreshes its own
                // UI without updating the celebration button.
                var nowActID = Singleton<CelebrationSys>.Inst.GetNowCelID();
                //點石成金
                if (nowActID == 16)
                {
                    sPlayerActData act = Singleton<GPlayerData>.Inst.GetPlayerActData();
                    act.IsAward = 1;
                    Singleton<GPlayerData>.Inst.SetPlayerActData(act);
                    Singleton<PointBattleSys>.Inst.InitUI();
                    Singleton<CelebrationSys>.Inst.UpdateUIBtn(); //UPDATE開服活動按鈕
                }
                //率先直購
                else if (nowActID == 15)
                {
                    Singleton<RateActivitySys>.Inst.UpdateUI();
                    Singleton<CelebrationSys>.Inst.UpdateUIBtn(); //UPDATE開服活動按鈕
                }
                //端午數粽子
                else if (nowActID == 18)
                {
                    Singleton<DragonFestivalSys>.Inst.ReflashUI();
                }
                //每日消费
                else if (nowActID == 19)
                {
                    Singleton<DaySpendSys>.Inst.UpdateUI();
                    Singleton<CelebrationSys>.Inst.UpdateUIBtn(); //UPDATE開服活動按鈕
                }
                break;

            case 2:
                break;

            case 3:
                break;

            case 4://不在活动期间
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24295]);
                break;

            case 5:
                break;

            case 6://背包已满
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24026]);
                break;

            case 7:
                break;
        }
    }
}

/*
 * Each handler here takes one server message and reads its fields from Msg.Value in a fixed order
 * with the TPacket.GetBufTo* readers, which move forward through the buffer passed by ref. The
 * reads must therefore match the server's field order exactly. Most handlers first read a result
 * byte and switch on it, then update shared singletons (GPlayerData, MarauderSys, WarSys, TalkSys,
 * SwitchSys, BossSys) or show a centered message taken from GTextConst. Some clear the static
 * ProtocalFlag, and the friend and enemy handlers end by refreshing WarSys hint numbers and data.
 * The groups cover arena buffs, rival challenges and defence, chat, friend and enemy lists,
 * compensation items, marquees, UI and stage locks, a card flag and boss fights.
 */
using System;
using UnityEngine;
using WelbeTec;
using WelbeTec.DesignPattern;

//-- 區端 Socket，同時也是 NetMsgProc 指令實做的容器。
public partial class GSocket : TPacket
{
    /// <summary>
    /// Reads a result byte. Only result 1 carries a second byte, which becomes
    /// GPlayerData.ArenaBuff and is shown through ArenaSys.GetArenaBuffStr(1, buff). Results 2 and
    /// 3 only show fixed texts.
    /// </summary>
    private static void netmsg_006_006(ref TNetMsg Msg)
    {
        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            byte buff;
            // This byte is read only for result 1, because the payloads for the other results do
            // not contain it.
            buff = TPacket.GetBufToByte(ref Msg.Value);
            Singleton<GPlayerData>.Inst.ArenaBuff = buff;
            Singleton<GMessage>.Inst.ShowCentralMsg(MonoSingleton<ArenaSys>.Inst.GetArenaBuffStr(1, Singleton<GPlayerData>.Inst.ArenaBuff));

            // The StarPosition panel is fetched, cast and refreshed only while it is visible, so a
            // hidden panel is left alone.
            if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.EUI.UI024_StarPosition)) {
                UI024_StarPosition starPosition;
                starPosition = (UI024_StarPosition)MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.EUI.UI024_StarPosition);
                starPosition.ReUpdateOpenModeObj();
            }

            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
            break;

        case 3:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
            break;
        }

        // This runs after the switch, so the flag is cleared for every result, including values
        // the switch does not list.
        ProtocalFlag = false;
    }

    /// <summary>
    /// Reads nothing from the payload; it only shows one fixed message.
    /// </summary>
    private static void netmsg_006_050(ref TNetMsg Msg)
    {
        Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20145]);
    }

    /// <summary>
    /// Clears ProtocalFlag before parsing. On result 1 it deserializes a rival and opens the rival
    /// UI only when GetBufToJSON returns true, so a failed parse opens nothing.
    /// </summary>
    private static void netmsg_007_001(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            sMarauderRival rival;
            rival = new sMarauderRival();
            if (TPacket.GetBufToJSON(ref Msg.Value, ref rival, true) == true) {
                Singleton<MarauderSys>.Inst.OpenRivalUI(rival);
            }

            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20146]);
            break;
        }
    }

    /// <summary>
    /// Handles the reply to a challenge. Results 1 and 3 carry a cooldown JSON followed by a rival
    /// JSON, results 6 to 8 carry only a rival, and results 2, 4 and 5 carry no payload beyond the
    /// result byte.
    /// </summary>
    private static void netmsg_007_002(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        // IsFight is reset before the switch, so only results 1, 6 and 7 leave it true. Every
        // other result, including unlisted ones, leaves it false.
        Singleton<MarauderSys>.Inst.IsFight = false;

        switch (result)
        {
        //-- 挑戰成功
        case 1:
            sCoolingTime successCD;
            successCD = new sCoolingTime();
            // The return value is not checked here, so ChallengeCD takes successCD whatever the
            // parse reports.
            TPacket.GetBufToJSON(ref Msg.Value, ref successCD, true);
            Singleton<GPlayerData>.Inst.ChallengeCD = successCD;

            sMarauderRival successRival;
            successRival = new sMarauderRival();
            // Rival is replaced only when the parse succeeds; otherwise the previous Rival stays
            // in place.
            if (TPacket.GetBufToJSON(ref Msg.Value, ref successRival, true)) {
                Singleton<MarauderSys>.Inst.Rival = successRival;
            }

            Singleton<MarauderSys>.Inst.IsFight = true;
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26077]);
            MonoSingleton<UIManager>.Inst.OpenUI(UIManager.EUI.UI109_MarauderHall);
            break;

        // Uses the same cooldown-then-rival layout as result 1, but IsFight stays false.
        case 3:
            sCoolingTime busyCD;
            busyCD = new sCoolingTime();
            TPacket.GetBufToJSON(ref Msg.Value, ref busyCD, true);
            Singleton<GPlayerData>.Inst.ChallengeCD = busyCD;

            sMarauderRival busyRival;
            busyRival = new sMarauderRival();
            if (TPacket.GetBufToJSON(ref Msg.Value, ref busyRival, true)) {
                Singleton<MarauderSys>.Inst.Rival = busyRival;
            }

            break;

        case 4:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20147]);
            MonoSingleton<UIManager>.Inst.OpenUI(UIManager.EUI.UI110_StaminaRecoverTip);
            break;

        case 5:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20148]);
            MonoSingleton<UIManager>.Inst.OpenUI(UIManager.EUI.UI110_StaminaRecoverTip);
            break;

        case 6:
            // Results 6 and 7 set IsFight before reading the rival and receive no cooldown.
            Singleton<MarauderSys>.Inst.IsFight = true;

            sMarauderRival rival6;
            rival6 = new sMarauderRival();
            if (TPacket.GetBufToJSON(ref Msg.Value, ref rival6, true)) {
                Singleton<MarauderSys>.Inst.Rival = rival6;
            }

            break;

        case 7:
            Singleton<MarauderSys>.Inst.IsFight = true;

            sMarauderRival rival7;
            rival7 = new sMarauderRival();
            if (TPacket.GetBufToJSON(ref Msg.Value, ref rival7, true)) {
                Singleton<MarauderSys>.Inst.Rival = rival7;
            }
            break;

        case 8:
            // Result 8 shows a message, stores the rival and opens the stamina tip, while IsFight
            // stays false.
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26419]);

            sMarauderRival rival8;
            rival8 = new sMarauderRival();
            if (TPacket.GetBufToJSON(ref Msg.Value, ref rival8, true)) {
                Singleton<MarauderSys>.Inst.Rival = rival8;
            }

            MonoSingleton<UIManager>.Inst.OpenUI(UIManager.EUI.UI110_StaminaRecoverTip);
            break;
        }
    }

    /// <summary>
    /// Clears ProtocalFlag first. On result 1 it reads an isFree byte and then a TDateTime JSON, in
    /// that order. When isFree is 1 the defend-free count goes up by one; for example, 2 becomes 3.
    /// </summary>
    private static void netmsg_007_003(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            byte isFree;
            isFree = TPacket.GetBufToByte(ref Msg.Value);

            TDateTime defendCD;
            defendCD = new TDateTime();
            TPacket.GetBufToJSON(ref Msg.Value, ref defendCD, true);

            if (isFree == 1) {
                Singleton<GPlayerData>.Inst.SetDefendFree((ushort)(Singleton<GPlayerData>.Inst.GetDefendFree() + 1));
            }

            // The new cooldown is stored before DefendCDSubscribe is called with the CDTimeSys
            // instance.
            Singleton<GPlayerData>.Inst.PlayerDefendCD = defendCD;
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26577]);
            Singleton<MarauderSys>.Inst.DefendCDSubscribe(MonoSingleton<CDTimeSys>.Inst);

            break;
        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26445]);
            break;

        case 3:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26547]);
            break;
        }
    }

    /// <summary>
    /// Reads an energy type byte and spends one unit of that star energy only when the current
    /// amount is above zero. For example, 3 becomes 2 and UIFuncMgr function 109002 runs, while 0
    /// stays 0 and that function is not run.
    /// </summary>
    private static void netmsg_007_050(ref TNetMsg Msg)
    {
        byte energyType;
        energyType = TPacket.GetBufToByte(ref Msg.Value);

        if (Singleton<GPlayerData>.Inst.GetStarEnergy(energyType) > 0) {
            Singleton<GPlayerData>.Inst.SetStarEnergy(energyType, Singleton<GPlayerData>.Inst.GetStarEnergy(energyType) - 1);
            MonoSingleton<UIFuncMgr>.Inst.Do(109002);
        }
    }

    /// <summary>
    /// All three listed results clear TalkSys.IsDown, and only result 1 also calls
    /// UpdateSpeakerNumber. An unlisted result leaves IsDown unchanged.
    /// </summary>
    private static void netmsg_008_001(ref TNetMsg Msg)
    {
        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            Singleton<TalkSys>.Inst.UpdateSpeakerNumber();
            Singleton<TalkSys>.Inst.IsDown = false;
            break;

        case 2:
            Singleton<TalkSys>.Inst.IsDown = false;
            break;

        case 3:
            Singleton<TalkSys>.Inst.IsDown = false;
            break;
        }
    }

    private static void netmsg_008_002(ref TNetMsg Msg)
    {
        uint playerID;
        ushort level;
        byte job;
        byte result;
        string name;

        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        // Results 1 and 4 record the invite through RecordRecomeInviteBySelect but show different
        // texts.
        case 1:
            Singleton<WarSys>.Inst.RecordRecomeInviteBySelect();
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26448]);
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26388]);
            break;

        case 3:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26455]);
            break;

        case 4:
            Singleton<WarSys>.Inst.RecordRecomeInviteBySelect();
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26492]);
            break;

        case 5:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26389]);
            break;

        // Result 10 carries a player record: a DWORD id, a WORD level, a job byte and a name
        // string, in that order. Friend, enemy and recommendation messages all use this same
        // layout.
        case 10:
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            level = TPacket.GetBufToWord(ref Msg.Value);
            job = TPacket.GetBufToByte(ref Msg.Value);
            name = TPacket.GetBufToStr(ref Msg.Value);
            Singleton<WarSys>.Inst.AddCheckFriend(playerID, level, job, name);

            Singleton<WarSys>.Inst.AddNewFriendCount += 1;
            break;
        }

        // These refreshes run after the switch, so they happen for every result.
        Singleton<WarSys>.Inst.UpDateMainUIHintNumber();
        Singleton<WarSys>.Inst.UpdateData();
    }

    /// <summary>
    /// Results 1 and 10 both read one DWORD player id and remove that friend. Result 2 reads
    /// nothing more. UpdateData always runs afterwards.
    /// </summary>
    private static void netmsg_008_003(ref TNetMsg Msg)
    {
        uint playerID;
        byte result;

        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            Singleton<WarSys>.Inst.DeleFriendData(playerID);
            break;

        case 2:
            break;

        case 10:
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            Singleton<WarSys>.Inst.DeleFriendData(playerID);
            break;
        }

        Singleton<WarSys>.Inst.UpdateData();
    }

    /// <summary>
    /// On result 1 it reads a player record, adds it as an enemy, raises AddNewEnemyCount by one
    /// and requests that player's data through GetSomeOneData.
    /// </summary>
    private static void netmsg_008_004(ref TNetMsg Msg)
    {
        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            uint playerID;
            ushort level;
            byte job;
            string name;

            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            level = TPacket.GetBufToWord(ref Msg.Value);
            job = TPacket.GetBufToByte(ref Msg.Value);
            name = TPacket.GetBufToStr(ref Msg.Value);
            Singleton<WarSys>.Inst.AddEmeny(playerID, level, job, name);

            Singleton<WarSys>.Inst.AddNewEnemyCount += 1;
            Singleton<WarSys>.Inst.GetSomeOneData(playerID);
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26388]);
            break;

        case 3:
            break;
        }

        Singleton<WarSys>.Inst.UpDateMainUIHintNumber();
        Singleton<WarSys>.Inst.UpdateData();
    }

    /// <summary>
    /// On result 1 it reads a DWORD player id and removes that enemy. Result 2 shows a message,
    /// result 3 does nothing, and UpdateData always runs.
    /// </summary>
    private static void netmsg_008_005(ref TNetMsg Msg)
    {
        uint playerID;
        byte result;

        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            Singleton<WarSys>.Inst.DeleEmenyData(playerID);
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26388]);
            break;

        case 3:
            break;
        }

        Singleton<WarSys>.Inst.UpdateData();
    }

    /// <summary>
    /// Results 1 and 10 read a player record, add it as a friend and remove it from the check list
    /// through DeleCheckFriendData. Only result 1 also calls GetSomeOneData, and both call
    /// ExperenceSys.CheckFriend.
    /// </summary>
    private static void netmsg_008_006(ref TNetMsg Msg)
    {
        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            uint playerID;
            ushort level;
            byte job;
            string name;

            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            level = TPacket.GetBufToWord(ref Msg.Value);
            job = TPacket.GetBufToByte(ref Msg.Value);
            name = TPacket.GetBufToStr(ref Msg.Value);
            Singleton<WarSys>.Inst.AddFriend(playerID, level, job, name);
            Singleton<WarSys>.Inst.DeleCheckFriendData(playerID);
            Singleton<WarSys>.Inst.GetSomeOneData(playerID);

            Singleton<ExperenceSys>.Inst.CheckFriend();

            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26467]);
            break;

        case 3:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26389]);
            break;

        case 10:
            // These locals were declared in the case 1 section. C# scopes switch-section locals to
            // the whole switch block, so case 10 can reuse them after assigning them here.
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            level = TPacket.GetBufToWord(ref Msg.Value);
            job = TPacket.GetBufToByte(ref Msg.Value);
            name = TPacket.GetBufToStr(ref Msg.Value);
            Singleton<WarSys>.Inst.AddFriend(playerID, level, job, name);
            Singleton<WarSys>.Inst.DeleCheckFriendData(playerID);
            Singleton<ExperenceSys>.Inst.CheckFriend();
            break;

        }

        Singleton<WarSys>.Inst.UpDateMainUIHintNumber();
        Singleton<WarSys>.Inst.UpdateData();
    }

    /// <summary>
    /// Rebuilds the recommended and check lists. A byte count of recommended records comes first,
    /// then a byte count of check records, then a WORD for RecoupNum, so the order of these reads
    /// must be kept.
    /// </summary>
    private static void netmsg_008_007(ref TNetMsg Msg)
    {
        // Both lists are cleared first, so this message replaces their contents instead of adding
        // to them.
        Singleton<WarSys>.Inst.ClearRecomAndCheckFriend();
        byte recomCount;
        recomCount = TPacket.GetBufToByte(ref Msg.Value);

        uint playerID;
        ushort level;
        byte job;
        string name;

        //-- 推薦好友
        for (int i = 0; i < recomCount; i++)
        {
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            level = TPacket.GetBufToWord(ref Msg.Value);
            job = TPacket.GetBufToByte(ref Msg.Value);
            name = TPacket.GetBufToStr(ref Msg.Value);

            Singleton<WarSys>.Inst.AddRecomFriend(playerID, level, job, name);
        }

        byte checkCount;
        checkCount = TPacket.GetBufToByte(ref Msg.Value);

        //-- 確認好友
        for (int i = 0; i < checkCount; i++)
        {
            playerID = TPacket.GetBufToDWord(ref Msg.Value);
            level = TPacket.GetBufToWord(ref Msg.Value);
            job = TPacket.GetBufToByte(ref Msg.Value);
            name = TPacket.GetBufToStr(ref Msg.Value);

            Singleton<WarSys>.Inst.AddCheckFriend(playerID, level, job, name);
        }

        // The RecoupNum word comes after both lists, so it can only be read once both loops have
        // consumed their records.
        Singleton<WarSys>.Inst.RecoupNum = TPacket.GetBufToWord(ref Msg.Value);

        // Both counts are added to the new-friend counter. For example, 2 recommended and 1 check
        // record add 3.
        Singleton<WarSys>.Inst.AddNewFriendCount += recomCount;
        Singleton<WarSys>.Inst.AddNewFriendCount += checkCount;
        Singleton<WarSys>.Inst.UpDateMainUIHintNumber();

        // Unlike the other friend handlers, UpdateData runs here only while UI112_WarPaper is
        // visible.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.EUI.UI112_WarPaper) == true) {
            Singleton<WarSys>.Inst.UpdateData();
        }
    }

    /// <summary>
    /// Reads a byte count and then that many invite id strings. Each id is added to FBInviteID only
    /// when it is not already there, so repeated ids are stored once. The UI118 page is opened even
    /// when the count is 0.
    /// </summary>
    private static void netmsg_008_008(ref TNetMsg Msg)
    {
        byte count;
        count = TPacket.GetBufToByte(ref Msg.Value);

        string inviteID = String.Empty;

        for (int i = 0; i < count; i++)
        {
            inviteID = TPacket.GetBufToStr(ref Msg.Value);

            if (MonoSingleton<FBFriendSys>.Inst.FBInviteID.Contains(inviteID) == false)
            {
                MonoSingleton<FBFriendSys>.Inst.FBInviteID.Add(inviteID);
            }
        }

        MonoSingleton<UIManager>.Inst.NextPage(UIManager.EUI.UI118_SNS_FBFriendList);
    }

    /// <summary>
    /// Result 1 passes its text to D.log instead of ShowCentralMsg. The other listed results show
    /// centered texts, and UIFuncMgr function 118001 runs after the switch for every result.
    /// </summary>
    private static void netmsg_008_009(ref TNetMsg Msg)
    {
        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            D.log(Singleton<GTextConst>.Inst[26214]);
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24026]);
            break;

        case 3:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20125]);
            break;

        case 4:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26388]);
            break;

        case 11:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26516]);
            break;

        case 12:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26517]);
            break;
        }
        MonoSingleton<UIFuncMgr>.Inst.Do(118001);
    }

    /// <summary>
    /// Shows one of two texts for results 1 and 2 and reads nothing else.
    /// </summary>
    private static void netmsg_008_010(ref TNetMsg Msg)
    {
        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26462]);
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26463]);
            break;
        }
    }

    /// <summary>
    /// Reads a WORD count and then that many compensation JSON records into one reused
    /// sCompensateData. Only records whose parse returns true are passed to AddRecoupItem.
    /// RecoupNum takes the count read before the loop, and UpdateRecoup runs once at the end.
    /// </summary>
    private static void netmsg_008_011(ref TNetMsg Msg)
    {
        sCompensateData compensate;
        compensate = new sCompensateData();

        ushort count;
        count = TPacket.GetBufToWord(ref Msg.Value);

        for (ushort i = 0; i < count; i++)
        {
            if (TPacket.GetBufToJSON(ref Msg.Value, ref compensate, true))
            {
                Singleton<WarSys>.Inst.AddRecoupItem(compensate.NO, compensate.ItemID, compensate.Num, compensate.DelDate);
            }
        }

        Singleton<WarSys>.Inst.RecoupNum = count;

        Singleton<WarSys>.Inst.UpdateRecoup();
    }

    /// <summary>
    /// The DWORD item number comes before the result byte in the payload, so it is read first.
    /// Result 1 shows and deletes that item, lowers RecoupNum by one and refreshes. Any other
    /// result shows text 26010.
    /// </summary>
    private static void netmsg_008_012(ref TNetMsg Msg)
    {
        uint recoupNo;
        recoupNo = TPacket.GetBufToDWord(ref Msg.Value);

        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            Singleton<WarSys>.Inst.ShowAndDelRecoupItem(recoupNo);
            Singleton<WarSys>.Inst.RecoupNum--;
            Singleton<WarSys>.Inst.UpdateRecoup();
            break;

        default:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
            break;
        }

        // The war paper is unlocked after the switch, so this happens on success and failure
        // alike.
        Singleton<WarSys>.Inst.UnLockWarPaper();
    }

    /// <summary>
    /// Reads a WORD count and then that many DWORD item numbers, deleting each one, and subtracts
    /// the count from RecoupNum. For example, 5 minus 2 leaves 3, which shows text 26010, while 2
    /// minus 2 leaves 0, which shows text 26581.
    /// </summary>
    private static void netmsg_008_013(ref TNetMsg Msg)
    {
        ushort count;
        count = TPacket.GetBufToWord(ref Msg.Value);

        uint recoupNo;
        for (ushort i = 0; i < count; i++)
        {
            recoupNo = TPacket.GetBufToDWord(ref Msg.Value);
            Singleton<WarSys>.Inst.DelRecoupItem(recoupNo);
        }

        Singleton<WarSys>.Inst.RecoupNum -= count;

        //-- Show Msg
        if (Singleton<WarSys>.Inst.RecoupNum > 0) Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
        else Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26581]);

        Singleton<WarSys>.Inst.UpdateRecoup();
    }

    /// <summary>
    /// Reads a byte count of chat entries, each starting with a type byte. Type 1 carries a speaker
    /// string, a channel byte and a content string. Type 2 carries only content and is shown with
    /// speaker text 26241 on channel 255. Any other type consumes no further bytes.
    /// </summary>
    private static void netmsg_008_020(ref TNetMsg Msg)
    {
        byte count;
        count = TPacket.GetBufToByte(ref Msg.Value);

        string speaker;
        byte channel;
        string content;

        byte talkType;

        for (byte i = 0; i < count; i++)
        {
            talkType = TPacket.GetBufToByte(ref Msg.Value);

            switch (talkType)
            {
            case 1:
                speaker = TPacket.GetBufToStr(ref Msg.Value);
                channel = TPacket.GetBufToByte(ref Msg.Value);
                content = TPacket.GetBufToStr(ref Msg.Value);
                Singleton<TalkSys>.Inst.UpdateTalkUI(speaker, channel, content);
                break;

            case 2:
                content = TPacket.GetBufToStr(ref Msg.Value);
                Singleton<TalkSys>.Inst.UpdateTalkUI(Singleton<GTextConst>.Inst[26241], 255, content);
                break;
            }
        }

        // NewMessage is set once after the loop, even when the count is 0.
        Singleton<TalkSys>.Inst.NewMessage = true;

        UI002_Main mainUI;
        mainUI = (UI002_Main)MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.EUI.UI002_Main);
        // The main UI's CheckPoint runs whenever GetUIComponent returns a component; visibility is
        // not checked here, unlike in netmsg_008_052.
        if (mainUI != null) mainUI.CheckPoint();

        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.EUI.UI105_ArenaPower)) {
            MonoSingleton<ArenaSys>.Inst.TalkExclMark.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the marquee type, content string, WORD text id and parameter count in that order. It
    /// then hands Msg by ref to ShowMarquee along with paramCount, leaving any bytes after these
    /// four fields for that call.
    /// </summary>
    private static void netmsg_008_050(ref TNetMsg Msg)
    {
        byte marqueeType;
        marqueeType = TPacket.GetBufToByte(ref Msg.Value);

        string content;
        content = TPacket.GetBufToStr(ref Msg.Value);

        ushort textID;
        textID = TPacket.GetBufToWord(ref Msg.Value);

        byte paramCount;
        paramCount = TPacket.GetBufToByte(ref Msg.Value);

        Singleton<MsgBoxSys>.Inst.ShowMarquee(marqueeType, content, textID, paramCount, ref Msg);
    }

    /// <summary>
    /// Saves the mail only when the JSON parse returns true, but the hint and data refreshes run
    /// either way.
    /// </summary>
    private static void netmsg_008_051(ref TNetMsg Msg)
    {
        sMailData mail;
        mail = new sMailData();
        if (TPacket.GetBufToJSON(ref Msg.Value, ref mail, true)) {
            Singleton<GPlayerData>.Inst.ConvertAndSaveMail(mail);
        }

        Singleton<WarSys>.Inst.UpDateMainUIHintNumber();
        Singleton<WarSys>.Inst.UpdateData();
    }

    /// <summary>
    /// Sets RecoupNum from a WORD. The main UI is refreshed only when its component exists and is
    /// visible. When the war paper is visible on its GetRecoup tab, SendGetRecoupDataList is
    /// called.
    /// </summary>
    private static void netmsg_008_052(ref TNetMsg Msg)
    {
        Singleton<WarSys>.Inst.RecoupNum = TPacket.GetBufToWord(ref Msg.Value);

        UI002_Main mainUI;
        mainUI = (UI002_Main)MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.EUI.UI002_Main);
        if (mainUI != null && MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.EUI.UI002_Main)) {
            mainUI.CheckPoint();
        }

        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.EUI.UI112_WarPaper) &&
            Singleton<WarSys>.Inst.GetCurrentTab() == UI112_WarPaper.eTab.GetRecoup) {
            Singleton<WarSys>.Inst.SendGetRecoupDataList();
        }
    }

    /// <summary>
    /// The parse result is ignored, so RevSwitchData receives switchData whatever GetBufToJSON
    /// reports.
    /// </summary>
    private static void netmsg_009_001(ref TNetMsg Msg)
    {
        SwitchSys.sSwitch switchData;
        switchData = new SwitchSys.sSwitch();

        TPacket.GetBufToJSON(ref Msg.Value, ref switchData, true);

        Singleton<SwitchSys>.Inst.RevSwitchData(switchData);
    }

    /// <summary>
    /// Reads an int count. A count of 0 calls ClearLockUI. A positive count calls LockUI once for
    /// each following int id, with no clear beforehand. A negative count runs neither branch's
    /// work, because the loop does not execute.
    /// </summary>
    private static void netmsg_009_002(ref TNetMsg Msg)
    {
        int count;
        count = TPacket.GetBufToInt(ref Msg.Value);

        if (count == 0)
        {
            Singleton<SwitchSys>.Inst.ClearLockUI();
        }
        else
        {
            int uiID;
            for (int i = 0; i < count; i++)
            {
                uiID = TPacket.GetBufToInt(ref Msg.Value);
                Singleton<SwitchSys>.Inst.LockUI(uiID);
            }
        }
    }

    /// <summary>
    /// Works like netmsg_009_002 but reads int pairs of stage id and parameter for each entry. A
    /// count of 0 calls ClearLockStage instead.
    /// </summary>
    private static void netmsg_009_003(ref TNetMsg Msg)
    {
        int count;
        count = TPacket.GetBufToInt(ref Msg.Value);

        if (count == 0)
        {
            Singleton<SwitchSys>.Inst.ClearLockStage();
        }
        else
        {
            int stageID;
            int stageParam;
            for (int i = 0; i < count; i++)
            {
                stageID = TPacket.GetBufToInt(ref Msg.Value);
                stageParam = TPacket.GetBufToInt(ref Msg.Value);
                Singleton<SwitchSys>.Inst.LockStage(stageID, stageParam);
            }
        }
    }

    /// <summary>
    /// Only flag values 0 and 1 are passed to the VIP UI's SetMyCardFlag; any other value is
    /// ignored.
    /// </summary>
    private static void netmsg_009_004(ref TNetMsg Msg)
    {
        byte cardFlag;
        cardFlag = TPacket.GetBufToByte(ref Msg.Value);
        switch (cardFlag)
        {
        case 0:
        case 1 :
            Singleton<VIPSys>.Inst.GetVIPUI().SetMyCardFlag(cardFlag);
            break;
        }


    }

    /// <summary>
    /// Clears ProtocalFlag first. Result 1 reads a double for GData.ServerTime before the cooldown
    /// JSON, then stores the cooldown, sets FightBossTimeLock, updates the fight state and
    /// subscribes the boss cooldown to CDTimeSys.
    /// </summary>
    private static void netmsg_010_001(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        byte result;
        result = TPacket.GetBufToByte(ref Msg.Value);

        switch (result)
        {
        case 1:
            sCoolingTime fightBossTime;
            fightBossTime = new sCoolingTime();
            // The server time sits ahead of the JSON in the payload, so this read must come first.
            Singleton<GData>.Inst.ServerTime =  TPacket.GetBufToDouble(ref Msg.Value);
            TPacket.GetBufToJSON(ref Msg.Value, ref fightBossTime, false);
            Singleton<GPlayerData>.Inst.FightBossTime = fightBossTime;
            Singleton<GPlayerData>.Inst.FightBossTimeLock = true;
            MonoSingleton<BossSys>.Inst.UpdateFightState(); 
            MonoSingleton<BossSys>.Inst.FightBossCDSubscribe(MonoSingleton<CDTimeSys>.Inst);
            break;

        case 2:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20147]);
            break;

        case 3:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22558]);
            // Result 3 sets BossHP to 0 after showing its message.
            MonoSingleton<BossSys>.Inst.BossHP = 0;
            break;

        case 4:
            MonoSingleton<BossSys>.Inst.DoCloseUI();
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22557]);
            break;

        case 5:
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[61190]);
            break;
        }
    }

    /// <summary>
    /// Reads a JSON array of per-player results and passes it to UpdateJumpHP. It then reads a
    /// DWORD total player count that follows the JSON, so the JSON must be read first.
    /// </summary>
    private static void netmsg_010_002(ref TNetMsg Msg)
    {
        sFightBossPersonResult[] results = null;
        TPacket.GetBufToJSON(ref Msg.Value, ref results, true);
        MonoSingleton<BossSys>.Inst.UpdateJumpHP(results);
        MonoSingleton<BossSys>.Inst.TotalPlayer = TPacket.GetBufToDWord(ref Msg.Value);
        MonoSingleton<BossSys>.Inst.UpdateTotalPlayer();
    }

    /// <summary>
    /// Deserializes the ranking into a new sFightBossSort and passes it to UpdateTopTen without
    /// checking the parse result.
    /// </summary>
    private static void netmsg_010_003(ref TNetMsg Msg)
    {
        sFightBossSort bossSort;
        bossSort = new sFightBossSort();
        TPacket.GetBufToJSON(ref Msg.Value, ref bossSort, true);
        MonoSingleton<BossSys>.Inst.UpdateTopTen(bossSort);
    }

    /// <summary>
    /// Reads the player's own damage and then the total damage, both as DWORDs. The displayed boss
    /// HP is BossTotalHP minus the total; for example, 10000 minus 2500 gives 7500.
    /// </summary>
    private static void netmsg_010_004(ref TNetMsg Msg)
    {
        MonoSingleton<BossSys>.Inst.SelfCurrentDamage = TPacket.GetBufToDWord(ref Msg.Value);

        uint totalDamage;
        totalDamage = TPacket.GetBufToDWord(ref Msg.Value);
        MonoSingleton<BossSys>.Inst.TotalDamage = totalDamage;
        MonoSingleton<BossSys>.Inst.UpdateBossHP(MonoSingleton<BossSys>.Inst.BossTotalHP - totalDamage);
        MonoSingleton<BossSys>.Inst.UpdateSelfDamage();
    }
}

// Protocol numbers: the main/sub bytes of GSocket.SendMsg and the bytes pushed in front of a
// request. Each value is the handler registered for the reply in GSocket.Initialization
// (NetMsgProcs[main, sub]) that reads what the request asks for, or the literal SendMsg of the same
// request elsewhere; the comments name the handler.

public enum PROTO_TYPES
{
    ACTIVITY_PROTOCOL = 4
}
// 4,20 sign-in; 4,21 take sign prize
public enum ACTIVITY_ITEM
{
    DAY_SIGN = 20,
    GET_LOGIN_PRIZE = 21
}
public enum CMD
{
    EXPERIENCE = 4
}
// 4,18 byte id; 4,23 word id
public enum CMD_EXPERIENCE
{
    MISSION_GET = 18,
    ACHIEVEMENT_GET = 23
}
public enum ESProtocal
{
    STATUS = 4
}
public enum EGSProtocal
{
    ACHIEVEMENT_OK_C = 22    // confirms 4,22 (achievement unlocked)
}
public enum MAIN
{
    PLAYER = 1,
    COMPOUND = 3
}
public enum PlayerS
{
    GET_CURTIME = 99    // 1,99 server time, also sent literally
}
public enum CompoundS
{
    FORGE = 25    // 3,25 (region 0x19 compound)
}
public enum PACKET_KIND
{
    C_STAGE = 5,
    C_RAID = 5
}
public enum PACKET_C
{
    CLT_RAID_BATTLE = 1,    // 5,1 battle start reply
    CLT_BUY_CHALLENG = 3,   // 5,3 re-enables the stage battle button
    CLT_POWER_BUY = 4,      // 5,4 stamina bought
    CLT_POWER_PRIZE = 8,    // 5,8 lunch box taken
    CLT_PRIZE_GET = 9,      // 5,9 lunch-box item reward
    CLT_STAGE_START = 10,   // 5,10 opens the chapter's first stage
    CLT_SPECIAL_STAGE = 25, // 5,25 action-stage battle (its failure kinds release LockBattleBtn, set with it); 5,26 is entering the islands
}
public static class ClientToS
{
    public enum PACKET_KIND
    {
        PLAYER = 1,
        TOWER = 5
    }
    public enum PACKET_CS_PLAYER
    {
        GET_SIMPLE_DATA = 5    // 1,5 simple info
    }
    public enum PACKET_CS_TOWER
    {
        GET_RANKING_SIMPLE_DATA = 2,   // kind byte of 1,5: 2 = TowerSys.SetPlayerData
        QUERY_BARRIER = 11,
        ACCEPT_TOWER_TASK = 13,
        SELECT_TOWER_ATTR = 16,
        GET_TOWER_RANKING_INFO = 17,
        GET_RANKING_REWARD = 18,
        PLAY_BARRIER = 20,
    }
}
public enum eMsgID
{
    Msg_Account = 1,
    Msg_Buy = 4,
    Msg_SocialContact = 8,
    Msg_CommunalActivity = 8
}
public enum eMsgInAccount
{
    Personal_GetChatPlayerInfo = 5,
    Personal_GetServerTime = 99
}
public enum eMsgInBuy
{
    Shop_ExchangeActiveCode = 168    // 4,168
}
public enum eMsgInCommunalActivity
{
    Recoup_List = 11,
    Recoup_One = 12,
    Recoup_All = 13
}
public enum eMsgInSocialContact
{
    Networking_UpdateList = 7    // 8,7 recommended/pending friends
}
public static class TRANSACTIONCODE
{
    public const int MYCARD_RQ = 4;    // sent with 168: 4,168
}
public enum ENetFunKind
{
    ePlayer = 5
}
public static class sGetSweepReq
{
    public const int CMD = 30;    // 5,30 starts the treasure sweep
}
public static class SMsg
{
    public enum eMCount
    {
        eStepUpCount = 4
    }
}
public enum eStepUpCount
{
    eSTEPUP_CAL_SC = 7    // 4,7 EquipEaterSys.StepUpSucess
}
public static class Protocal
{
    public const int GROUP_BOSSPROTOCOL = 10;
    public const int NewHand = 18;
}
public enum GameButtonType
{
    B0105 = 4    // 18,4 tutorial step checked
}
public enum BossProtocal
{
    ASP_DSGETBOSSBASE = 1,
    ASP_SDENTERBOSS = 6,
    ASP_DSGETBOSSRWD = 16,
    ASP_DSGETQUERYPLAYERINFO = 17
}
public static class GMsg
{
    public enum eMainType
    {
        Main_Boss = 10
    }
    // 10,5 fight state; 10,10 buff; 10,15 encourage
    public enum eBoss
    {
        FightBoss = 5,
        BuffBoss = 10,
        EncourageBat = 15
    }
}
public enum MainProtocol
{
    Status = 4,
    Chat = 8
}
public enum PlayerStatus
{
    Advancement = 1    // comment at the call: 1 = evolve
}
// order of the calls in UI114
public enum PlayerAdvance
{
    BuyRandomEgg = 1,
    OpenEgg = 2
}
// item speaker, paid speaker
public static class PlayerChat
{
    public enum ChatType
    {
        Valet = 1,
        Advertise = 2
    }
}
public static class MsgID
{
    public const int MSG_CS_NEWGUY = 1;
}
public static class NewGuyOptEnum
{
    public const int SetInitialLeader = 78;    // 1,78 (UI069_ChoseLeader)
}
// 3,13 and 4,16
public enum ProtoIndex
{
    EquipEmoReNew = 3,
    InquireRealTimeEquipEmoData = 13,
    BLOOD_UP = 4,
    BloodReplace = 16
}
public static class GameDefine
{
    public static class SendCmd
    {
        public const int CS_CELEBRATION_PACKET = 15;
    }
    public enum SerCelebrationFunctionArgId
    {
        CELEBRATION_FUNCTION_ARG_GET = 1    // 15,1
    }
}
// packet type of 15,1
public enum eFunctionOfEvent
{
    EE_ENTER_CODE = 1,
    EE_GET_REWARD = 2
}
public enum eGameMoudle
{
    ACTION_SYS = 15
}
public enum eActionLogicOpt
{
    DRAGON_FESTIVAL_INFO = 15,
    DRAGON_FESTIVAL_GET_REWARD = 17,
    DRAGON_FESTIVAL_RANK_ALL = 18
}
public enum eRankType
{
    ADVENTURE = 4    // RankingListSys sends 4 too
}
public enum eRankOpt
{
    GET_RANK = 1    // RankingListSys sends 0 (final) and 2 (yesterday); 1 is taken for today's list
}
public static class Protocol
{
    public enum Type
    {
        DUNGEON_EXPEDITION = 15,
        FRIENDLY = 15
    }
}
public enum SERVER_CMD
{
    DUNGEON_EXPEDITION_REVIVAL_ASK = 33,       // 15,33 paid with currency
    // 15,34; the first byte picks the action
    DUNGEON_EXPEDITION_COMPLETE_NOW = 34,
    DUNGEON_EXPEDITION_CANCEL_REVIVAL = 34,
    DUNGEON_EXPEDITION_ABANDON_PARTNER = 34,
    DUNGEON_EXPEDITION_SHOW_RESULT = 34,
    FRIEND_ASK_RANDOM = 36,                    // the same 15,36 that follows the friend data
}
// kind bytes of 1,5
public enum SERVER_STATE_CMD
{
    ASK_DUNGEON_DETAILMAN_INFO = 6,
    ASK_DUNGEON_TEAM = 7
}
public static class PacketRBossDefines
{
    public enum Event
    {
        DungeonExpedition = 15
    }
    public enum DungeonExpedition
    {
        // 15,30 state; 15,31 team edit; 15,32 backpack; 15,37 run closed
        UI = 30,
        FirendInFo = 31,
        AwardBuy = 32,
        Record = 37,
        // first byte of 15,31 (1 sets a slot, 2 resets)
        FriendYes = 1,
        FriendRemove = 2,
        FriendUnlock = 3,
        // sDungeonFriendData.Kind: 1 friend, 2 random NPC
        KindPlayer = 1,
        KindNPC = 2,
        TargetSelect = 2,                                      // state = UI086_DungeonExpedition.eUIKind.SelectFriend
    }
}

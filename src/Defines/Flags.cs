// Flag, item, VIP-data, audio and index ids. Values come from the literal uses of the same ids in
// the code where there are some (noted); the rest say what they were taken from.

// Player flags (GPlayerData.CheckFlagAy, 1-based bits) and dynamic flags (GetDynamicFlag).
public static class UIFuncType
{
    public const int COURSE = 6;                                   // player flag 6: the tutorial is over (UIManager.OpenMainUI)
    // UI102 buttons (screen*1000 + k)
    public const int UI102_VIPClose = 102001;
    public const int UI102_VIPLight = 102002;
}
public enum ePlayerFlg
{
    TUTORIAL = 6    // tutorial over = the COURSE flag
}
public static class DynamicFlagType
{
    public const int TUTORIAL_FLAG = 3;    // dynamic flag 3: tutorial progress
}
public enum eDynamicId
{
    NewHandToturial = 3    // NewHandToturialSys clears steps of flag 3
}
public static class gPlayerFlag
{
    public const int E_FLAG_NEW_EVENT = 20;    // free slot after the tutorial's 3
}
public enum EDynamicFlagIDData
{
    DF_STAGE_MASK = 1003    // the treasure stages reached: GConst.ACTION_DYNFLAG (UI061 ShowAction, TreasureSweepView)
}
// after the 50xx feature flags used literally
public enum eFlagAy
{
    MARAUDER_MAN_PULSE = 5030,
    MONTHVIPRACE_END = 5031
}
public enum PlayerFlagType
{
    DailyRewardFlag = 5006,    // UI002: 5006 = daily sign-in open
    ContinuousFlag = 5007,
    WeeklyRewardFlag = 5008
}

// GData.GetVIPData(kind): 12 friends, 13 bag size, 15 arena challenges (literal uses).
public enum eVIPType
{
    AreanChange = 15
}
public enum VIPType
{
    BAGEXTEND = 13
}
public enum eReturnVIPValue
{
    BAG_MAX = 13
}
public enum STORE_TYPE
{
    STORE_TYPE_BAG = 13
}
public enum eVipKind
{
    WorldClear = 16    // next kind after the literal ones
}
public enum Kind
{
    KTREE = 17    // star-tree summons per day
}

// Item ids (item 1 money, 2 diamond, 3 warrior exp, 4 player exp: StageSys.GetConstPrize).
public enum ItemDefine
{
    GOLD = 1,
    IRON = 2
}
public static class ItemServerSys
{
    public enum COUNTER_ID : ushort
    {
        SILVER = 1,
        DIAMOND = 2,
        EXP = 3,
        PRESTIGE = 4
    }
}
public static class ItemId
{
    public const int ITEM_FIGHTBOSS_COIN = GConst.FIGHT_BOSS_TICKET_ID;
}
public enum ENormalItem
{
    ItemBigSpeaker = 22042    // UI115_Talk: item 22042 lets a Valet chat through
}
// GetActData kinds; 2 is RateActivitySys's
public enum eActType
{
    DYNAMIC = 1,
    DAY_GET = 3
}

// Audio (MultimediaSys.PlayAudio: 1 title music, 2 main music, 1001+ sound effects) and effects.
public enum SEFileId
{
    SE_BACKGROUND_MUSIC = 2,
    SE_BATTLE_BGM = 3
}
public static class eFObjectAudioID
{
    public const int _1005_Achievement_Award = 1005;
}
public enum EFFECT_CODE_ID
{
    e00111 = 111    // UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT
}
public static class eFuncID
{
    public const int _1025Main_ProtectSys = 1025;
}
public static class FUNC
{
    public const int UI118_FrdsInfoWindow_UpdateWindow = 118001;    // netmsg_008_010 does Do(118001)
}

// Indexes into tables and arrays.
// BagSys.GetEquipRoleInfo column 0..2
public enum eAttrType
{
    BASEV,
    ADDV1,
    ADDV2
}
// StageSys.GetConstPrize slots
public enum eConionType
{
    GOLD,
    EXP,
    POWER
}
public enum eEncyclopediaType
{
    CollectMonster,
    CollectEquip,
    CollectDefBuilding
}
public enum eMarkAbility
{
    Equip_ABILITYADD2 = 1    // AddAttrAy[1], as eAttrType.ADDV2
}
// Column[2] kind, Column[4] amount (GCalculate)
public enum EskillEffect
{
    FUNCNO = 2,
    PARAM0 = 4
}
// sActivityData.Value order
public enum DaySpendSYSData
{
    COST,
    COST_PRICE_ID,
    REWARD_ID,
    COUNT_ID,
    REWARD_PRINCE_FLAG_ID
}
// sActivityData.Value of the dragon festival; UI103 reads Value[2..5] for the blessing rows.
public enum eDragonFestivalValue
{
    DAY = 0,
    TWO_STAR_POINT = 6,
    THREE_STAR_POINT,
    END_STAR_POINT,
    LAST_STAR_POINT,
    TWO_STAR_POINT_FLAG_ID,
    THREE_STAR_POINT_FLAG_ID,
    END_STAR_POINT_FLAG_ID,
    LAST_STAR_POINT_FLAG_ID,
}
public static class GArena
{
    public const int BUFF_TYPE_POWER = 1;    // ArenaSys.GetArenaBuffStr kind
}
// keys of TowerSys.mMonsterList (ConstValue.*_MONSTER)
public enum SysZone
{
    Ground = 3,
    Cave = 4,
    Space = 5
}
public static class TypeFlag
{
    public const bool INITIAL = true;    // new sSupportActType(bool)
}

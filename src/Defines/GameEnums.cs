// Game-logic enums and state sets. Sets used as their own type are enums whose members keep the
// order the code relies on; sets compared with table fields or packet bytes say where their values
// come from.

public enum TPlayAniType
{
    Idle,
    Attack,
    Hit,
    Skill,
    Victory,
    Defense,
    Invalid
}
// index of CModelController.ANI_STR
public enum TModelAni
{
    Idle,
    Attack,
    Skill,
    Defense,
    Hit,
    Victory
}
// members never named in the code
public enum eIllegalKind
{
}
public enum ABLoadType
{
    New,
    Loading,
    Ok
}
public enum LoadType
{
    Res,
    Ast
}
public enum ModelLoadState
{
    Loading,
    Done,
    Error
}
public enum SimPInfoKind
{
    Awake
}
public enum ActTimeKind
{
    ATK_Normal
}
public enum BackType
{
    Normal,
    Back,
    Loading,
    LogIn
}
public enum eSweepsysEvent
{
    ReceiveBattleProtocol,
    CancelSweep,
    WaitToEnd
}
/// <summary>Member names are the atlas resource names (LoadAtlas(X.ToString())).</summary>
public enum GameIconAtlasName
{
    IconAtlas,
    IconDragonAtlas,
    UIBaseAtlas,
    UIMapAtlas
}
public static class ErrorType
{
    public const int Error = 1;    // ErrorEvent takes an int
}
// RMSData.LoadKind: 0 download done, 1 no update, 2 version mismatch, 3 no network/version data
// (comment in RMSData.cs).
public static class RMS_FLAG
{
    public const byte LoadSceneEnd_New = 0;
    public const byte LoadError = 2;
    public const byte Error = 3;
}

/// <summary>sBattle kind byte. Rivals from ARENA_RANKING up to HIGH_DIFFICULTY_MARIN_LEE are players
/// (BattleSys.CheckRivalIsPlayer); BANDIT_ARENA and the tower are not.</summary>
public enum BATTLE_TYPE
{
    NONE,
    MARIN_LEE,
    DEVINE_REFLEXION,
    BANDIT_ARENA,
    TOWER_TYPE,
    ARENA_RANKING,
    PVP,
    RIVAL_PVP,
    TOWER_RANKING,
    WAR_RANKING,
    WAR_NORMAL,
    HIGH_DIFFICULTY_MARIN_LEE,
    ARENA_BOSS,
}
// order of BattleCommonEffect.CAST_*
public enum ELEMENT_TYPE
{
    EARTH = 1,
    WATER,
    FIRE,
    WIND,
    POISON
}
// sMan.EvoKind; 0 = not evolved
public enum EVOLUTION_KIND
{
    LIGHT = 1,
    EVIL = 2
}
public static class BatDef
{
    public enum POWER_ENUM
    {
        PE_MY = GConst.MY_TEAM_PID,
        PE_RIVAL = GConst.RIVAL_TEAM_PID,
        PE_MAX
    }
}
public static class EffectDef
{
    public enum STATUS
    {
        UP = 1    // skill column 0: 1 raises
    }
    public enum TYPE
    {
        HP = 2    // effect id; 1 is the passive stat effect (GCalculate)
    }
}
public static class GBatDef
{
    // UI021_Battle condition icons and rival masters; distinct switch labels.
    public const byte CONDITION_STUN = 1;
    public const byte CONDITION_POWERUPDOWN = 2;
    public const byte CONDITION_DEFUPDOWN = 3;
    public const byte CONDITION_ADDHP = 4;
    public const byte CONDITION_POISONOUS = 5;
    public const byte CONDITION_TROUGH = 6;
    public const byte CONDITION_CRITICAL = 7;
    public const byte CONDITION_DODGE = 8;
    public const byte SPECIAL_DMG = 9;
    public const byte RIVAL_MASTER_LEGEND = 1;
    public const byte RIVAL_MASTER_SWALLOW = 2;
    public const byte RIVAL_MASTER_TREASURE = 3;
    public const byte RIVAL_MASTER_POLARBEAR = 4;
    public const byte RIVAL_MASTER_EVIL = 5;
}
public static class GDefine
{
    // GetVIPData kinds; 13 = bag size
    public enum eVipBuff
    {
        Warrior = 11,
        BagMax = 13,
        PowerMax = 1,
        SoulMax = 2
    }
    public enum PartnerStatus
    {
        PartnerStatus_Used = 1,
        PartnerStatus_Inteam = 2
    }
    public enum ManAdjustCause
    {
        ManAdjustCause_SysGet = 1,
        ManAdjustCause_SysGiftEggGetOK,
        ManAdjustCause_MarauderGiftEggGetOK,
        ManAdjustCause_DrawForMulti,
        ManAdjustCause_MailGetWarrior,
        ManAdjustCause_MailGetWarrior2,
        ManAdjustCause_MailGetWarrior3,
    }
}

// Tower.
public static class ConstValue
{
    public const int THREE_MONSTER = GConst.TOWER_MINFIGHTNUM;
    public const int FOUR_MONSTER = 4;
    public const int FIVE_MONSTER = GConst.TOWER_MAXFIGHTNUM;
    // sweep count byte of PLAY_BARRIER
    public const int NO_SWEEP = 0;
    public const int ONE_TIMES = 1;
    public const int FIVE_TIMES = 5;
    public const int SEND_HOW_TIME = 3;                                       // seconds between rank requests
}
// team byte = monster count (Three/Four/Five ranks)
public enum eTeamKind
{
    ELEMENT = 3,
    FORCE = 4,
    POSITION = 5
}
public enum CostScoreValue
{
    FIRST = GConst.TOWER_FIRST_ATTRIBUTE,
    SECOND = GConst.TOWER_SECOND_ATTRIBUTE,
    THIRD = GConst.TOWER_THIRD_ATTRIBUTE
}

// Kinds compared with table fields.
// "aptitude > Normal" is the better ones
public enum Aptitude
{
    Normal = 1,
    Special,
    Legend
}
public enum eWarriorType
{
    Leader = 1    // as RankSys.eWType.Leader
}
public enum ETiesType
{
    Type_Star = 1,
    Type_Item,
    Type_Attribute,
    Type_Feature,
    Type_Race,
    Type_InStarPos,
    Type_HasBlood
}
public enum EUsePartner
{
    Use = 1
}
public enum EWarriorAttr
{
    HP_p = 10    // kinds above are percentages (TiesSys)
}
public static class ItemKind
{
    public const byte ITEMKIND_JOB = 31;    // warrior item: BagSys checks the warrior limit for kind 31
}
public enum eItemKind
{
    BAG_LIGHT = 20    // an item kind no other set uses (not fixed by the code)
}
// StageSys.GetConstPrize slots
public static class ConstHardStage
{
    public enum eType
    {
        Silver,
        Exp,
        Pestige
    }
}
public enum eCelebration
{
    DAYSPEND = (int)CelebrationSys.CelID.DAY_SPEND
}
public enum EEvoSkill
{
    PROTECTMIND = 5
}
public enum EFuncNoSkill
{
    FINCNO_ARMOR = 3
}
public enum STORE_KIND
{
    LOTTERY = 1
}
public enum LayerID
{
    LOGIN_SERVER_LIST_LAYER = 10    // UIPanel depth of the list
}
public enum EStageMask
{
    STAGE_MASK_FINAL = 16    // all 15 treasure stages cleared (TreasureSweepView THE_FINAL_STAGE + 1)
}
public enum CrazyEvent
{
    EVENT_OPEN_2 = 2
}
public enum ImageEffectType
{
    ScreenOverLay,
    VortextEffect
}
public enum UPGRADE_STATE
{
    NORMAL,
    UP_GRADE
}
public enum eOpenClose
{
    Announcement_False,
    Announcement_True,
    Announcement_WebView
}
// team slot: 0 is the player
public enum eFriendPos
{
    PlayerData,
    Friend,
    NPC
}
public enum ACTMSG
{
    KEEPING = 1,
    CLOSING = 2
}
public enum TouchKind
{
    tkMoney = 1,
    tkAttr,
    tkHole,
    tkDouble,
    tk3xAttr
}

// Marquee kinds of netmsg_008_051 (MsgBoxSys.ShowMarquee) and the glow-up levels.
public static class Const
{
    public const byte SPREAD_GACHA = 1;
    public const byte SPREAD_WORLD = 2;
    public const byte SPREAD_ITEM = 3;
    public const byte SPREAD_LEVEL = 4;
    public const byte SPREAD_QUERST = 5;
    public const byte SPREAD_AREA = 6;
    public const byte SPREAD_MARKET = 7;
    public const byte SPREAD_BINGO = 8;
    public const byte SPREAD_WARRIOR = 9;
    public const byte SPREAD_DRAW = 10;
    public const byte SPREAD_PRESS_SUPER = 11;
    public const byte SPREAD_CHANGE_WARRIOR = 12;
    public const byte LEVEL = 1;
    public const byte SET = 2;
}

namespace WelbeTec.TextureCache
{
    // Only TextureCache and TxtCacheMgr (which imports this namespace) use it.
    public enum TextureState
    {
        None,
        Downloading,
        Existence
    }
}

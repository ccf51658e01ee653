// Screen numbers. A screen's number is the 3 digits of its ResName ("UI101" -> 101), the key of
// UIManager.OpenUI/CloseUI/NextPage/GetUIComponent. Each caller's own set stays a small class of its
// own. Light-book pages (OpenLightBook(107, page)) are CelebrationSys.CelID values: 2 disassemble,
// 9 boss and 13 treasure are used literally.

/// <summary>Named after the screen class: LoadUI(UINum.X.ToString()) loads the prefab by name.</summary>
public enum UINum
{
    UI001_MessageBox = 1,
    UI002_Main = 2,
    UI003_CentralMsg = 3,
    UI004_Loading = 4,
    UI005_Login = 5,
    UI006_ServerList = 6,
    UI007_CreateAccount = 7,
    UI008_CreateRole = 8,
    UI009_BusyLoading = 9,
    UI010_Mask = 10,
    UI011_BackGround = 11,
    UI021_Battle = 21,
    UI024_StarPosition = 24,
    UI027_Role = 27,
    UI030_PlayerInfo = 30,
    UI034_WashEquip = 34,
    UI035_BloodUp = 35,
    UI036_EatSoul = 36,
    UI037_Disassemble = 37,
    UI038_Encyclopedia = 38,
    UI039_MonsterCollect = 39,
    UI040_WarriorDetail = 40,
    UI041_RankUp = 41,
    UI042_FightBoss = 42,
    UI043_BossPrize = 43,
    UI044_ChooseItem = 44,
    UI045_3DModel = 45,
    UI046_EatSoulCheck = 46,
    UI047_EvoPreview = 47,
    UI048_EvoTraining = 48,
    UI061_Stage = 61,
    UI062_BattleResult = 62,
    UI063_Reward = 63,
    UI064_BigMap = 64,
    UI067_BattleTalk = 67,
    UI068_SysSetting = 68,
    UI069_ChoseLeader = 69,
    UI070_NewHandToturial = 70,
    UI071_FollowToturial = 71,
    UI072_Experence = 72,
    UI073_Announcement = 73,
    UI076_Tower = 76,
    UI077_TowerReWard = 77,
    UI079_TowerRank = 79,
    UI081_TowerRankPrize = 81,
    UI082_SelectAttr = 82,
    UI083_PointBattle = 83,
    UI085_RankingList = 85,
    UI086_DungeonExpedition = 86,
    UI101_Bag = 101,
    UI102_VIP = 102,
    UI103_PreviewBox = 103,
    UI105_Arena = 105,
    UI107_Celebration = 107,
    UI108_HintUI = 108,
    UI109_Marauder = 109,
    UI110_MarFight = 110,
    UI112_WarPaper = 112,
    UI113_ContinuousLogin = 113,
    UI114_SelectEgg = 114,
    UI115_Talk = 115,
    UI116_ArenaPrize = 116,
    UI117_Blessing = 117,
    UI118_FBInvite = 118,
    UI120_Bingo = 120,
}

public static class UIID
{
    public const int MESSAGE_BOX = 1;
    public const int LOADING = 4;
    public const int SERVER_LIST_UI = 6;
    public const int MASK = 10;
    public const int BACKGROUD = 11;
    // busy screen while waiting for the server
    public const int BUSY = 9;
    public const int CONNECTING_UI = 9;
    public const int TUT_000 = 70;
    public const int BIGMAP = 64;
    public const int DUNGEON_EXPEDITION = 86;
    // UI005's "account start" button: the account/password page (UI073 given no page goes back at once).
    public const int ANNOUNCEMENT_UI = 7;
    public const int LOGIN_PLEDGE = 73;                  // opened with page 1 = UI073's notice board
}

public enum UIType
{
    UI001_3B = 1,
    Loading = 4,
    Waiting = 9,
    UI036_EatSoul = 36,
    UI107_Celebration = 107,
    Logo = 11,              // opened right after LoadFirstUI; the background is the only loaded screen left
    UI109_CelebraTab = 107, // InitUI opens it and then sets buttons on the celebration screen
}

public enum GAME_UI
{
    UI_MAIN = 2,
    UI_LOGIN = 5,
    UI_BATTLE = 21,
    UI_BATTLE_TalK = 67
}

public static class eUIID
{
    public const int UI002 = 2;
    public const int UI002_Main = 2;
    public const int UI024 = 24;
    public const int UI024_StarPosition = 24;
    public const int UI027 = 27;
    public const int UI040 = 40;
    public const int UI041_RankUp = 41;
    public const int UI061 = 61;
    public const int UI062 = 62;
    public const int UI063 = 63;
    public const int UI064 = 64;
    public const int UI068 = 68;
    public const int UI070 = 70;
    public const int UI072 = 72;
    public const int UI073 = 73;
    public const int UI101 = 101;
    public const int UI102 = 102;
    public const int UI107 = 107;
    public const int UI108 = 108;
    public const int UI109 = 109;
    public const int UI110 = 110;
}

public enum eUIName : ushort
{
    UI009_Loading = 9,
    UI085_RankingList = 85,
    UI107_Celebration = 107
}
public enum EGameUI
{
    UI107_Celebration = 107,
    UI113_ContinuousLogin = 113
}
public enum eUIPage
{
    Upgrade = 41,
    Select = 44    // Select lists items to choose: UI044_ChooseItem
}
public enum EUIType
{
    Tower = 76,
    TowerItem = 77    // TowerItem shows the tower reward list
}
public enum ETowerUI
{
    Page2 = 2    // UI076_Tower.eTab.SeeWarResult
}
public enum eWindowType
{
    UI002_Main = 2,
    UI009_Wait = 9,
    UI068_SysSetting = 68,
    UI102_VIP = 102,
    UI112_WarPaper = 112
}
public enum UI_INDEX
{
    UI027_Role = 27,
    UI035_BloodUp = 35,
    UI044_ChooseItem = 44
}
public enum UIPageIndex
{
    UI002 = 2,
    UI070 = 70,
    UI107 = 107,
    UI109 = 109,
    UI110 = 110
}
public enum UIPaths
{
    IngPanel = 5    // the login buttons' panel (comment at the call)
}
public enum UI_ENUM
{
    MessageBox = 1,
    Stage = 61,
    Reward = 63,
    StageSweepReward = 103
}
public enum UI_ID
{
    LOADING_UI = 4,
    TOWER_COUNT = 76,
    EVALUATE_UI = 62,
    TOWER_RANKING_UI = 79,
    CELEBRATION_UI = 107
}
public enum UI_IDs
{
    系統通訊 = 9,
    關卡 = 61,
    便當獎勵 = 63,
    世界地圖 = 64,
    無盡塔 = 76,
    屬性選擇 = 82,
    資訊彈跳 = 81,
    精英競技場獎勵 = 116
}

public static class CP
{
    public const int TALK2 = 67;    // pre-battle talk
}
public static class UID
{
    public const int MAIN = 2;
    public const int BOSS_INFO = 42;
    public const int BOSS_PRIZE = 43;
}
public static class UIN
{
    public const int UI002_Main = 2;
    public const int UI061_Stage = 61;
    public const int UI063_Battle = 63;
    public const int UI118_FrdsInfoWindow = 118;
}
public static class UIName
{
    public const int UI002_Main = 2;
    public const int UI040_WarriorDetail = 40;
    public const int Bag = 101;
    public const int UI107_CELEBRATION = 107;
    public const int UI120_BINGO = 120;
}
public static class UINumber
{
    public const int U024_StarPosition = 24;
    public const int U063_Reward = 63;
    public const int U101_Bag = 101;
    public const int U101_RoleInfo = 101;
}
public static class UIInfo
{
    public const int RivalRoleInfo = 27;
    public const int TowerReward = 77;
    public const int TowerRank = 79;
    public const int TowerRankPrize = 81;
    public const int HelperBook = 107;   // light book of the celebration events (UI107_HelperBook.Page)
}
public static class UIPageID
{
    public const int MsgBox = 1;
    public const int Role = 27;
    public const int BloodGrow = 35;
    public const int Illustration = 38;
    public const int StarRankup = 41;
    public const int ModelView = 45;
    public const int EvolutionPreview = 47;
    public const int EvolutionTrain = 48;
}
public static class UIDef
{
    public const int UIMessageBoxId = 1;
    public const int UISBigMapId = 64;
    public const int UISCelebrationId = 107;
    public const int UISelectEggId = 114;
    public static class UIMessageBoxEvents
    {
        public const int ShowDayPrize = 1;    // UI001 reads no page
    }
}
public static class UIDefines
{
    public const int UI_002_MAIN = 2;
    public const int UI_042_BOSSINFO = 42;
    public const int UI_101_STORE = 101;
    public const int UI_107_CELEBRATION = 107;
    public const int UI_107_CELEBRATION_BOSS = (int)CelebrationSys.CelID.BOSS;  // compared with GetNowCelID
}
public static class UI
{
    public const int UI610_DIALOG = 1;   // CloseMessageBox
    public const int UI039 = 39;
    public const int UI040 = 40;
    public const int UI076_TOWER = 76;
    public const int UI076_TOWER_PRIZE = 77;
    public const int UI076_RANK = 79;
    public const int UI076_TOWER_ATTR = 82;
    public const int UI107_TOWER_LIGHT_BOOK = 107;
}
public static class GBaseUI
{
    public static class eUIID
    {
        public const int DUNGEON_EXPEDITION = 86;
        public const int CLEARANCE_PROGRESS = 9;    // busy screen while the 1,5 team data is awaited
    }
}

// Light-book pages and page numbers of single screens.
public static class DefenseTower
{
    public enum LIGHTLIBOOK
    {
        TOWER = (int)CelebrationSys.CelID.TOWER
    }
}
public static class UI107_HelperBook
{
    public enum Page
    {
        PointBattle = (int)CelebrationSys.CelID.ACTIVITY,
        Tower = (int)CelebrationSys.CelID.TOWER
    }
}
public static class UI073_LightCodex
{
    public enum ePageId
    {
        AchievementPage = 2    // UI073 page 2: light book
    }
}
public static class UI103_Reward
{
    public enum InitType
    {
        Sweep = (int)UI103_PreviewBox.eUIKind.PreviewBox    // the stage sweep's spoils: the items StageSweepReward puts in PreviewBoxSys (the treasure sweep has its own kind)
    }
}
public enum StageType
{
    DANGEON = 86
}
public enum StageGuide
{
    MAIN = 0
}

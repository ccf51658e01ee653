// Text ids: keys of the runtime TextData table (GTextConst.Inst[uint]). The code cannot give
// their values, so each set takes consecutive values from its own base (99xx00), in the order the
// members first appear in the code. Members named after their number (TextConstID.ID22494) keep it.

public static class ConstID
{
    /// <summary>
    /// The values are written out, 990100 to 990110, so reordering these lines changes no key.
    /// </summary>
    public const uint ToDayRankByNP = 990100;
    public const uint TodayPray = 990101;
    public const uint NoPlayer = 990102;
    public const uint NeedVIPByPoint = 990103;
    public const uint LastRankByNP = 990104;
    public const uint PersonPoints = 990105;
    public const uint TotalPersonPoints = 990106;
    public const uint ToDayRankMsg = 990107;
    public const uint CheckRank = 990108;
    public const uint FinalRankMsg = 990109;
    public const uint DoAward = 990110;
}
/// <summary>
/// Counting up from 990200, the 17 members end at eBaseString_Ascending_Msg8 = 990216;
/// eBaseString_CONFIRM, the eighth, is 990207.
/// </summary>
public enum EBaseString
{
    eBaseString_EatSoul_None_1 = 990200,
    eBaseString_EatSoul_None_2,
    eBaseString_EatSoul_Select_EatSoul,
    eBaseString_EatSoul_None_3,
    eBaseString_EatSoul_None_4,
    eBaseString_EatSoul_Select_EatItem,
    eBaseString_EatSoul_Button_1,
    eBaseString_CONFIRM,
    eBaseString_Lv_Num,
    eBaseString_Lv_ExpPer,
    eBaseString_Exp_Num,
    eBaseString_EateSoul_MessBox_1,
    eBaseString_Eatsoul_Message3,
    eBaseString_EatSoul_Message2,
    eBaseString_Eatsoul_Message4,
    eBaseString_Eatsoul_Message5,
    eBaseString_Ascending_Msg8,
}
/// <summary>
/// Runs from 990300 to 990304, ending at TXT_STAGE_SOUL.
/// </summary>
public enum eGTextID
{
    TXT_BUY_SOUL_TIMES = 990300,
    TXT_BUY_SOUL_BUTTON_LEFT,
    TXT_BUY_SOUL_BUTTON_RIGHT,
    TXT_STAGE_ROLE_LV,
    TXT_STAGE_SOUL,
}
/// <summary>
/// Differs from GTextConst.eTextID only by letter case, which C# treats as a separate name; its two
/// members are 990400 and 990401.
/// </summary>
public enum eTEXTID
{
    ANNOUNCEMENT_TITLE = 990400,
    LIGHTBOOKTITLE,
}
/// <summary>
/// The 26 members count up from 990500, so TOP_BANNER_NEW_HAND_1 is 990523 and MASTER_TAKE_A_REST_2
/// is 990525; inserting a member in the middle shifts every later key.
/// </summary>
public enum eUITextType
{
    MARQUEE_RECRUIT_M_DETAIL = 990500,
    MARQUEE_GACHA,
    MARQUEE_WORLD,
    MARQUEE_ITEM,
    MARQUEE_LV,
    MARQUEE_CLEAR_Q,
    MARQUEE_CLEAR_A,
    MARQUEE_SALE,
    MARQUEE_BINGO,
    MARQUEE_GLOWUP_LEVEL,
    MARQUEE_GLOWUP_SET,
    MARQUEE_DRAW,
    MARQUEE_PRESS_SUPER,
    MARQUEE_POST_M,
    MARQUEE_POST_M_CHANGE,
    MARQUEE_POST,
    MASTER_MYCARD_ERROR_6,
    MASTER_MYCARD_ADDITION_DESC,
    MASTER_MYCARD_ERROR_1,
    MASTER_MYCARD_ERROR_2,
    MASTER_MYCARD_ERROR_3,
    MASTER_MYCARD_ERROR_4,
    MASTER_OUTPUT_ON_INVALID_DEVICES,
    TOP_BANNER_NEW_HAND_1,
    MASTER_TAKE_A_REST_QUIT,
    MASTER_TAKE_A_REST_2,
}
/// <summary>
/// Written uint values from 990600 to 990608, usable as keys without a cast.
/// </summary>
public static class GTextUIKey
{
    public const uint ACMSG_CHANCE_COUNT = 990600;
    public const uint ACT_LEVEL = 990601;
    public const uint ATTRIBUTE = 990602;
    public const uint ACT_STR = 990603;
    public const uint STR_NAME = 990604;
    public const uint AIR_NAME = 990605;
    public const uint AGI_NAME = 990606;
    public const uint VIT_NAME = 990607;
    public const uint HP_NAME = 990608;
}
/// <summary>
/// Holds two groups: members whose value is their own number, and a counted run from 990700 that
/// ends at STR_ChanceGet = 990715.
/// </summary>
public enum TextConstID
{
    ID22494 = 22494,
    ID26011 = 26011,
    ID26012 = 26012,
    ID28001 = 28001,
    /// <summary>
    /// The written base is needed: without it GetBonusDrop would follow ID28001 and be 28002, and
    /// the whole run would move down among the numbered members.
    /// </summary>
    GetBonusDrop = 990700,
    POS_Detailed,
    SACDetailConst3,
    STR_NoReward,
    PointBattleRank,
    PointBattleYesRank,
    PointBattleYRank,
    PointBattleRankUI2,
    STR_TitleMonster1,
    STR_TitleMonster2,
    STR_TitleMonster3,
    PointBattleShaoLinTab,
    PointBattleWuDangTab,
    PointBattleRankUI,
    Chances_Hello,
    STR_ChanceGet,
}
// MACHI_TICKET_NOTE_1.._3 are consecutive: MachiSys reads MACHI_TICKET_NOTE_1 + i.
public static class TextForMat
{
    /// <summary>
    /// Written values from 990800 to 990833; unlike the enums, reordering these lines changes no
    /// key.
    /// </summary>
    public const uint RMSG_MONEY_NOT_FULL = 990800;
    public const uint MACHI_CONFIRM_TITLE = 990801;
    public const uint MACHI_BUY_CONFIRM_CONTENT = 990802;
    public const uint MACHI_USE_TICKET_SUCCEED = 990803;
    public const uint MACHI_BUY_SUCCEED = 990804;
    public const uint UIMSG_PRIZE_TAKEN = 990805;
    public const uint UI_NO_MACHI = 990806;
    /// <summary>
    /// With i = 2, MACHI_TICKET_NOTE_1 + i is 990809, which is MACHI_TICKET_NOTE_3, so these three
    /// must stay one apart and in this order.
    /// </summary>
    public const uint MACHI_TICKET_NOTE_1 = 990807;
    public const uint MACHI_TICKET_NOTE_2 = 990808;
    public const uint MACHI_TICKET_NOTE_3 = 990809;
    public const uint MACHI_BUY_TITLE = 990810;
    public const uint MACHI_USE_DAY = 990811;
    public const uint MACHI_PUT = 990812;
    public const uint UIBTN_BUY_MACHI = 990813;
    public const uint MACHI_CAN_GET = 990814;
    public const uint MACHI_BONUS = 990815;
    public const uint MACHI_HAVE_TICKET_NO = 990816;
    public const uint UIBTN_USE = 990817;
    public const uint MACHI_DATE_CAN_GET_TIME = 990818;
    public const uint MACHI_AVAILABE_TIME = 990819;
    public const uint UIBTN_BONUS = 990820;
    public const uint MACHI_DEFINE_TITLE = 990821;
    public const uint MACHI_DEFINE_TEXT = 990822;
    public const uint MACHI_WILL_MATURE = 990823;
    public const uint UIMSG_MARAUDER_TIME = 990824;
    public const uint UINAME_DEFEND = 990825;
    public const uint MONTHVIP_DEADLINE = 990826;
    public const uint MONTHVIP_HAVE = 990827;
    public const uint MONTHVIP_NOT_HAVE = 990828;
    public const uint MONTHVIP_BUY = 990829;
    public const uint MONTH_VIP_TITLE = 990830;
    public const uint MONTH_VIP_CONTENT = 990831;
    public const uint UIMSG_CONFIRM = 990832;
    public const uint MONTH_VIP_CONFIRM = 990833;
}
/// <summary>
/// The name differs from TextForMat by one letter; THEROAD_YES is 990900 and THEROAD_NO is 990901.
/// </summary>
public enum TextForMatch
{
    THEROAD_YES = 990900,
    THEROAD_NO,
}

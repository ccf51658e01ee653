// Text ids: keys of the runtime TextData table (GTextConst.Inst[uint]). The code cannot give
// their values, so each set takes consecutive values from its own base (99xx00), in the order the
// members first appear in the code. Members named after their number (TextConstID.ID22494) keep it.

public static class ConstID
{
    public const uint ToDayRankByNP = 990100, TodayPray = 990101, NoPlayer = 990102, NeedVIPByPoint = 990103,
        LastRankByNP = 990104, PersonPoints = 990105, TotalPersonPoints = 990106, ToDayRankMsg = 990107,
        CheckRank = 990108, FinalRankMsg = 990109, DoAward = 990110;
}
public enum EBaseString
{
    eBaseString_EatSoul_None_1 = 990200, eBaseString_EatSoul_None_2, eBaseString_EatSoul_Select_EatSoul,
    eBaseString_EatSoul_None_3, eBaseString_EatSoul_None_4, eBaseString_EatSoul_Select_EatItem,
    eBaseString_EatSoul_Button_1, eBaseString_CONFIRM, eBaseString_Lv_Num, eBaseString_Lv_ExpPer,
    eBaseString_Exp_Num, eBaseString_EateSoul_MessBox_1, eBaseString_Eatsoul_Message3,
    eBaseString_EatSoul_Message2, eBaseString_Eatsoul_Message4, eBaseString_Eatsoul_Message5,
    eBaseString_Ascending_Msg8,
}
public enum eGTextID
{
    TXT_BUY_SOUL_TIMES = 990300, TXT_BUY_SOUL_BUTTON_LEFT, TXT_BUY_SOUL_BUTTON_RIGHT, TXT_STAGE_ROLE_LV,
    TXT_STAGE_SOUL,
}
public enum eTEXTID
{
    ANNOUNCEMENT_TITLE = 990400, LIGHTBOOKTITLE,
}
public enum eUITextType
{
    MARQUEE_RECRUIT_M_DETAIL = 990500, MARQUEE_GACHA, MARQUEE_WORLD, MARQUEE_ITEM, MARQUEE_LV,
    MARQUEE_CLEAR_Q, MARQUEE_CLEAR_A, MARQUEE_SALE, MARQUEE_BINGO, MARQUEE_GLOWUP_LEVEL, MARQUEE_GLOWUP_SET,
    MARQUEE_DRAW, MARQUEE_PRESS_SUPER, MARQUEE_POST_M, MARQUEE_POST_M_CHANGE, MARQUEE_POST,
    MASTER_MYCARD_ERROR_6, MASTER_MYCARD_ADDITION_DESC, MASTER_MYCARD_ERROR_1, MASTER_MYCARD_ERROR_2,
    MASTER_MYCARD_ERROR_3, MASTER_MYCARD_ERROR_4, MASTER_OUTPUT_ON_INVALID_DEVICES, TOP_BANNER_NEW_HAND_1,
    MASTER_TAKE_A_REST_QUIT, MASTER_TAKE_A_REST_2,
}
public static class GTextUIKey
{
    public const uint ACMSG_CHANCE_COUNT = 990600, ACT_LEVEL = 990601, ATTRIBUTE = 990602, ACT_STR = 990603,
        STR_NAME = 990604, AIR_NAME = 990605, AGI_NAME = 990606, VIT_NAME = 990607, HP_NAME = 990608;
}
public enum TextConstID
{
    ID22494 = 22494, ID26011 = 26011, ID26012 = 26012, ID28001 = 28001, GetBonusDrop = 990700, POS_Detailed,
    SACDetailConst3, STR_NoReward, PointBattleRank, PointBattleYesRank, PointBattleYRank, PointBattleRankUI2,
    STR_TitleMonster1, STR_TitleMonster2, STR_TitleMonster3, PointBattleShaoLinTab, PointBattleWuDangTab,
    PointBattleRankUI, Chances_Hello, STR_ChanceGet,
}
// MACHI_TICKET_NOTE_1.._3 are consecutive: MachiSys reads MACHI_TICKET_NOTE_1 + i.
public static class TextForMat
{
    public const uint RMSG_MONEY_NOT_FULL = 990800, MACHI_CONFIRM_TITLE = 990801, MACHI_BUY_CONFIRM_CONTENT = 990802, MACHI_USE_TICKET_SUCCEED = 990803, MACHI_BUY_SUCCEED = 990804, UIMSG_PRIZE_TAKEN = 990805,
        UI_NO_MACHI = 990806, MACHI_TICKET_NOTE_1 = 990807, MACHI_TICKET_NOTE_2 = 990808, MACHI_TICKET_NOTE_3 = 990809, MACHI_BUY_TITLE = 990810, MACHI_USE_DAY = 990811, MACHI_PUT = 990812, UIBTN_BUY_MACHI = 990813, MACHI_CAN_GET = 990814, MACHI_BONUS = 990815, MACHI_HAVE_TICKET_NO = 990816, UIBTN_USE = 990817, MACHI_DATE_CAN_GET_TIME = 990818, MACHI_AVAILABE_TIME = 990819, UIBTN_BONUS = 990820,
        MACHI_DEFINE_TITLE = 990821, MACHI_DEFINE_TEXT = 990822, MACHI_WILL_MATURE = 990823,
        UIMSG_MARAUDER_TIME = 990824, UINAME_DEFEND = 990825, MONTHVIP_DEADLINE = 990826, MONTHVIP_HAVE = 990827, MONTHVIP_NOT_HAVE = 990828, MONTHVIP_BUY = 990829, MONTH_VIP_TITLE = 990830, MONTH_VIP_CONTENT = 990831, UIMSG_CONFIRM = 990832, MONTH_VIP_CONFIRM = 990833;
}
public enum TextForMatch
{
    THEROAD_YES = 990900, THEROAD_NO,
}

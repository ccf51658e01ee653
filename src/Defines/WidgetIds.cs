// Widget ids. Buttons and labels found by id follow the screens' scheme screen*1000 + k (UI002's
// literal 2001..2023, UI027's 27001..27050, UI061's BtnNumber, ...); where a literal id of the same
// button exists in the code it is used, otherwise the next free k of that screen is taken.
// The celebration screen's Set* methods take 1-based slot numbers (label 1..15, sprite 1..23,
// button 1..5, item button 1..8, GConst.CELEBRATION_*_COUNT); the sets below number their slots in
// member order.

public enum eBtnId
{
    UI002_Mall = 2002,
    UI002_Store = 2008,
    UI002_Activity = 2009,
    UI002_Exp = 2012,
    UI002_Setting = 2013,
    UI002_Expansion = 2014,
    // main-screen buttons over the map
    UI064_Role = 2004,
    UI064_Backpack = 2005,
    UI064_Star = 2006,
    UI064_Marauder = 2007,
    UI024_Close = 24001,
    UI024_LeaderGrid = 24002,
    UI027_Close = 27003,
    UI027_UpperLimitBlood = 27024,
    UI027_StrengthenSub = 27026,
    UI027_Pow = 27050,
    UI035_Return = 35001,
    UI035_Skill = 35006,
    UI040_Confirm = (int)BTN_Area.BTN_UI040_CHANGE,
    UI061_CloseTip = 61004,
    UI061_Start = 61005,
    UI061_S_Ret = 61006,
    UI062_Again = 62002,
    UI063_Close = 63001,
    UI063_Separate = 63002,
    UI068_NextPage = 68006,                     // opens the light codex (UI073) next in the tutorial
    UI072_Close = 72002,
    UI072_Achievement = 72004,
    UI073_Close = 73001,
    UI101_VIP_Ret = 101001,
    UI101_Props = 101006,
    UI102_Close = UIFuncType.UI102_VIPClose,
    UI103_Left = (int)eComponentID.UI103_1_UpReturnButton,
    // the tutorial's own DoMarauderFunBtn(104004/104005)
    UI104_Btn4 = 104004,
    UI104_Ret = 104005,
    UI107_Close = 107001,
    UI110_Close = 110001,
}
public enum BTN_Area
{
    BTN_UI040_CHARTERUI = 40001,
    BTN_UI040_CHANGE = 40002,
    BTN_UI040_NO = 40003,
    BTN_UI040_TOORSTAR = 40004
}
public enum eComponentID
{
    UI103_1_UpReturnButton = 103001,
    UI103_2_UpReturnButton = 103002,
    UI103_3_UpReturnButton = 103003,
    UI103_4_UpReturnButton = 103004
}
public enum EBtnType
{
    ButtonSweep = 76005    // after UI076_Tower.eBtn 76001..76004
}
public enum UIFestivalBtnName : ushort
{
    SweepEnd = 1004    // the sweep's message box (UI001, one button): its OK button, hidden while the sweep runs
}
public enum UILabelName : ushort
{
    sweep = 1002    // the same box's message label, where the sweep's progress is written
}
public static class UIEventType
{
    public const int FB_LOGIN_BTN = 5002;    // LoginManager.OnInitComplete does Do(5002) to show UI005's Facebook panel
}
public static class UIPageFunctionID
{
    public const int RankupStar = 27029;
}

// Celebration screen (UI107) slots used by ProtectSys and DragonFestivalSys.
public enum CelBtnFun
{
    btnFightAndGet = 1,
    btnEggIcon = 2,
    btnGround = 3
}
public enum CelItemButtonState
{
    ItemButtonProtectEgg = 1,
    ItemButtonSurprise = 2
}
// SetBtnFun's index argument (unused there)
public enum CelMultiBtnSFun
{
    UIBTN_BASIC,
    UIBTN_GROUD,
    OTHER
}
public enum CelSPT
{
    SprIcoVip = 1,
    SprEggNameBack,
    SprEggProgBack,
    SprEggProgFanFush,
    SprFightCost,
    SprProtectionHeelPoper,
    SprSetEggMask,
    SprseEggMask,
    SprGroudBackBg
}
public enum CelStr
{
    StrEggName = 1,
    StrNumerAtkP1,
    StrNumerAtkP2,
    StrProtectionRate,
    StrGroudCDTime,
    StrGroudPrizeView
}
// SetBtnFun's index argument
public enum eDragonBlessButton
{
    DRAGON_BLESS_PREVIEW_BTN,
    VIEW_AWARD_BTN,
    GET_DRAGON_BLESS_BTN
}

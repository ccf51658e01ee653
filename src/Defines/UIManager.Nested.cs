// Screen numbers named by callers as UIManager.X.Y (see UINumbers.cs): the 3 digits of the
// screen's ResName.
public partial class UIManager
{
    /// <summary>
    /// One screen number appears under several names: 2 is eUITYpe.Main, EUI.UI002_Main,
    /// UI_ID.MAIN_UI and UIFunction.UI002_MAIN, and 107 is also WindowID.Celebration and
    /// emUiId.ID_CELEBRATION, so changing one leaves the others unchanged.
    /// </summary>
    public static class eUITYpe
    {
        public const int Main = 2;
        public const int Role = 27;
        public const int WishEquip = 34;
        public const int Disassemble = 37;
        public const int Bag101 = 101;
        public const int Celebration = 107;
    }
    public static class EUI
    {
        public const int UI002_Main = 2;
        public const int UI024_StarPosition = 24;
        public const int UI105_ArenaPower = 105;
        public const int UI109_MarauderHall = 109;
        public const int UI110_StaminaRecoverTip = 110;
        public const int UI112_WarPaper = 112;
        public const int UI118_SNS_FBFriendList = 118;
    }
    /// <summary>
    /// Unlike the const int classes, these enums need a cast before comparing with an int screen
    /// number.
    /// </summary>
    public enum UI_ID
    {
        MSG_BOX = 1,
        MAIN_UI = 2,
        BATTLE = 21,
        NEW_HAND_TUTORIAL = 70,
        NEW_HAND_ADD_TUTORIAL = 71,
        SETTING_PREVIEW = 103
    }
    public static class WindowID
    {
        public const int CentralMsgSs = 3;
        public const int Celebration = 107;
    }
    public static class UIFunction
    {
        public const int UI002_MAIN = 2;
        public const int UI037_DISASSEMBLE = 37;
    }
    public enum emUiId
    {
        ID_CELEBRATION = 107
    }
    /// <summary>
    /// 44 is the screen part of UIFuncMgr.EFunID.UI44CloseBtn: 44001 / 1000 gives 44.
    /// </summary>
    public enum eUIID
    {
        UI044_ChooseItem = 44
    }
}

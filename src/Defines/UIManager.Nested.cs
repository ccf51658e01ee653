// Screen numbers named by callers as UIManager.X.Y (see UINumbers.cs): the 3 digits of the
// screen's ResName.
public partial class UIManager
{
    public static class eUITYpe { public const int Main = 2, Role = 27, WishEquip = 34, Disassemble = 37, Bag101 = 101, Celebration = 107; }
    public static class EUI
    {
        public const int UI002_Main = 2, UI024_StarPosition = 24, UI105_ArenaPower = 105, UI109_MarauderHall = 109,
            UI110_StaminaRecoverTip = 110, UI112_WarPaper = 112, UI118_SNS_FBFriendList = 118;
    }
    public enum UI_ID { MSG_BOX = 1, MAIN_UI = 2, BATTLE = 21, NEW_HAND_TUTORIAL = 70, NEW_HAND_ADD_TUTORIAL = 71, SETTING_PREVIEW = 103 }
    public static class WindowID { public const int CentralMsgSs = 3, Celebration = 107; }
    public static class UIFunction { public const int UI002_MAIN = 2, UI037_DISASSEMBLE = 37; }
    public enum emUiId { ID_CELEBRATION = 107 }
    public enum eUIID { UI044_ChooseItem = 44 }
}

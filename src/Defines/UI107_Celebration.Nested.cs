// Slot numbers of the celebration screen used by the event systems. The Set* methods take 1-based
// numbers (label 1..15, sprite 1..23, button 1..5, item button 1..8); each set numbers its slots in
// member order, per widget kind.
public partial class UI107_Celebration
{
    public static class WIDGET
    {
        // Spend event (DaySpendSys).
        public const int R11_COUNT = 1, R11_ITEM_NAME = 2, R11_RANGE = 3, R11_SPEND = 4;          // labels
        public const int R11_BAR_BACK = 1, R11_BAR_FRONT = 2, R11_BTN = 1, R11_ITEM_BTN = 1;      // sprites, button, item button
        // Dragon festival (DragonFestivalSys).
        public const int R9_SCORE_COUNT = 1, R9_STAR_POINT = 2, R9_STAR_POINT_FIRST = 3, R9_STAR_POINT_SECOND = 4,
            R9_STAR_POINT_THIRD = 5, R9_TIME_TEXT = 6;                                           // labels
        public const int R9_STAR_BAR = 1, R9_STAR_LAMP = 2, R9_STAR_LAMP_FIRST = 3, R9_STAR_LAMP_SECOND = 4,
            R9_STAR_LAMP_THIRD = 5, R9_STAR_REWORD_LAMP = 6;                                     // sprites
        public const int R9_BLESS_BTN = 1, R9_DRAGON_BLESS_BTN_1 = 2, R9_DRAGON_BLESS_BTN_2 = 3;  // buttons
    }
    // Blessing and bingo events (BlessingSys, BingoSys).
    public static class eLabelAryList
    {
        public const int BlessStr = 1, FreeLabel = 2, FreeValue = 3, NormalLabel = 4, NormalValue = 5, GBLabel = 6,
            GETDOUBLB = 7, ShowItemNum = 8, SlerLvValue = 9;
    }
    public static class eSpriteAryList
    {
        public const int ICON = 1, BG2 = 2, BG3 = 3, BLESSCD = 4, BG5 = 5, FreeStar2 = 6, GBTIP = 7, GBTIP2 = 8,
            GETDOUB2 = 9, BUYBUTTON10 = 10;
    }
    public static class eButtonAryList { public const int BUYBUTTON1 = 1, GET = 2, GETDOUB = 3; }
    public static class eIteBtnAryList { public const int BTN_ICON = 1; }
    /// <summary>The page SetCelebrationUI(int) opens after an egg is opened: the protect-egg event.</summary>
    public const int MODE_OPEN_EGG = (int)CelebrationSys.CelID.PROTECT;

    public partial struct Button
    {
        public const int EN_SIGN = 1;   // login prize: the sign-in button
    }
}

// Slot numbers of the celebration screen used by the event systems. The Set* methods take 1-based
// numbers (label 1..15, sprite 1..23, button 1..5, item button 1..8); each set numbers its slots in
// member order, per widget kind.
public partial class UI107_Celebration
{
    public static class WIDGET
    {
        // Spend event (DaySpendSys).
        // labels
        public const int R11_COUNT = 1;
        public const int R11_ITEM_NAME = 2;
        public const int R11_RANGE = 3;
        public const int R11_SPEND = 4;
        // sprites, button, item button
        public const int R11_BAR_BACK = 1;
        public const int R11_BAR_FRONT = 2;
        public const int R11_BTN = 1;
        public const int R11_ITEM_BTN = 1;
        // Dragon festival (DragonFestivalSys).
        // labels
        public const int R9_SCORE_COUNT = 1;
        public const int R9_STAR_POINT = 2;
        public const int R9_STAR_POINT_FIRST = 3;
        public const int R9_STAR_POINT_SECOND = 4;
        public const int R9_STAR_POINT_THIRD = 5;
        public const int R9_TIME_TEXT = 6;
        // sprites
        public const int R9_STAR_BAR = 1;
        public const int R9_STAR_LAMP = 2;
        public const int R9_STAR_LAMP_FIRST = 3;
        public const int R9_STAR_LAMP_SECOND = 4;
        public const int R9_STAR_LAMP_THIRD = 5;
        public const int R9_STAR_REWORD_LAMP = 6;
        // buttons
        public const int R9_BLESS_BTN = 1;
        public const int R9_DRAGON_BLESS_BTN_1 = 2;
        public const int R9_DRAGON_BLESS_BTN_2 = 3;
    }
    // Blessing and bingo events (BlessingSys, BingoSys).
    public static class eLabelAryList
    {
        public const int BlessStr = 1;
        public const int FreeLabel = 2;
        public const int FreeValue = 3;
        public const int NormalLabel = 4;
        public const int NormalValue = 5;
        public const int GBLabel = 6;
        public const int GETDOUBLB = 7;
        public const int ShowItemNum = 8;
        public const int SlerLvValue = 9;
    }
    public static class eSpriteAryList
    {
        public const int ICON = 1;
        public const int BG2 = 2;
        public const int BG3 = 3;
        public const int BLESSCD = 4;
        public const int BG5 = 5;
        public const int FreeStar2 = 6;
        public const int GBTIP = 7;
        public const int GBTIP2 = 8;
        public const int GETDOUB2 = 9;
        public const int BUYBUTTON10 = 10;
    }
    public static class eButtonAryList
    {
        public const int BUYBUTTON1 = 1;
        public const int GET = 2;
        public const int GETDOUB = 3;
    }
    public static class eIteBtnAryList
    {
        public const int BTN_ICON = 1;
    }
    /// <summary>The page SetCelebrationUI(int) opens after an egg is opened: the protect-egg event.</summary>
    public const int MODE_OPEN_EGG = (int)CelebrationSys.CelID.PROTECT;

    public partial struct Button
    {
        public const int EN_SIGN = 1;   // login prize: the sign-in button
    }
}

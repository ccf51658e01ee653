public partial class CelebrationSys
{
    // Star-tree slots on the celebration screen (1-based, as UI107_Celebration's setters).
    public enum Label
    {
        LABEL_10 = 1,
        LABEL_11 = 2,
        LABEL_20 = 3,
        LABEL_21 = 4,
        LABEL_30 = 5
    }
    public enum Button
    {
        BTN_02 = 2
    }
    public enum eCeleBrationKind
    {
        CELE_MACHI = (int)CelID.MACHI
    }
}

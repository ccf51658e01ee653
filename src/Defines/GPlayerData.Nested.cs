public partial class GPlayerData
{
    // Player flags (CheckFlagAy). Not fixed by the code: free numbers below the literal ones.
    public enum eGameFlagID
    {
        BGM = 2    // set: background music plays
    }
    public static class ELOCALFLAGA
    {
        public const int Hide_Equip_Compund = 7;
    }
}

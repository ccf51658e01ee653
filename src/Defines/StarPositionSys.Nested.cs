public partial class StarPositionSys
{
    public enum eSetType
    {
        Leader = 0    // formation slot 0 holds the leader
    }
}

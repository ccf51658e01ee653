public partial class BattleSys
{
    /// <summary>The page UI_ID.TOWER_COUNT (UI076_Tower) opens on: TOWER is its SelectBarrier tab (1), where a
    /// tower without a challenge count sends the accept and one with a count shows its stages.</summary>
    public enum eSelectMonster
    {
        TOWER = 1
    }
}

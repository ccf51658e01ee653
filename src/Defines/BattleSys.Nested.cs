public partial class BattleSys
{
    /// <summary>UI024_StarPosition page: 1..2 and 4 are its own modes, other values open the
    /// challenge (team pick before a battle).</summary>
    public enum eSelectMonster { TOWER = 5 }
}

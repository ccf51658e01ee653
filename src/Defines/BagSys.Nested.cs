public partial class BagSys
{
    public enum eItemBaseKindType
    {
        LevelBoxItem = 1    // BaseKind of a level box (not fixed by the code)
    }
}

public partial class StoreSys
{
    // store entry kind
    public enum eItemKind
    {
        Normal = 1,
        Warrior = 2
    }
}

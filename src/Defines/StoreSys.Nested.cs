public partial class StoreSys
{
    public enum eItemKind { Normal = 1, Warrior = 2 }                           // store entry kind
}

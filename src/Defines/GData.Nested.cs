public partial class GData
{
    /// <summary>sItemType.Kind as UI101_Bag reads it. Kinds 1..5 are the equipment parts, 9 and 10 the
    /// fragments and 18, 19, 28 the usable props (BagSys); the rest fill the free numbers.</summary>
    public enum eItemKind
    {
        None = 0,
        Soul = 6,
        Star = 8,
        EquipFragment = 9,
        GuardFragment = 10,
        Ticket = 11,
        NameCodeCount = 12,
        Consumable = 18,
        WarriorGift = 19,
        LevelBox = 27,
        WarehouseGift = 28,
        RiseItem = 29,
        AdventureLimitedItem = 30,
    }
}

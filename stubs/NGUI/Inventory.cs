// Stand-in for the NGUI 3.0 example inventory (Tasharen Entertainment): InvBaseItem, InvGameItem,
// InvDatabase, InvEquipment and UIItemSlot, as used by the game's equip scripts.
using System.Collections.Generic;
using UnityEngine;

/// <summary>An item template.</summary>
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

    /// <summary>Item id within its database.</summary>
    public int id16;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

/// <summary>An item instance of a template.</summary>
public class InvGameItem
{
    public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

    public int id;
    public InvBaseItem baseItem;
    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi)
    {
        this.id = id;
        baseItem = bi;
    }
}

/// <summary>A list of item templates; every enabled database is in `list`.</summary>
public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> mList = new List<InvDatabase>();

    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    public static List<InvDatabase> list { get { return mList; } }

    void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
    void OnDisable() { mList.Remove(this); }

    /// <summary>id holds the database id in its upper 16 bits and the item id in the lower 16.</summary>
    public static InvBaseItem FindByID(int id)
    {
        int dbID = (id >> 16) & 0xFFFF, itemID = id & 0xFFFF;
        foreach (InvDatabase db in mList)
        {
            if (db.databaseID != dbID) continue;
            foreach (InvBaseItem item in db.items)
                if (item.id16 == itemID) return item;
        }
        return null;
    }
}

/// <summary>The items a character wears, one per slot.</summary>
public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>Puts item in slot and returns what was there; an item of another slot is handed back.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
        InvGameItem prev;
        mItems.TryGetValue(slot, out prev);
        if (item != null) mItems[slot] = item; else mItems.Remove(slot);
        return prev;
    }

    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null) return item;
        return Replace(item.baseItem.slot, item);
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return mItems.TryGetValue(slot, out item) ? item : null;
    }
}

/// <summary>A slot showing an item; the subclass says which item and how it is swapped.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);
}

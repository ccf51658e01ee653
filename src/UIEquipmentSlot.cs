using UnityEngine;

/// <summary>
/// Very simple item slot that allows items to be equipped or swapped.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem
	{
		// No equipment means the slot shows as empty.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the offered item is handed back unchanged.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}

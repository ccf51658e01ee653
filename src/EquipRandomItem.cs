using UnityEngine;

/// <summary>
/// Example script showing how to generate an inventory item on the fly.
/// This script simply grabs a random item from the first database and nothing else.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the list of all items in the first database (assuming there is one)
		System.Collections.Generic.List<InvBaseItem> list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		int maxQuality = 12;
		// The upper bound is excluded, so the index is always valid; this index is also passed as
		// the item ID.
		int itemID = Random.Range(0, list.Count);
		InvBaseItem bi = list[itemID];

		InvGameItem item = new InvGameItem(itemID, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		// Equip the item -- the item will automatically modify the hero and will show up in the UI
		equipment.Equip(item);
	}
}

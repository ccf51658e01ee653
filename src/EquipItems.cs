using UnityEngine;

/// <summary>
/// This script is just a quick example of how items can be dynamically added to the equipment.
/// Don't use it like this in your game: for example, instead of Random.Range, you should find an existing InvGameItem.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Runs once: equips every resolvable ID with a random quality and level, then removes only
	/// this component, leaving the GameObject and its InvEquipment in place.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equip = GetComponent<InvEquipment>();
			// Adds the equipment component when missing so Equip always has a target.
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();
			// Random.Range with ints excludes the upper bound, so qualities fall in 0 to 11.
			int maxQuality = 12;

			// Equip all items provided in the itemID array
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					// Create a new inventory item
					InvGameItem item = new InvGameItem(id, baseItem);

					// Lets give it some random quality -- it's going to be fun!
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					
					// Item level can also be randomized, just for fun.
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip the item -- the item will automatically modify the hero and will show up in the UI
					equip.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// The job of this script is complete
		Destroy(this);
	}
}

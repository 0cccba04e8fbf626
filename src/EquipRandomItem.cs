using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple test script. Equips a random item on click.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first database is used. Indexing throws if InvDatabase.list holds none.
		List<InvBaseItem> items = InvDatabase.list[0].items;

		// No items? Nothing can be done.
		if (items.Count == 0)
		{
			return;
		}
		const int qualityCount = 12;

		// Pick a random item from the list
		int index = Random.Range(0, items.Count);
		InvBaseItem bi = items[index];

		// Create an instance of the item
		InvGameItem item = new InvGameItem(index, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This example script shows how random items can be created at runtime by equipping them.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Uses only the first database's items. Its list index doubles as the item id.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int maxQuality = 12;

		// Create a random item
		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];
		InvGameItem gi = new InvGameItem(index, baseItem);
		gi.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(gi);
	}
}

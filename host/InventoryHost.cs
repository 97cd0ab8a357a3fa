using System.Text;
using UnityEngine;

/// <summary>
/// The inventory example scene for EquipItems and EquipRandomItem: a database of items, an
/// equipment that EquipItems fills at start, and two buttons. The screen is the equipped items.
/// </summary>
public class InventoryHost
{
	readonly InvEquipment equipment;

	public InventoryHost()
	{
		SceneRunner.Clear();
		var database = new GameObject("Database").AddComponent<InvDatabase>();
		string[] names = { "Sword", "Shield", "Helmet", "Boots", "Ring" };
		for (int i = 0; i < names.Length; i++)
		{
			database.items.Add(new InvBaseItem { id = i, name = names[i], minItemLevel = 1 + 5 * i, maxItemLevel = 10 + 5 * i });
		}
		var player = new GameObject("Player");
		equipment = player.AddComponent<InvEquipment>();
		player.AddComponent<EquipItems>().itemIDs = new[] { 0, 2, 4, 9 };
		new GameObject("Random Item Button").AddComponent<EquipRandomItem>().equipment = equipment;
		new GameObject("Unset Button").AddComponent<EquipRandomItem>();
		SceneRunner.EndLoad();
		SceneRunner.Frame(GameHost.FrameTime);
	}

	public string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		if (words[0] == "") return "";
		if (words[0] != "click" || words.Length < 2) return "Unknown command '" + line.Trim() + "'. Commands: click NAME, quit.\n";
		var target = GameObject.Find(words[1].Trim());
		if (target == null) return "Nothing named " + words[1].Trim() + " to click.\n";
		target.SendMessage("OnClick");
		SceneRunner.Frame(GameHost.FrameTime);
		return Screen();
	}

	public string Screen()
	{
		var s = new StringBuilder("EQUIPPED (" + equipment.equippedItems.Count + ")\n");
		foreach (var item in equipment.equippedItems)
		{
			s.AppendFormat("  {0} #{1}: {2}, level {3} ({4}-{5})\n", item.baseItem.name, item.id, item.quality, item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
		}
		return s.ToString();
	}
}

/*
 * Checks the inventory set up when an InventoryHost is constructed, and the random-item button.
 * The first test captures console output during construction to see the unresolved item ID
 * reported. It then checks which items the player has equipped. The second test clicks buttons
 * through the host and reads the equipped list afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	[Fact]
	public void StartEquipsTheListedItemsAndReportsTheUnknownId()
	{
		var output = new StringWriter();
		var console = Console.Out;
		// Console output is swapped for the capture only while the host is built, and restored in
		// finally even if the constructor throws.
		Console.SetOut(output);
		try { new InventoryHost(); }
		finally { Console.SetOut(console); }

		Assert.Contains("Can't resolve the item ID of 9", output.ToString());
		var player = GameObject.Find("Player");
		Assert.Null(player.GetComponent<EquipItems>());
		var items = player.GetComponent<InvEquipment>().equippedItems;
		// IDs 0, 2 and 4 end up equipped, while 9 is only reported in the captured output.
		Assert.Equal(new[] { 0, 2, 4 }, items.Select(i => i.id));
		foreach (var item in items)
		{
			Assert.InRange((int)item.quality, 0, 11);
			Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
		}
	}

	[Fact]
	public void ClickEquipsARandomItemOnlyWithEquipmentSet()
	{
		var host = new InventoryHost();
		// Each click on the random button adds one item: the count goes from 3 to 4 to 5.
		Assert.StartsWith("EQUIPPED (4)", host.Execute("click Random Item Button"));
		Assert.StartsWith("EQUIPPED (5)", host.Execute("click Random Item Button"));
		// After Unset Button the count stays at 5, so the random button no longer equips anything.
		Assert.StartsWith("EQUIPPED (5)", host.Execute("click Unset Button"));
		// Index 3 is the first item the clicks added, after the three from start.
		var added = GameObject.Find("Player").GetComponent<InvEquipment>().equippedItems[3];
		Assert.Equal(added.baseItem, InvDatabase.list[0].items[added.id]);
	}
}

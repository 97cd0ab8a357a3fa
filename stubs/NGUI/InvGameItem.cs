// Stand-in for NGUI's inventory example InvGameItem: one item made from a base item, with a quality and level.
using System;
using UnityEngine;

/// <summary>
/// An item in play: which base item it is, how good it is and its level.
/// </summary>
[Serializable]
public class InvGameItem
{
	/// <summary>Item quality, from worst to best (12 grades).</summary>
	public enum Quality
	{
		Broken,
		Cracked,
		Worn,
		Plain,
		Sound,
		Fine,
		Polished,
		Superior,
		Masterwork,
		Enchanted,
		Epic,
		Legendary,
	}

	public int id;
	public InvBaseItem baseItem;
	public Quality quality = Quality.Sound;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		this.id = id;
		this.baseItem = baseItem;
	}
}

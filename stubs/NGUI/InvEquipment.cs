// Stand-in for NGUI's inventory example InvEquipment: a component keeping the items a character has equipped.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// The equipped items, in the order they were equipped.
/// </summary>
public class InvEquipment : MonoBehaviour
{
	// An array, not a List, so Instantiate gives a copy its own items.
	[SerializeField] InvGameItem[] m_Equipped = new InvGameItem[0];

	/// <summary>The equipped items, read-only.</summary>
	public ReadOnlyCollection<InvGameItem> equippedItems
	{
		get { return Array.AsReadOnly(m_Equipped ?? new InvGameItem[0]); }
	}

	/// <summary>Adds the item to the equipped items (a null item is ignored).</summary>
	public void Equip(InvGameItem item)
	{
		if (item == null)
			return;
		InvGameItem[] grown = new InvGameItem[(m_Equipped == null ? 0 : m_Equipped.Length) + 1];
		if (m_Equipped != null)
			Array.Copy(m_Equipped, grown, m_Equipped.Length);
		grown[grown.Length - 1] = item;
		m_Equipped = grown;
	}
}

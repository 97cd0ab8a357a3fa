// Stand-in for NGUI's inventory example InvEquipment: a component keeping the items a character has equipped.
using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	[SerializeField] List<InvGameItem> m_Equipped = new List<InvGameItem>();

	public IList<InvGameItem> equippedItems { get { return m_Equipped.AsReadOnly(); } }

	public void Equip(InvGameItem item)
	{
		m_Equipped.Add(item);
	}
}

// Stand-in for NGUI's inventory example InvDatabase: a component holding a list of base items.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item database. Every InvDatabase in the scene is searched by FindByID.
/// </summary>
public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The InvDatabase components in the scene, in creation order (found anew each time).</summary>
	public static InvDatabase[] list
	{
		get
		{
			List<InvDatabase> found = new List<InvDatabase>();
			foreach (UnityEngine.Object obj in FindObjectsOfType(typeof(InvDatabase)))
			{
				InvDatabase db = obj as InvDatabase;
				if (db != null)
					found.Add(db);
			}
			return found.ToArray();
		}
	}

	/// <summary>The first base item with this id in the scene's databases, null if none.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			if (db.items == null)
				continue;
			foreach (InvBaseItem item in db.items)
			{
				if (item != null && item.id == id)
					return item;
			}
		}
		return null;
	}
}

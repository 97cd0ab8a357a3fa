// Stand-in for NGUI's inventory example InvBaseItem: the database entry an item is made from.
using System;
using UnityEngine;

/// <summary>
/// One kind of item in an InvDatabase; a game item gets a level from minItemLevel to maxItemLevel.
/// </summary>
[Serializable]
public class InvBaseItem
{
	public int id;
	public string name;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

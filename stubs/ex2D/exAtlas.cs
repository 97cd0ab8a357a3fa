// Stand-in for ex2D's exAtlas: a blank placeholder asset that only knows its sprites' names.
using System;
using UnityEngine;

/// <summary>
/// A sprite atlas without textures: the index of a sprite is the index of its name in names.
/// </summary>
public class exAtlas : UnityEngine.Object
{
	public string[] names = new string[0];

	/// <summary>The index of the sprite with this name, -1 if the atlas has none.</summary>
	public int GetIndexByName(string name)
	{
		if (names == null || name == null)
			return -1;
		return Array.IndexOf(names, name);
	}
}

// Stand-in for NGUI's NGUITools helpers: only the random range the inventory examples use.
using UnityEngine;

/// <summary>
/// Small helpers.
/// </summary>
public static class NGUITools
{
	/// <summary>A random int from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		return Random.Range(min, max + 1);
	}
}

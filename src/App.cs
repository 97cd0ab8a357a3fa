using UnityEngine;

/// <summary>
/// Static access to the game's managers. They live on the "App" object, created first in the
/// scene; each manager's Awake registers itself here, so a rebuilt scene hands out fresh ones.
/// </summary>
public static class App
{
	private static SoundManager s_Sound;
	private static UIManager s_UI;
	private static PrefabManager s_Prefab;

	public static SoundManager Sound
	{
		get { return s_Sound; }
		internal set { s_Sound = value; }
	}

	public static UIManager UI
	{
		get { return s_UI; }
		internal set { s_UI = value; }
	}

	public static PrefabManager Prefab
	{
		get { return s_Prefab; }
		internal set { s_Prefab = value; }
	}
}

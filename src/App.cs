/// <summary>
/// Static access to the game's managers. They live on the "App" object, created first in the
/// scene; each manager's Awake registers itself here, so a rebuilt scene hands out fresh ones.
/// </summary>
public static class App
{
	public static SoundManager Sound { get; internal set; }
	public static UIManager UI { get; internal set; }
	public static PrefabManager Prefab { get; internal set; }
}

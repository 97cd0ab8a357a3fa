using UnityEngine;

/// <summary>
/// Loads and releases the title and menu atlas, which is only needed while a menu screen shows.
/// </summary>
public class PrefabManager : MonoBehaviour
{
	private exAtlas m_SubAtlas;

	private void Awake()
	{
		App.Prefab = this;
		// The game starts on the title, which needs the atlas.
		LoadSubAtlas();
	}

	public void LoadSubAtlas()
	{
		if (m_SubAtlas != null)
		{
			return;
		}
		m_SubAtlas = new exAtlas();
	}

	public void UnLoadSubAtlas()
	{
		// Dropping the reference leaves the atlas to Resources.UnloadUnusedAssets.
		m_SubAtlas = null;
	}
}

using UnityEngine;

/// <summary>
/// Loads and releases the title and menu atlas, which is only needed while a menu screen shows.
/// </summary>
public class PrefabManager : MonoBehaviour
{
	// The sprites of the title, pause menu, result and ranking screens.
	private static readonly string[] SubAtlasSpriteNames = {
		"title_logo",
		"title_bg",
		"btn_start",
		"btn_ranking",
		"btn_facebook",
		"btn_twitter",
		"btn_line",
		"btn_googleplus",
		"menu_bg",
		"btn_resume",
		"btn_title",
		"result_bg",
		"btn_retry",
		"new_record",
		"ranking_bg",
	};

	private exAtlas m_SubAtlas;

	public bool isSubAtlasLoaded { get { return m_SubAtlas != null; } }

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
		m_SubAtlas.names = (string[])SubAtlasSpriteNames.Clone();
	}

	public void UnLoadSubAtlas()
	{
		// Dropping the reference leaves the atlas to Resources.UnloadUnusedAssets.
		m_SubAtlas = null;
	}
}

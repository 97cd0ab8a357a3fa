// Stand-in for ex2D's exSprite: a sprite renderer that only keeps which sprite it shows, its scale and colour.
using UnityEngine;

/// <summary>
/// Shows sprite index of atlas. Nothing is drawn; the state is public so Instantiate copies it.
/// </summary>
public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index = -1;
	public Vector2 scale = new Vector2(1f, 1f);
	public Color color = Color.white;

	/// <summary>Shows the sprite at index in atlas.</summary>
	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset = true)
	{
		this.atlas = atlas;
		this.index = index;
	}
}

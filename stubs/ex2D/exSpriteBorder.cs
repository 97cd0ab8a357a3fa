// Stand-in for ex2D's exSpriteBorder: a nine-slice sprite that only keeps its atlas, border asset and sprite index.
using UnityEngine;

/// <summary>
/// A bordered sprite. Nothing is drawn; the state is public so Instantiate copies it.
/// </summary>
public class exSpriteBorder : MonoBehaviour
{
	public exAtlas atlas;
	public Object guiBorder;
	public int index = -1;

	/// <summary>Shows the sprite at index in atlas, sliced by border.</summary>
	public void SetBorder(Object border, exAtlas atlas, int index)
	{
		this.guiBorder = border;
		this.atlas = atlas;
		this.index = index;
	}
}

// Stand-in for ex2D's exSpriteFont: a bitmap-font label that only keeps its text and gradient colours.
using UnityEngine;

/// <summary>
/// A text label. Nothing is drawn; the state is public so Instantiate copies it.
/// </summary>
public class exSpriteFont : MonoBehaviour
{
	public string text = "";
	public Color topColor = Color.white;
	public Color botColor = Color.white;
}

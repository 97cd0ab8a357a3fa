/*
 * Fades the alpha on a cosine: endAlpha at time 0, startAlpha after duration seconds, and back
 * over 2 × duration.
 */
using UnityEngine;

public class ExSpliteBlinkAnime : MonoBehaviour {
	exSprite sprite;
	
	public float startAlpha = 0;
	public float endAlpha = 1;
	public float duration = 1;
	
	void Start() {
		sprite = gameObject.GetComponent<exSprite>();
	}
	
	void Update() {
		Color color = sprite.color;
		sprite.color = new Color(color.r, color.g, color.b, startAlpha + (endAlpha - startAlpha) * (Mathf.Cos(Time.time * Mathf.PI / duration) + 1) / 2);
	}
}

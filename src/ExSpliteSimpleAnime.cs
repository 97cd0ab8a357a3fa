/*
 * Toggles the scale with no blending: startScale for the first half of each duration-second cycle,
 * endScale for the second half.
 */
using UnityEngine;

public class ExSpliteSimpleAnime : MonoBehaviour {
	exSprite sprite;
	
	public Vector2 startScale = Vector2.one;
	public Vector2 endScale = Vector2.one;
	public float duration = 1;
	
	void Start() {
		sprite = gameObject.GetComponent<exSprite>();
	}
	
	void Update() {
		float time = Time.time;
		float pos = (time / duration) - Mathf.Floor(time / duration);
		
		if (pos < 0.5) {
			pos = 0;
		}
		else {
			pos = 1;
		}
		
		sprite.scale = startScale + (endScale - startScale) * pos;
	}
}

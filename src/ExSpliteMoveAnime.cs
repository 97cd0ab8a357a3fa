/*
 * Moves the local position linearly from startPosition to endPosition every duration seconds, then
 * jumps back to the start.
 */
using UnityEngine;

public class ExSpliteMoveAnime : MonoBehaviour {
	exSprite sprite;
	
	public Vector3 startPosition = Vector3.zero;
	public Vector3 endPosition = Vector3.zero;
	public float duration = 1;
	
	void Start() {
		sprite = gameObject.GetComponent<exSprite>();
	}
	
	void Update() {
		float time = Time.time;
		float pos = (time / duration) - Mathf.Floor(time / duration);
		sprite.gameObject.transform.localPosition = startPosition + (endPosition - startPosition) * pos;
	}
}

/*
 * Moves one backdrop sprite down each frame by its own drift plus the game's rocket speed divided
 * by its depth, so deeper objects scroll slower. It switches itself off once below y -400 or out
 * of view. Holders configure it through the setters, and Reset puts it back at the stored start
 * position.
 */
using UnityEngine;
using System.Linq;

public class BackObject : MonoBehaviour {
	public enum Type {
		CloudFar,
		Cloud,
		CloudNear,
		Moon,
		Star,
		PlanetMars,
		NUM
	}
	
	public enum SpriteType {
		cloud_1 = 0,
		cloud_2,
		cloud_3,
		star1,
		star2,
		star3,
		star4,
		star5,
		seiun1,
		seiun2,
		seiun3,
		seiun4,
		moon,
		planet1,
		planet2,
		planet3,
		planet4,
		marz,
		jupiter,
		Neptun,
		Pluto,
		Saturn,
		Uranus,
		Isudangal,
		flag,
		stars,
		NUM,
	}

	/// <summary>
	/// Indexed by the integer value of SpriteType, so entries must keep enum order and count. Each
	/// string is looked up as an atlas sprite name.
	/// </summary>
	public static string[] SpriteName = {"cloud_1", "cloud_2", "cloud_3", "star1", "star2", "star3", "star4",  "star5", "4", "5", "6", "7", "moon", "planet1", "planet2", "planet3", "planet4", "marz", "jupiter", "Neptun", "Pluto", "Saturn", "Uranus", "isudangal", "kuma", "hosi1"};
	
	private GameController gameController;
	private exSprite sprite;
	
	private Type type;	
	
	private Vector3 speed;
	/// <summary>
	/// Speed is subtracted from position, so the default drifts left and down; the straight speed
	/// only falls.
	/// </summary>
	private Vector3 default_speed = new Vector3(2, 10, 0);
	private Vector3 straight_speed = new Vector3(0, 10, 0);
	private float depth = 1;
	private float posZ = 3;
	
	private Vector3 initPos = Vector3.zero;
	
	void Awake() {
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		sprite = gameObject.GetComponent<exSprite>();
		speed = default_speed;
	}
	
	public Type GetType() {
		return type;
	}
	
	public void SetAlpha(float alpha) {
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}
	
	public void SetColor(Color color) {
		sprite.color = color;
	}
	
	public void SetDepth(float depth) {
		this.depth = depth;
	}
	
	public void SetSpeed(Vector3 speed) {
		this.speed = speed;
	}
	
	public void SetSpriteByName(string name) {
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(name), false);
		
		// Names in this list get straight_speed and all others default_speed. Calling this
		// replaces any speed set earlier.
		bool isStraight = 0 < new string[] {"star1", "star2", "star3", "star4", "star5", "4", "5", "6", "7"}.Where(p => (p == name)).Count();
		if (isStraight) {
			SetSpeed(straight_speed);
		}
		else {
			SetSpeed(default_speed);
		}
	}
	
	public void SetScale(Vector2 scale) {
		sprite.scale = scale;
	}
	
	public void SetInitPosition(Vector3 pos) {
		initPos = pos;
	}
	
	public void Reset() {
		transform.localPosition = initPos;
	}
	
	private void Update() {
		// While the game is stopped, objects neither move nor switch off.
		if (gameController.isStop) {
			return;
		}
		
		if (transform.position.y < -400) {
			gameObject.SetActive(false);
			return;
		}
		
		// Example: rocketSpeed 100, depth 2 and the default speed give a fall of 60 units per
		// second and a leftward drift of 2.
		transform.position -= (speed + new Vector3(0, gameController.rocketSpeed/depth, 0)) * Time.deltaTime;
	}
	
	void OnBecameInvisible() {
		// Going out of view also deactivates the object, which frees a pooled one for reuse.
		gameObject.SetActive(false);
	}
}

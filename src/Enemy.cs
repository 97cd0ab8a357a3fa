/*
 * Adds per-type behaviour to an ObjectBase obstacle. It mirrors the sprite when horizontal speed
 * changes sign and turns the meteor types to face their heading. On activation it picks a random
 * spin or phase, and Update adds sway driven by the rocket's progress. Blow knocks it away from
 * the rocket and deactivates it after two seconds, and DamageRocket shows the alien child on UFO
 * types. Reset restores the collider, constraints and alien so a reused instance starts as
 * configured.
 */
using UnityEngine;

public class Enemy : ObjectBase {
	public enum Type {
		Bird,
		Jet,
		
		Jinkou, //地球
		
		Inseki, //彗星
		InsekiBig,
		
		Ufo,
		UfoSnake1,
		UfoSnake2,
		UfoRot,
		
		BlackRocket, 
		BlackRocketSnake,
	}
	
	[SerializeField]
	private Type type;
	
	private Vector2 m_reverseScale;
	private Vector2 m_originalScale;
	
	private bool reverse;
	private bool disableReverse;
	
	private RigidbodyConstraints originRigidbodyConstraints;
	private Vector3 beforeOffset = Vector3.zero;
	
	void Awake() {
		// Constraints and scales are captured once, so Reset and the pause handling can restore
		// them.
		originRigidbodyConstraints = rigidbody.constraints;
		
		exSprite sprite = GetComponent<exSprite>();
		if (sprite) {
			m_originalScale = sprite.scale;
			m_reverseScale = new Vector2(-m_originalScale.x, m_originalScale.y);
		}
	}
	
	public override void Reset() {
		base.Reset();
		
		beforeOffset = Vector3.zero;
		
		GetComponent<Collider>().enabled = true;
		rigidbody.constraints = originRigidbodyConstraints;
		
		// The alien is hidden again on the three UFO types where DamageRocket can show it.
		switch (type) {
		case Type.UfoSnake1:
		case Type.UfoSnake2:
		case Type.UfoRot:
			Transform child = transform.FindChild("Alien");
			if (child != null) {
				child.gameObject.SetActive(false);
			}
			break;
		}
		
		UpdateRotate();
	}
	
	/// <summary>
	/// For UfoRot this holds a direction of 1 or -1. For the snake types it holds a phase in
	/// radians from 0 to 2π.
	/// </summary>
	private float factor = 1;
	public override void AfterActive() {
		switch (type) {
		case Type.Jinkou:
			// Integer Random.Range excludes its upper bound, so Range(0, 2) is a fair coin and the
			// torque runs from 1000 to 9999.
			rigidbody.AddTorque(Vector3.forward * Random.Range(1000, 10000) * ((Random.Range(0, 2) == 0) ? 1 : -1));
			break;
			
		case Type.UfoRot:
			factor = (Random.Range(0, 2) == 0) ? 1 : -1;
			break;

		case Type.UfoSnake1:
		case Type.UfoSnake2:
		case Type.BlackRocketSnake: 
			factor = Random.Range(0f, 2 * Mathf.PI);
			break;
		}
	}
	
	protected void UpdateRotate() {
		switch (type) {
		case Type.Inseki: {
			// Example: speed (0, -1) gives -90 degrees; InsekiBig turns a further 90 degrees less.
			float angle = Mathf.Atan2(speed.y, speed.x) * 180 / Mathf.PI;
			transform.localEulerAngles = Vector3.forward * angle;
			}
			break;

		case Type.InsekiBig: {
			float angle = Mathf.Atan2(speed.y, speed.x) * 180 / Mathf.PI - 90;
			transform.localEulerAngles = Vector3.forward * angle;
			}
			break;
		}
	}
		
	public override void SetSpeed(Vector3 speed) {
		base.SetSpeed(speed);
		
		UpdateRotate();
		
		// Mirroring happens only when the sign of x flips; disableReverse turns it off entirely.
		bool isReverse = (speed.x < 0);
		if (disableReverse || (reverse == isReverse)) {
			return;
		}
		
		reverse = isReverse;
		
		exSprite sprite = GetComponent<exSprite>();
		if (sprite != null) {
			sprite.scale = (reverse) ? m_reverseScale : m_originalScale;
		}
	}
	
	public void ReverseSpeed() {
		SetSpeed(new Vector3(-speed.x, speed.y, speed.z));
	}
	
	public void Blow(Vector3 rocketPos) {
		noMove = true;
		Vector3 delta = (transform.position - rocketPos);
		
		rigidbody.AddTorque(Vector3.forward * 2e+08f);
		rigidbody.AddForce(delta.normalized * 50000f);
		
		// Rotation about z stays free for the torque, and the collider is turned off so it cannot
		// collide again.
		rigidbody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY);
		GetComponent<Collider>().enabled = false;
		
		DelayDeactivate(2f);
	}
	
	// エイリアン演出
	public void DamageRocket() {
		switch (type) {
		case Type.UfoSnake1:
		case Type.UfoSnake2:
		case Type.UfoRot:
			// 自身の子供にいる　Alien　を起動する
			Transform child = transform.FindChild("Alien");
			if (child != null) {
				child.gameObject.SetActive(true);
				iTween.PunchScale(child.gameObject, Vector3.one * 3, 1);
			}
			break;
		}
	}
	
	protected override void Update() {
		// 停止中はラグドールUFOが跳ねるため一時的に物理演算を切る
		if (gameController.isStop) {
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			return;
		}
		// Only coming back from a pause restores them, so Blow's freed rotation is kept.
		if (rigidbody.constraints == RigidbodyConstraints.FreezeAll) {
			rigidbody.constraints = originRigidbodyConstraints;
		}
		
		base.Update();
		
		// Only the change in sway since the last frame is added, so the base movement is kept and
		// the sway does not build up. Reset zeroes beforeOffset to match.
		Vector3 offset = Vector3.zero;
		switch (type) {
		case Type.UfoSnake1:
			// Example: UfoSnake1 swings 10 units to each side, one cycle per about 157 progress
			// units (2π / 0.04).
			offset = Vector3.left * Mathf.Sin(gameController.rocketProgress / 1000f * 40 + factor) * 10;
			transform.position += (offset - beforeOffset);
			beforeOffset = offset;
			break;
		
		case Type.UfoSnake2:
			offset = Vector3.left * Mathf.Sin(gameController.rocketProgress / 1000f * 20 + factor) * 40;
			transform.position += (offset - beforeOffset);
			beforeOffset = offset;
			break;
			
		case Type.UfoRot: {
			// UfoRot circles with radius 15, and the sign of factor sets its direction.
			float angle = factor * (gameController.rocketProgress / 1000f) * 80;
			offset = new Vector3(Mathf.Sin(angle) * 15, Mathf.Cos(angle) * 15, 0);
			transform.position += (offset - beforeOffset);
			beforeOffset = offset;
			}
			break;
		
		case Type.BlackRocketSnake:
			offset = Vector3.left * Mathf.Sin(gameController.rocketProgress / 1000f * 80 + factor) * 20;
			transform.position += (offset - beforeOffset);
			beforeOffset = offset;
			break;
		}
	}
}

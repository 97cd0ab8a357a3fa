/*
 * Drives the player rocket. SetState puts it in Ready (back at its start position with flames off)
 * or Shoot. While shooting, Update runs each frame unless the game is stopped: it pulls the rocket
 * down toward a floor, raises speed, applies any dash boost and reports progress and speed to
 * GameController. Move tilts and steers the rocket from an input value. Enemy hits either knock
 * the enemy away during a dash or cost one iron level, and at level 1 they end the game. Item
 * pickups either raise the iron level after a delay or add dash time.
 */
using UnityEngine;
using System.Collections;

public class RocketController : MonoBehaviour {

	public enum State {
		Ready,
		Shoot,
		Stop,
	}

	[SerializeField] private const float DASH_SPEED_GAIN 	= 5; // DASH倍率.
	[SerializeField] private const float MAX_DASH_TIME 		= 3; // DASH最大持続時間.	
	[SerializeField] private const float DASH_FIRE_GAIN 	= 1.9f; // DASH炎の倍率;
	
	/// <summary>
	/// Ranges from 1 to 3. It selects the sprite set "rocket{ironLevel}_{n}" and decides how a hit
	/// is handled; at level 1 a hit is game over.
	/// </summary>
	int ironLevel = 1;


	GameObject[] parts = new GameObject[7];
	State	state;
	

	GameController gameController;
	CameraController cameraController;

	ExSpliteSimpleAnime fireLeft;
	ExSpliteSimpleAnime fireRight;
	ExSpliteMoveAnime ringLeft;
	ExSpliteMoveAnime ringRight;

	Camera camera;

	float	cameraFieldOfView;

	exSprite 	barrier;
	exSprite 	rocket;
	exSprite 	fireLeft1Sprite;
	exSprite	fireLeft2Sprite;
	exSprite 	fireRight1Sprite;
	exSprite	fireRight2Sprite;
	exSprite	backDashExSprite;
	GameObject 	partsRoot;
	ParticleSystem powerUpParticle;

	/// <summary>
	/// Distance travelled, accumulated as a rounded amount each frame. Past 20000, speed grows
	/// fifty times faster.
	/// </summary>
	int 	progress = 0;

	float initSpeed = 100;
	float speed	= 0.0f;
	float acceleration = 0.5f; // 加速度.

	float	dashRemainTime;			// DASH残り時間.
	/// <summary>
	/// Compared against Time.time; a hit before this moment is ignored.
	/// </summary>
	float	noDamageEndTime;		// ノーダメージの終了時間

	Vector2	defaultStartFireScale = new Vector2(0.15f, 0.15f);
	Vector2	defaultEndFireScale = new Vector2(0.15f, 0.1f);
	Vector3	defaultEndPosition = new Vector3(0.0f, -10, 0.0f);

	Vector3		basePosition;

	float currentPositionX;

	float currentRotateZ;

	/// <summary>
	/// Counts Iron pickups not yet applied; SetIronLevelDelay adds them to ironLevel. While
	/// isPowerUpNow is set, further pickups only raise this count.
	/// </summary>
	int powerUpLevel;
	bool isPowerUpNow;

	public bool isNeverDie = false; // テスト用無敵フラグ

	void Awake () {
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		cameraController = GameObject.Find("Main Camera").GetComponent<CameraController>();

		basePosition = transform.position;

		// The field of view in degrees is reused as the horizontal half-range for Move's clamp,
		// e.g. 60 gives ±48 world units.
		cameraFieldOfView = Camera.mainCamera.fieldOfView * 0.8f;


		camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		backDashExSprite = GameObject.Find ("BackDash").GetComponent<exSprite>();

		fireLeft1Sprite 	= gameObject.transform.FindChild("RocketFire1l").GetComponent<exSprite>();
		fireLeft 			= gameObject.transform.FindChild("RocketFire1l").GetComponent<ExSpliteSimpleAnime>();
		fireLeft2Sprite 	= fireLeft.gameObject.transform.FindChild("RocketFire2l").GetComponent<exSprite>();

		fireRight 			= gameObject.transform.FindChild("RocketFire1r").GetComponent<ExSpliteSimpleAnime>();
		fireRight1Sprite 	= fireRight.gameObject.GetComponent<exSprite>();
		fireRight2Sprite 	= fireRight.gameObject.transform.FindChild("RocketFire2r").GetComponent<exSprite>();

		ringLeft			= gameObject.transform.FindChild("RocketFire1l/RocketRingl").GetComponent<ExSpliteMoveAnime>();
		ringRight			= gameObject.transform.FindChild("RocketFire1r/RocketRingr").GetComponent<ExSpliteMoveAnime>();

		barrier				= gameObject.transform.FindChild("Barrier").GetComponent<exSprite>();

		rocket 				= GetComponent<exSprite>();

		powerUpParticle		= GameObject.Find("PowerUpParticle").GetComponent<ParticleSystem>();
		powerUpParticle.gameObject.SetActive(false);

		// GameObject.Find only returns active objects, so the seven pieces must be looked up
		// before partsRoot is deactivated below.
		for (int i = 0; i < 7; ++i) {
			parts[i] = GameObject.Find("RocketPart" + (i + 1));
		}
		partsRoot= GameObject.Find("RocketParts");
		partsRoot.SetActive(false);
	}

	void Start () {
	}


	public void SetState(State state) {
		switch (state) {
			case State.Ready: {
				transform.position = basePosition;
				rigidbody.velocity = Vector2.zero;
				fireLeft.gameObject.SetActive(false);
				fireRight.gameObject.SetActive(false);
				
				setRocketAlpha(1);
				progress = 0;
				
				powerUpLevel = 0;
				isPowerUpNow = false;
				
				ironLevel = 1;
				dashRemainTime = 0;
				noDamageEndTime = 0;
				
				currentPositionX = 0.0f;
				
				speed = initSpeed;

				SetSpriteByName("rocket0_1");
				barrier.gameObject.SetActive(false);

				// Passes zero progress and speed so the game display restarts from nothing.
				gameController.UpdateRocket(0, 0.0f);

				// Restores the idle flame scale and a 0.4 s duration after 1 second, once Ready is
				// set, unless Shoot comes first.
				StartCoroutine("UpdateFire");

				break;
						
			}
			case State.Shoot: {
				// Stops the pending idle-flame coroutine so it can't overwrite the shooting flame
				// settings below. The shooting flames cycle in 0.2 s, faster than the 0.4 s idle
				// cycle.
				StopCoroutine("UpdateFire");
				fireLeft.gameObject.SetActive(true);
				fireRight.gameObject.SetActive(true);

				fireLeft.startScale = fireRight.startScale = defaultStartFireScale;
				fireLeft.endScale = fireRight.endScale = defaultEndFireScale;
				fireLeft.duration = fireRight.duration = 0.2f;
				break;			
			}
		}
		
		// State.Stop has no case above, so setting it only records the state, and Update then does
		// nothing.
		this.state = state;
	}
	
	void Update () {
		if (gameController.isStop) {
			return;
		}
		
		switch (state) {
			case State.Ready: {
			 	break;			
			}
			case State.Shoot: {



				float dt = Time.deltaTime;
				
				{ // 降下力.
					// Above local y -15, a downward acceleration of 100*dt is added each frame.
					// Below -15, the rocket is snapped back to -15 and all motion is cleared. At
					// exactly -15, neither branch runs.
					if (-15 < transform.localPosition.y) {
						rigidbody.AddForce(new Vector3(0, -100 * dt, 0), ForceMode.Acceleration);
					} else if (transform.localPosition.y < -15) {
						transform.localPosition = new Vector3(transform.localPosition.x, -15f, transform.localPosition.z);
						rigidbody.angularVelocity = Vector3.zero;
						rigidbody.velocity = Vector3.zero;
					}
				}
				
				// スピードと加速度.
				if (20000 < progress) {
					speed += 0.5f * dt;
				} else {
					speed += 0.01f * dt;					
				}
				barrier.gameObject.SetActive(false);
				
				var speedGain = 1.0f; // アイテム影響
				var fireGain = 1.0f; // アイテム影響
				
				if (IsDash()) {
	        		ringLeft.renderer.enabled = true;
	        		ringRight.renderer.enabled = true;

					// Barrier alpha follows the remaining dash time, capped at 1, so the barrier
					// fades out only during the last second.
					var seconds = Mathf.Min(1, dashRemainTime);
					barrier.color = new Color (barrier.color.r, barrier.color.g, barrier.color.b, seconds);
					barrier.gameObject.SetActive(true);
					dashRemainTime -= dt;
					if (1 <= dashRemainTime) {
						speedGain = DASH_SPEED_GAIN;
						fireGain = DASH_FIRE_GAIN;
						backDashExSprite.color = new Color(255, 255, 255, 1);
					} else {
						// Boost tapers linearly over the final second. With 0.5 s left, speedGain
						// = 1 + 4*0.5 = 3 and fireGain = 1 + 0.9*0.5 = 1.45.
						speedGain = 1 + (DASH_SPEED_GAIN - 1) * dashRemainTime;
						fireGain = 1 + (DASH_FIRE_GAIN - 1) * dashRemainTime;
						backDashExSprite.color = new Color(255, 255, 255, dashRemainTime);
					}
				} else {
	        		ringLeft.renderer.enabled = false;
	        		ringRight.renderer.enabled = false;
				}
				
				// The dash boost changes only this derived speed, never the base speed, so the
				// base resumes unchanged when the dash ends.
				var viewSpeed = speedGain * speed;
				
				{ // 炎.
					// Only the y scale is multiplied, so the flames lengthen without widening.
					fireLeft.startScale = fireRight.startScale = new Vector2(defaultStartFireScale.x, fireGain * defaultStartFireScale.y);
					fireLeft.endScale = fireRight.endScale = new Vector2(defaultEndFireScale.x, fireGain * defaultEndFireScale.y);
					
					ringLeft.endPosition = ringRight.endPosition = defaultEndPosition * fireGain;
				}
				
				// Example: a viewSpeed of 100 at dt 0.016 adds round(1.6) = 2.
				progress += Mathf.RoundToInt(viewSpeed * dt);
				gameController.UpdateRocket(progress, viewSpeed);
			
			    break;			
			}
		}		
	}
	
	/// <summary>
	/// Tilts by -x*30 degrees in every state; for example x = 0.3 gives -9° and sprite 4. The
	/// sprite swap and sideways move happen only while shooting.
	/// </summary>
	public void Move(float x) {
		// 回転.
		currentRotateZ = -x * 30.0f;
		transform.eulerAngles = new Vector3(0, 0, currentRotateZ);
		
		int sprite_no = 3;
		if (x < -0.5) {
			sprite_no = 1;
		} else 	if (x < -0.2) {
			sprite_no = 2;
		} else 	if (x < 0.2) {
			sprite_no = 3;
		} else 	if (x < 0.5) {
			sprite_no = 4;
		} else {
			sprite_no = 5;
		}
		switch(state) {
		case State.Shoot:
			SetSpriteByName ("rocket" + ironLevel + "_" + sprite_no);
			break;
		default:
			return;
		}
		
		// Each call shifts x by six times the input, clamped to ±cameraFieldOfView.
		currentPositionX += (x * 6);
		if (currentPositionX < -cameraFieldOfView) {
			currentPositionX = -cameraFieldOfView;
		}
		if (cameraFieldOfView < currentPositionX) {
			currentPositionX = cameraFieldOfView;
		}
		transform.position = new Vector3(currentPositionX, transform.position.y, transform.position.z);
	}
	
	/// <summary>
	/// Recolors the seven pieces with sprites "{color}_1" to "{color}_7". Each RocketPart then
	/// converges on the rocket over 0.5 s, and all pieces are hidden after 0.7 s.
	/// </summary>
	void PowerUpParts(string color) {
		partsRoot.SetActive(true);
		var rocketPos = transform.position + new Vector3(0, 10, 0);
		for (int i = 0; i < 7; ++i) {
			var sprite = parts[i].GetComponent<exSprite>();
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(color + "_" + (i+1)), false);
			parts[i].GetComponent<RocketPart>().PowerUp(rocketPos);
		}
		StartCoroutine("DeactivateParts", 0.7f);
	}

	IEnumerator PlayPowerUpParticleDelay(float sec)
	{
		yield return new WaitForSeconds(sec);
		powerUpParticle.Play();
	}

	/// <summary>
	/// Scatters the pieces from just above the rocket, each with a random left or right push and an
	/// upward force of 1000–3000, plus a spin. They are hidden after 2 s.
	/// </summary>
	void Crash(string color) {
		partsRoot.SetActive(true);
		var rocketPos = transform.position + new Vector3(0, 10, 0);
		for (int i = 0; i < 7; ++i) {
			var sprite = parts[i].GetComponent<exSprite>();
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(color + "_" + (i+1)), false);
			parts[i].transform.position = rocketPos;
			parts[i].rigidbody.AddForce(new Vector3((Random.Range(0, 2) == 0 ? 1 : -1) * Random.Range(1000f,3000f), Random.Range(1000f,3000f), 0));
			parts[i].rigidbody.AddTorque(Vector3.forward * 200000);
		}
		StartCoroutine("DeactivateParts", 2.0f);
	}

	/// <summary>
	/// Velocities are zeroed so the pieces start from rest the next time they are shown.
	/// </summary>
	IEnumerator DeactivateParts(float sec)
	{
		yield return new WaitForSeconds(sec);
		for (int i = 0; i < 7; ++i) {
			parts[i].rigidbody.velocity = Vector3.zero;
			parts[i].rigidbody.angularVelocity = Vector3.zero;
		}
		partsRoot.SetActive(false);
	}

	/// <summary>
	/// Update can drive dashRemainTime below zero, so it is floored at 0 before the new time is
	/// added, then capped. Example: 2.5 s left plus 1.5 gives 4, capped to 3.
	/// </summary>
	void Dash(float seconds) {
		dashRemainTime = Mathf.Max(0, dashRemainTime);
		dashRemainTime += seconds;
		dashRemainTime = Mathf.Min(MAX_DASH_TIME, dashRemainTime);
	}
	
	protected bool IsDash() {
		return 0 < dashRemainTime;
	}
	
	void OnTriggerEnter(Collider collisionInfo) {
		switch (collisionInfo.tag) {
		case "Enemy": {
			Enemy enemy = collisionInfo.GetComponent<Enemy>();
			if (IsDash()) {
				enemy.Blow(transform.position);
			} else {
				// A hit inside the no-damage window is ignored. A counted hit opens a new 2 s
				// window, matching the 2 s blink below.
				var time = Time.time;
				if (time < noDamageEndTime) {
					break; // ノーダメージ中.
				}
				noDamageEndTime = time + 2.0f; // 2秒間ノーダメージ
				cameraController.Shake();
				enemy.DamageRocket();
				App.Sound.PlaySE("DAMAGE");
				switch (ironLevel) {
				case 1:
					// Stop halts Update's movement and progress. The force pushes the rocket
					// directly away from the enemy.
					state = State.Stop; // 速度0.
					var pos1 		= transform.position;
					var pos2 		= collisionInfo.transform.position;
					var direction 	= (pos1 - pos2).normalized;
					rigidbody.AddForce (direction * 30000);
					gameController.GameOver();
					break;
				case 2:
					ironLevel = 1;
					SetSpriteByName("rocket1_3");
					Crash("s");
					// Tweens a value from 0 to 2 over 2 s. (int)(time/0.1)&1 flips the alpha
					// between 0 and 1 every 0.1 s; e.g. time 0.25 gives 2&1 = 0 (hidden) and 0.35
					// gives 3&1 = 1. oncomplete leaves the rocket fully visible.
					iTween.ValueTo(rocket.gameObject, iTween.Hash("from", 0.0f, "to", 2.0f, "time", 2.0f,
					                                              "onupdate", (System.Action<float>)((float time) => {
						float a = ((int)(time/0.1f)) & 1;
						setRocketAlpha(a);
					}),
					                                              "oncomplete", (System.Action)(() => {
						setRocketAlpha(1);
					})));
					break;
				case 3:
					ironLevel = 2;
					SetSpriteByName("rocket2_3");
					Crash("g");
					iTween.ValueTo(rocket.gameObject, iTween.Hash("from", 0.0f, "to", 2.0f, "time", 2.0f,
					                                              "onupdate", (System.Action<float>)((float time) => {
						float a = ((int)(time/0.1f)) & 1;
						setRocketAlpha(a);
					}),
					                                              "oncomplete", (System.Action)(() => {
						setRocketAlpha(1);
					})));
					
					break;				
				}
			}
			break;
		}
		} // switch end.
	}

	IEnumerator UpdateFire()
	{

		yield return new WaitForSeconds(1.0f);
		fireLeft.startScale = fireRight.startScale = defaultStartFireScale;
		fireLeft.endScale = fireRight.endScale = defaultEndFireScale;
		fireLeft.duration = fireRight.duration = 0.4f;
	}

	/// <summary>
	/// After 0.8 s, applies every Iron pickup counted in the meantime, capped at level 3. For
	/// example, level 1 with 2 pending becomes 3. It then reopens power-ups.
	/// </summary>
	IEnumerator SetIronLevelDelay(int dummy)
	{
		yield return new WaitForSeconds(0.8f);
		var nextLevel = Mathf.Min (3, ironLevel + powerUpLevel);
		powerUpLevel = 0;
		ironLevel = nextLevel;
		isPowerUpNow = false;
	}

	IEnumerator SetSpriteByNameDelay(string name)
	{

		yield return new WaitForSeconds(1.0f);
		Debug.Log ("TEST");
		SetSpriteByName(name);
	}

	/// <summary>
	/// Only the centered "_3" sprites move the flame anchors; any other name leaves the flames
	/// where they were.
	/// </summary>
	public void SetSpriteByName(string name) {
		rocket.SetSprite(rocket.atlas, rocket.atlas.GetIndexByName(name), false);

		switch(name) {
		case "rocket1_3":
			fireLeft.transform.localPosition = new Vector3(-6.5f, 16.5f, 0);
			fireRight.transform.localPosition = new Vector3(6.5f, 16.5f, 0);
		break;
		case "rocket2_3":
			fireLeft.transform.localPosition = new Vector3(-7f, 17f, 0);
			fireRight.transform.localPosition = new Vector3(7f, 17f, 0);
		break;
		case "rocket3_3":
			fireLeft.transform.localPosition = new Vector3(-2, 1, 0);
			fireRight.transform.localPosition = new Vector3(2, 1f, 0);
			break;
		}
	}

	/// <summary>
	/// Resets the rocket and all four flame sprites to white with the given alpha.
	/// </summary>
	void setRocketAlpha(float alpha) {
		var color = new Color(1.0f, 1.0f, 1.0f, alpha);
		rocket.color = color;
		fireLeft1Sprite.color = color;
		fireLeft2Sprite.color = color;
		fireRight1Sprite.color = color;
		fireRight2Sprite.color = color;
	}

	/// <summary>
	/// An Iron pickup increments the pending level. If a power-up animation is already running, it
	/// does nothing more, and SetIronLevelDelay consumes the extra count. At level 3, an Iron
	/// pickup grants a full-length dash instead.
	/// </summary>
	public void InvokeItem(Item.Type itemType) {
		switch (itemType) {
		case Item.Type.Iron:
			powerUpLevel += 1;
			if (!isPowerUpNow) {
				powerUpParticle.gameObject.SetActive(true);
				App.Sound.PlaySE("POWERUP");
				switch (ironLevel) {
				case 1:
					isPowerUpNow = true;
					PowerUpParts("s");
					StartCoroutine("PlayPowerUpParticleDelay", 0.5f);
					StartCoroutine("SetIronLevelDelay", 0);
					// Grants 1.5 s without damage while the pieces animate.
					noDamageEndTime = Time.time + 1.5f;
					break;
				case 2:
					isPowerUpNow = true;
					PowerUpParts("g");
					StartCoroutine("PlayPowerUpParticleDelay", 0.5f);					
					StartCoroutine("SetIronLevelDelay", 0);
					noDamageEndTime = Time.time + 1.5f;
					break;
				case 3:
					powerUpLevel = 0;
					powerUpParticle.Play();
					Dash(MAX_DASH_TIME);
					App.Sound.PlaySE("GET_DASH2");
					break;				
				}
			}
			break;
		case Item.Type.Dash:
			Dash(1.5f);
			App.Sound.PlaySE("GET_DASH");
			break;
		default:
			break;
		}
	}



}

/*
 * Turns the horizontal mouse or touch position into a smoothed steering value for the rocket and
 * tilts the lever to match. Input is read only while enabled, while the game is not stopped, and
 * while the touch is in the lower 80% of the screen; otherwise the value decays toward zero. The
 * value is passed to RocketController.Move every frame, even when nothing is held.
 */
using UnityEngine;

public class LeverController : MonoBehaviour {
	private RocketController rocketController;
	private GameController gameController;
	private	int screenWidthHalf;
	private	int screenHeight;
	private float cameraFieldOfView;
	private Vector3 basePosition;
	private float currentPositionX;
	bool m_Enable;

	public bool enable{
		get { return m_Enable;}
		set { m_Enable = value;}
	}

	void Awake () {
		screenWidthHalf = Screen.width / 2;
		screenHeight = Screen.height;
		basePosition = transform.position;
		cameraFieldOfView = Camera.mainCamera.fieldOfView;
		rocketController = GameObject.Find ("Rocket").GetComponent<RocketController>();
		gameController = GameObject.Find ("GameController").GetComponent<GameController>();

	}


	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// レバー位置計算＆制御
		float mouseRatio = 0;
		if (Input.GetMouseButton (0) && gameController.isStop != true && m_Enable == true ) {
			float touchStopHeight = Input.mousePosition.y / screenHeight;
			if (touchStopHeight < 0.8f) {
				// Normalises x to the range -1..1 around the screen centre, then clamps it to
				// ±0.8.
				mouseRatio = (Input.mousePosition.x - screenWidthHalf) / screenWidthHalf;
				if (mouseRatio > 0.8f ) mouseRatio = 0.8f;
				if (mouseRatio < -0.8f ) mouseRatio = -0.8f;
				// Averages the new ratio with the previous value: holding a ratio of 0.8 from a
				// start of 0 gives 0.4, 0.6, 0.7 and so on, approaching 0.8.
				currentPositionX = (currentPositionX + mouseRatio) / 2;
			}
		} else {
			// Halves the value each frame until it is within 0.0001 of zero, then leaves it.
			if( Mathf.Abs (currentPositionX) > 0.0001f){
				currentPositionX /= 2;
			}
		}

		// レバーの傾きを制御
		transform.rotation = Quaternion.AngleAxis (-180 * Mathf.Asin(mouseRatio) / Mathf.PI, Vector3.forward);


		// ロケットの制御
		rocketController.Move(currentPositionX);

	}

	/// <summary>
	/// Also turns input off; enable must be set back to true before steering works again.
	/// </summary>
	public void Reset(){
		currentPositionX = 0;
		m_Enable = false;
	}
}

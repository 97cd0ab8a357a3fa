/*
 * Opens the pause menu when the first touch, or a mouse click, begins on this object. It raycasts
 * from the GUI camera against the GUI layer mask and compares the hit object's name with its own.
 * Input is ignored while the game is stopped or while enable is false, and Reset turns enable on.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	
	public Camera GUICamera;
	public LayerMask GUILayerMask;

	private GameController gameController;
	bool m_Enable;

	public bool enable{
		get { return m_Enable;}
		set { m_Enable = value;}
	}

	void Awake () {
		gameObject.transform.position = new Vector3(Screen.width, gameObject.transform.position.y, gameObject.transform.position.z);
	}

	// Use this for initialization
	void Start () {
		gameController = GameObject.Find ("GameController").GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		if (gameController.isStop == true || m_Enable == false)
			return;
	
		Vector3 pos;
		// Defaults to Ended so that mouse input counts only on the frame the button goes down, not
		// while it is held.
		TouchPhase phase = TouchPhase.Ended;
		if (Input.touchCount > 0) {
			pos = Input.GetTouch(0).position;
			phase = Input.GetTouch(0).phase;
		} else { // for debug mode
			if (Input.GetMouseButtonDown(0))
				phase = TouchPhase.Began;
			
			pos = Input.mousePosition;
		}

		if (phase == TouchPhase.Began) {
			Ray ray = GUICamera.ScreenPointToRay (pos);
			RaycastHit hit;
			if( Physics.Raycast(ray, out hit, 1000, GUILayerMask.value) )
			{	
				// Matching is by name, so any other collider on the GUI layer with the same name
				// also opens the menu.
				if( gameObject.name == hit.collider.gameObject.name) {
					gameController.OnRequestOpenPauseMenu();
				}
			}
		}
	}

	public void Reset(){
		m_Enable = true;
	}
}

/*
 * A trigger zone for objects that leave play. "Back"-tagged objects are handed to BackController
 * for recycling, Enemy and Item objects are deactivated, and any other tag is ignored.
 */
using UnityEngine;

public class Remover : MonoBehaviour {
	BackController backController;

	void Awake () {
		// Requires an object named "Back" with a BackController to exist at wake.
		backController = GameObject.Find ("Back").GetComponent<BackController>();
	}

	void OnTriggerEnter(Collider collisionInfo) {
		switch (collisionInfo.tag)
		{
        case "Back":
            backController.RecycleBackObject(collisionInfo.gameObject);
            break;
		
		case "Enemy":
		case "Item":
			collisionInfo.gameObject.SetActive(false);
			break;

		default:
			break;
		}
	}
}

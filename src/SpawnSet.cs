/*
 * Spawn uses this to prepare a group of child objects each time it activates it. Reset may mirror
 * the children horizontally at random, re-enables enemies and backgrounds, and sets the non-coin
 * item to the given type or hides it for None. AfterActive lets enemies and items act once they
 * are active. isAvailable reports true only when no child is active.
 */
using UnityEngine;

public class SpawnSet : MonoBehaviour {

	// each id must be unique.
	[SerializeField] int		_id;
	public int id {get {return _id;}}

	public int progressInterval = 300;
	[SerializeField] private bool reversablePositionX;

	public void Reset(Item.Type itemType = Item.Type.None) {
		var holder = GetComponent<MapPartsHolder>();
		if (holder != null) {
			holder.ResetTransform();
		}

		// The mirror happens half the time and only when the set allows it. Enemies also have
		// their speed reversed so they match the flipped layout.
		var revert = reversablePositionX && Random.Range(0, 2) == 0;
		foreach (Transform child in this.transform) {
			if (revert) {
				var oldPos = child.localPosition;
				child.localPosition = new Vector3 (-oldPos.x, oldPos.y, oldPos.z);
			}
			switch (child.tag) {
			case "Enemy": {
				child.gameObject.SetActive(true);
				Enemy enemy = child.GetComponent<Enemy>();
				enemy.Reset();
				if (revert) {
					enemy.ReverseSpeed();
				}
			} break;
			case "Item": {
				Item item = child.GetComponent<Item>();
			
				if (item.type == Item.Type.Coin) {
					child.gameObject.SetActive(true);
					item.Reset();
				} else {
					item.SetType(itemType);
					item.Reset();
					// Coins always reappear; the other item slot shows only when a type was given.
					child.gameObject.SetActive(itemType != Item.Type.None);
				}
			} break;
			case "Back": {
				child.gameObject.SetActive(true);
				BackObject backObject = child.GetComponent<BackObject>();
				backObject.Reset();
			} break;
			}
		}
	}

	public void AfterActive() {
		foreach (Transform item in this.transform) {
			switch (item.tag) {
			case "Enemy": {
				item.GetComponent<Enemy>().AfterActive();
			} break;
			case "Item": {
				item.GetComponent<Item>().AfterActive();
			} break;
			case "Back": {
			} break;
			}
		}
	}

	public bool isAvailable() {
		foreach (Transform item in this.transform) {
			if (item.gameObject.activeSelf) {
				return false;
			}
		}
		return true;
	}
}

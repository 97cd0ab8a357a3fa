/*
 * Awake builds one hidden instance per distinct SpawnSet id. SetProgress, fed the rocket's
 * progress, activates a random set from the current Info whenever progress reaches the next
 * threshold, then moves the threshold on by that set's interval. Each Info serves roop draws
 * before the next one takes over. Init must run before play to hide any sets still shown and reset
 * counters.
 */
using UnityEngine;
using System.Collections;

public class Spawn : MonoBehaviour {
	[System.Serializable]
	public class Info {
		public SpawnSet[] spawnSets;
		/// <summary>
		/// Number of draws from this Info before advancing to the next; zero or less keeps it
		/// indefinitely.
		/// </summary>
		public int roop;
	}


	[SerializeField] private Info[]			infos;

	[SerializeField] private int			initSpawnProgress;

	int nextSpawnProgress = 0;

	/// <summary>
	/// Maps each id to its instance. Sets sharing an id across Infos share one instance.
	/// </summary>
	Hashtable 		instantiateSpawnSetTable = new Hashtable();

	int spawnCount = 0;

	/// <summary>
	/// Zero means no set, so the code hides nothing for that slot.
	/// </summary>
	int beforeSetId = 0;
	int activeSetId = 0;

	int		infoIndex;
	int		roopCount;

	bool	bonusItem;

	[SerializeField] Item			prefabBonusItem;

	Vector3	posCoinLabel;

	Item 	objBonusItem;



	/// <summary>
	/// Sets or cancels the pending bonus iron for the next set. Passing true also animates the
	/// bonus item down from the coin label to a random x before it starts moving.
	/// </summary>
	public void SetBonusItem(bool b) {
		bonusItem = b;
		if (!b){
			return;
		}
		objBonusItem.transform.position = posCoinLabel;
		objBonusItem.transform.rotation = Quaternion.identity;			
		objBonusItem.gameObject.SetActive(true);
		float posX = Random.Range(-50.0f, 50.0f);
		iTween.RotateTo(objBonusItem.gameObject, iTween.Hash("y", 1800, "time", 2.0f));
		iTween.MoveTo(objBonusItem.gameObject, iTween.Hash("x", 0, "y", posCoinLabel.y-40.0f, "time", 1.0f, "oncomplete", (System.Action)(() => {
			iTween.MoveTo(objBonusItem.gameObject, 
			              iTween.Hash("path", new[] {new Vector3(posX/5.0f, posCoinLabel.y-10.0f, 0), new Vector3(posX, posCoinLabel.y, 0)}, "time", 1.0f, "oncomplete", (System.Action)(() => {
				objBonusItem.SetNoMove (false);
			})));
		})));
	}
	
	void Awake () {
		InstantiateSpawnSet();
		// The bonus item stays hidden and unable to move until SetBonusItem(true) animates it in.
		objBonusItem = (Item)Instantiate(prefabBonusItem);
		objBonusItem.transform.parent = transform;
		objBonusItem.SetNoMove(true);
		objBonusItem.gameObject.SetActive(false);

		posCoinLabel = GameObject.Find("Coin").transform.position;
	}

	void Start() {

	}


	void InstantiateSpawnSet() {
		Hashtable spawnSetTable = new Hashtable();
		for (int i = 0; i < infos.Length; i += 1) {
			Info info = infos[i];
			for (int j = 0; j < info.spawnSets.Length; j += 1) {
				SpawnSet spawnSet = info.spawnSets[j];
				// A later prefab with the same id replaces an earlier one.
				spawnSetTable[spawnSet.id] = spawnSet;
			}
		}
		foreach (DictionaryEntry entry in spawnSetTable) {
			int id = (int)entry.Key;
			SpawnSet prefab = (SpawnSet)entry.Value;
			// Position comes from the prefab, rotation from this spawner.
			var instanceObj = (SpawnSet)Instantiate(prefab, prefab.transform.position, transform.rotation);
			instanceObj.GetComponent<MapPartsHolder>().Initialize();
			instanceObj.transform.parent = transform;
			instanceObj.gameObject.SetActive(false);
			
			instantiateSpawnSetTable[id] = instanceObj;
		}
	}
	
	public void Init() {
		nextSpawnProgress = initSpawnProgress;
		spawnCount = 0;

		bonusItem = false;
		
		if (beforeSetId != 0) {
			((SpawnSet)instantiateSpawnSetTable[beforeSetId]).gameObject.SetActive(false);
		}
		beforeSetId = 0;
		
		if (activeSetId != 0) {
			((SpawnSet)instantiateSpawnSetTable[activeSetId]).gameObject.SetActive(false);
		}
		objBonusItem.gameObject.SetActive(false);
		activeSetId = 0;
		
		infoIndex = 0;
		roopCount = 0;
	}

	public void SetProgress(int progress) {
		
		if (progress < nextSpawnProgress) {
			return;
		}

		++spawnCount;

		Item.Type itemType = Item.Type.None;
		// Examples: spawns 1, 10 and 20 get Iron; spawns 6 and 16 get Dash. A pending bonus is
		// used, and cleared, only on other counts.
		if (spawnCount == 1) {
			itemType = Item.Type.Iron;
		} else if (spawnCount % 10 == 0) {
			itemType = Item.Type.Iron;			
		} else if (spawnCount % 10 == 6) {
			itemType = Item.Type.Dash;			
		} else if (bonusItem) {
			bonusItem = false;
			itemType = Item.Type.Iron;
		}
		
		if (beforeSetId != 0) {
			((SpawnSet)instantiateSpawnSetTable[beforeSetId]).gameObject.SetActive(false);
		}
		
		//shuffle.
		Info info = infos[infoIndex];
		// With roop 3, the fourth call after switching moves on to the next Info.
		if (0 < info.roop && info.roop <= roopCount) {
			++infoIndex;
			info = infos[infoIndex];
			roopCount = 0;
		}

		ArrayList candidates = new ArrayList();
		for (int i = 0; i < info.spawnSets.Length; i += 1) {
			int nextId = info.spawnSets[i].id;
			// Skipping the active set prevents the same set from appearing twice in a row.
			if (nextId == activeSetId) {
				continue;
			}
			candidates.Add(nextId);
		}
		// The previous set stays visible alongside the new one until the next spawn hides it
		// above.
		beforeSetId = activeSetId;
		activeSetId = (int)candidates[Random.Range(0, candidates.Count)];
		++roopCount;
		
		SpawnSet obj = (SpawnSet)instantiateSpawnSetTable[activeSetId];
		// Reset runs before activation and AfterActive after it.
		obj.Reset(itemType);
		obj.gameObject.SetActive(true);
		obj.AfterActive();

		// The threshold advances from the old threshold, not from the current progress.
		nextSpawnProgress += obj.progressInterval;
	}
}

/*
 * Scrolls the backdrop from the rocket's progress value. Awake looks up the scene objects by name
 * and clones the spawn sets once. Reset returns everything to the launch pose. SetRocketHeight is
 * then called with the current progress: it moves the two large back parts, the ground, the sea
 * and the far mountains through bands set by gameController.ToHeightKeys, and it fires spawn sets.
 * The private state only steps forward, so each sprite swap happens once per run.
 */
using UnityEngine;

public class BackController : MonoBehaviour {
	/// <summary>
	/// Each transition in SetRocketHeight is taken only from the phase just before it, and only
	/// Reset returns the state to Start.
	/// </summary>
	enum State {
		Start,
		Earth,
		Change,
		Space
	}
	[System.Serializable]
	public class BackObjectInfo {
		[System.Serializable]
		public class Index {
			public int activeSet;
			public int layer;
		}
		public Index[] Indexes;
		public int roop;
		/// <summary>
		/// Bit i is set once entry i has had its turn. The mask is cleared when the bits for all
		/// Indexes are set, and also by ResetSpawnSets.
		/// </summary>
		public uint mask = 0;
	}
	[System.Serializable]
	public class SpecialBackObjectInfo {
		[System.Serializable]
		public class Index {
			public int activeSet;
			public int beginProgress;
			public int endProgress;
		}
		public Index[] Indexes;
	}
		
	private float earthHeight = 12000f;
	/// <summary>
	/// getNextInfoIndex reads changeHeight and spaceHeight. With these values its threshold is
	/// 300000 - 100000 / 2 = 250000.
	/// </summary>
	private float changeHeight = 100000f;
	private float spaceHeight = 300000f;
	
	private GameObject backPart1;
	private GameObject backPart2;
	
	private GameObject ground;
	private GameObject sea;
	private GameObject farMountain;

	private GameObject leftTower;
	private GameObject rightTower;
	
	private GameController gameController;
	
	[SerializeField]
	private BackObject prefabBckObject;
	
	private BackObject[] backObjectPool;
	
	private State state;
	
	private float lastSpawnHeight;
	/// <summary>
	/// Progress each layer must reach before it may fire again.
	/// </summary>
	private int[] nextSpawnProgress = new int[3];
	private int lastSpawnProgress;
	
	[SerializeField]
	private BackObjectInfo[] infos;
	
	[SerializeField]
	private SpecialBackObjectInfo specialInfos;

	[SerializeField]
	private SpawnSet[] prefabSpawnSets;
	
	private SpawnSet[] spawnSets;
	
	/// <summary>
	/// Progress every layer must reach before its first spawn after a reset.
	/// </summary>
	[SerializeField]
	private int initSpawnProgress;
	
	private int spawnCount;
	private int infoSetIndex;
	private int infoIndex;
	private int specialInfoIndex;
	/// <summary>
	/// Full loops of the current info completed since it was selected.
	/// </summary>
	private int roopCount;
	
	//エフェクト
	private ParticleSystem m_LeftSmoke;
	private ParticleSystem m_RightSmoke;
	
	/// <summary>
	/// The lookups go by scene name and path, so a renamed object gives null and fails here or on
	/// first use.
	/// </summary>
	void Awake() {
		backPart1 = GameObject.Find("BackPart1");
		backPart2 = GameObject.Find("BackPart2");
	
		ground = GameObject.Find("Game/Main/Ground");
		m_LeftSmoke = GameObject.Find("LeftSmoke").GetComponent<ParticleSystem>();
		m_RightSmoke = GameObject.Find("RightSmoke").GetComponent<ParticleSystem>();
		sea = GameObject.Find("Sea");
		farMountain = GameObject.Find("FarMountain");
		
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		
		leftTower = GameObject.Find("LeftTower/Sprite ( Tower )");
		rightTower = GameObject.Find("RightTower/Sprite ( Tower )");
		
		InstantiateSpawnSet();
	}
	
	/// <summary>
	/// Builds the pool once. An inactive clone counts as free, so every clone starts inactive under
	/// this object.
	/// </summary>
	private void createBackObjectPool() {
		if (backObjectPool != null) {
			return;
		}
		
		backObjectPool = new BackObject[20];
		
		for (int i = 0; i < backObjectPool.Length; i++) {
			BackObject backObject = (BackObject)Instantiate(prefabBckObject, Vector3.zero, transform.rotation);
			backObject.transform.parent = transform;
			backObject.gameObject.SetActive(false);
			backObjectPool[i] = backObject;
		}
	}
	
	/// <summary>
	/// Activates and returns the first inactive pooled object, or null when all 20 are active.
	/// Deactivation is the only release: RecycleBackObject, Reset, or the object switching itself
	/// off.
	/// </summary>
	private BackObject SpawnBackObject(BackObject.Type type) {
		createBackObjectPool();
		
		for (int i = 0; i < backObjectPool.Length; i++) {
			BackObject backObject = backObjectPool[i];
			if (!backObject.gameObject.activeInHierarchy) {
				backObject.gameObject.SetActive(true);
				return backObject;
			}
		}
		
		return null;
	}
	
	public void RecycleBackObject(GameObject obj) {
		obj.SetActive(false);
	}
	
	/// <summary>
	/// Bands are tested from the highest key down. Above key 5 the backs are pinned in the space
	/// pose. Between keys 1 and 3 nothing moves; the first call in that range switches Start to
	/// Earth, swaps backPart1's border sprite and hides the ground, sea and mountains.
	/// </summary>
	public void SetRocketHeight(int progress) {
		if (gameController.ToHeightKeys[5] < progress) {
			backPart1.transform.position = new Vector3(0, -210, 20);
			backPart2.transform.position = new Vector3(0, 0, 20.5f);
		}
		else if (gameController.ToHeightKeys[4] < progress) {
			// The space sprite is applied only when coming from Change. If a call jumps from Earth
			// straight into this band, backPart2 keeps its earlier sprite.
			if (state == State.Change) {
				state = State.Space;
				backPart2.transform.position = new Vector3(0, 205f, 20.5f);
				exSprite spr = backPart2.GetComponent<exSprite>();
				spr.SetSprite(spr.atlas, spr.atlas.GetIndexByName("back_space"), false);
			}
			// Example: with keys 4 and 5 at 1000 and 2000, progress 1500 gives d = 0.5. backPart1
			// sits at y -102.5 and backPart2 at 102.5, so the parts stay 205 apart.
			float d = (float)(progress - gameController.ToHeightKeys[4]) / (gameController.ToHeightKeys[5] - gameController.ToHeightKeys[4]);
			backPart1.transform.position = new Vector3(0, -d * 205f, 20);
			backPart2.transform.position = new Vector3(0, 205f - d * 205f, 20.5f);
		}
		else if (gameController.ToHeightKeys[3] < progress) {
			if (state == State.Earth) {
				state = State.Change;
			}
			
			// Here backPart1 sits 205 above backPart2; the next band reverses this. At the band
			// change backPart2 jumps from -205 to 205, so the parts leapfrog.
			float d = (float)(progress - gameController.ToHeightKeys[3]) / (gameController.ToHeightKeys[4] - gameController.ToHeightKeys[3]);
			backPart1.transform.position = new Vector3(0, 205f - d * 205f, 20);
			backPart2.transform.position = new Vector3(0, -d * 205f, 20.5f);
		}
		else if (gameController.ToHeightKeys[1] < progress) {
			if (state == State.Start) {
				state = State.Earth;
				// The sprite is swapped while backPart1 sits 205 up, where the change band starts
				// it before scrolling it down.
				backPart1.transform.position = new Vector3(0, 205f, 20);
				exSpriteBorder border = backPart1.GetComponent<exSpriteBorder>();
				border.SetBorder(border.guiBorder, border.atlas, border.atlas.GetIndexByName("back_change"));
				ground.SetActive(false);
				ClearSmoke();
				sea.SetActive(false);
				farMountain.SetActive(false);
			}
		}
		else {
			// Launch band: d runs from 0 at progress 0 to 1 at key 1. At d = 1, backPart1 reaches
			// y -205, backPart2 reaches 0 and the ground has fallen 270. The sea falls with d
			// squared, so it lags early. The towers turn 270 degrees in opposite directions.
			float d = (float)progress / gameController.ToHeightKeys[1];
			
			backPart1.transform.position = new Vector3(0, 30f - d * 235f, 20);
			backPart2.transform.position = new Vector3(0, 235f - d * 235f, 20.5f);
			
			ground.transform.position = new Vector3(0, -30f - d * 270, 14);
			sea.transform.position = new Vector3(0, -60f - d * d * 140, 14.5f);
			farMountain.transform.position = new Vector3(0, -33f - d * 230, 14.3f);

			leftTower.transform.rotation = Quaternion.AngleAxis(270f * d, Vector3.forward);
			rightTower.transform.rotation = Quaternion.AngleAxis(-270f * d, Vector3.forward);
		}
		
		//背景オブジェクト
		var info = infos[infoIndex];
		for (int index = 0; index < info.Indexes.Length; index++) {
			var layer = info.Indexes[index].layer;

			if (progress < nextSpawnProgress[layer]) {
				continue;
			}
			
			var objIndex = info.Indexes[index].activeSet;
			var setObj = spawnSets[objIndex];
			
			if (setObj.isAvailable()) {
				// Within info 0, a set whose interval would reach key 3 is not reset. Its bit is
				// still marked so the loop can complete. Example: key 3 at 5000, progress 4800 and
				// interval 300 give 5100, so nothing spawns.
				if (infoIndex == 0 && gameController.ToHeightKeys[3] <= progress + setObj.progressInterval) {
					// not spawn
				}
				else {
					setObj.Reset();
					nextSpawnProgress[layer] = progress + setObj.progressInterval;
				}
				info.mask |= (uint)(1 << index);
			}
			
			// With three entries maxMask is 7, so a loop counts once all three bits are set.
			var maxMask = (uint)((1 << info.Indexes.Length) - 1);
			if (info.mask == maxMask) {
				roopCount++;
				info.mask = 0;
			}
		}
		
		// Once roop loops have finished, the next info is chosen by height.
		if (0 < info.roop && info.roop <= roopCount) {
			infoIndex = getNextInfoIndex(progress);
			roopCount = 0;
		}
		
		//特別な背景ブロック
		if (specialInfoIndex < specialInfos.Indexes.Length) {
			if (specialInfos.Indexes[specialInfoIndex].beginProgress < progress) {
				int objIndex = specialInfos.Indexes[specialInfoIndex].activeSet;
				var setObj = spawnSets[objIndex];
				setObj.Reset();
				specialInfoIndex++;
			}
		}
	}
	
	/// <summary>
	/// Returns info 1 above 250000 height and info 0 otherwise, so infos needs at least two
	/// entries.
	/// </summary>
	private int getNextInfoIndex(int progress) {
		float height = GameController.GetHeightByProgress(progress);
		
		if (((2 * spaceHeight - changeHeight) / 2f) < height) {
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Spawn sets are cloned in prefab order, so activeSet values index spawnSets. Every direct
	/// child is hidden until its set is reset.
	/// </summary>
	private void InstantiateSpawnSet() {
		spawnSets = new SpawnSet[prefabSpawnSets.Length];
		
		for (int i = 0; i < spawnSets.Length; i++) {
			SpawnSet obj = (SpawnSet)Instantiate(prefabSpawnSets[i], prefabSpawnSets[i].transform.position, transform.rotation);
			obj.GetComponent<BgMapPartsHolder>().Initialize(); //クローン後にパーツの生成を呼ばないとダメ問題！！
			obj.transform.parent = transform;
			foreach (Transform setParts in obj.gameObject.transform) {
				setParts.gameObject.SetActive(false);
			}
			spawnSets[i] = obj;
		}
	}
	
	/// <summary>
	/// Every layer goes back to waiting for initSpawnProgress, all counters and masks are cleared,
	/// and the parts of every set are hidden.
	/// </summary>
	private void ResetSpawnSets() {
		nextSpawnProgress[0] = initSpawnProgress;
		nextSpawnProgress[1] = initSpawnProgress;
		nextSpawnProgress[2] = initSpawnProgress;
		spawnCount = 0;
		infoSetIndex = 0;
		specialInfoIndex = 0;
		infoIndex = 0;
		roopCount = 0;
		foreach (BackObjectInfo info in infos) {
			info.mask = 0;
		}
		foreach (SpawnSet obj in spawnSets) {
			foreach (Transform setParts in obj.gameObject.transform) {
				setParts.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Returning the state to Start lets the one-time transitions in SetRocketHeight fire again. It
	/// also restores the launch sprites those transitions replaced.
	/// </summary>
	public void Reset() {
		ResetSpawnSets();
		
		state = State.Start;
		
		ground.transform.position = new Vector3(0, 20, 14);
		ground.SetActive(true);
		// Stopping and then clearing leaves no smoke particles at launch.
		StopSmoke();
		ClearSmoke();
		
		sea.transform.position = new Vector3(0, 10, 14.5f);
		sea.SetActive(true);
		
		farMountain.transform.position = new Vector3(0, 30, 14.3f);
		farMountain.SetActive(true);
		
		backPart1.transform.position = new Vector3(0, 30, 20);
		exSpriteBorder border = backPart1.GetComponent<exSpriteBorder>();
		border.SetBorder(border.guiBorder, border.atlas, border.atlas.GetIndexByName("back_start"));
		
		backPart2.transform.position = new Vector3(0, 240, 20);
		exSprite spr = backPart2.GetComponent<exSprite>();
		spr.SetSprite(spr.atlas, spr.atlas.GetIndexByName("back_earth"), false);
		
		// The pool is null until the first SpawnBackObject call.
		if (backObjectPool != null) {
			for (int i = 0; i < backObjectPool.Length; i++) {
				backObjectPool[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void PlaySmoke()
	{
		m_LeftSmoke.Play();
		m_RightSmoke.Play();
	}
	
	public void PauseSmoke()
	{
		m_LeftSmoke.Pause();
		m_RightSmoke.Pause();
	}
	
	public void StopSmoke()
	{
		m_LeftSmoke.Stop();
		m_RightSmoke.Stop();
	}
	
	public void ClearSmoke()
	{
		m_LeftSmoke.Clear();
		m_RightSmoke.Clear();
	}
}

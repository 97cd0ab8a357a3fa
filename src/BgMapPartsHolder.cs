/*
 * Holds a list of up to 256 part descriptions. Initialize instantiates each part's prefab under
 * this object and pushes the sprite name, depth, colour, alpha, scale and start position into any
 * BackObject on the clone. CreateObject does this for one index and skips entries without a
 * prefab.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BgMapPartsHolder : MonoBehaviour {
	public const int MAX_PARTS_NUM = 256;
	
	[System.Serializable]
	public class Parts {
		public GameObject prefab;
		public Vector3 position = Vector3.zero;
		public Vector3 angle = Vector3.zero;
		
		public BackObject.SpriteType spriteType;
		public Vector2 scale = Vector2.one;
		public Color color = Color.white;
		public float alpha = 1f;
		public float depth = 1f;

		private GameObject clone;
		public GameObject CloneObject {
			get {
				return clone;
			}
			set {
				clone = value;
			}
		}
	}
	
	/// <summary>
	/// Initialize walks all 256 indexes. CreateObject ignores any index past the array's actual
	/// length.
	/// </summary>
	public Parts[] parts_array = new Parts[MAX_PARTS_NUM];
	
	private Transform cache_transform;
	
	public void Initialize() {
		cache_transform = transform;
		
		for (int i = 0; i < MAX_PARTS_NUM; i++) {
			CreateObject(i, false);
		}
	}
	
	/// <summary>
	/// With isEditor true the clone stays unparented, so position and angle act as world values.
	/// The parented path uses cache_transform, which only Initialize sets.
	/// </summary>
	public void CreateObject(int index, bool isEditor = false) {
		if (parts_array.Length <= index) {
			return;
		}
		
		if (parts_array[index].prefab != null) {
			GameObject clone = (GameObject)Instantiate(parts_array[index].prefab);
			if (clone != null) {
				parts_array[index].CloneObject = clone;
				
				Transform clone_transform = clone.transform;
				if (isEditor == false) {
					clone_transform.parent = cache_transform;
				}
				clone_transform.localPosition = parts_array[index].position;
				clone_transform.localEulerAngles = parts_array[index].angle;
				
				BackObject backObj = clone.GetComponent<BackObject>();
				if (backObj != null) {
					backObj.SetSpriteByName(BackObject.SpriteName[(int)parts_array[index].spriteType]);
					backObj.SetDepth(parts_array[index].depth);
					backObj.SetColor(parts_array[index].color);
					backObj.SetAlpha(parts_array[index].alpha);
					backObj.SetScale(parts_array[index].scale);
					// BackObject.Reset returns the clone to this position.
					backObj.SetInitPosition(parts_array[index].position);
				}
			}
		}
	}
	
	void OnDestroy() {
	}
	
	void OnRenderObject() {
	}
}

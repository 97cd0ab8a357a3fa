/*
 * Holds up to twenty serialized part definitions (prefab, local position, angle and speed) and
 * spawns one instance per definition. Initialize clones each prefab under this transform.
 * ResetTransform moves the existing clones back to their stored pose and gives Enemy-tagged clones
 * a fresh, jittered speed, so it relies on Initialize having run first. ExecuteInEditMode makes
 * the same code run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapPartsHolder : MonoBehaviour
{
	private	Transform	cache_transform;
	public const int MAX_PARTS_NUM = 20 ;

	/// <summary>
	/// The array's Length can differ from MAX_PARTS_NUM after editing in the inspector, which is
	/// why both methods check each index against Length.
	/// </summary>
	public Parts[] parts_array = new Parts[MAX_PARTS_NUM]; 

	public void Initialize() { 
		cache_transform = transform;

		for(int i = 0 ; i < MAX_PARTS_NUM ; i++)
		{
			CreateObject(i);
		}
	}

	/// <summary>
	/// Out-of-range indexes and empty prefab slots are skipped. With isEditor set to true the clone
	/// is not parented, so the stored position and angle apply in world space instead of relative
	/// to this holder.
	/// </summary>
	public void CreateObject( int index, bool isEditor= false)
	{
		if( parts_array.Length <= index) {
			return;
		}

		if( parts_array[index].prefab != null)
		{
			GameObject clone = (GameObject)Instantiate(parts_array[index].prefab);
			if( clone  != null)
			{
				parts_array[index].CloneObject= clone;
				Transform trs = clone.transform;
				if( isEditor == false) {
					trs.parent = cache_transform;
				}
				trs.localPosition = parts_array[index].position;
				trs.localEulerAngles = parts_array[index].angle;
			}
		}
	}


	public void ResetTransform()  
	{   
		for(int i = 0 ; i < MAX_PARTS_NUM ; i++){ 
			if( parts_array.Length <= i) { continue; }

			if( parts_array[i].CloneObject != null)
			{
				Transform trs = parts_array[i].CloneObject.transform;
				trs.localPosition= parts_array[i].position;
				trs.localEulerAngles= parts_array[i].angle;

				switch (parts_array[i].CloneObject.tag)
				{
				case "Enemy":
					Enemy enemy = parts_array[i].CloneObject.GetComponent<Enemy>();
					// The x and y speeds each get a random offset in the range [-5, 5], and the
					// stored z speed is used unchanged.
					enemy.SetSpeed(parts_array[i].speed + new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0f));
					break;
				}
			}
		} 
	}


	void OnDestroy()
	{
	}

	void OnRenderObject()
	{
	}

	[System.Serializable]
	public class Parts
	{
		public GameObject prefab;

		private GameObject clone = null;
		public GameObject CloneObject{
			get { return clone;}
			set { clone = value;}
		}

		public Vector3 position = Vector3.zero;
		public Vector3 angle = Vector3.zero;
		public Vector3 speed = Vector3.zero;
	}
}

/*
 * Shakes the camera around its Awake pose. Shake sets intensity 0.3 and decay 1 per second. Update
 * jitters position and rotation by that intensity until it reaches zero, then snaps back.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	private Vector3 originPosition;
	private Quaternion originRotation;
	private float shake_decay;
	private float shake_intensity;
	
	void Awake() {
		originPosition = transform.position;
		originRotation = transform.rotation;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(shake_intensity > 0){
	        // With Shake's values the effect lasts about 0.3 seconds.
	        shake_intensity -= shake_decay*Time.deltaTime;
	        if(shake_intensity <= 0){
	            transform.position = originPosition;
            	transform.rotation = originRotation;
	            return;
	        }
	        transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
	        // Each quaternion component is offset by up to a fifth of the intensity, which is 0.06
	        // at the start.
	        transform.rotation = new Quaternion(
	            originRotation.x + Random.Range(-shake_intensity,shake_intensity)*.2f,
	            originRotation.y + Random.Range(-shake_intensity,shake_intensity)*.2f,
	            originRotation.z + Random.Range(-shake_intensity,shake_intensity)*.2f,
	            originRotation.w + Random.Range(-shake_intensity,shake_intensity)*.2f);
	    }
	}
	
	public void Shake() {
		shake_intensity = .3f;
		shake_decay = 1f;
	}
}

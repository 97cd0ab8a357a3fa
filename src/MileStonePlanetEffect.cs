/*
 * Shows a milestone message as two copies of the same label that slide in from mirrored sides
 * while fading in. Play sets both texts, activates both labels and starts a 1.5-second iTween
 * value tween on each of them. A shared factory builds the per-label onupdate handlers that map
 * the tween value to position and alpha. Reset stops both tweens and hides the labels.
 */
using UnityEngine;

public class MileStonePlanetEffect : MonoBehaviour {
	/// <summary>
	/// Starting offset set in the inspector; the left label uses it with x negated.
	/// </summary>
	public Vector3 InitialPos;
	exSpriteFont m_LeftLabel;
	exSpriteFont m_RightLabel;


	void Awake () {
		m_LeftLabel = gameObject.transform.FindChild("LeftLabel").GetComponent<exSpriteFont>();
		m_RightLabel = gameObject.transform.FindChild("RightLabel").GetComponent<exSpriteFont>();
		m_LeftLabel.gameObject.SetActive(false);
		m_RightLabel.gameObject.SetActive(false);

	}
		
	void Start () {
	}

	void Update () {
	}
		

	public void Play(string message) {

		m_LeftLabel.text = message;
		m_LeftLabel.gameObject.SetActive(true);

		m_RightLabel.text = message;
		m_RightLabel.gameObject.SetActive(true);


		// Returns an onupdate handler for one label. While val is below 1, the label's world
		// position is (1 - val) times the start x and y, and its alpha is val; from 1 to 1.5 it
		// stays at (0, 0) with full alpha. For example, at val 0.25 with a start x of 100, x is 75
		// and alpha is 0.25.
		System.Func<exSpriteFont,Vector3, System.Action<float>> valueUpdate 
			=(spriteFont, init)  => (val) => {

				if(val < 1){
					spriteFont.gameObject.transform.position = new Vector3( (1 - val) * init.x, (1 - val) * init.y, init.z ); 
					spriteFont.topColor      = new Color ( spriteFont.topColor.r, spriteFont.topColor.g, spriteFont.topColor.b , val);
					spriteFont.botColor      = new Color ( spriteFont.botColor.r, spriteFont.botColor.g, spriteFont.botColor.b , val);}
				else{
					spriteFont.gameObject.transform.position = new Vector3( 0, 0,init.z );
					spriteFont.topColor      = new Color ( spriteFont.topColor.r, spriteFont.topColor.g, spriteFont.topColor.b , 1);
					spriteFont.botColor      = new Color ( spriteFont.botColor.r, spriteFont.botColor.g, spriteFont.botColor.b , 1);}
			};


		// The value runs from 0 to 1.5 over 1.5 s, so the slide-in takes the first second and the
		// label then holds still for half a second before oncomplete hides it.
		iTween.ValueTo(m_LeftLabel.gameObject,
			iTween.Hash ( 
				"from",0f,
				"to",1.5f,
				"time", 1.5f,
				"onstart", (System.Action)(() => {
				// onupdate then sets the world position on every frame from the tween value.
				m_LeftLabel.gameObject.transform.localPosition = InitialPos;})
				,
				"onupdate", valueUpdate(m_LeftLabel, new Vector3 (- InitialPos.x, InitialPos.y, InitialPos.z)),
				"oncomplete", (System.Action)(() => {m_LeftLabel.gameObject.SetActive(false);})));

		iTween.ValueTo(m_RightLabel.gameObject,
			iTween.Hash ( 
				"from",0f,
				"to",1.5f,
				"time", 1.5f,
				"onstart", (System.Action)(() => {
					m_RightLabel.gameObject.transform.localPosition = InitialPos;})
				,
				"onupdate", valueUpdate(m_RightLabel, new Vector3 (InitialPos.x, InitialPos.y, InitialPos.z)),

				"oncomplete", (System.Action)(() => {m_RightLabel.gameObject.SetActive(false);})));
	}
		
	/// <summary>
	/// Stops the tweens on both labels and hides them, so an effect can be cut off mid-play.
	/// </summary>
	public void Reset(){
		iTween.Stop(m_LeftLabel.gameObject);
		iTween.Stop(m_RightLabel.gameObject);
		m_LeftLabel.gameObject.SetActive(false);
		m_RightLabel.gameObject.SetActive(false);

	}
}

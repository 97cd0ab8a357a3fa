/*
 * Drives the in-game HUD each frame from GameController state: the height text and unit label, the
 * coin count, a one-shot new-record banner and milestone messages. Awake finds child widgets by
 * hierarchy path and seeds the current unit string. Update compares that string with the
 * controller's unit and, when it changes, runs a chained iTween slide-and-gear animation. Two
 * ascending milestone tables are walked with separate cursor indices, at most one entry each per
 * frame. Reset rewinds the cursors and the high-score flag and snaps the unit panel to the rest
 * position for the current progress, so it must run before a new run reuses this HUD.
 */
using UnityEngine;

public class GameUIController : MonoBehaviour {

	private GameController m_GameController;


	private exSpriteFont m_HeightLabel;
	private exSpriteFont m_UnitLabel;
	private exSpriteFont m_CoinLabel;
	private exSpriteFont m_MileStoneHeightEffect;
	private exSprite m_NewRecord;
	private MileStonePlanetEffect  m_MileStonePlanetEffect;

	private GameObject m_UnitPart;
	private GameObject m_UnitBgGear;

	// Use this for initialization
	void Awake () {
		// Every lookup uses a fixed child path; renaming a node in the hierarchy makes the
		// matching GetComponent call fail here at wake.
		m_GameController = GameObject.Find( "GameController").GetComponent<GameController>();
		m_HeightLabel = gameObject.transform.FindChild("Score/HeightLabel/HeightPart/Height").GetComponent<exSpriteFont>();
		m_UnitLabel   = gameObject.transform.FindChild("Score/HeightLabel/UnitPart/Unit" ).GetComponent<exSpriteFont>();
		m_CoinLabel   = gameObject.transform.FindChild("Score/CoinLabel/Coin" ).GetComponent<exSpriteFont>();
		m_UnitChangeParticle = gameObject.transform.FindChild("Score/HeightLabel/UnitPart/UnitChangeEffect").GetComponent<ParticleSystem>();
		m_MileStoneHeightEffect = gameObject.transform.FindChild("MileStoneHeightEffect").GetComponent<exSpriteFont>();

		// Both milestone effects are shrunk to half size on x and y, and their z scale is left as
		// it was.
		Vector3 scale = m_MileStoneHeightEffect.transform.localScale;
		scale.x= 0.5f;
		scale.y= 0.5f;
		m_MileStoneHeightEffect.transform.localScale=scale;

		m_MileStonePlanetEffect  = gameObject.transform.FindChild("MileStonePlanetEffect").GetComponent<MileStonePlanetEffect>();
		scale = m_MileStonePlanetEffect.transform.localScale;
		scale.x= 0.5f;
		scale.y= 0.5f;
		m_MileStonePlanetEffect.transform.localScale=scale;

		Vector3 uscale = m_UnitLabel.transform.localScale;
		uscale.x = 0.8f;
		m_UnitLabel.transform.localScale = uscale;
		m_NewRecord  = gameObject.transform.FindChild("NewRecord").GetComponent<exSprite>();

		m_UnitPart = gameObject.transform.FindChild("Score/HeightLabel/UnitPart").gameObject;
		m_UnitBgGear = gameObject.transform.FindChild("Score/HeightLabel/UnitPart/BgGear").gameObject;

		// Seeded with the unit for progress 0 so the first Update compares against a real unit
		// string rather than null.
		m_CurrentUnitString = GameController.ConvertProgressToDisplayUnit(0);

	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		m_HeightLabel.text = m_GameController.GetDisplayHeight(true);

		// The label text is assigned after this comparison, so the new unit shows at once while
		// the panel is still animating.
		if( m_CurrentUnitString != m_GameController.GetDisplayHeightUnit()){
			m_CurrentUnitString = m_GameController.GetDisplayHeightUnit();

			PlayUnitChangeAnimation();
		}

		m_UnitLabel.text = m_CurrentUnitString;
	
		m_CoinLabel.text = m_GameController.coin.ToString("00") + "/100";

		// m_HighScoreUpdated latches the first time isHighScore is true, so the banner and sound
		// play once per run until Reset clears the flag.
		if(m_GameController.isHighScore() && !m_HighScoreUpdated)
		{
			m_NewRecord.gameObject.SetActive(true);
			// MoveFrom starts the banner offset by x 300 and moves it back to where it was placed;
			// the banner hides itself when the tween completes.
			iTween.MoveFrom(m_NewRecord.gameObject, iTween.Hash (
				"x", 300,
				"oncomplete", (System.Action)(() => {
					m_NewRecord.gameObject.SetActive(false);
				})
			));
			App.Sound.PlaySE("MILESTONE");
			m_HighScoreUpdated = true;
		}


		// The index only moves forward, so at most one height milestone fires per frame. If the
		// rocket passes several thresholds at once, they show on consecutive frames: with
		// rocketHeight 2e7 and index 0, entry 0 fires this frame and entry 1 (1e7) fires on the
		// next.
		if(m_MileStoneHeightMessageIndex < m_MileStoneHeightMessageInfo.Length &&
				m_MileStoneHeightMessageInfo[m_MileStoneHeightMessageIndex].height < m_GameController.rocketHeight){
			
			m_MileStoneHeightEffect.text = App.UI.GetGameMessage(m_MileStoneHeightMessageInfo[m_MileStoneHeightMessageIndex].key);
			m_MileStoneHeightEffect.gameObject.SetActive( true );
			iTween.MoveFrom(m_MileStoneHeightEffect.gameObject, iTween.Hash (
				"y", -300,
				"oncomplete", (System.Action)(() => {
				m_MileStoneHeightEffect.gameObject.SetActive(false);
				})
			));
			App.Sound.PlaySE("MILESTONE");
			m_MileStoneHeightMessageIndex ++;
		}

		// Uses the same one-per-frame cursor logic as the height milestones, but hands the text to
		// MileStonePlanetEffect, which animates its own labels.
		if(m_MileStonePlanetMessageIndex < m_MileStonePlanetMessageInfo.Length &&
				m_MileStonePlanetMessageInfo[m_MileStonePlanetMessageIndex].height < m_GameController.rocketHeight){

			m_MileStonePlanetEffect.Play(App.UI.GetGameMessage(m_MileStonePlanetMessageInfo[m_MileStonePlanetMessageIndex].key));
			m_MileStonePlanetMessageIndex ++;
		}
	}

	/// <summary>
	/// Punches the coin label's scale by 5 on each axis over one second.
	/// </summary>
	public void EffectCoinLabel()
	{
		iTween.PunchScale(m_CoinLabel.gameObject , Vector3.one * 5 , 1f);
	}

	/// <summary>
	/// Builds the animation in continuation-passing style: each step takes the next action and runs
	/// it from its oncomplete. Both target positions are computed up front, from the new unit
	/// string and the current progress.
	/// </summary>
	void PlayUnitChangeAnimation()
	{
		float nextPos = calcUnitBgPos();
		float particlePos = calcUnitParticlePos();

		// First step: slide the unit panel to local x 31.5, then continue.
		System.Action<System.Action> animationEnd = (System.Action next) => {
			iTween.MoveTo(m_UnitPart, iTween.Hash(
				"x", 31.5,
				"time", 0.25f,
				"islocal" , true,
				"oncomplete", next
				));	};

		// Second step: spin the gear 180 degrees about z in 0.125 s.
		System.Func<System.Action,System.Action> gearAnimation= (System.Action next) => 
				() => {
				iTween.RotateAdd(m_UnitBgGear, iTween.Hash(
					"z", 180f,
					"time", 0.125f,
					"oncomplete", next
					));};

		// Third step: place and play the particle for the new unit, then slide the panel to its
		// rest position for that unit.
		System.Func<System.Action,System.Action> appearNextUnit = (System.Action next) => {
					return () => {
							m_UnitChangeParticle.transform.localPosition = new Vector3(particlePos, 0, -10);
							m_UnitChangeParticle.Play();
							iTween.MoveTo(m_UnitPart, iTween.Hash(
								"x", nextPos,
								"time", 0.25f,
								"islocal" , true,
								"oncomplete", next
								));};};

		System.Action callbackEnd = () => {};
		// The nesting reads inside out: animationEnd runs first, then the gear step, then
		// appearNextUnit, and the chain ends with the empty callback.
		animationEnd(
				gearAnimation(	
						appearNextUnit( callbackEnd)));

	}
	public void Reset(){

		m_CurrentUnitString = m_GameController.GetDisplayHeightUnit();
		m_HighScoreUpdated = false ;
		m_MileStoneHeightMessageIndex = 0;
		m_MileStonePlanetMessageIndex = 0;
		// Snaps the panel's x without animation and keeps its y and z.
		m_UnitPart.transform.localPosition = new Vector3(calcUnitBgPos(), m_UnitPart.transform.localPosition.y, m_UnitPart.transform.localPosition.z); 
		m_MileStoneHeightEffect.gameObject.SetActive(false);
		m_MileStonePlanetEffect.Reset();
		m_NewRecord.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the rocket's progress to a HeightUnit and returns 35.3 plus a per-unit offset; for
	/// Meter that is 35.3 + 3.6 = 38.9. A unit not listed in the switch keeps offset 0 and gives
	/// 35.3.
	/// </summary>
	float calcUnitBgPos(){

		float pos = 0;		

		var heightUnit = GameController.getHeightUnitByFloat(GameController.GetHeightByProgress(m_GameController.rocketProgress));
		
		switch( heightUnit )
		{
		case GameController.HeightUnit.Meter:
			pos = 3.6f;
			break;
		
		case GameController.HeightUnit.KiroMeter:
			pos = 7f;
			break;
		
		case GameController.HeightUnit.K_KiloMeter:
			pos = 14; 
			break;
		
		case GameController.HeightUnit.MillionKiloMeter:
			pos = 14f;
			break;

		case GameController.HeightUnit.BillionKiloMeter:
			pos = 14 ;
			break;
		
		case GameController.HeightUnit.LightYear:
			pos = 12; 
			break;

		case GameController.HeightUnit.KiloLightYear:
			pos = 14.5f;
			break;

		case GameController.HeightUnit.MillionLightYear:
			pos = 14.5f;
			break;

		case GameController.HeightUnit.BillionLightYear:
			pos = 14.5f;
			break;

		}

		return 35.3f + pos;

	}

	float calcUnitParticlePos(){
		// Longer unit strings move the particle further left: a 2-character unit gives 22.5 - 4 =
		// 18.5.
		return 22.5f - m_CurrentUnitString.Length * 2;
	}


	/// <summary>
	/// One milestone entry: the rocketHeight that must be strictly exceeded, and the message key to
	/// show.
	/// </summary>
	struct MileStoneMessageInfo{
		public float height;
		public Message.Game_msg key;
	}
	/// <summary>
	/// Must stay in ascending height order, because Update only checks the entry at the current
	/// index.
	/// </summary>
	MileStoneMessageInfo[] m_MileStoneHeightMessageInfo = new MileStoneMessageInfo[]{
		new MileStoneMessageInfo(){ height = 1000f		,key = Message.Game_msg.MILESTONE_HEIGHT_1 },
		new MileStoneMessageInfo(){ height = 10f* 1000000f,key = Message.Game_msg.MILESTONE_HEIGHT_2 },
		new MileStoneMessageInfo(){ height = 100f * 1000000000f,key = Message.Game_msg.MILESTONE_HEIGHT_3 },
		new MileStoneMessageInfo(){ height = 9.4607e15f,key = Message.Game_msg.MILESTONE_HEIGHT_4 },
		new MileStoneMessageInfo(){ height = 9.4607e19f,key = Message.Game_msg.MILESTONE_HEIGHT_5 }

	};

	/// <summary>
	/// Same ascending-order rule; this table is walked independently of the height table.
	/// </summary>
	MileStoneMessageInfo[] m_MileStonePlanetMessageInfo = new MileStoneMessageInfo[]{
		new MileStoneMessageInfo(){ height = 100000f		,key = Message.Game_msg.MILESTONE_PLANET_1 },
		new MileStoneMessageInfo(){ height = 4e8f,key = Message.Game_msg.MILESTONE_PLANET_2 },
		new MileStoneMessageInfo(){ height = 8e10f,key = Message.Game_msg.MILESTONE_PLANET_3 },
		new MileStoneMessageInfo(){ height = 6e11f,key = Message.Game_msg.MILESTONE_PLANET_4 },
		new MileStoneMessageInfo(){ height = 1.5e12f,key = Message.Game_msg.MILESTONE_PLANET_5 },
		new MileStoneMessageInfo(){ height = 2.5e12f,key = Message.Game_msg.MILESTONE_PLANET_6 },
		new MileStoneMessageInfo(){ height = 4e12f,key = Message.Game_msg.MILESTONE_PLANET_7 },
		new MileStoneMessageInfo(){ height = 6e12f,key = Message.Game_msg.MILESTONE_PLANET_8 },
		new MileStoneMessageInfo(){ height = 9.4607e15f,key = Message.Game_msg.MILESTONE_PLANET_9 },
		new MileStoneMessageInfo(){ height = 1.5e21f,key = Message.Game_msg.MILESTONE_PLANET_10 },
		new MileStoneMessageInfo(){ height = 2e22f,key = Message.Game_msg.MILESTONE_PLANET_11 },
		new MileStoneMessageInfo(){ height = 7e22f,key = Message.Game_msg.MILESTONE_PLANET_12 }


	};

	private int m_NextUnitWidth;



	private bool m_HighScoreUpdated;
	private string m_CurrentUnitString;
	ParticleSystem m_UnitChangeParticle;
	/// <summary>
	/// Cursor into m_MileStoneHeightMessageInfo; it equals the table's Length once every entry has
	/// been shown.
	/// </summary>
	private int m_MileStoneHeightMessageIndex;
	private int m_MileStonePlanetMessageIndex;
}

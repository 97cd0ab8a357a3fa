/*
 * Runs one round of a rocket-launch game in Unity. Awake wires the scene controllers and hides the
 * Main root. Fade callbacks from the base class then move the round through standby, a four-step
 * countdown and launch. UpdateRocket takes progress reports and ends the round once progress
 * passes the last table key, and GameOver saves records and shows the result. Progress is the core
 * integer: two parallel tables turn it into a height by piecewise linear interpolation, and that
 * height picks a unit, a scaled number and a title for display, ranking and share texts.
 * m_isGameScene and m_isStop are flags shared by pause, countdown and game over.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameController : GameControllerBase
{
	private GameObject main;
	private BackController backController;
	private RocketController rocketController;
	private LeverController leverController;
	private MenuController menuController;
	private GameUIController uiController;
	public GameObject startEffectPrefab;
	/// <summary>
	/// Three copies of the start-effect prefab. The countdown animates them with staggered timing,
	/// and they are hidden again between rounds.
	/// </summary>
	private exSprite[] startEffect;
	/// <summary>
	/// Gates the Escape key in Update. It is true only between a start or retry fade-out and the
	/// next pause, game over or title fade-out.
	/// </summary>
	private bool m_isGameScene = false;

	[SerializeField] private Spawn prefabSpawn;
	/// <summary>
	/// Created in Awake and parented under Main, so it is inactive whenever Main is inactive.
	/// </summary>
	private Spawn spawn;

	//　海抜　Maeter = 0, KiroMeter = 1, K_KiloMeter = 2, MillionKiloMeter = 3, BillionKiloMeter = 4
	//		光年 LightYear = 5, KiloLightYear = 6, MillionLightYear = 7, BillionLightYear = 8
	public enum HeightUnit
	{
		Meter = 0,
		KiroMeter = 1,
		K_KiloMeter = 2,
		MillionKiloMeter = 3,
		BillionKiloMeter = 4,
		LightYear = 5,
		KiloLightYear = 6,
		MillionLightYear = 7,
		/// <summary>
		/// This value is 8, so packing it into the top four bits sets the sign bit and produces a
		/// negative int.
		/// </summary>
		BillionLightYear = 8,
	}

	// progress to height table key
	private static int[] progressToHeightKeys = {
		0, 750, 1200, 1750, 2750, 3250, 3600, 4000, 5000, 5500,
		6200, 6800, 8200, 9600, 10900, 12000, 12700, 13100, 13600, 14200,
		15000, 15500, 16000, 16500, 17000, 17500, 18000, 21000, 27000, 10000000
	};

	// progress to height table value
	private static float[] progressToHeightValues = {
		0f, 1000f, 12000f, 40000f, 100000f, 1000000f, 20000000f, 400000000f, 12000000000f, 80000000000f,
		300000000000f, 600000000000f, 1500000000000f, 2500000000000f, 4000000000000f, 6000000000000f, 7500000000000f, 15500000000000f, 100000000000000f, 950000000000000f,
		9460700000000000f, 50000000000000000f, 350000000000000000f, 2500000000000000000f, 20000000000000000000f, 180000000000000000000f, 1500000000000000000000f, 20000000000000000000000f, 70000000000000000000000f, 9460689000000000000000000f
	};

	/// <summary>
	/// Indexed by the segment from GetDisplayShougou. Entries 0 and 1 are both SHOUGOU_1, so each
	/// index k from 1 up maps to SHOUGOU_k and progress below the third key (1200) shows the first
	/// title.
	/// </summary>
	private static Message.Game_msg[] shougouMessageKeys = {
		Message.Game_msg.SHOUGOU_1,
		Message.Game_msg.SHOUGOU_1,
		Message.Game_msg.SHOUGOU_2,
		Message.Game_msg.SHOUGOU_3,
		Message.Game_msg.SHOUGOU_4,
		Message.Game_msg.SHOUGOU_5,
		Message.Game_msg.SHOUGOU_6,
		Message.Game_msg.SHOUGOU_7,
		Message.Game_msg.SHOUGOU_8,
		Message.Game_msg.SHOUGOU_9,
		Message.Game_msg.SHOUGOU_10,
		Message.Game_msg.SHOUGOU_11,
		Message.Game_msg.SHOUGOU_12,
		Message.Game_msg.SHOUGOU_13,
		Message.Game_msg.SHOUGOU_14,
		Message.Game_msg.SHOUGOU_15,
		Message.Game_msg.SHOUGOU_16,
		Message.Game_msg.SHOUGOU_17,
		Message.Game_msg.SHOUGOU_18,
		Message.Game_msg.SHOUGOU_19,
		Message.Game_msg.SHOUGOU_20,
		Message.Game_msg.SHOUGOU_21,
		Message.Game_msg.SHOUGOU_22,
		Message.Game_msg.SHOUGOU_23,
		Message.Game_msg.SHOUGOU_24,
		Message.Game_msg.SHOUGOU_25,
		Message.Game_msg.SHOUGOU_26,
		Message.Game_msg.SHOUGOU_27,
		Message.Game_msg.SHOUGOU_28,
		Message.Game_msg.SHOUGOU_29
	};

	// progress
	private int _rocketProgress;
	/// <summary>
	/// Written only by UpdateRocket. It is the value sent to rankings and compared against the
	/// saved high score.
	/// </summary>
	public int rocketProgress {get{return _rocketProgress;}}
	private float _rocketSpeed;
	public float rocketSpeed {get{return _rocketSpeed;}}
	private float _rocketHeight;
	public float rocketHeight {get{return _rocketHeight;}}
	private int _coin; // コイン
	public int coin { get { return _coin; } }
	private bool m_isGameOver;
	public bool isGameOver { get { return m_isGameOver; } }
	/// <summary>
	/// Set in StandbyGame and cleared by the first countdown step. It is set again while the pause
	/// menu is open.
	/// </summary>
	private bool m_isStop;
	public bool isStop { get { return m_isStop; } }


	//
	// static method
	//

	/**
	 * @brief ヘイトの単位を取得
	 * @param[in] int height
	 * @return ヘイトの単位
	 */
	public static HeightUnit getHeightUnit(int height)
	{
		// The top four bits hold the unit and the low 28 bits hold the value, so this unsigned
		// shift recovers the unit, BillionLightYear's sign bit included. createHeight packs it this way.
		return (HeightUnit)((uint)height >> 28);
	}

	/**
	 * @brief ヘイトの単位を取得
	 * @param[in] float height
	 * @return ヘイトの単位
	 */
	public static HeightUnit getHeightUnitByFloat(float height)
	{
		// Thresholds are tested from largest to smallest, so the first one reached wins. For
		// example, 40000 fails every test down to 1000 and gives KiroMeter. Each light-year
		// threshold is 1000 times the one before it.
		if (9460700000000000000000000f <= height)	return HeightUnit.BillionLightYear;
		if (9460700000000000000000f <= height) return HeightUnit.MillionLightYear;
		if (9460700000000000000f <= height) return HeightUnit.KiloLightYear;
		if (9460700000000000f <= height) return HeightUnit.LightYear;
		if (1000000000000f <= height) return HeightUnit.BillionKiloMeter;
		if (1000000000f <= height) return HeightUnit.MillionKiloMeter;
		if (1000000f <= height) return HeightUnit.K_KiloMeter;
		if (1000f <= height) return HeightUnit.KiroMeter;
		return HeightUnit.Meter;
	}

	/**
	 * @brief ヘイトの値を取得
	 * @param[in] int height
	 * @return ヘイトの値
	 */
	public static int getHeightValue(int height)
	{
		// Keeps the low 28 bits and drops the unit. For example, a height built with KiroMeter and
		// 12 (268435468) returns 12.
		return (height & 0xFFFFFFF);
	}

	/**
	 * @brief 単位とヘイトの値を入力し、Heightを作る
	 * @param[in] float height
	 * @return int Height
	 */
	public static int createHeightByFloat(float height)
	{
		// The value is floor(height / unit divisor), using the same thresholds as
		// getHeightUnitByFloat. For example, 12000 becomes KiroMeter with value 12.
		HeightUnit unit = getHeightUnitByFloat(height);

		switch (unit)
		{
		case HeightUnit.BillionLightYear:
			return createHeight(HeightUnit.BillionLightYear, Mathf.FloorToInt(height / 9460700000000000000000000f));

		case HeightUnit.MillionLightYear:
			return createHeight(HeightUnit.MillionLightYear, Mathf.FloorToInt(height / 9460700000000000000000f));

		case HeightUnit.KiloLightYear:
			return createHeight(HeightUnit.KiloLightYear, Mathf.FloorToInt(height / 9460700000000000000f));

		case HeightUnit.LightYear:
			return createHeight(HeightUnit.LightYear, Mathf.FloorToInt(height / 9460700000000000f));

		case HeightUnit.BillionKiloMeter:
			return createHeight(HeightUnit.BillionKiloMeter, Mathf.FloorToInt(height / 1000000000000f));

		case HeightUnit.MillionKiloMeter:
			return createHeight(HeightUnit.MillionKiloMeter, Mathf.FloorToInt(height / 1000000000f));

		case HeightUnit.K_KiloMeter:
			return createHeight(HeightUnit.K_KiloMeter, Mathf.FloorToInt(height / 1000000f));

		case HeightUnit.KiroMeter:
			return createHeight(HeightUnit.KiroMeter, Mathf.FloorToInt(height / 1000f));
		}

		// Heights below 1000, including negatives and zero, fall through to here as whole meters.
		return createHeight(HeightUnit.Meter, Mathf.FloorToInt(height));
	}

	/**
	 * @brief 単位とヘイトの値を入力し、Heightを作る
	 * @param[in] HeightUnit unit
	 * @param[in] int value
	 * @return int Height
	 */
	public static int createHeight(HeightUnit unit, int value)
	{
		// Shifts the unit into the top four bits and adds the value. The value must stay below
		// 2^28 (268435456) or it spills into the unit bits. For example, KiroMeter with 12 gives
		// 268435456 + 12 = 268435468.
		return ((int)unit << 28) + value;
	}




	//
	// function
	//
	#region MonoBehaviour functions
	private void Awake()
	{
		// Registers this instance with the base class before any lookups, so base-class calls can
		// reach it.
		GameControllerBase.BaseInstance = this;

		main = GameObject.Find("Main");
		backController = GameObject.Find("Back").GetComponent<BackController>();
		rocketController =  GameObject.Find("Rocket").GetComponent<RocketController>();
		leverController =  GameObject.Find("Lever").GetComponent<LeverController>();
		menuController =  GameObject.Find("Menu").GetComponent<MenuController>();
		uiController = GameObject.Find("UI").GetComponent<GameUIController>();
		// The spawner is instantiated at the origin and then reparented under Main.
		spawn = (Spawn)Instantiate(prefabSpawn, Vector3.zero, this.transform.rotation);
		spawn.transform.parent = main.transform;
		// Builds three start-effect sprites, all hidden until the countdown shows them.
		startEffect = new exSprite[3];
		startEffect[0] = ((GameObject)Instantiate(startEffectPrefab)).GetComponent<exSprite>();
		startEffect[0].gameObject.SetActive(false);
		startEffect[1] = ((GameObject)Instantiate(startEffectPrefab)).GetComponent<exSprite>();
		startEffect[1].gameObject.SetActive(false);
		startEffect[2] = ((GameObject)Instantiate(startEffectPrefab)).GetComponent<exSprite>();
		startEffect[2].gameObject.SetActive(false);

		// Save data is loaded here, so later reads of save_field such as the high score and result
		// count see stored values.
		CustomSaveData.Load();

		// Main stays inactive until OnCompleteGameStartFadeOut turns it on.
		main.SetActive(false);

	}

	private void Update()
	{
		// Escape opens the pause menu only while m_isGameScene is true. Because pausing clears
		// that flag, a second press does not reopen the menu.
		if(Input.GetKeyUp(KeyCode.Escape) && m_isGameScene)
		{
			OnRequestOpenPauseMenu();
		}


		// Forces a garbage collection once every 100 frames.
		if(Time.frameCount % 100 == 0) System.GC.Collect();
	}
	#endregion
	#region GameControllerBase
	protected override void OnCompleteGameStartFadeOut()
	{
		App.Prefab.UnLoadSubAtlas();
		// The game-scene flag, Main activation and standby all happen while the screen is faded
		// out. The fade-in completion then calls StartGame.
		m_isGameScene = true;
		main.SetActive(true);
		StandbyGame();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	protected override void OnCompleteGameStartFadeIn()
	{
		StartGame();
	}
	protected override void OnCompleteRetryFadeOut()
	{
		// A retry keeps Main active from the previous round, so only the flag and standby are
		// redone.
		App.Prefab.UnLoadSubAtlas();
		m_isGameScene = true;
		StandbyGame();
	}
	protected override void OnCompleteRetryFadeIn()
	{
		StartGame();
	}

	public void OnRequestOpenPauseMenu()
	{
		// Setting m_isStop and clearing m_isGameScene together blocks Escape and marks the round
		// stopped. iTween.Pause also freezes the countdown tweens that StartGame started.
		m_isStop = true;
		m_isGameScene = false;
		iTween.Pause();
		backController.PauseSmoke();
		App.Sound.PlaySE("MENU");
		App.UI.PauseMenu.Open();
		App.Prefab.LoadSubAtlas();
	}

	protected override void OnRequestClosePauseMenu()
	{
		// Reverses each step of OnRequestOpenPauseMenu: the atlas is unloaded again, tweens
		// resume, and both flags and the smoke are restored.
		App.Prefab.UnLoadSubAtlas();
		iTween.Resume();
		m_isGameScene = true;
		m_isStop = false;
		backController.PlaySmoke();
	}

	protected override void OnRequestTitleFadeStart()
	{
	}

	protected override void OnCompleteTitleFadeOut()
	{
		// Hides the countdown sprites and Main and stops the game BGM, so the title screen starts
		// from a clean state.
		foreach (var effect in startEffect) { effect.gameObject.SetActive(false); }
		StopGameBGM();
		main.SetActive(false);
		m_isGameScene = false;
		App.Prefab.LoadSubAtlas();
	}


	protected override int OnRequestEncodeRankingSendData()
	{
		// Rankings carry the raw progress integer, not a height. OnRequestDecodeRankingReceiveData
		// turns a received value back into text.
		return _rocketProgress;
	}

	protected override string OnRequestDecodeRankingReceiveData(int progress)
	{
		// Builds the shown score as the number without zero padding, a space, then the unit text.
		// For example, progress 975 gives "6.500" plus the KiroMeter message.
		return ConvertProgressToDisplayHeight(progress, false) + " " + ConvertProgressToDisplayUnit(progress);
	}


	protected override void OnRequestCreateMyHighScore()
	{
		int progress = CustomSaveData.save_field.highScoreProgress;
		// Uses the saved best progress, not the current round, in the same "number space unit"
		// form as ranking rows.
		RankingHighScore = ConvertProgressToDisplayHeight(progress, false) + " " + ConvertProgressToDisplayUnit(progress);
	}


	protected override void OnRequestCreateFacebookInfo()
	{
		Facebook.Description = String.Format(App.UI.GetGameMessage(Message.Game_msg.FACEBOOK_TEMPLATE_FROM_TITLE));
		Facebook.LinkURL = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
	}

	protected override void OnRequestCreateResultFacebookInfo()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.FACEBOOK_TEMPLATE_FROM_RESULT);
		// The height and unit are joined without a space here, unlike in GameOver and the ranking
		// rows.
		string height = GetDisplayHeight(false) + GetDisplayHeightUnit();
		string shougou = GetDisplayShougou(false);

		Facebook.Description = String.Format(template, height, shougou);
		Facebook.LinkURL = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
	}


	protected override void OnRequestCreateTwitterMessage()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.TWITTER_TEMPLATE_FROM_TITLE);
		string link = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
		string tag = App.UI.GetGameMessage(Message.Game_msg.TWITTER_HASH_TAG);
		m_TwitterMessage = String.Format(template, link, tag);

        Debug.Log(m_TwitterMessage);
	}

	protected override void OnRequestCreateResultTwitterMessage()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.TWITTER_TEMPLATE_FROM_RESULT);
		string height = GetDisplayHeight(false) + GetDisplayHeightUnit();
		// Only the Twitter result text passes true, which swaps newlines in the title for spaces.
		string shougou = GetDisplayShougou(true);
		string link = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
		string tag = App.UI.GetGameMessage(Message.Game_msg.TWITTER_HASH_TAG);
		m_TwitterMessage = String.Format(template, height, shougou, link, tag);
	}


	protected override void OnRequestCreateLineMessage()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.LINE_TEMPLATE_FROM_TITLE);
		string link = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
		m_LineMessage = String.Format(template, link);
	}

	protected override void OnRequestCreateResultLineMessage()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.LINE_TEMPLATE_FROM_RESULT);
		string height = GetDisplayHeight(false) + GetDisplayHeightUnit();
		string shougou = GetDisplayShougou(false);
		string link = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
		m_LineMessage = String.Format(template, height, shougou, link);
	}

	protected override void OnRequestCreateGooglePlusMessage()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.GPLUS_TEMPLATE_FROM_TITLE);
		string link = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
		m_GooglePlusMessage = String.Format(template, link);
	}

	protected override void OnRequestCreateResultGooglePlusMessage()
	{
		string template = App.UI.GetGameMessage(Message.Game_msg.GPLUS_TEMPLATE_FROM_RESULT);
		string height = GetDisplayHeight(false) + GetDisplayHeightUnit();
		string shougou = GetDisplayShougou(false);
		string link = App.UI.GetGameMessage(Message.Game_msg.GOOGLEPLAY_URL);
		m_GooglePlusMessage = String.Format(template, height, shougou, link);
	}
	#endregion


	public void StandbyGame()
	{
		// Resets the round state and every controller, puts the rocket in Ready, and leaves
		// m_isStop true until the countdown begins.
		m_isGameOver = false;
		m_isStop = true;
		_coin = 0;
		
		foreach (var effect in startEffect) { effect.gameObject.SetActive(false); }
		backController.Reset();
		leverController.Reset();
		menuController.Reset();
		spawn.Init();
		rocketController.SetState(RocketController.State.Ready);
		uiController.Reset();
	}

	public void StartGame()
	{
		// These objects are looked up by name on each call.
		exSprite rocket = GameObject.Find("Rocket").GetComponent<exSprite>();
		ParticleSystem kirari = GameObject.Find("KirariParticle").GetComponent<ParticleSystem>();
		ParticleSystem subkirari = GameObject.Find("KirariParticleSub").GetComponent<ParticleSystem>();

		PlayGameBGM();
		
		// Animates the three sprites from one tween value. Sprite i uses t = time − 0.4·i. While t
		// is between 0 and 0.8 it shows the named sprite, shrinks from scale 1 to 0.2 and fades in
		// with alpha (t/0.8)². Above 0.8 it stays at 0.2 scale and full alpha, and below 0 it is
		// hidden.
		Action<string, float> countDown321 = (name, time) => {
			for (int i = 0; i < startEffect.Length; ++i)
			{
				// For example, at time 1.0: sprite 0 has t = 1.0 and is parked; sprite 1 has t =
				// 0.6, scale 0.4 and alpha 0.5625; sprite 2 has t = 0.2, scale 0.8 and alpha
				// 0.0625.
				float t = time - 0.4f * i;
				if (0.8f < t)
				{
					startEffect[i].scale = new Vector2(0.2f, 0.2f);
					startEffect[i].color = new Color(startEffect[i].color.r, startEffect[i].color.g, startEffect[i].color.b, 1);
				}
				else if (0f <= t)
				{
					startEffect[i].gameObject.SetActive(true);
					startEffect[i].SetSprite(startEffect[i].atlas, startEffect[i].atlas.GetIndexByName(name));
					startEffect[i].scale = new Vector2(1f - t, 1f - t);
					var a = t / 0.8f;
					startEffect[i].color = new Color(startEffect[i].color.r, startEffect[i].color.g, startEffect[i].color.b, a * a);
				}
				else
				{
					startEffect[i].gameObject.SetActive(false);
				}
			}
		};

		// The first step clears m_isStop. Each later step swaps the rocket sprite, and steps two
		// and three also start the smoke and sparkle or play the launch sound.
		Action<float> count3 = (time) => {
			m_isStop = false;
			countDown321("3", time);
			rocketController.SetSpriteByName("rocket0_1");
		};

		Action<float> count2 = (time) => {
			countDown321("2", time);
			rocketController.SetSpriteByName("rocket0_2");
			backController.PlaySmoke();
			kirari.Play();
		};

		Action<float> count1 = (time) => {
			countDown321("READY", time);
			rocketController.SetSpriteByName("rocket0_1");
			App.Sound.PlaySE("LAUNCH");
		};

		// Repeats the countDown321 timing with the "GO!" sprite and adds a spin of t/0.8 × 360
		// degrees. Parked sprites are left at a full turn.
		Action<float> countGO = (time) => {
			for (int i = 0; i < startEffect.Length; ++i)
			{
				float t = time - 0.4f * i;

				if (0.8f < t)
				{
					startEffect[i].scale = new Vector2(0.2f, 0.2f);
					startEffect[i].color = new Color(startEffect[i].color.r, startEffect[i].color.g, startEffect[i].color.b, 1);
					startEffect[i].gameObject.transform.rotation = Quaternion.AngleAxis(360f, Vector3.forward);
				}
				else if (0f <= t)
				{
					startEffect[i].gameObject.SetActive(true);
					startEffect[i].SetSprite(startEffect[i].atlas, startEffect[i].atlas.GetIndexByName("GO!"));

					startEffect[i].scale = new Vector2(1f - t, 1f - t);
					var a = t / 0.8f;
					startEffect[i].color = new Color(startEffect[i].color.r, startEffect[i].color.g, startEffect[i].color.b, a * a);
					startEffect[i].gameObject.transform.rotation = Quaternion.AngleAxis(t / 0.8f * 360f, Vector3.forward);
				}
				else
				{
					startEffect[i].gameObject.SetActive(false);
				}
			}
			rocketController.SetSpriteByName("rocket1_3");
		};



		// Runs after the last tween. It stops the effects, sets the rocket to Shoot and only then
		// enables the lever.
		Action finish = () =>
		{
			backController.StopSmoke();
			kirari.Stop();
			subkirari.Stop();
			rocketController.SetState(RocketController.State.Shoot);
			leverController.enable = true;
			foreach (var effect in startEffect) { effect.gameObject.SetActive(false); }
		};

		// Returns an action that, when run, starts an iTween value tween from 0 to 2 over the
		// given time. The tween feeds each value to the step animation and runs next when it
		// completes.
		Func<float, Action<float>, Action, Action> FadeIn = (time, anime, next) =>
		{
			return () => {
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0f,
					"to", 2f,
					"time", time,
					"onupdate", anime,
					"oncomplete", next
				));
			};
		};

		float stepTime = 0.8f;

		// The chain is built from the inside out: each FadeIn result is the completion action of
		// the one before it. The trailing call starts the 3, 2, READY, GO sequence, four tweens of
		// 0.8 seconds each.
		FadeIn(stepTime, count3,
			   FadeIn(stepTime, count2,
					  FadeIn(stepTime, count1,
							 FadeIn(stepTime, countGO,
									finish)))
			  )();
	}


	/// <summary>
	/// These return the static arrays themselves, so writes through them change the shared tables.
	/// </summary>
	public int[] ToHeightKeys {get { return progressToHeightKeys; }}
	public float[] ToHeightValues { get { return progressToHeightValues; } }

	public static float GetHeightByProgress(int progress)
	{
		// Finds the first key greater than progress and interpolates linearly between it and the
		// previous key. Because the first key is 0, any progress of 0 or more finds i of at least
		// 1.
		for (int i = 0; i < progressToHeightKeys.Length; ++i)
		{
			if (progress < progressToHeightKeys[i])
			{
				// For example, progress 975 lies between keys 750 and 1200, so a = 0.5 and the
				// height is 1000 + 11000·0.5 = 6500.
				float a = (float)(progress - progressToHeightKeys[i - 1]) / (progressToHeightKeys[i] - progressToHeightKeys[i - 1]);
				return (progressToHeightValues[i] - progressToHeightValues[i - 1]) * a + progressToHeightValues[i - 1];
			}
		}
		// Past the last key, the height grows by one per step of progress above the last table
		// value.
		return progressToHeightValues[progressToHeightKeys.Length - 1] + (progress - progressToHeightKeys[progressToHeightKeys.Length - 1]);
	}

	public int GetProgressByHeight(float height)
	{
		// Inverts GetHeightByProgress over the same table segments.
		for (int i = 0; i < progressToHeightValues.Length; ++i)
		{
			if (height < progressToHeightValues[i])
			{
				float a = (height - progressToHeightValues[i - 1]) / (progressToHeightValues[i] - progressToHeightValues[i - 1]);
				// Adding 0.5 before the int cast rounds to the nearest key value. For example,
				// height 6500 gives 750 + 450·0.5 + 0.5 = 975.5, which becomes 975.
				return (int)((progressToHeightKeys[i] - progressToHeightKeys[i - 1]) * a + (progressToHeightKeys[i - 1]) + 0.5f);
			}
		}
		// Heights at or above the last table value return int.MinValue.
		return int.MinValue;
	}

	public void UpdateRocket(int progress, float speed)
	{
		_rocketProgress = progress;
		_rocketSpeed = speed;
		// The height is stored before the end check, so a final report still updates rocketHeight.
		_rocketHeight = GetHeightByProgress(progress);

		// Only progress strictly greater than the last key ends the round. In that case the
		// background and spawner are not updated for that report.
		if (progress > progressToHeightKeys[progressToHeightKeys.Length - 1])
		{
			rocketController.SetState(RocketController.State.Stop);
			GameOver();
			return;
		}

		backController.SetRocketHeight(progress);
		spawn.SetProgress(progress);
	}

	public void addCoin(int addCoin)
	{
		_coin += addCoin;
		App.Sound.StopSE("COIN");
		App.Sound.PlaySE("COIN");

		// The check is for exactly 100, so the counter resets and the bonus turns on only when the
		// total lands on that value.
		if (_coin == 100)
		{
			GameObject.Find("UI").GetComponent <GameUIController>().EffectCoinLabel();
			spawn.SetBonusItem(true);
			_coin = 0;
		}

	}

	public void GameOver()
	{
		// ゲームオーバーのとき実行しない
		if (m_isGameOver)
		{
			return;
		}

		// Clearing the flags and disabling the lever and menu first stops further input and pause
		// during the result delay.
		m_isGameScene = false;
		m_isGameOver = true;
		leverController.enable = false;
		menuController.enable = false;

		bool isHighScore = false;

		// The record is replaced only by a strictly greater progress. The isHighScore local is
		// captured before saving, so the result screen still knows a record was set.
		if (CustomSaveData.save_field.highScoreProgress < rocketProgress)
		{
			isHighScore = true;
			CustomSaveData.save_field.highScoreProgress = rocketProgress;
		}

		// ゲームオーバーになった回数を保存
		CustomSaveData.save_field.resultCount++;

		// The review prompt opens at most once, after the result count reaches RESULT_COUNT_MAX,
		// because the flag is then stored as true.
		if (CustomSaveData.save_field.resultCount >= CustomSaveData.RESULT_COUNT_MAX && CustomSaveData.save_field.reviewFlag == false)
		{
			Native.goReview();
			CustomSaveData.save_field.reviewFlag = true;
		}

		CustomSaveData.Save();

		// 今回の記録
		string displayResult = GetDisplayHeight(false) + " " + GetDisplayHeightUnit();
		string displayShougou = GetDisplayShougou(false);

		// ベスト記録
		int bestProgress = CustomSaveData.save_field.highScoreProgress;
		// The best value is read after the save, so on a new record it equals this round's
		// progress.
		string displayBestResult = "BEST:" + ConvertProgressToDisplayHeight(bestProgress, false) + " " + ConvertProgressToDisplayUnit(bestProgress);
		StartCoroutine(showResult(displayResult, displayShougou, displayBestResult, isHighScore));
	}

	IEnumerator showResult(string displayResult, string displayShougou, string displayBestResult, bool isHighScore)
	{
		// The result UI appears one second after game over, and the sub-atlas is loaded
		// afterwards.
		yield return new WaitForSeconds(1.0f);
		App.UI.CreateResult(displayResult, displayShougou, displayBestResult, isHighScore);
		App.Prefab.LoadSubAtlas();
	}

	IEnumerator Shoot()
	{
		yield return new WaitForSeconds(2.0f);
		m_isStop = false;
		rocketController.SetState(RocketController.State.Shoot);
	}




	//
	// ユーティリティ
	//

	// 高さ
	// string return value
	public string GetDisplayHeight(bool fillZeroFlag = true)
	{
		return ConvertProgressToDisplayHeight(_rocketProgress, fillZeroFlag);
	}

	public string ConvertProgressToDisplayHeight(int progress, bool fillZeroFlag = true)
	{
		float height = GetHeightByProgress(progress);

		// Divides by the same thresholds as getHeightUnitByFloat, so this number matches the unit
		// text from ConvertProgressToDisplayUnit. Heights below 1000 stay in meters undivided.
		if (9460700000000000000000000f <= height)	height /= 9460700000000000000000000f;
		else if (9460700000000000000000f <= height) height /= 9460700000000000000000f;
		else if (9460700000000000000f <= height)	height /= 9460700000000000000f;
		else if (9460700000000000f <= height)		height /= 9460700000000000f;
		else if (1000000000000f <= height)			height /= 1000000000000f;
		else if (1000000000f <= height)				height /= 1000000000f;
		else if (1000000f <= height)				height /= 1000000f;
		else if (1000f <= height)					height /= 1000f;

		// 000000.000 形式
		string fillZeroString = "000000.000";
		if (!fillZeroFlag)
		{
			fillZeroString = ".000";
		}

		// "000000.000" pads to six integer digits, so 6.5 becomes "000006.500". ".000" gives
		// "6.500", and values under 1 lose the leading zero, so 0.5 becomes ".500".
		return height.ToString(fillZeroString);
	}

	// 単位
	// string return value
	public string GetDisplayHeightUnit()
	{
		return ConvertProgressToDisplayUnit(_rocketProgress);
	}

	// 単位
	// string return value
	public static string ConvertProgressToDisplayUnit(int progress)
	{
		// The unit comes from the interpolated height, not from a packed int.
		HeightUnit unit = getHeightUnitByFloat(GetHeightByProgress(progress));

		return ConvertHeightUnitToMessage(unit);
	}

	// ヘイトの単位をメッセージデータベースから引く
	// param[in]	ヘイトの単位
	// string return value
	public static string ConvertHeightUnitToMessage(HeightUnit unit)
	{
		// Unknown units fall back to the meter message, as does the initial value.
		Message.Game_msg key = Message.Game_msg.M;

		switch (unit)
		{
		case HeightUnit.Meter: key = Message.Game_msg.M; break;
		case HeightUnit.KiroMeter: key = Message.Game_msg.KM; break;
		case HeightUnit.K_KiloMeter: key = Message.Game_msg.KKM; break;
		case HeightUnit.MillionKiloMeter: key = Message.Game_msg.MILLION; break;
		case HeightUnit.BillionKiloMeter: key = Message.Game_msg.BILLION; break;
		case HeightUnit.LightYear: key = Message.Game_msg.KOUNEN; break;
		case HeightUnit.KiloLightYear: key = Message.Game_msg.K_KOUNEN; break;
		case HeightUnit.MillionLightYear: key = Message.Game_msg.MILLION_KOUNEN; break;
		case HeightUnit.BillionLightYear: key = Message.Game_msg.BILLION_KOUNEN; break;

		default: key = Message.Game_msg.M; break;
		}

		return App.UI.GetGameMessage(key);
	}
	#region BGM
	public static void PlayGameBGM()
	{
		App.Sound.PlayBGM("GAME", 1.0f, SoundManager.SOUND_KIND.BGM_00);
	}

	public static void StopGameBGM()
	{
		App.Sound.StopBGM("GAME", 1.0f, SoundManager.SOUND_KIND.BGM_00);
	}
	#endregion
	public bool isHighScore()
	{
		int highScore = CustomSaveData.save_field.highScoreProgress;
		int resultCount = CustomSaveData.save_field.resultCount;
		// This is true only after at least one saved result and while current progress beats the
		// stored best. Once GameOver has stored a new record the two are equal, so it returns
		// false.
		return 0 < resultCount && highScore < _rocketProgress;
	}
	// 称号を取得
	// param[in]	isResult			リザルト用か
	// return		称号
	private string GetDisplayShougou(bool isResult = false)
	{
		int segment = 0;

		// segment is the position of the first key above progress, minus one. It stays 0 if no key
		// is greater.
		for(int i = 0; i < progressToHeightKeys.Length; ++i)
		{
			if(rocketProgress < progressToHeightKeys[i])
			{
				segment = i - 1;
				break;
			}
		}

		if(isResult)
		{
			Debug.Log("isResult = true");
			string shougou = App.UI.GetGameMessage(shougouMessageKeys[segment]);
			// Result titles may contain line breaks, so they are flattened to spaces for the
			// one-line share text.
			shougou = shougou.Replace("\n", " ");
			Debug.Log("tweet : " + shougou);
			return shougou;
		}

		return App.UI.GetGameMessage(shougouMessageKeys[segment]);
	}
}

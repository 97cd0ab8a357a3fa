/*
 * Plays the game end to end through a host that takes command strings ("start", "wait", "touch",
 * "release", "escape", "resume", "retry", "title", "tap") and returns the text of the screen. The
 * tests check that text, and they check objects in the scene through GameObject.Find. Private game
 * state is read through Play.Field. Several tests save into their own folder with
 * Play.NewSaveFolder and then launch again from that folder, so the next run reads what the last
 * one wrote.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// GameObject.Find gives null for an inactive object, so this tells whether the object is
	/// shown, not whether it exists.
	/// </summary>
	static bool Active(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void LaunchShowsTitleWithSavedBest()
	{
		string folder = Play.NewSaveFolder();
		Play.Launch(folder);
		CustomSaveData.save_field.highScoreProgress = 1000;
		CustomSaveData.Save();

		// The second launch reads the save written above, so the best score comes from the file
		// rather than from memory.
		var host = Play.Launch(folder);
		Assert.Contains("SCREEN   TITLE", host.Screen());
		Assert.Equal(1000, CustomSaveData.save_field.highScoreProgress);
		Assert.False(Active("Main"));
	}

	[Fact]
	public void StartCountsDownThenTheLeverAnswers()
	{
		var host = Play.Launch();
		host.Execute("start");
		string screen = host.Execute("wait 3.5");
		Assert.Contains("countdown 3, countdown 2, countdown READY", screen);
		Assert.Contains("SOUND    LAUNCH\n", screen);
		Assert.Contains("BGM      GAME", screen);
		Assert.True(GameObject.Find("KirariParticle").GetComponent<ParticleSystem>().isPlaying);
		// Touching during the countdown must not steer: the rocket's x stays 0.
		host.Execute("touch 400 300");
		host.Execute("release");
		Assert.Equal(0, GameObject.Find("Rocket").transform.position.x);

		// After the further second, GO! has shown and the same touch now moves the rocket right.
		Assert.Contains("countdown GO!", host.Execute("wait 1"));
		host.Execute("touch 400 300");
		host.Execute("wait 0.3");
		Assert.True(GameObject.Find("Rocket").transform.position.x > 0);
	}

	[Fact]
	public void FlightFillsTheHudAndPopsMilestonesAndOneNewRecord()
	{
		string folder = Play.NewSaveFolder();
		Play.Launch(folder);
		// A best of 400 is beaten early in the first ten seconds. That gives exactly one NEW
		// RECORD, and the next 22 seconds must show no second one.
		CustomSaveData.save_field.resultCount = 1;
		CustomSaveData.save_field.highScoreProgress = 400;
		CustomSaveData.Save();

		var host = Play.Flying(folder);
		string screen = host.Execute("wait 10");
		Assert.Contains("NEW RECORD", screen);
		Assert.Contains("milestone 1,000 m!", screen);
		Assert.Matches(@"height 0000\d\d\.\d\d\d km", screen);
		Assert.Equal("km", GameObject.Find("Score/HeightLabel/UnitPart/Unit").GetComponent<exSpriteFont>().text);
		// The coin label is the count padded to two digits over 100, e.g. 7 gives "07/100".
		Assert.Equal(Play.Controller.coin.ToString("00") + "/100", GameObject.Find("Score/CoinLabel/Coin").GetComponent<exSpriteFont>().text);

		screen = host.Execute("wait 22");
		Assert.Contains("milestone Welcome to Space", screen);
		Assert.DoesNotContain("NEW RECORD", screen);
	}

	[Fact]
	public void TouchSteersAndReleaseStraightens()
	{
		var host = Play.Flying();
		host.Execute("touch 400 300");
		host.Execute("wait 0.5");
		var rocket = GameObject.Find("Rocket");
		// After half a second of touching, x is about 48. An euler z above 300 means a small
		// negative tilt, because the angle wraps into 0 to 360.
		Assert.Equal(48, rocket.transform.position.x, 1);
		Assert.Equal("rocket1_5", Play.RocketSprite);
		Assert.True(rocket.transform.eulerAngles.z > 300);
		Assert.True(GameObject.Find("Lever").transform.eulerAngles.z > 300);

		host.Execute("release");
		host.Execute("wait 0.5");
		Assert.Equal("rocket1_3", Play.RocketSprite);
		Assert.Equal(0, GameObject.Find("Lever").transform.eulerAngles.z, 1);

		// The top fifth of the screen is left to other buttons.
		host.Execute("touch 80 700");
		// The touch in the top strip is ignored, so x keeps the 48 reached before release.
		host.Execute("wait 0.5");
		Assert.Equal(48, rocket.transform.position.x, 1);
	}

	[Fact]
	public void BackdropScrollsAndChangesWithProgress()
	{
		var host = Play.Flying();
		float ground = GameObject.Find("Game/Main/Ground").transform.position.y;
		string screen = host.Execute("wait 2");
		Assert.True(GameObject.Find("Game/Main/Ground").transform.position.y < ground);
		Assert.True(GameObject.Find("LeftTower/Sprite ( Tower )").transform.eulerAngles.z > 0);
		Assert.Contains("SKY      cloud_1", screen);

		// Past progress 1100 the backdrop changes and the ground is hidden; past 2800 the space
		// backdrop follows.
		Assert.True(Play.RunUntil(host, () => Play.Controller.rocketProgress > 1100, 20));
		Assert.Contains("back_change y", host.Screen());
		Assert.False(Active("Game/Main/Ground"));
		Assert.Contains("kuma", host.Screen());

		Assert.True(Play.RunUntil(host, () => Play.Controller.rocketProgress > 2800, 25));
		Assert.Contains("| back_space y", host.Screen());
	}

	[Fact]
	public void SetsSpawnWithTheItemScheduleAndDropOffBelow()
	{
		var host = Play.Flying();
		var items = new System.Collections.Generic.List<Item.Type>();
		var jinkouAngles = new System.Collections.Generic.HashSet<float>();
		var spawn = GameObject.Find("Spawn(Clone)").GetComponent<Spawn>();
		int last = 0;
		Play.RunUntil(host, () => {
			// Every time spawnCount changes, this reads the set just spawned through the spawner's
			// private table and records its first active item other than a coin, or None if it has
			// none.
			int count = Play.Field<int>(spawn, "spawnCount");
			if (count != last)
			{
				last = count;
				var set = (SpawnSet)Play.Field<System.Collections.Hashtable>(spawn, "instantiateSpawnSetTable")[Play.Field<int>(spawn, "activeSetId")];
				items.Add(set.GetComponentsInChildrenOf<Item>().Where(i => i.type != Item.Type.Coin && i.gameObject.activeSelf).Select(i => i.type).DefaultIfEmpty(Item.Type.None).First());
			}
			foreach (Enemy e in Object.FindObjectsOfType(typeof(Enemy)))
			{
				// No enemy is ever found below y -205, so enemies that fall below are gone by
				// then.
				Assert.True(e.transform.position.y >= -205);
				if (e.name.StartsWith("Jinkou")) jinkouAngles.Add(e.transform.eulerAngles.z);
			}
			return count == 6;
		}, 30);
		// More than ten distinct z angles show that the satellite turns while it flies.
		Assert.Equal(new[] { Item.Type.Iron, Item.Type.None, Item.Type.None, Item.Type.None, Item.Type.None, Item.Type.Dash }, items);
		// The satellite spins, where the birds only fly.
		Assert.True(jinkouAngles.Count > 10);
	}

	[Fact]
	public void CoinsCountAndTheHundredthDropsABonusIron()
	{
		var host = Play.Flying();
		Assert.True(Play.RunUntil(host, () => Play.Controller.coin == 1, 10));
		Assert.Contains("SOUND    COIN", host.Screen());

		// 98 more coins give 99, so the next coin collected is the hundredth, and the count wraps
		// to 0.
		Play.Controller.addCoin(98);
		Assert.True(Play.RunUntil(host, () => Play.Controller.coin == 0, 10));
		// The next set that has no scheduled item gets the bonus iron as well.
		Assert.True(Play.Field<bool>(GameObject.Find("Spawn(Clone)").GetComponent<Spawn>(), "bonusItem"));
		host.Run(10);
		Assert.True(Active("BonusItem(Clone)"));
		// A coin label scale above 1 shows that the label is still swelling from the hundredth
		// coin.
		Assert.True(GameObject.Find("Score/CoinLabel/Coin").transform.localScale.x > 1);
		Assert.Contains("coins 00/100", host.Screen());
	}

	[Fact]
	public void IronRaisesArmourAfterThePartsAndGivesADashAtTheTop()
	{
		var host = Play.Flying();
		Assert.True(Play.RunUntil(host, () => Active("RocketParts"), 10));
		Assert.Contains("POWERUP", host.Screen());
		Assert.StartsWith("rocket1_", Play.RocketSprite);
		// The parts pickup raises the armour from rocket1 to rocket2 only after a delay, which is
		// why 0.9 seconds pass before the check.
		host.Execute("wait 0.9");
		Assert.StartsWith("rocket2_", Play.RocketSprite);

		Play.Rocket.InvokeItem(Item.Type.Iron);
		host.Execute("wait 2");
		Assert.StartsWith("rocket3_", Play.RocketSprite);
		host.Screen();
		// A second iron at the top level gives a barrier and a dash instead of more armour.
		Play.Rocket.InvokeItem(Item.Type.Iron);
		host.Run(1);
		string screen = host.Screen();
		Assert.Contains("BARRIER", screen);
		Assert.Contains("GET_DASH2", screen);
		// The iron at the top leaves nothing pending, so a later upgrade goes one level at a time.
		Assert.Equal(0, Play.Field<int>(Play.Rocket, "powerUpLevel"));
	}

	[Fact]
	public void DashSpeedsUpShowsTheBarrierAndBlowsEnemiesAway()
	{
		var host = Play.Flying();
		var enemy = Play.OnScreenEnemy(host);
		int before = Play.Controller.rocketProgress;
		host.Run(6);
		// Progress over six frames is measured before the dash, so that six frames of dash can be
		// held to more than three times as much.
		int normal = Play.Controller.rocketProgress - before;

		Play.Rocket.InvokeItem(Item.Type.Dash);
		host.Run(1);
		before = Play.Controller.rocketProgress;
		host.Run(6);
		Assert.True(Play.Controller.rocketProgress - before > 3 * normal);
		Assert.True(Active("Rocket/Barrier"));
		Assert.True(GameObject.Find("RocketRingl").GetComponent<Renderer>().enabled);

		Play.Touch(host, enemy);
		// Hit during a dash, the enemy loses its collider and no damage is played. Its velocity
		// above 100 shows it was blown away.
		Assert.False(enemy.GetComponent<Collider>().enabled);
		Assert.DoesNotContain("DAMAGE", host.Screen());
		host.Execute("wait 0.6");
		Assert.True(GameObject.Find("Rocket/Barrier").GetComponent<exSprite>().color.a < 1);
		Assert.True(enemy.rigidbody.velocity.magnitude > 100);
		// Two seconds later the barrier has gone and the game has not ended.
		host.Execute("wait 2");
		Assert.False(Active("Rocket/Barrier"));
		Assert.False(Play.Controller.isGameOver);
	}

	[Fact]
	public void HitShakesDropsArmourPopsAliensAndEndsWithoutArmour()
	{
		var host = Play.Flying();
		var ufo = Play.OnScreenEnemy(host, e => e.name.StartsWith("UfoSnake1"));
		// Past the short time without damage that the first iron gave.
		host.Execute("wait 1.5");
		Assert.StartsWith("rocket2_", Play.RocketSprite);

		Play.Touch(host, ufo);
		Assert.Contains("DAMAGE", host.Screen());
		host.Run(1);
		// The camera is off its resting point at (0, 0, -100), which shows the shake. The hit
		// UFO's alien child is shown.
		Assert.NotEqual(new Vector3(0, 0, -100).ToString(), GameObject.Find("Main Camera").transform.position.ToString());
		Assert.True(ufo.transform.FindChild("Alien").gameObject.activeSelf);
		Assert.False(Play.Controller.isGameOver);
		// Within the limit the rocket blinks fully transparent at least once, and the armour has
		// dropped back to rocket1.
		bool blinked = Play.RunUntil(host, () => GameObject.Find("Rocket").GetComponent<exSprite>().color.a == 0, 1);
		Assert.True(blinked);
		Assert.StartsWith("rocket1_", Play.RocketSprite);

		// After two more seconds a hit with no armour left ends the game.
		host.Execute("wait 2");
		Play.Touch(host, Play.OnScreenEnemy(host));
		Assert.True(Play.Controller.isGameOver);
	}

	[Fact]
	public void GameOverShowsTheResultAndSavesTheBest()
	{
		string folder = Play.NewSaveFolder();
		var host = Play.Flying(folder);
		Play.Touch(host, Play.OnScreenEnemy(host));
		int progress = Play.Controller.rocketProgress;
		// The result screen is not shown 0.9 seconds after the hit, and it is shown by 1.1
		// seconds.
		Assert.DoesNotContain("RESULT", host.Execute("wait 0.9"));
		string screen = host.Execute("wait 0.2");
		Assert.Contains("SCREEN   RESULT   " + Play.Controller.GetDisplayHeight(false) + " m   Launch Pad Rookie   BEST:", screen);

		// Relaunching from the same folder shows the best saved as the progress at the hit, and
		// one result counted.
		Play.Launch(folder);
		Assert.Equal(progress, CustomSaveData.save_field.highScoreProgress);
		Assert.Equal(1, CustomSaveData.save_field.resultCount);

		Play.Flying(folder);
		// 10000001 is one past the progress where the height table ends, per the height tests, and
		// it ends the game.
		Play.Controller.UpdateRocket(10000001, 0);
		Assert.True(Play.Controller.isGameOver);
	}

	[Fact]
	public void PauseStopsEverythingAndResumeGoesOn()
	{
		var host = Play.Launch();
		// Escape does nothing on the title screen.
		Assert.DoesNotContain("PAUSE", host.Execute("escape"));
		host.Execute("start");
		host.Execute("wait 2");
		string screen = host.Execute("escape");
		Assert.Contains("SCREEN   PAUSE MENU", screen);
		Assert.Contains("MENU", screen);
		// Paused during the countdown, the lever stays disabled even after the countdown's time
		// has passed. Once resumed, the countdown finishes and the lever is enabled.
		host.Execute("wait 3");
		Assert.False(Play.Field<bool>(GameObject.Find("Lever").GetComponent<LeverController>(), "m_Enable"));
		host.Execute("resume");
		host.Execute("wait 3");
		Assert.True(Play.Field<bool>(GameObject.Find("Lever").GetComponent<LeverController>(), "m_Enable"));

		host.Execute("wait 2");
		// Tapping near the top of the screen opens the pause menu too. While paused, progress does
		// not move.
		Assert.Contains("SCREEN   PAUSE MENU", host.Execute("tap 450 760"));
		int progress = Play.Controller.rocketProgress;
		host.Execute("wait 1");
		Assert.Equal(progress, Play.Controller.rocketProgress);
		host.Execute("resume");
		host.Execute("wait 0.5");
		Assert.True(Play.Controller.rocketProgress > progress);
	}

	[Fact]
	public void RetryResetsAndCountsDownAgain()
	{
		var host = Play.Flying();
		Play.GameOverByHit(host);
		host.Execute("retry");
		string screen = host.Execute("wait 1.5");
		Assert.Contains("countdown 3", screen);
		// Retry puts the height and the coins back to zero before the countdown runs again.
		Assert.Contains("height 000000.000 m   coins 00/100", screen);
		Assert.False(Play.Controller.isGameOver);
		host.Execute("wait 3.5");
		Assert.True(Play.Controller.rocketProgress > 0);
	}

	[Fact]
	public void TitleHidesThePlayFieldAndStartPlaysAgain()
	{
		var host = Play.Flying();
		host.Execute("escape");
		host.Execute("title");
		string screen = host.Execute("wait 0.6");
		Assert.Contains("SCREEN   TITLE", screen);
		// A dash for the music means no background music is playing.
		Assert.Contains("BGM      -", screen);
		Assert.False(Active("Main"));

		host.Execute("start");
		host.Execute("wait 5");
		Assert.True(Play.Controller.rocketProgress > 0);
		Assert.Contains("BGM      GAME", host.Screen());
	}

	[Fact]
	public void FireRingAndBlinkAnimationsRun()
	{
		var host = Play.Flying();
		var fire = GameObject.Find("RocketFire1l").GetComponent<exSprite>();
		var ring = GameObject.Find("RocketRingl").transform;
		var dash = GameObject.Find("BackDash").GetComponent<exSprite>();
		var scales = new System.Collections.Generic.HashSet<float>();
		var rings = new System.Collections.Generic.HashSet<float>();
		var alphas = new System.Collections.Generic.HashSet<float>();
		// Thirty frames are sampled. The fire's y scale must take exactly two values, while the
		// ring's height and the dash backdrop's alpha keep changing.
		for (int i = 0; i < 30; i++)
		{
			host.Run(1);
			scales.Add(fire.scale.y);
			rings.Add(ring.localPosition.y);
			alphas.Add(dash.color.a);
		}
		Assert.Equal(2, scales.Count);
		Assert.True(rings.Count > 10);
		Assert.True(alphas.Count > 10);
	}
}

/// <summary>
/// Gives the components T on the direct children of root, at most one per child. It skips root
/// itself and deeper descendants.
/// </summary>
static class SceneExtensions
{
	public static System.Collections.Generic.IEnumerable<T> GetComponentsInChildrenOf<T>(this Component root) where T : Component
	{
		foreach (Transform child in root.transform)
		{
			var c = child.GetComponent<T>();
			if (c != null) yield return c;
		}
	}
}

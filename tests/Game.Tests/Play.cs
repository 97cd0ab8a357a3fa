using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine keeps one scene at a time, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a player would, in a save folder of its own, and reaches into the scene the
/// host built.
/// </summary>
static class Play
{
	public static string NewSaveFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public static GameHost Launch(string saveFolder = null)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", saveFolder ?? NewSaveFolder());
		CustomSaveData.save_field = new CustomSaveData.SaveField();
		return new GameHost();
	}

	// Start, then wait through the fades and the countdown until the rocket flies.
	public static GameHost Flying(string saveFolder = null)
	{
		var host = Launch(saveFolder);
		host.Execute("start");
		host.Execute("wait 4.5");
		return host;
	}

	public static GameController Controller { get { return (GameController)GameControllerBase.BaseInstance; } }
	public static RocketController Rocket { get { return GameObject.Find("Rocket").GetComponent<RocketController>(); } }
	public static string RocketSprite { get { return GameHost.SpriteName(GameObject.Find("Rocket").GetComponent<exSprite>()); } }

	public static T Field<T>(object target, string name)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(name);
	}

	// Runs frames until the test holds, at most the given seconds of game time.
	public static bool RunUntil(GameHost host, Func<bool> test, float seconds)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (test()) return true;
			host.Run(1);
		}
		return test();
	}

	// An enemy on screen that can still collide.
	public static Enemy OnScreenEnemy(GameHost host, Func<Enemy, bool> which = null)
	{
		Enemy found = null;
		Assert.True(RunUntil(host, () => {
			foreach (Enemy e in UnityEngine.Object.FindObjectsOfType(typeof(Enemy)))
			{
				if (e.GetComponent<Collider>().enabled && e.transform.position.y < 200 && (which == null || which(e))) found = e;
			}
			return found != null;
		}, 40), "no enemy came");
		return found;
	}

	// The enemy flies into the rocket.
	public static void Touch(GameHost host, Enemy enemy)
	{
		enemy.transform.position = GameObject.Find("Rocket").transform.position + new Vector3(0, 10, 0);
		host.Run(1);
	}

	public static void GameOverByHit(GameHost host)
	{
		Touch(host, OnScreenEnemy(host));
		Assert.True(Controller.isGameOver);
		host.Execute("wait 1.1");
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Does Unity's and the phone's part for the game scene: runs the frames, turns typed commands
/// into the screens' buttons, touches and keys, and prints what the screen shows as text (the
/// renderer is a stand-in).
/// </summary>
public class GameHost
{
	public const float FrameTime = 1f / 60f;
	static readonly string[] Countdown = { "3", "2", "READY", "GO!" };

	readonly List<string> seen = new List<string>();
	Vector3 finger;

	public GameHost()
	{
		GameScene.Load();
		Run(1);
	}

	public string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		switch (words[0])
		{
		case "start":
		case "retry":
		case "resume":
		case "title":
		case "ranking":
			if (words.Length != 1) break;
			if (!App.UI.Press(words[0])) return "There is no " + words[0] + " button on this screen.\n";
			return Screen();
		case "share":
			if (words.Length != 2) break;
			if (Array.IndexOf(new[] { "facebook", "twitter", "line", "googleplus" }, words[1]) < 0) return "Unknown service '" + words[1] + "': share facebook, twitter, line or googleplus.\n";
			if (!App.UI.Press(words[1])) return "There is no share button on this screen.\n";
			return Screen();
		case "wait":
			float seconds;
			if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) break;
			Run(Mathf.RoundToInt(seconds / FrameTime));
			return Screen();
		case "touch":
		case "tap":
			float x, y;
			if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) break;
			finger = new Vector3(x, y, 0);
			Input.SetMouse(finger, true);
			Run(1);
			if (words[0] == "tap")
			{
				Input.SetMouse(finger, false);
				Run(1);
			}
			return Screen();
		case "release":
			Input.SetMouse(finger, false);
			Run(1);
			return Screen();
		case "escape":
			Input.ReleaseKey(KeyCode.Escape);
			Run(1);
			return Screen();
		case "click":
			if (words.Length < 2) break;
			string name = string.Join(" ", words, 1, words.Length - 1);
			var target = GameObject.Find(name);
			if (target == null) return "Nothing named " + name + " to click.\n";
			target.SendMessage("OnClick");
			Run(1);
			return Screen();
		}
		return "Unknown command '" + line.Trim() + "'. Commands: start, retry, resume, title, ranking, share SERVICE, wait SECONDS, touch X Y, release, tap X Y, escape, click NAME, quit.\n";
	}

	// Frames of 1/60 s; what pops up on the way is kept for the next print.
	public void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			SceneRunner.Frame(FrameTime);
			foreach (exSprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(exSprite)))
			{
				string name = SpriteName(sprite);
				if (Array.IndexOf(Countdown, name) >= 0 && sprite.name.StartsWith("StartEffect")) Seen("countdown " + name);
				if (sprite.name == "NewRecord") Seen("NEW RECORD");
			}
			foreach (string path in new[] { "MileStoneHeightEffect", "MileStonePlanetEffect/LeftLabel" })
			{
				var label = GameObject.Find(path);
				if (label != null) Seen("milestone " + label.GetComponent<exSpriteFont>().text.Replace("\n", " "));
			}
		}
	}

	void Seen(string what)
	{
		if (!seen.Contains(what)) seen.Add(what);
	}

	public static string SpriteName(exSprite sprite)
	{
		return sprite.atlas != null && sprite.index >= 0 && sprite.index < sprite.atlas.names.Length ? sprite.atlas.names[sprite.index] : "";
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<exSpriteFont>().text;
	}

	static string Pos(GameObject go)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0})", go.transform.position.x, go.transform.position.y);
	}

	public string Screen()
	{
		var s = new StringBuilder();
		s.AppendFormat(CultureInfo.InvariantCulture, "--- {0:0.00} s ---\n", Time.time);
		s.AppendFormat("HUD      height {0} {1}   coins {2}\n", Label("Score/HeightLabel/HeightPart/Height"), Label("Score/HeightLabel/UnitPart/Unit"), Label("Score/CoinLabel/Coin"));
		var rocket = GameObject.Find("Rocket");
		if (rocket != null)
		{
			var sprite = rocket.GetComponent<exSprite>();
			float tilt = rocket.transform.eulerAngles.z;
			float lever = GameObject.Find("Lever").transform.eulerAngles.z;
			s.AppendFormat(CultureInfo.InvariantCulture, "ROCKET   {0} at {1} tilt {2:0} alpha {3:0.0}{4}{5}   lever {6:0}\n", SpriteName(sprite), Pos(rocket),
				tilt > 180 ? tilt - 360 : tilt, sprite.color.a, GameObject.Find("Rocket/Barrier") != null ? "   BARRIER" : "",
				GameObject.Find("RocketParts") != null ? "   parts flying" : "", lever > 180 ? lever - 360 : lever);
			var part1 = GameObject.Find("BackPart1").GetComponent<exSpriteBorder>();
			var part2 = GameObject.Find("BackPart2");
			var ground = GameObject.Find("Game/Main/Ground");
			s.AppendFormat(CultureInfo.InvariantCulture, "BACK     {0} y {1:0} | {2} y {3:0} | {4} | towers {5:0}\n", part1.atlas.names[part1.index], part1.transform.position.y,
				SpriteName(part2.GetComponent<exSprite>()), part2.transform.position.y, ground != null ? "ground y " + ground.transform.position.y.ToString("0", CultureInfo.InvariantCulture) : "no ground",
				GameObject.Find("LeftTower/Sprite ( Tower )").transform.eulerAngles.z);
			var sky = new List<string>();
			foreach (BackObject obj in UnityEngine.Object.FindObjectsOfType(typeof(BackObject))) sky.Add(SpriteName(obj.GetComponent<exSprite>()) + Pos(obj.gameObject));
			if (sky.Count > 0) s.Append("SKY      " + string.Join(" ", sky) + "\n");
			var things = new List<string>();
			foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType(typeof(Enemy))) things.Add(enemy.name.Replace("(Clone)", "") + Pos(enemy.gameObject));
			foreach (Item item in UnityEngine.Object.FindObjectsOfType(typeof(Item))) things.Add(item.type + Pos(item.gameObject));
			if (things.Count > 0) s.Append("OBJECTS  " + string.Join(" ", things) + "\n");
		}
		if (seen.Count > 0) s.Append("SHOWN    " + string.Join(", ", seen) + "\n");
		seen.Clear();
		var ui = App.UI;
		if (ui.PauseMenu.isOpen) s.Append("SCREEN   PAUSE MENU   [resume] [title]\n");
		else if (ui.isResultOpen)
		{
			s.AppendFormat("SCREEN   RESULT   {0}   {1}   {2}{3}   [retry] [title] [ranking] [share]\n", ui.displayResult, ui.displayShougou.Replace("\n", " "), ui.displayBestResult, ui.isHighScore ? "   NEW RECORD" : "");
		}
		else if (ui.isTitleOpen) s.Append("SCREEN   TITLE   [start] [ranking] [share]\n");
		if (ui.isRankingOpen)
		{
			s.Append("RANKING  your best: " + ui.rankingHighScore + "\n");
			for (int i = 0; i < ui.rankingScores.Count; i++) s.AppendFormat("         {0}. {1}\n", i + 1, ui.rankingScores[i]);
		}
		var se = App.Sound.TakeStartedSE();
		if (se.Count > 0) s.Append("SOUND    " + string.Join(", ", se) + "\n");
		s.Append("BGM      " + (App.Sound.GetBGM(SoundManager.SOUND_KIND.BGM_00) ?? "-") + "\n");
		return s.ToString();
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

/// <summary>
/// The game's screens (title, pause menu, result, ranking board), their buttons, and the message
/// table read from Resources/Message.txt.
/// </summary>
public class UIManager : MonoBehaviour
{
	// The message table, read once for the whole run.
	private static Dictionary<Message.Game_msg, string> s_Messages;

	private bool m_IsTitleOpen;
	private PauseMenu m_PauseMenu;

	private bool m_IsResultOpen;
	private string m_DisplayResult;
	private string m_DisplayShougou;
	private string m_DisplayBestResult;
	private bool m_IsHighScore;

	private bool m_IsRankingOpen;
	private string m_RankingHighScore;
	private List<string> m_RankingScores = new List<string>();

	private void Awake()
	{
		App.UI = this;
		// The game starts on the title.
		ShowTitle();
	}

	#region Messages
	public string GetGameMessage(Message.Game_msg key)
	{
		if (s_Messages == null)
		{
			s_Messages = LoadMessages(Path.Combine(AppContext.BaseDirectory, "Resources", "Message.txt"));
		}

		return s_Messages[key];
	}

	private static Dictionary<Message.Game_msg, string> LoadMessages(string path)
	{
		Dictionary<Message.Game_msg, string> messages = new Dictionary<Message.Game_msg, string>();
		foreach (string rawLine in File.ReadAllLines(path))
		{
			string line = rawLine.TrimEnd('\r');
			int tab = line.IndexOf('\t');
			if (tab <= 0)
			{
				continue;
			}

			messages[(Message.Game_msg)Enum.Parse(typeof(Message.Game_msg), line.Substring(0, tab))] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
		return messages;
	}
	#endregion

	#region Title
	public bool isTitleOpen { get { return m_IsTitleOpen; } }

	public void ShowTitle()
	{
		CloseRanking();
		m_IsTitleOpen = true;
	}

	public void CloseTitle()
	{
		CloseRanking();
		m_IsTitleOpen = false;
	}
	#endregion

	#region Pause menu
	public PauseMenu PauseMenu
	{
		get
		{
			if (m_PauseMenu == null)
			{
				m_PauseMenu = new PauseMenu(this);
			}
			return m_PauseMenu;
		}
	}
	#endregion

	#region Result
	public bool isResultOpen { get { return m_IsResultOpen; } }
	public string displayResult { get { return m_DisplayResult; } }
	public string displayShougou { get { return m_DisplayShougou; } }
	public string displayBestResult { get { return m_DisplayBestResult; } }
	public bool isHighScore { get { return m_IsHighScore; } }

	public void CreateResult(string displayResult, string displayShougou, string displayBestResult, bool isHighScore)
	{
		CloseRanking();
		m_DisplayResult = displayResult;
		m_DisplayShougou = displayShougou;
		m_DisplayBestResult = displayBestResult;
		m_IsHighScore = isHighScore;
		m_IsResultOpen = true;
	}

	public void CloseResult()
	{
		CloseRanking();
		m_IsResultOpen = false;
	}
	#endregion

	#region Ranking board
	public bool isRankingOpen { get { return m_IsRankingOpen; } }
	public string rankingHighScore { get { return m_RankingHighScore; } }
	public IList<string> rankingScores { get { return m_RankingScores.AsReadOnly(); } }

	public void ShowRanking(string myHighScore, List<string> scores)
	{
		m_RankingHighScore = myHighScore;
		m_RankingScores = scores == null ? new List<string>() : new List<string>(scores);
		m_IsRankingOpen = true;
	}

	public void CloseRanking()
	{
		m_IsRankingOpen = false;
	}
	#endregion

	#region Buttons
	/// <summary>
	/// Presses a button of the open screen. The pause menu lies over everything, then the result,
	/// then the title; the ranking board is a panel over the title or result, whose buttons stay
	/// usable, except Ranking while the board already shows. Returns false, doing nothing, when
	/// the button is not on the open screen.
	/// </summary>
	public bool Press(string button)
	{
		GameControllerBase controller = GameControllerBase.BaseInstance;

		if (m_PauseMenu != null && m_PauseMenu.isOpen)
		{
			switch (button)
			{
			case "resume": controller.RequestClosePauseMenu(); return true;
			case "title": controller.RequestTitle(); return true;
			}
			return false;
		}

		if (m_IsResultOpen)
		{
			switch (button)
			{
			case "retry": controller.RequestRetry(); return true;
			case "title": controller.RequestTitle(); return true;
			}
			return PressShared(controller, button);
		}

		if (m_IsTitleOpen)
		{
			switch (button)
			{
			case "start": controller.RequestGameStart(); return true;
			}
			return PressShared(controller, button);
		}

		return false;
	}

	// The buttons the title and the result both have.
	private bool PressShared(GameControllerBase controller, string button)
	{
		switch (button)
		{
		case "ranking":
			if (m_IsRankingOpen)
			{
				return false;
			}
			controller.RequestRanking();
			return true;
		case "facebook": controller.RequestFacebook(); return true;
		case "twitter": controller.RequestTwitter(); return true;
		case "line": controller.RequestLine(); return true;
		case "googleplus": controller.RequestGooglePlus(); return true;
		}
		return false;
	}
	#endregion
}

/// <summary>
/// The pause menu, opened during play; its buttons are Resume and Title.
/// </summary>
public class PauseMenu
{
	private UIManager m_Owner;
	private bool m_IsOpen;

	internal PauseMenu(UIManager owner)
	{
		m_Owner = owner;
	}

	public bool isOpen { get { return m_IsOpen; } }

	public void Open()
	{
		m_Owner.CloseRanking();
		m_IsOpen = true;
	}

	public void Close()
	{
		m_IsOpen = false;
	}
}

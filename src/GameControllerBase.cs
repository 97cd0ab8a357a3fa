using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The flow between the screens: the calls the screens' buttons make, each running the hooks the
/// game overrides in order, with a fade of 0.5 s of game time where a hook names one.
/// </summary>
public abstract class GameControllerBase : MonoBehaviour
{
	private const float FadeTime = 0.5f;

	public static GameControllerBase BaseInstance;

	// The player's best, shown on the ranking board; OnRequestCreateMyHighScore fills it.
	public string RankingHighScore;

	// The messages the share hooks build for the services.
	protected string m_TwitterMessage;
	protected string m_LineMessage;
	protected string m_GooglePlusMessage;

	#region hooks
	protected abstract void OnCompleteGameStartFadeOut();
	protected abstract void OnCompleteGameStartFadeIn();
	protected abstract void OnCompleteRetryFadeOut();
	protected abstract void OnCompleteRetryFadeIn();
	protected abstract void OnRequestClosePauseMenu();
	protected abstract void OnRequestTitleFadeStart();
	protected abstract void OnCompleteTitleFadeOut();
	protected abstract int OnRequestEncodeRankingSendData();
	protected abstract string OnRequestDecodeRankingReceiveData(int data);
	protected abstract void OnRequestCreateMyHighScore();
	protected abstract void OnRequestCreateFacebookInfo();
	protected abstract void OnRequestCreateResultFacebookInfo();
	protected abstract void OnRequestCreateTwitterMessage();
	protected abstract void OnRequestCreateResultTwitterMessage();
	protected abstract void OnRequestCreateLineMessage();
	protected abstract void OnRequestCreateResultLineMessage();
	protected abstract void OnRequestCreateGooglePlusMessage();
	protected abstract void OnRequestCreateResultGooglePlusMessage();
	#endregion

	#region requests
	/// <summary>Title Start: fade out, set up the game, fade in, start the countdown.</summary>
	public void RequestGameStart()
	{
		App.UI.CloseRanking();
		App.UI.CloseTitle();
		StartCoroutine(GameStartSequence());
	}

	private IEnumerator GameStartSequence()
	{
		yield return new WaitForSeconds(FadeTime);
		OnCompleteGameStartFadeOut();
		yield return new WaitForSeconds(FadeTime);
		OnCompleteGameStartFadeIn();
	}

	/// <summary>Result Retry: the same as the start, with the Retry hooks.</summary>
	public void RequestRetry()
	{
		App.UI.CloseResult();
		StartCoroutine(RetrySequence());
	}

	private IEnumerator RetrySequence()
	{
		yield return new WaitForSeconds(FadeTime);
		OnCompleteRetryFadeOut();
		yield return new WaitForSeconds(FadeTime);
		OnCompleteRetryFadeIn();
	}

	/// <summary>Pause menu Resume.</summary>
	public void RequestClosePauseMenu()
	{
		App.UI.PauseMenu.Close();
		OnRequestClosePauseMenu();
	}

	/// <summary>Pause menu or result Title: fade out and show the title screen.</summary>
	public void RequestTitle()
	{
		App.UI.PauseMenu.Close();
		App.UI.CloseResult();
		OnRequestTitleFadeStart();
		StartCoroutine(TitleSequence());
	}

	private IEnumerator TitleSequence()
	{
		yield return new WaitForSeconds(FadeTime);
		OnCompleteTitleFadeOut();
		App.UI.ShowTitle();
	}

	/// <summary>
	/// Title or result Ranking: from the result the run's score goes to the ranking server first;
	/// then the board shows the server's scores and the player's best.
	/// </summary>
	public void RequestRanking()
	{
		if (App.UI.isResultOpen)
		{
			Ranking.Send(OnRequestEncodeRankingSendData());
		}

		OnRequestCreateMyHighScore();

		List<string> scores = new List<string>();
		foreach (int data in Ranking.Receive())
		{
			scores.Add(OnRequestDecodeRankingReceiveData(data));
		}
		App.UI.ShowRanking(RankingHighScore, scores);
	}

	public void RequestFacebook()
	{
		if (App.UI.isResultOpen)
		{
			OnRequestCreateResultFacebookInfo();
		}
		else
		{
			OnRequestCreateFacebookInfo();
		}
		Facebook.Post();
	}

	public void RequestTwitter()
	{
		if (App.UI.isResultOpen)
		{
			OnRequestCreateResultTwitterMessage();
		}
		else
		{
			OnRequestCreateTwitterMessage();
		}
		Native.goTwitter(m_TwitterMessage);
	}

	public void RequestLine()
	{
		if (App.UI.isResultOpen)
		{
			OnRequestCreateResultLineMessage();
		}
		else
		{
			OnRequestCreateLineMessage();
		}
		Native.goLine(m_LineMessage);
	}

	public void RequestGooglePlus()
	{
		if (App.UI.isResultOpen)
		{
			OnRequestCreateResultGooglePlusMessage();
		}
		else
		{
			OnRequestCreateGooglePlusMessage();
		}
		Native.goGooglePlus(m_GooglePlusMessage);
	}
	#endregion
}

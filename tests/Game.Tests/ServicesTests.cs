/*
 * Tests ranking, sharing and the review prompt by playing real games through Play and host
 * commands. Results are read from static recorders: Ranking.SentScores, the Native message lists
 * and ReviewCount, and the Facebook fields. Because these statics outlive a single test, the tests
 * clear them first, read only the last entry or compare counts before and after.
 */
using System;
using System.IO;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Inside this class the name Message means this method, so the test bodies reach the enum
	/// through global::Message.
	/// </summary>
	static string Message(Message.Game_msg key) { return App.UI.GetGameMessage(key); }

	[Fact]
	public void RankingSendsFromTheResultAndListsHighestFirst()
	{
		// SentScores is static and may still hold scores from earlier tests.
		Ranking.SentScores.Clear();
		var host = Play.Launch();
		// A new save folder has no score yet, so the best shows .000 m and nothing is sent.
		Assert.Contains("RANKING  your best: .000 m", host.Execute("ranking"));
		Assert.Empty(Ranking.SentScores);

		host.Execute("start");
		host.Execute("wait 6");
		Play.GameOverByHit(host);
		int first = Play.Controller.rocketProgress;
		string screen = host.Execute("ranking");
		Assert.Equal(new[] { first }, Ranking.SentScores);
		Assert.Contains("1. " + Play.Controller.ConvertProgressToDisplayHeight(first, false) + " m", screen);

		host.Execute("retry");
		host.Execute("wait 9");
		Play.GameOverByHit(host);
		int second = Play.Controller.rocketProgress;
		screen = host.Execute("ranking");
		// Max and Min are used because either run may reach the higher progress, and the list is
		// ordered highest first.
		Assert.Contains("your best: " + Play.Controller.ConvertProgressToDisplayHeight(Math.Max(first, second), false), screen);
		Assert.Contains("1. " + Play.Controller.ConvertProgressToDisplayHeight(Math.Max(first, second), false), screen);
		Assert.Contains("2. " + Play.Controller.ConvertProgressToDisplayHeight(Math.Min(first, second), false), screen);
	}

	[Fact]
	public void ShareFromTitleAndResultPostsTheTemplates()
	{
		var host = Play.Launch();
		string link = Message(global::Message.Game_msg.GOOGLEPLAY_URL);
		host.Execute("share twitter");
		// The message lists build up across tests, so only the newest entry is compared.
		Assert.Equal(string.Format(Message(global::Message.Game_msg.TWITTER_TEMPLATE_FROM_TITLE), link, Message(global::Message.Game_msg.TWITTER_HASH_TAG)), Native.TwitterMessages[Native.TwitterMessages.Count - 1]);
		host.Execute("share facebook");
		Assert.Equal(Message(global::Message.Game_msg.FACEBOOK_TEMPLATE_FROM_TITLE), Facebook.Description);
		Assert.Equal(link, Facebook.LinkURL);
		Assert.StartsWith("Unknown service 'myspace'", host.Execute("share myspace"));

		host.Execute("start");
		host.Execute("wait 5");
		Play.GameOverByHit(host);
		string height = Play.Controller.GetDisplayHeight(false) + "m";
		host.Execute("share line");
		// The result template takes the height, the title and the link, in that order.
		Assert.Equal(string.Format(Message(global::Message.Game_msg.LINE_TEMPLATE_FROM_RESULT), height, "Launch Pad Rookie", link), Native.LineMessages[Native.LineMessages.Count - 1]);
		host.Execute("share googleplus");
		Assert.Contains(height, Native.GooglePlusMessages[Native.GooglePlusMessages.Count - 1]);
		host.Execute("share twitter");
		Assert.Contains(height + " and earned the title \"Launch Pad Rookie\"", Native.TwitterMessages[Native.TwitterMessages.Count - 1]);
	}

	[Fact]
	public void FifthGameOverOpensTheReviewPageOnce()
	{
		string folder = Play.NewSaveFolder();
		Play.Launch(folder);
		// resultCount is saved as 3 before any play.
		CustomSaveData.save_field.resultCount = 3;
		CustomSaveData.Save();

		var host = Play.Flying(folder);
		int reviews = Native.ReviewCount;
		Play.GameOverByHit(host);
		// This game over leaves the review count unchanged.
		Assert.Equal(reviews, Native.ReviewCount);

		// Counted across a restart of the program.
		host = Play.Flying(folder);
		// This game over runs after a new launch on the same folder and raises the review count by
		// one.
		Play.GameOverByHit(host);
		Assert.Equal(reviews + 1, Native.ReviewCount);
		host.Execute("retry");
		host.Execute("wait 4.5");
		Play.GameOverByHit(host);
		// A further game over does not open the review page again.
		Assert.Equal(reviews + 1, Native.ReviewCount);
	}
}

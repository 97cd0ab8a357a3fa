// Stand-in for the phone's native calls: the store's review page and the Twitter, LINE and
// Google+ share sheets. It prints what it is handed and keeps every message.
using UnityEngine;
using System.Collections.Generic;

public static class Native
{
	// How many times the review page was opened in this run.
	public static int ReviewCount;

	// Every message handed to each service in this run, in order.
	public static readonly List<string> TwitterMessages = new List<string>();
	public static readonly List<string> LineMessages = new List<string>();
	public static readonly List<string> GooglePlusMessages = new List<string>();

	public static void goReview()
	{
		ReviewCount++;
		Debug.Log("Store review page: https://play.google.com/store/apps/details?id=" + Property.BundleIdentifier);
	}

	public static void goTwitter(string message)
	{
		TwitterMessages.Add(message);
		Debug.Log("Twitter post: \"" + message + "\"");
	}

	public static void goLine(string message)
	{
		LineMessages.Add(message);
		Debug.Log("LINE post: \"" + message + "\"");
	}

	public static void goGooglePlus(string message)
	{
		GooglePlusMessages.Add(message);
		Debug.Log("Google+ post: \"" + message + "\"");
	}
}

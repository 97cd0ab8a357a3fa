// Stand-in for the Facebook SDK's share dialog: it prints what it is handed and keeps every post.
using UnityEngine;
using System.Collections.Generic;

public static class Facebook
{
	public static string Description;
	public static string LinkURL;

	// Every post of this run, in order: the description and the link handed to each.
	public static readonly List<string> PostedDescriptions = new List<string>();
	public static readonly List<string> PostedLinkURLs = new List<string>();

	public static void Post()
	{
		PostedDescriptions.Add(Description);
		PostedLinkURLs.Add(LinkURL);
		Debug.Log("Facebook post: description \"" + ServiceText.OneLine(Description) + "\", link \"" + ServiceText.OneLine(LinkURL) + "\"");
	}
}

// Writes a text handed to a service on one printed line: a line break shows as \n.
internal static class ServiceText
{
	public static string OneLine(string text)
	{
		if (text == null)
		{
			return "(null)";
		}
		return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
	}
}

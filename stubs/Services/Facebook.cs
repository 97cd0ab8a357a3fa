// Stand-in for the Facebook SDK's share dialog: it keeps and prints what it is handed.
using UnityEngine;

public static class Facebook
{
	public static string Description;
	public static string LinkURL;

	public static void Post()
	{
		Debug.Log("Facebook post: description \"" + Description + "\", link \"" + LinkURL + "\"");
	}
}

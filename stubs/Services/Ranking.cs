// Stand-in for the online ranking server: it keeps the scores sent in this run and hands them
// back, highest first.
using UnityEngine;
using System.Collections.Generic;

public static class Ranking
{
	// The scores sent in this run, in the order they came.
	public static readonly List<int> SentScores = new List<int>();

	public static void Send(int score)
	{
		SentScores.Add(score);
		Debug.Log("Ranking server: sent score " + score);
	}

	public static List<int> Receive()
	{
		List<int> scores = new List<int>(SentScores);
		scores.Sort((a, b) => b.CompareTo(a));
		return scores;
	}
}

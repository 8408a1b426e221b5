// Stand-in for Game Center / Google Play Games: sign-in with the alias that GAME_PLAYER names
// ("Player" when unset), leaderboards and achievement reports kept in memory, the friend picker
// (GAME_FRIEND); live matches are in GameCenterLive.cs.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class GameCenter
{
	public static string Alias;
	public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
	public static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();

	public static bool Authenticate()
	{
		Alias = Environment.GetEnvironmentVariable("GAME_PLAYER") ?? "Player";
		return Alias != "";
	}

	public static void ReportScore(string Board, long Value)
	{
		Scores[Board] = Value;
	}

	public static void ReportAchievement(string Id, float Percent)
	{
		Achievements[Id] = Percent;
	}

	/// <summary>The friend picker: the alias that GAME_FRIEND names.</summary>
	public static string PickFriend() => Environment.GetEnvironmentVariable("GAME_FRIEND") ?? "";

	public static void ShowLeaderboards()
	{
		Console.WriteLine("[leaderboards] " + (Scores.Count == 0 ? "no scores yet" : string.Join(", ", Scores.Select(s => s.Key + " " + s.Value))));
	}
}

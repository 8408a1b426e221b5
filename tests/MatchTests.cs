using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MatchTests
{
	[Fact]
	public void ARecordedRivalIsPlayedToTheEndAndItsShotsAndSavesCount()
	{
		// On a phone whose numbers are written with a decimal comma, the recordings and the shots
		// sent and replayed still read as on any other phone.
		CultureInfo Before = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Game Game = Play.Start();
			// The rival keeps goal first with its glove far away, so this player shoots first and
			// scores; it scores each of its own shots; its ninth round tracks the puck.
			Play.Rival("Rival", Play.FarGlove, Play.Scoring, Play.FarGlove, Play.Scoring, Play.FarGlove, Play.Scoring, Play.FarGlove, Play.Scoring, Play.TrackingGlove, Play.Scoring);
			Play.Tap("MainPlay", "PlayExhibition");
			Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 5));
			Assert.True(Menus.IsSim);
			Assert.Equal("Rival", Menus.OpponentName);
			Scene.Wait(1.5f);
			Assert.True(Game.transform.position.z < 29, "this player shoots first");

			// What happens to this player's shots, and the hot streak's fire.
			var Seen = new List<string>();
			bool Fire = false;
			string Banner = null;
			Play.Match(Game, () =>
			{
				string Now = new[] { "ResultGoal", "ResultSave", "ResultMiss" }.FirstOrDefault(Play.Shown);
				if (Now != null && Now != Banner && Game.transform.position.z < 29) Seen.Add(Now.Substring(6).ToLower());
				Banner = Now;
				if (Game.YourFire.activeSelf != Fire) Seen.Add((Fire = Game.YourFire.activeSelf) ? "fire" : "no fire");
			});
			Assert.Equal(new[] { "goal", "goal", "goal", "goal", "fire", "save", "no fire" }, Seen);
			Assert.Equal("Rival\nPlayer", Play.Text("GameOverNames"));
			Assert.Equal("5\n4", Play.Text("GameOverScores"));
			Assert.True(Game.OppFire.activeSelf, "the rival's five goals in a row lit its fire");

			// The rival takes a rematch, which starts with no fire lit.
			Scene.Wait(1.5f);
			Play.Tap("GameOverRematch");
			Assert.True(Scene.WaitFor(() => !Play.Shown("GameOver") && Play.Shown("Score"), 5));
			Assert.True(Menus.IsRematch);
			Assert.False(Game.OppFire.activeSelf);

			// The match's own recording went to the server, and comes back as a rival that shoots
			// first, as this player did, with this player's first shot.
			string Mine = File.ReadAllLines(Path.Combine(Play.Folder, "server", "Recordings.txt")).First(l => l.StartsWith("Player\t"));
			string[] Kick = Regex.Split(Mine.Split('\t')[2].Split('`')[0], ",,").First(a => a.Split(',').Length == 2).Split(',');
			Game = Play.Start();
			Directory.CreateDirectory(Path.Combine(Play.Folder, "server"));
			File.WriteAllText(Path.Combine(Play.Folder, "server", "Recordings.txt"), Mine.Replace("Player\t", "Me\t") + "\n");
			Play.Tap("MainPlay", "PlayExhibition");
			Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 5));
			Scene.Wait(1.5f);
			Assert.True(Game.transform.position.z > 29, "this player keeps goal first");
			Rigidbody Puck = Game.BallOpp.GetComponent<Rigidbody>();
			Assert.True(Scene.WaitFor(() => Puck.velocity.z > 1, 15), "the recorded shot was not replayed");
			Assert.Equal(float.Parse(Kick[0], CultureInfo.InvariantCulture), Puck.velocity.x, 3);
			Assert.Equal(float.Parse(Kick[1], CultureInfo.InvariantCulture), Puck.velocity.z, 3);
		}
		finally
		{
			CultureInfo.CurrentCulture = Before;
		}
	}

	[Fact]
	public void PlayoffMatchesMoveTheBracketOnAWinAndResetItOnALoss()
	{
		Game Game = Play.Start();
		Play.Rival("Ann", Play.FarGlove, Play.Scoring);
		Play.Tap("MainPlay", "PlayPlayoffs");
		Assert.Equal("Round: 1/4", Play.Text("PlayoffsRound"));
		Play.Tap("PlayoffsPlay");
		Assert.Equal("Player vs Ann", Play.Text("PlayoffsNames1"));
		Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 5));
		Play.Finish(Game, true);
		Play.Tap("GameOverContinue");
		Scene.Wait(1);
		Assert.Equal("Round: 2/4", Play.Text("PlayoffsRound"));

		Play.Tap("PlayoffsPlay");
		Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 5));
		Play.Finish(Game, false);
		Play.Popup("Sorry!", Body: "knocked out");
		Play.Tap("GameOverContinue");
		Scene.Wait(1);
		Assert.Equal("Round: 1/4", Play.Text("PlayoffsRound"));
	}

	[Fact]
	public void TheFourthPlayoffWinIsTheTitle()
	{
		Play.Start();
		Assert.False(Game.Sport.Plf_Win());
		Assert.False(Game.Sport.Plf_Win());
		Assert.False(Game.Sport.Plf_Win());
		Game.Sport.Plf_FoundPerson("Zed");
		Assert.Equal("Player,Zed", Game.Sport.Plf_NamesByRound(4));
		Assert.True(Game.Sport.Plf_Win());
		Assert.Equal(1, Game.Sport.Plf_GetRound());
	}

	[Fact]
	public void AWonMatchOffersTheVideoAndAShareBonusOncePerGameOver()
	{
		Game Game = Play.Start();
		Play.Rival("Ann", Play.FarGlove, Play.Scoring);
		Play.Tap("MainPlay", "PlayExhibition");
		Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 5));
		Play.Finish(Game, true);
		Assert.Equal("+17", Play.Text("GameOverVideoValue"));
		int Coins = Play.Coins;
		Play.Tap("GameOverVideo");
		Assert.Equal(Coins + 17, Play.Coins);
		// The coin count, which was still running, stays on the saved total.
		Scene.Wait(3);
		Assert.Equal(Play.Coins.ToString(), Play.Text("GameOverCoinFinal"));

		// Each later game-over screen offers sharing, and one share posts once for 100 XP.
		for (int Match = 2; Match <= 3; Match++)
		{
			Play.Tap("GameOverQuit", "PlayExhibition");
			Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 5));
			Play.Finish(Game, true);
			int XP = Saver.GetInt("XP"), Posts = Sharing.Posts.Count;
			Play.Tap("GameOverShareTwitter");
			Assert.Equal(XP + 100, Saver.GetInt("XP"));
			Assert.Equal(Posts + 1, Sharing.Posts.Count);
			Assert.StartsWith("twitter: I beat " + Menus.OpponentName + " in Hockey Shootout", Sharing.Posts.Last());
			Assert.False(Play.Shown("GameOverShareFacebook"));
		}
	}

	[Fact]
	public void AQuickMatchWithNobodyOnlineFallsBackToARecordedRival()
	{
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
		Environment.SetEnvironmentVariable("GAME_RELAY_PORT", RelayPort);
		try
		{
			Game Game = Play.Start();
			Play.Rival("Ann", Play.FarGlove, Play.Scoring);
			Play.Tap("MainPlay", "PlayExhibition");
			Assert.True(Play.Shown("Match"));
			Play.Tap("MatchQuick");
			Assert.True(GameCenter.Searching);
			Assert.True(Scene.WaitFor(() => Menus.GameMode == 1, 15));
			Assert.True(Menus.IsSim);
			Assert.Equal("Ann", Menus.OpponentName);
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		}
	}

	[Fact]
	public void AnOpponentWhoQuitsInOvertimeLeavesTheMatchToTheComputerWhoseGoalsCount()
	{
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
		Environment.SetEnvironmentVariable("GAME_RELAY_PORT", RelayPort);
		Environment.SetEnvironmentVariable("GAME_FRIEND", "Nobody");
		// This phone writes its numbers with a decimal comma; Bob's messages are read, and this
		// phone's are written, as on any other phone.
		CultureInfo Before = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Game Game = Play.Start();
			// An invite that finds nobody does not make the next quick match a friend match.
			Play.Tap("MainPlay", "PlayExhibition", "MatchInvite");
			// Bob looks for a match on the relay and answers with his equipment once it is found.
			using var Bob = new TcpClient { ReceiveTimeout = 10000 };
			Bob.Connect(IPAddress.Loopback, int.Parse(RelayPort));
			var Writer = new StreamWriter(Bob.GetStream()) { AutoFlush = true, NewLine = "\n" };
			var Reader = new StreamReader(Bob.GetStream());
			Writer.WriteLine("hello\tBob\nsearch");
			Play.Tap("MatchQuick");
			string Found;
			while (!(Found = Reader.ReadLine()).StartsWith("match")) { }
			Writer.WriteLine("send\tCamera\tReceivePrefix\t1,,,0.4,,,1,,,0.4,,,20");
			Assert.True(Scene.WaitFor(() => Menus.GameMode == 1 && Play.Shown("Score"), 5));
			Assert.False(Menus.IsSim || Menus.IsFriendMatch);

			// In overtime Bob shoots wide if he shoots first, then leaves while this player waits for
			// his switch after a shot; this player shoots wide, so only the computer's goals can end it.
			Game.StartCoroutine("TryOT");
			if (Found.Contains("\t-")) Writer.WriteLine("send\tCamera\tReceiveKickOpp\t20,16\nsend\tCamera\tReceiveSwitch\t1");
			Assert.True(Scene.WaitFor(() => Game.transform.position.z < -15, 15) && Scene.WaitFor(() => Game.transform.position.z is > 0 and < 29, 15));
			Writer.WriteLine("send\tCamera\tReceiveGlovePosition\t0.5,-0.3");
			Scene.Wait(1);
			Assert.True(Vector2.Distance(Game.Glove.transform.position, new Vector2(0.5f, -0.3f)) < 0.05f, "Bob's glove is not where he holds it");
			Scene.Swipe(400, 450, 0.15f);
			Scene.Wait(5);
			string Kick;
			while (!(Kick = Reader.ReadLine()).Contains("\tReceiveKickOpp\t")) { }
			Assert.Equal(2, Kick.Split('\t')[3].Split(',').Select(N => float.Parse(N, CultureInfo.InvariantCulture)).Count());
			Bob.Close();
			Assert.True(Scene.WaitFor(() => GameCenter.Peer == null, 5));
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
			Play.Match(Game, Seconds: 600, DX: 400);
			Assert.True(Play.Shown("GameOverDefeat"));
			Assert.EndsWith("\n0", Play.Text("GameOverScores"));
		}
		finally
		{
			CultureInfo.CurrentCulture = Before;
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
			Environment.SetEnvironmentVariable("GAME_FRIEND", null);
		}
	}

	[Fact]
	public void TwoCopiesOfTheExamplePlayALiveMatchAndAgreeOnTheScore()
	{
		string Port = FreePort();
		var Random = new System.Random(5);
		string Start = "tap MainPlay\ntap PlayExhibition\ntap MatchQuick\nwait 3\nshow\n";
		string Moves() => Start + string.Concat(Enumerable.Range(0, 40).Select(i => "swipe " + Random.Next(-250, 250) + " 450 0.15\nwait 1\nhold " + Random.Next(300, 660) + " " + Random.Next(200, 500) + " 3\n")) + "show\n";
		var Players = new[] { "Alice", "Bob" }.Select(Name =>
		{
			string Data = Path.Combine(Path.GetTempPath(), "hockey-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Data);
			File.WriteAllText(Path.Combine(Data, "PlayerPrefs.txt"), "LaunchedBefore\t1\nViewedMenuTutorial\t1\n");
			return Play.Example(Data, Moves(), ("UNITY_PLATFORM", "IPhonePlayer"), ("GAME_PLAYER", Name), ("GAME_RELAY_PORT", Port));
		}).ToArray();
		string Alice = Play.Output(Players[0]), Bob = Play.Output(Players[1]);
		Assert.Contains("GameOverNames: Bob | Alice", Alice);
		Assert.Contains("GameOverNames: Alice | Bob", Bob);
		string[] Scores = Regex.Match(Alice, "GameOverScores: ([0-9]+) \\| ([0-9]+)").Groups.Values.Skip(1).Select(g => g.Value).ToArray();
		Assert.Contains("GameOverScores: " + Scores[1] + " | " + Scores[0], Bob);
		Assert.NotEqual(Scores[0], Scores[1]);
	}

	// Game Center stays connected to the relay it first found, so the tests in this process share one.
	static readonly string RelayPort = FreePort();

	static string FreePort()
	{
		var Listener = new TcpListener(IPAddress.Loopback, 0);
		Listener.Start();
		int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
		Listener.Stop();
		return Port.ToString();
	}
}

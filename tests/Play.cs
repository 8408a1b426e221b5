using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's state is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in the example's scene, with a saved state of the test's own, and plays it.</summary>
public static class Play
{
	public const string Returning = "LaunchedBefore=1;ViewedMenuTutorial=1";
	public static string Folder;

	/// <summary>A start with these saved keys ("Key=Value;..."), in a new data folder unless Again.</summary>
	public static Game Start(string Saved = Returning, bool Again = false)
	{
		if (!Again)
		{
			Folder = Path.Combine(Path.GetTempPath(), "hockey-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA", Folder);
			Environment.SetEnvironmentVariable("GAME_SERVER", Path.Combine(Folder, "server"));
			PlayerPrefs.DeleteAll();
			foreach (string Pair in Saved.Split(';', StringSplitOptions.RemoveEmptyEntries)) PlayerPrefs.SetString(Pair.Split('=')[0], Pair.Split('=')[1]);
			PlayerPrefs.Save();
		}
		Menus.GameMode = Menus.LastMode = Menus.TutorialState = 0;
		Menus.IsSim = Menus.IsTutorial = Menus.IsRematch = false;
		Menus.FirstOpen = true;
		Menus.PlayerName = Menus.SelectedButton = string.Empty;
		Game Game = Scene.Build();
		Scene.Wait(2);
		return Game;
	}

	public static string Text(string Name) => Game.Menu.Get(Name).GetComponent<GUIText>().text;
	public static bool Shown(string Name) => Game.Menu.Get(Name).activeInHierarchy;
	public static int Coins => Saver.GetInt("Currency");

	public static void Tap(params string[] Names)
	{
		foreach (string Name in Names)
		{
			Assert.True(Scene.Tap(Name), Name + " is not on the screen");
			Scene.Wait(0.5f);
		}
	}

	public static void Popup(string Title, string Button = "PopupExit", string Body = "")
	{
		Assert.True(Scene.WaitFor(() => Shown("Popup"), 20), "no popup");
		Assert.Equal(Title, Text("PopupTitle"));
		Assert.Contains(Body, Text("PopupBody").Replace("\n", " "));
		Tap(Button);
	}

	/// <summary>Ends the match being played now with one more goal for the winner.</summary>
	public static void Finish(Game Game, bool Won)
	{
		if (Won) Game.IncrementScore(1); else Game.OpponentScore("1");
		Game.StartCoroutine("GameOver");
		Scene.Wait(1);
	}

	// A rival keeping goal (r[0] "true") whose glove stays far to the side, one who tracks the puck
	// exactly, and one shooting (r[0] "false") low and to the side after 4.5 seconds.
	public const string FarGlove = "true,,1.4,0.8,,1.4,0.8k3,3,,3,3k3,3,,3,3";
	public const string TrackingGlove = "true,,0,0,,0,0k0,0,,0,0k0,0";
	public static readonly string Scoring = "false" + string.Concat(Enumerable.Repeat(",,0", 18)) + ",,0.9,16";

	/// <summary>The game server holds one rival: name, equipment and its recorded rounds.</summary>
	public static void Rival(string Name, params string[] Rounds) => GameServer.Report(Name, "1,,,0.4,,,1,,,0.4,,,20", string.Join("`", Rounds));

	/// <summary>
	/// Plays until the game is over: each shooting round it swipes up, and DX pixels to the side,
	/// once the puck is past centre ice, and keeps goal with the glove where it is. Calls Each once a
	/// tenth of a second.
	/// </summary>
	public static void Match(Game Game, Action Each = null, float Seconds = 200, float DX = 0)
	{
		bool Shot = false;
		for (float t = 0; t < Seconds && !Shown("GameOver"); t += 0.1f)
		{
			float Z = Game.transform.position.z;
			if (Z < -15) Shot = false;
			if (Z > 0 && Z < 29 && !Shot)
			{
				Scene.Swipe(DX, 450, 0.15f);
				Shot = true;
			}
			Scene.Wait(0.1f);
			Each?.Invoke();
		}
		Assert.True(Shown("GameOver"), "the match did not end");
	}

	/// <summary>Runs the example as a program with the commands on its standard input; returns what it printed.</summary>
	public static Process Example(string Data, string Commands, params (string, string)[] Settings)
	{
		var Start = new ProcessStartInfo("dotnet", "\"" + typeof(Scene).Assembly.Location + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
		Start.Environment["GAME_DATA"] = Data;
		Start.Environment["GAME_SERVER"] = Path.Combine(Data, "server");
		foreach (var (Key, Value) in Settings) Start.Environment[Key] = Value;
		Process Example = Process.Start(Start);
		Example.StandardInput.Write(Commands);
		Example.StandardInput.Close();
		return Example;
	}

	public static string Output(Process Example)
	{
		string Printed = Example.StandardOutput.ReadToEnd();
		Assert.True(Example.WaitForExit(300000), "the example did not end");
		return Printed;
	}
}

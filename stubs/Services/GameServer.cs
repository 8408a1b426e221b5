// Stands in for the game's online server that keeps players' recorded matches (the sims): one
// file, Recordings.txt, one TAB-joined line each, in the folder GAME_SERVER names (by default the
// "server" folder inside the one GAME_DATA names, itself "data" when unset).
using System;
using System.IO;
using System.Linq;

public static class GameServer
{
	static readonly Random random = new Random();

	static string Folder
	{
		get
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (!string.IsNullOrEmpty(server)) return server;
			string data = Environment.GetEnvironmentVariable("GAME_DATA");
			return Path.Combine(string.IsNullOrEmpty(data) ? "data" : data, "server");
		}
	}

	static string FilePath => Path.Combine(Folder, "Recordings.txt");

	/// <summary>Keeps a recorded match; tabs and line breaks inside a field become spaces.</summary>
	public static void Report(string name, string prefix, string recording)
	{
		Directory.CreateDirectory(Folder);
		File.AppendAllText(FilePath, string.Join("\t", new[] { name, prefix, recording }.Select(Clean)) + "\n");
	}

	/// <summary>Up to n kept matches, {name, prefix, recording} each, picked at random; none when nothing is kept.</summary>
	public static string[][] Fetch(int n)
	{
		if (n <= 0 || !File.Exists(FilePath)) return new string[0][];
		var kept = File.ReadAllLines(FilePath).Select(line => line.Split('\t')).Where(fields => fields.Length == 3).ToList();
		lock (random) return kept.OrderBy(_ => random.Next()).Take(n).ToArray();
	}

	static string Clean(string field) => (field ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
}

// Stands in for Game Center's live matches (matchmaking, invites and messages between two players) through a relay on 127.0.0.1 whose port GAME_RELAY_PORT names (47800 when unset).
// The first process that finds no relay on the port hosts it. One UTF-8 line per command or event, fields joined by TABs:
//   client -> relay: hello<TAB>alias | search | invite<TAB>alias | stop | leave | send<TAB>target<TAB>method<TAB>message
//   relay -> client: match<TAB>peer<TAB>seed | message<TAB>target<TAB>method<TAB>message | left | unpaired (answers leave)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static partial class GameCenter
{
	public static string Peer { get; private set; }
	public static bool Searching { get; private set; }

	static readonly ConcurrentQueue<string[]> events = new ConcurrentQueue<string[]>();
	static BlockingCollection<string> outbox;
	static volatile bool connected;
	static int pendingLeaves; // leaves the relay has not answered yet: events before the answer are stale

	static int RelayPort => int.TryParse(Environment.GetEnvironmentVariable("GAME_RELAY_PORT"), out int port) ? port : 47800;

	static string Clean(string field) => (field ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');

	static void Background(ThreadStart work) => new Thread(work) { IsBackground = true }.Start();

	/// <summary>
	/// Matches here are made only between processes on the same machine, through a relay on the
	/// loopback address that the first caller to find the port free hosts itself; Game Center
	/// instead matches players on separate devices through Apple's servers.
	/// </summary>
	public static bool Connect()
	{
		if (connected) return true;
		if (Alias == null) Authenticate();
		for (int attempt = 0; attempt < 5; attempt++)
		{
			var client = new TcpClient { NoDelay = true };
			try { client.Connect(IPAddress.Loopback, RelayPort); }
			catch (SocketException)
			{
				client.Dispose();
				try { StartRelay(); } catch (SocketException) { Thread.Sleep(100); } // another process just took the port
				continue;
			}
			var stream = client.GetStream();
			var box = outbox = new BlockingCollection<string>();
			pendingLeaves = 0;
			connected = true;
			box.Add("hello\t" + Clean(Alias));
			Background(() =>
			{
				var writer = new StreamWriter(stream) { NewLine = "\n" };
				try { foreach (string line in box.GetConsumingEnumerable()) { writer.WriteLine(line); writer.Flush(); } }
				catch (Exception) { client.Close(); }
			});
			Background(() =>
			{
				var reader = new StreamReader(stream);
				try { for (string line; (line = reader.ReadLine()) != null;) events.Enqueue(line.Split('\t')); }
				catch (Exception) { }
				connected = false;
				box.CompleteAdding();
				client.Close();
				events.Enqueue(new[] { "lost" });
			});
			return true;
		}
		return false;
	}

	static void Command(string line)
	{
		try { if (connected) outbox.Add(line); } catch (InvalidOperationException) { } // the connection just closed
	}

	public static void Search()
	{
		if (!Connect() || Peer != null) return;
		Searching = true;
		Command("search");
	}

	public static void Invite(string alias)
	{
		if (!Connect() || Peer != null) return;
		Command("invite\t" + Clean(alias));
	}

	public static void StopSearch()
	{
		Searching = false;
		Command("stop");
	}

	public static void Send(string target, string method, string message)
	{
		if (Peer != null) Command("send\t" + Clean(target) + "\t" + Clean(method) + "\t" + Clean(message));
	}

	public static void Leave()
	{
		Searching = false;
		Peer = null;
		if (connected) { pendingLeaves++; Command("leave"); }
	}

	public static bool Poll(out string[] Event)
	{
		while (events.TryDequeue(out Event))
		{
			switch (Event[0])
			{
				case "unpaired": if (pendingLeaves > 0) pendingLeaves--; continue;
				case "lost":
					pendingLeaves = 0;
					Searching = false;
					if (Peer == null) continue;
					Peer = null;
					Event = new[] { "left" };
					return true;
			}
			if (pendingLeaves > 0) continue;
			if (Event[0] == "match" && Event.Length == 3) { Peer = Event[1]; Searching = false; return true; }
			if (Event[0] == "left" && Peer != null) { Peer = null; return true; }
			if (Event[0] == "message" && Event.Length == 4 && Peer != null) return true;
		}
		return false;
	}

	// The relay: one entry per connection, all of them guarded by the list's lock.
	class Entry
	{
		public StreamWriter Writer;
		public string Alias; public bool Searching; public Entry Peer;
		public void Write(string line) { try { Writer.WriteLine(line); Writer.Flush(); } catch (Exception) { } }
	}

	static readonly List<Entry> entries = new List<Entry>();

	static void StartRelay()
	{
		var listener = new TcpListener(IPAddress.Loopback, RelayPort);
		listener.Start();
		Background(() =>
		{
			while (true)
			{
				var client = listener.AcceptTcpClient();
				Background(() => Serve(client));
			}
		});
	}

	static void Serve(TcpClient client)
	{
		client.NoDelay = true;
		var stream = client.GetStream();
		var entry = new Entry { Writer = new StreamWriter(stream) { NewLine = "\n" } };
		lock (entries) entries.Add(entry);
		try
		{
			var reader = new StreamReader(stream);
			for (string line; (line = reader.ReadLine()) != null;)
			{
				string[] f = line.Split('\t');
				lock (entries) Handle(entry, f);
			}
		}
		catch (Exception) { }
		lock (entries) { entries.Remove(entry); Unpair(entry); }
		client.Close();
	}

	static void Handle(Entry entry, string[] f)
	{
		string arg = f.Length > 1 ? f[1] : "";
		switch (f[0])
		{
			case "hello": entry.Alias = arg; break;
			case "stop": entry.Searching = false; break;
			case "leave": entry.Searching = false; Unpair(entry); entry.Write("unpaired"); break;
			case "send": if (entry.Peer != null && f.Length == 4) entry.Peer.Write("message\t" + f[1] + "\t" + f[2] + "\t" + f[3]); break;
			case "search":
			case "invite":
				if (entry.Peer != null || entry.Alias == null) break;
				// An invite pairs at once with any connected, unpaired player whose alias matches,
				// without that player accepting it; with Game Center, the invited player has to
				// accept the invitation before a match forms.
				var other = entries.FirstOrDefault(o => o != entry && o.Alias != null && o.Peer == null && (f[0] == "search" ? o.Searching : o.Alias == arg));
				if (other != null) Pair(entry, other);
				else if (f[0] == "search") entry.Searching = true;
				break;
		}
	}

	static void Pair(Entry a, Entry b)
	{
		int seed = Random.Shared.Next(1, 1000000) * (Random.Shared.Next(2) == 0 ? 1 : -1);
		a.Peer = b; b.Peer = a;
		a.Searching = b.Searching = false;
		a.Write("match\t" + b.Alias + "\t" + seed);
		b.Write("match\t" + a.Alias + "\t" + -seed);
	}

	static void Unpair(Entry entry)
	{
		Entry peer = entry.Peer;
		if (peer == null) return;
		entry.Peer = peer.Peer = null;
		peer.Write("left");
	}
}

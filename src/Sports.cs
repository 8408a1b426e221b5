using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The sport's data and its competitions: the equipment, a season against computer teams, the
/// online playoffs bracket and the stock of rivals (recorded matches replayed as the sim). Every
/// state that outlives a start is kept through Saver.
/// </summary>
[Serializable]
public class Sports : MonoBehaviour
{
	[Serializable]
	public class Item
	{
		public string Name;
		/// <summary>Fractions of the full bar, one per stat.</summary>
		public float[] BaseStats;
		public Item(string Name, params float[] BaseStats) { this.Name = Name; this.BaseStats = BaseStats; }
	}

	[Serializable]
	public class UpgradeCategory
	{
		public string Name;
		/// <summary>Added to each stat per level; three levels of every category keep each stat at 1.0 or under.</summary>
		public float[] UpgradeAmount;
		public float UpgradeCostScale;
		public UpgradeCategory(string Name, float UpgradeCostScale, params float[] UpgradeAmount) { this.Name = Name; this.UpgradeCostScale = UpgradeCostScale; this.UpgradeAmount = UpgradeAmount; }
	}

	[Serializable]
	public class EquipmentKind
	{
		/// <summary>Item 0 is free, the last is the best.</summary>
		public Item[] Items;
		/// <summary>Loc keys; the first two are what gameplay reads.</summary>
		public string[] StatNames;
		public UpgradeCategory[] UpgradeCategories;
	}

	// Kind 0 sticks, kind 1 gloves.
	public EquipmentKind[] Equipment = {
		new EquipmentKind {
			Items = new[] {
				new Item("Timber", .25f, .2f, .3f),
				new Item("Composite", .35f, .3f, .38f),
				new Item("Carbon", .45f, .42f, .48f),
				new Item("Titan", .55f, .52f, .58f),
				new Item("Pro Elite", .65f, .62f, .7f) },
			StatNames = new[] { "Agility", "Control", "Power" },
			UpgradeCategories = new[] {
				new UpgradeCategory("Shaft", 100, .03f, 0, .05f),
				new UpgradeCategory("Blade", 150, .02f, .06f, 0),
				new UpgradeCategory("Tape", 200, .05f, .04f, .03f) } },
		new EquipmentKind {
			Items = new[] {
				new Item("Rookie", .22f, .28f, .25f),
				new Item("Junior", .32f, .38f, .35f),
				new Item("Senior", .42f, .48f, .45f),
				new Item("All-Star", .52f, .58f, .55f),
				new Item("Pro Elite", .62f, .68f, .65f) },
			StatNames = new[] { "Reach", "Reflexes", "Grip" },
			UpgradeCategories = new[] {
				new UpgradeCategory("Padding", 120, .04f, 0, .05f),
				new UpgradeCategory("Webbing", 180, .06f, .02f, 0),
				new UpgradeCategory("Laces", 240, 0, .07f, .04f) } } };

	// Season: team t plays in division t / kSsnTeamsPerDiv.
	public string[] teamNames = {
		"Glacier", "Summit", "Frost", "Aurora",
		"Bayou", "Delta", "Mesa", "Canyon",
		"Harbor", "Beacon", "Granite", "Foundry",
		"Redwood", "Cascade", "Sierra", "Pioneer" };
	public string[] kSsnDivisions = { "North", "South", "East", "West" };
	public int kSsnTeamsPerDiv = 4;
	public int kSsnWeeksReg = 16;
	public int kSsnPlfRounds = 3;
	public int kSsnPrize = 500;

	// Online playoffs.
	public int kPlfRounds = 4;
	public int kPlfPrize = 1000;

	bool SsnLoaded;
	bool SsnGoing;
	int SsnTeam;
	int SsnWeek;
	int[] SsnWins;
	// SsnBracket[r]: the teams in playoff round r+1, in bracket order (pairs play each other); one
	// past the last round holds the champion.
	int[][] SsnBracket;

	public void Ssn_New(int Team)
	{
		SsnGoing = true;
		SsnTeam = Math.Clamp(Team, 0, teamNames.Length - 1);
		SsnWeek = 1;
		SsnWins = new int[teamNames.Length];
		SsnBracket = new int[0][];
		SsnSave();
	}

	/// <summary>Ends the season; your team is kept.</summary>
	public void Ssn_Reset()
	{
		SsnCheck();
		SsnGoing = false;
		SsnWeek = 1;
		SsnWins = new int[teamNames.Length];
		SsnBracket = new int[0][];
		SsnSave();
	}

	public void Ssn_Load()
	{
		SsnGoing = Saver.GetBoolean("SsnInProgress");
		SsnTeam = Math.Clamp(Saver.GetInt("SsnTeam"), 0, teamNames.Length - 1);
		SsnWeek = Math.Max(1, Saver.GetInt("SsnWeek"));
		SsnWins = new int[teamNames.Length];
		int[] Saved = Ints(Saver.Get("SsnWins"));
		Array.Copy(Saved, SsnWins, Math.Min(Saved.Length, SsnWins.Length));
		string Bracket = Saver.Get("SsnBracket");
		SsnBracket = string.IsNullOrEmpty(Bracket) ? new int[0][] : Array.ConvertAll(Bracket.Split(';'), Ints);
		SsnLoaded = true;
	}

	/// <summary>False before a season, after a missed playoffs, an elimination or the title.</summary>
	public bool Ssn_InProgress() { SsnCheck(); return SsnGoing; }
	/// <summary>1 before the first game; week kSsnWeeksReg+1 is playoff round 1; one past the final after the title.</summary>
	public int Ssn_CurWeek() { SsnCheck(); return SsnWeek; }
	public int Ssn_YourTeam() { SsnCheck(); return SsnTeam; }
	/// <summary>Regular-season wins.</summary>
	public int Ssn_WinsForTeam(int Team) { SsnCheck(); return SsnWins[Team]; }
	public int Ssn_DivisionForTeam(int Team) => Team / kSsnTeamsPerDiv;

	public int[] Ssn_OrderedDivision(int Division)
	{
		SsnCheck();
		return Enumerable.Range(Division * kSsnTeamsPerDiv, kSsnTeamsPerDiv).OrderByDescending(t => SsnWins[t]).ThenBy(t => t).ToArray();
	}

	/// <summary>From 0 at week 1 up to 2 in the final.</summary>
	public float Ssn_CurDifficulty()
	{
		SsnCheck();
		return 2 * Mathf.Clamp((SsnWeek - 1f) / (kSsnWeeksReg + kSsnPlfRounds - 1), 0, 1);
	}

	/// <summary>The schedule's opponent in the regular season, the bracket's in the playoffs (yourself when you have none).</summary>
	public int Ssn_CurOpponent()
	{
		SsnCheck();
		if (SsnWeek <= kSsnWeeksReg) return Scheduled(SsnTeam, SsnWeek);
		return BracketOpponent(SsnWeek, SsnTeam);
	}

	/// <summary>Your playoff game of that week, "Yours - Theirs"; empty if you did not reach it.</summary>
	public string Ssn_PlayoffNames(int Week)
	{
		SsnCheck();
		int Opp = BracketOpponent(Week, -1);
		return Opp < 0 ? string.Empty : teamNames[SsnTeam] + " - " + teamNames[Opp];
	}

	/// <summary>
	/// Records your game of this week, plays the others and moves the week on. After the regular
	/// season the best teams by wins are seeded 1v8, 2v7, ...; missing them, or any playoff loss,
	/// ends the season. The title leaves the week at kSsnWeeksReg + kSsnPlfRounds + 1.
	/// </summary>
	public void Ssn_GameFinished(bool Won)
	{
		SsnCheck();
		if (!SsnGoing || SsnWeek > kSsnWeeksReg + kSsnPlfRounds) return;
		int Opp = Ssn_CurOpponent();
		if (SsnWeek <= kSsnWeeksReg)
		{
			SsnWins[Won ? SsnTeam : Opp]++;
			for (int t = 0; t < teamNames.Length; t++)
			{
				int o = Scheduled(t, SsnWeek);
				if (t < o && t != SsnTeam && t != Opp) SsnWins[Winner(t, o)]++;
			}
			if (++SsnWeek > kSsnWeeksReg)
			{
				int[] Seeds = Enumerable.Range(0, teamNames.Length).OrderByDescending(t => SsnWins[t]).ThenBy(t => t)
					.Take(Math.Min(1 << kSsnPlfRounds, teamNames.Length)).ToArray();
				SsnBracket = new[] { Seeded(Seeds) };
				SsnGoing = Seeds.Contains(SsnTeam);
			}
		}
		else
		{
			int Round = SsnWeek - kSsnWeeksReg;
			int[] Teams = SsnBracket[Round - 1];
			var Next = new int[Teams.Length / 2];
			for (int i = 0; i < Next.Length; i++)
			{
				int a = Teams[2 * i], b = Teams[2 * i + 1];
				Next[i] = a == SsnTeam || b == SsnTeam ? (Won ? SsnTeam : Opp) : Winner(a, b);
			}
			SsnBracket = SsnBracket.Take(Round).Append(Next).ToArray();
			if (Won) SsnWeek++;
			// A loss ends the season, and so does the title.
			SsnGoing = Won && SsnWeek <= kSsnWeeksReg + kSsnPlfRounds;
		}
		SsnSave();
	}

	void SsnCheck() { if (!SsnLoaded) Ssn_Load(); }

	void SsnSave()
	{
		Saver.Set("SsnInProgress", SsnGoing);
		Saver.Set("SsnTeam", SsnTeam);
		Saver.Set("SsnWeek", SsnWeek);
		Saver.Set("SsnWins", string.Join(",", SsnWins));
		Saver.Set("SsnBracket", string.Join(";", SsnBracket.Select(r => string.Join(",", r))));
		Saver.Save();
		SsnLoaded = true;
	}

	static int[] Ints(string Text) => string.IsNullOrEmpty(Text) ? new int[0] : Array.ConvertAll(Text.Split(','), int.Parse);

	/// <summary>Round-robin by the circle method: the last team stays put, the others turn a place each week.</summary>
	int Scheduled(int Team, int Week)
	{
		int N = teamNames.Length - 1, R = (Week - 1) % N;
		if (Team == N) return R;
		if (Team == R) return N;
		return ((2 * R - Team) % N + N) % N;
	}

	/// <summary>Your opponent in the playoff round of that week, or Otherwise when you are not in it.</summary>
	int BracketOpponent(int Week, int Otherwise)
	{
		int Round = Week - kSsnWeeksReg;
		if (Round < 1 || Round > kSsnPlfRounds || Round > SsnBracket.Length) return Otherwise;
		int i = Array.IndexOf(SsnBracket[Round - 1], SsnTeam);
		return i < 0 ? Otherwise : SsnBracket[Round - 1][i ^ 1];
	}

	/// <summary>Orders the seeds (best first) so that pairs meet 1v8, 4v5, 2v7, 3v6 and the top seeds meet last.</summary>
	static int[] Seeded(int[] Seeds)
	{
		int[] Order = { 0 };
		while (Order.Length < Seeds.Length)
		{
			int N = Order.Length * 2;
			Order = Order.SelectMany(s => new[] { s, N - 1 - s }).ToArray();
		}
		return Order.Select(s => Seeds[s]).ToArray();
	}

	/// <summary>A computer game: the team with more wins is slightly favoured.</summary>
	int Winner(int A, int B) => Random.Range(0, 100) < 50 + Math.Clamp((SsnWins[A] - SsnWins[B]) * 5, -20, 20) ? A : B;

	// Online playoffs: "PlfRound" is the round being played, "PlfOpponentR" whom round R found.
	int PlfRound;

	public void Plf_Load() => PlfRound = Math.Clamp(Saver.GetInt("PlfRound"), 1, kPlfRounds);
	public int Plf_GetRound() { Plf_Load(); return PlfRound; }

	/// <summary>"You vs Them" for rounds before the final (empty until found), "You,Them" for the final.</summary>
	public string Plf_NamesByRound(int Round)
	{
		string You = string.IsNullOrEmpty(Menus.PlayerName) ? "You" : Menus.PlayerName;
		string Opp = Saver.Get("PlfOpponent" + Round);
		if (Round >= kPlfRounds) return You.Replace(',', ' ') + "," + (string.IsNullOrEmpty(Opp) ? "?" : Opp.Replace(',', ' '));
		return string.IsNullOrEmpty(Opp) ? string.Empty : You + " vs " + Opp;
	}

	public void Plf_FoundPerson(string Name)
	{
		Saver.Set("PlfOpponent" + Plf_GetRound(), Name ?? string.Empty);
		Saver.Save();
	}

	/// <summary>Moves to the next round; true when this win took the final, and the bracket starts over.</summary>
	public bool Plf_Win()
	{
		if (Plf_GetRound() >= kPlfRounds) { Plf_Reset(); return true; }
		Saver.Set("PlfRound", ++PlfRound);
		Saver.Save();
		return false;
	}

	public void Plf_Reset()
	{
		PlfRound = 1;
		Saver.Set("PlfRound", 1);
		for (int r = 1; r <= kPlfRounds; r++) Saver.Set("PlfOpponent" + r, string.Empty);
		Saver.Save();
	}

	// The stock of rivals: "RsCount" of them in "Rs0".., each "name TAB prefix TAB recording".

	/// <summary>Fills the stock from the data file shipped with the game (first launch).</summary>
	public void StockRs()
	{
		string FilePath = Path.Combine(AppContext.BaseDirectory, "Data", "Rivals.txt");
		if (File.Exists(FilePath))
			foreach (string Line in File.ReadAllLines(FilePath)) AddR(Line.Split('\t'));
		Saver.Save();
	}

	public int NumRs() => Saver.GetInt("RsCount");

	/// <summary>Asks the game server for up to N rivals and stocks those not stocked yet.</summary>
	public void CallForRs(int N)
	{
		foreach (string[] R in GameServer.Fetch(N) ?? new string[0][]) AddR(R);
		Saver.Save();
	}

	/// <summary>{name, prefix, recording} of a random rival, taken out of the stock unless it is the last one; null when none.</summary>
	public string[] TakeR()
	{
		int Count = NumRs();
		if (Count == 0) return null;
		int i = Random.Range(0, Count);
		string[] R = Saver.Get("Rs" + i).Split('\t');
		if (Count > 1)
		{
			Saver.Set("Rs" + i, Saver.Get("Rs" + (Count - 1)));
			Saver.Set("Rs" + (Count - 1), string.Empty);
			Saver.Set("RsCount", Count - 1);
			Saver.Save();
		}
		return R;
	}

	void AddR(string[] R)
	{
		if (R == null || R.Length != 3 || R.Any(f => string.IsNullOrEmpty(f) || f.IndexOfAny(new[] { '\t', '\r', '\n' }) >= 0)) return;
		string Line = string.Join("\t", R);
		int Count = NumRs();
		for (int i = 0; i < Count; i++) if (Saver.Get("Rs" + i) == Line) return;
		Saver.Set("Rs" + Count, Line);
		Saver.Set("RsCount", Count + 1);
	}
}

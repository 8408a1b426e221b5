/// <summary>
/// The app's name, its page name in the share links, and its achievements. An achievement's
/// progress (0 to 100) is saved under "Achievement" + its id.
/// </summary>
public static class App
{
	/// <summary>
	/// Shown as the app's name when Menus.RateApp opens the rating page.
	/// </summary>
	public const string Name = "Hockey Shootout";
	public const string EvbebexURL = "hockeyshootout";

	/// <summary>
	/// One entry of Achievements; Menus.Achievement looks it up by Id and pays its Value once
	/// progress first reaches 100.
	/// </summary>
	public class Achievement
	{
		/// <summary>
		/// Serves as both the Game Center id and the suffix of the save key, so every entry needs
		/// its own Id; reporting 100 for an Id that no entry has makes the First lookup in
		/// Menus.Achievement throw.
		/// </summary>
		public string Id;
		public string Name;
		public string Description;
		/// <summary>
		/// The coins added through AddCurrency, once, when progress first reaches 100.
		/// </summary>
		public int Value;
		/// <summary>
		/// Entries share images: each season-wins tier uses the same number as the playoff-wins
		/// tier of the same rank, 13 to 15.
		/// </summary>
		public int TrophyImage;

		public Achievement(string Id, string Name, string Description, int Value, int TrophyImage)
		{
			this.Id = Id;
			this.Name = Name;
			this.Description = Description;
			this.Value = Value;
			this.TrophyImage = TrophyImage;
		}

		/// <summary>
		/// Reads the saved whole number as a float. Menus.Achievement only saves it clamped to
		/// 0..100 and never lowers it, so a tier saved at 40 stays 40 until a higher value arrives.
		/// </summary>
		public float Progress => Saver.GetInt("Achievement" + Id);
	}

	public static readonly Achievement[] Achievements =
	{
		new Achievement("playAMatch", "Face-off", "Play a match", 10, 0),
		new Achievement("wins1", "Winner", "Win 10 matches", 50, 1),
		new Achievement("wins2", "Veteran", "Win 50 matches", 200, 2),
		new Achievement("wins3", "Legend", "Win 400 matches", 1000, 3),
		new Achievement("rematchWins1", "Payback", "Win 2 rematches", 50, 4),
		new Achievement("rematchWins2", "Grudge match", "Win 10 rematches", 200, 5),
		new Achievement("rematchWins3", "Nemesis", "Win 50 rematches", 1000, 6),
		new Achievement("beatFriend1", "Bragging rights", "Beat a friend", 50, 7),
		new Achievement("beatFriend2", "Rivalry", "Beat friends 10 times", 200, 8),
		new Achievement("beatFriend3", "Top of the group", "Beat friends 50 times", 1000, 9),
		new Achievement("friend1", "Recruiter", "Have a friend enter your code", 50, 10),
		new Achievement("friend2", "Captain", "Have 5 friends enter your code", 200, 11),
		new Achievement("friend3", "Franchise", "Have 20 friends enter your code", 1000, 12),
		new Achievement("seasonWins1", "Regular", "Win 10 season games", 50, 13),
		new Achievement("seasonWins2", "Workhorse", "Win 50 season games", 200, 14),
		new Achievement("seasonWins3", "Iron man", "Win 400 season games", 1000, 15),
		new Achievement("seasonChamp", "Season champion", "Win a season's playoffs", 500, 16),
		new Achievement("playoffWins1", "Contender", "Win 10 playoff games", 50, 13),
		new Achievement("playoffWins2", "Clutch", "Win 50 playoff games", 200, 14),
		new Achievement("playoffWins3", "Dynasty", "Win 400 playoff games", 1000, 15),
		new Achievement("playoffChamp", "Playoff champion", "Win the online playoffs", 1000, 17),
	};
}

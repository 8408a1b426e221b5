/*
 * Looks up player-facing text by key. The menus pass popup titles, bodies and stat names through
 * L, and any key missing from the table is shown unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts. Only English is shipped; a key it lacks comes back as itself.
/// </summary>
public static class Loc
{
	/// <summary>
	/// Keys are matched exactly and are case-sensitive, spaces included: "Good Game" finds its
	/// text, while "Good game" comes back as itself.
	/// </summary>
	static readonly Dictionary<string, string> English = new Dictionary<string, string>
	{
		{ "CLAIM", "CLAIM" },
		{ "Completion", "Completion" },
		{ "Disconnected", "Disconnected" },
		{ "DisconnectedEx", "Your opponent left the match." },
		{ "FriendLast", "Can you beat me?" },
		{ "GetMoreNow", "You don't have enough coins. Get more now?" },
		{ "Good Game", "Good game!" },
		{ "Level", "Level" },
		{ "ModesDescription", "Exhibition: play a match against another player. Season: lead a team through sixteen weeks and the playoffs. Playoffs: beat four players in a row to win the title." },
		{ "NotEnough", "Not enough coins" },
		{ "OPP", "OPP" },
		{ "P_Eliminated", "You were knocked out of the playoffs." },
		{ "Paused", "Paused" },
		{ "PopularityEx", "Season games give no popularity bonus." },
		{ "PurchaseFailed", "Purchase" },
		{ "PurchaseFailedEx", "The purchase was not completed: nothing was charged." },
		{ "Quit", "Quit" },
		{ "QuitWarning", "Quitting now counts as a loss." },
		{ "Resume", "Resume" },
		{ "Round", "Round" },
		{ "S_Congrats", "Congratulations!" },
		{ "S_Eliminated", "Your team was eliminated from the playoffs." },
		{ "S_MissedPlayoffs", "Your team missed the playoffs." },
		{ "S_NewSeason", "New season" },
		{ "S_NewSeasonEx", "Start a new season? This season's progress will be lost." },
		{ "S_Sorry", "Sorry!" },
		{ "S_WonSeason", "You are the champion!" },
		{ "T1_50Gold", "50 coins" },
		{ "T1_Claim", "Claim them in the store." },
		{ "T1_Start", "Here is a gift to get you started:" },
		{ "T1_Welcome", "Welcome!" },
		{ "Trophies", "Trophies" },
		{ "Week", "Week" },
		{ "YOU", "YOU" },
		// Equipment stat names.
		{ "Agility", "Agility" },
		{ "Control", "Control" },
		{ "Power", "Power" },
		{ "Reach", "Reach" },
		{ "Reflexes", "Reflexes" },
		{ "Grip", "Grip" },
	};

	/// <summary>
	/// On a hit TryGetValue fills Text; on a miss the key itself is returned, so L("NotEnough")
	/// gives "Not enough coins" and L("Coins") gives "Coins". A null key throws
	/// ArgumentNullException.
	/// </summary>
	public static string L(string Key) => English.TryGetValue(Key, out var Text) ? Text : Key;
}

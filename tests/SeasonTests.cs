/*
 * Tests the season mode, through the menus with the Play helpers and through the season methods of
 * Game.Sport directly. Each test starts from a new saved state with Play.Start. Some tests set up
 * a season with Ssn_New and Ssn_GameFinished before opening the menu, which then shows that week
 * or playoff round. Weeks 1 to 16 are the regular season and week 17 onward is the playoffs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SeasonTests
{
	[Fact]
	public void ASeasonIsChosenAndItsWeeksArePlayedWonAndLost()
	{
		Game Game = Play.Start();
		Play.Tap("MainPlay", "PlaySeason");
		Assert.True(Play.Shown("SeasonN"));
		Play.Tap("SeasonNTeamButton5");
		Assert.Equal("Week: 1/16", Play.Text("SeasonRWeek"));
		Assert.Equal("South", Play.Text("SeasonRStandingsDivisions1"));
		Assert.Contains("Delta", Play.Text("SeasonRStandingsTeams1"));
		Assert.Equal("(0-0)", Play.Text("SeasonROppRecord"));

		Play.Tap("SeasonRPlay");
		// Waits up to five seconds for the match to begin: GameMode -1 together with the pause
		// button showing.
		Assert.True(Scene.WaitFor(() => Menus.GameMode == -1 && Play.Shown("Pause"), 5));
		Assert.Contains("Delta", Play.Text("NameFontLeft") + Play.Text("NameFontRight"));
		Play.Finish(Game, true);
		Assert.Equal("Congratulations!", Play.Text("GameOverSpeech"));
		Play.Tap("GameOverContinue");
		Scene.Wait(1);
		Assert.Equal("Week: 2/16", Play.Text("SeasonRWeek"));
		Assert.Equal(1, Game.Sport.Ssn_WinsForTeam(5));

		// Quitting from the pause menu counts as a loss.
		Play.Tap("SeasonRPlay");
		Assert.True(Scene.WaitFor(() => Play.Shown("Pause"), 5));
		Play.Tap("Pause");
		// PopupTwo1 quits the match, so the week advances to 3 while the wins stay at 1.
		Play.Popup("Paused", "PopupTwo1");
		Scene.Wait(1);
		Assert.Equal("Week: 3/16", Play.Text("SeasonRWeek"));
		Assert.Equal(1, Game.Sport.Ssn_WinsForTeam(5));

		Play.Tap("SeasonRArrow");
		Assert.Equal("East", Play.Text("SeasonRStandingsDivisions0"));
		Play.Tap("SeasonRNew");
		Play.Popup("New season", "PopupTwo1");
		Assert.True(Play.Shown("SeasonN"));
	}

	[Fact]
	public void TheBestEightByWinsGoToThePlayoffsWhereALossEliminates()
	{
		Play.Start();
		Sports Sport = Game.Sport;
		Sport.Ssn_New(3);
		// Team 3 wins all 16 weeks and reaches week 17, the first playoff round.
		for (int Week = 1; Week <= 16; Week++) Sport.Ssn_GameFinished(true);
		Assert.True(Sport.Ssn_InProgress());
		Assert.Equal(17, Sport.Ssn_CurWeek());
		// Ranks teams by wins, with ties going to the lower index, so team 3 is first and faces
		// the eighth-placed team.
		int[] ByWins = Enumerable.Range(0, 16).OrderByDescending(Sport.Ssn_WinsForTeam).ThenBy(t => t).ToArray();
		Assert.Equal(3, ByWins[0]);
		Assert.Equal(ByWins[7], Sport.Ssn_CurOpponent());
		Assert.Equal("Aurora - " + Sport.teamNames[ByWins[7]], Sport.Ssn_PlayoffNames(17));
		Sport.Ssn_GameFinished(false);
		Assert.False(Sport.Ssn_InProgress());

		Sport.Ssn_New(3);
		// After 16 losses the season ends at week 17 with no playoffs.
		for (int Week = 1; Week <= 16; Week++) Sport.Ssn_GameFinished(false);
		Assert.False(Sport.Ssn_InProgress());
		Assert.Equal(17, Sport.Ssn_CurWeek());
	}

	[Fact]
	public void MissingThePlayoffsIsSaidAtTheLastWeeksGameOver()
	{
		Game Game = Play.Start();
		Game.Sport.Ssn_New(0);
		// Fifteen losses leave week 16 to be played through the menu.
		for (int Week = 1; Week < 16; Week++) Game.Sport.Ssn_GameFinished(false);
		Play.Tap("MainPlay", "PlaySeason");
		Assert.Equal("Week: 16/16", Play.Text("SeasonRWeek"));
		Play.Tap("SeasonRPlay");
		Assert.True(Scene.WaitFor(() => Menus.GameMode == -1, 5));
		Play.Finish(Game, false);
		Play.Popup("Sorry!", Body: "missed the playoffs");
		Play.Tap("GameOverContinue");
		Scene.Wait(1);
		Assert.True(Play.Shown("SeasonN"));
	}

	[Fact]
	public void WinningTheFinalIsTheTitleAndPaysThePrize()
	{
		Game Game = Play.Start();
		Game.Sport.Ssn_New(3);
		// Sixteen regular wins and two playoff wins lead to the final, round 3 of 3.
		for (int Week = 1; Week <= 18; Week++) Game.Sport.Ssn_GameFinished(true);
		Play.Tap("MainPlay", "PlaySeason");
		Assert.True(Play.Shown("SeasonP"));
		Assert.Equal("Round: 3/3", Play.Text("SeasonPRound"));
		Assert.StartsWith("Aurora - ", Play.Text("SeasonPNames3"));
		Play.Tap("SeasonPPlay");
		Assert.True(Scene.WaitFor(() => Menus.GameMode == -1, 5));
		Play.Finish(Game, true);
		Play.Popup("Congratulations!", Body: "champion");
		Assert.Equal(20, Game.Sport.Ssn_CurWeek());
		// The prize, the champion's trophy, the match's coins (10 + 2 + 5) and the first match's trophy.
		Assert.Equal(500 + 500 + 17 + 10, Play.Coins);
		Play.Tap("GameOverContinue");
		Scene.Wait(1);
		Assert.True(Play.Shown("SeasonN"));
	}
}

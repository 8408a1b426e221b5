using UnityEngine;
using System.Collections;
using System;

using UnityEngine.UI;

using System.Text.RegularExpressions;

using UnityEngine.Purchasing;

using System.Collections.Generic;

public partial class Game	// : MonoBehaviour
{
	IEnumerator EndRoundCoroutine(bool tempIsGoalie) {// Called at end of each round
		CurrentRound++;
		// Reaching round 3 is saved once as the half-way mark.
		if (CurrentRound == 3 && !IsHalfWay) {
			PlayerPrefs.SetString("HalfWayDone", "1");
			IsHalfWay = true;
		}
		// Regulation ends after round 6, and from then on the game is checked after every odd
		// round. Sides alternate each round, so each check comes after both players have had equal
		// turns. A tie at that point plays a gong and starts overtime instead of ending the game.
		if (CurrentRound >= 7 && CurrentRound % 2 == 1) {
			if (YourScore != OppScore) {
				StartCoroutine(this.GameOver());
				yield break;
			}
			else {
				KickSource.PlayOneShot(Gong);
				HUDResultYou[2].enabled = false;
				HUDResultOpp[2].enabled = false;
				StartCoroutine("TryOT");
			}
		}
		if (Menus.GameMode != 0) {
			// The fade only plays outside GameMode 0, and the reset below happens while the screen
			// is faded.
			yield return StartCoroutine(Menu.Fade(0.5f));
		}
		StopCoroutine("CameraTrack");
		StopCoroutine("SendGlovePosition");
		StopCoroutine("SendBallPosition");
		StopCoroutine("SimShooter");
		StopCoroutine("SimGoalie");
		YourTrail.time = 0;
		OppTrail.time = 0;
		Kicked = false;
		CantKick = true;
		Game.HitGlove = false;
		SkatingSpeed = 0;
		TargetStrafeSpeed = 0;
		TargetCameraTilt = 0;
		StickSway = 0;
		SkaterXTilt = 0;
		GoalieSlide = 0;
		ResultIsIn = false;
		Ball.GetComponent <Rigidbody>().velocity = Vector3.zero;
		Ball.GetComponent <Rigidbody>().angularVelocity = Vector3.zero;
		GloveTargetPosition = Vector2.zero;
		BallTargetPosition = 0;
		Vector3 stickPosition = Stick.transform.position;
		stickPosition.x = 0;
		Stick.transform.position = stickPosition;
		IsGoalie = tempIsGoalie;
		PuckPosition = -20;
		// Each round's actions are written after a backtick separator that SimMatch splits on
		// later, and the first round gets no leading separator.
		if (CurrentRound != 1) Menus.AppendMatchAction( "`");
		if (IsGoalie) Menus.AppendMatchAction( "true"); else Menus.AppendMatchAction( "false");
		if (!IsGoalie) {
			SpawnBall();
			BallOpp.transform.position = new Vector3 (0, -999, 0);
			transform.position = new Vector3 (0, -0.15f, -20);
			GetComponent<Camera>().nearClipPlane = 0.3f;
			GetComponent<Camera>().fieldOfView = 45;
			DirectionalLight.transform.eulerAngles = new Vector3 (50, 330, 0);
			GloveOppMat.shader = LitShader;
			Stick.GetComponent <Renderer>().sharedMaterial = StickMat;
			StickReflection.GetComponent <Renderer>().sharedMaterial = Stick.GetComponent <Renderer>().sharedMaterial;
			Glove.GetComponent <Renderer>().sharedMaterial = GloveOppMat;
			GloveReflection.GetComponent <Renderer>().sharedMaterial = Glove.GetComponent <Renderer>().sharedMaterial;
			// The glove scale is 0.3 plus 0.1 per reach point, so a reach of 3 gives a scale of
			// 0.6. The reflection copies the glove so the two stay matched.
			Glove.transform.localScale = Vector3.one * (0.3f + OppGloveReach * 0.1f);
			GloveReflection.transform.localScale = Glove.transform.localScale;
			StartCoroutine("SendBallPosition");
			if (IsSingle) StartCoroutine("SimGoalie");
		}
		else {
			Ball.transform.position = new Vector3 (0, -999, 0);
			SpawnBallOpp ();
			PuckPosition = -20;
			transform.position = new Vector3 (0, 0, 30.7473f);
			transform.eulerAngles = new Vector3 (0, 180, 0);
			GetComponent<Camera>().nearClipPlane = 1.1f;
			GetComponent<Camera>().fieldOfView = 70;
			DirectionalLight.transform.eulerAngles = new Vector3 (50, 150, 0);
			GloveMat.shader = TransparentShader;
			Stick.GetComponent <Renderer>().sharedMaterial = StickOppMat;
			StickReflection.GetComponent <Renderer>().sharedMaterial = Stick.GetComponent <Renderer>().sharedMaterial;
			Glove.GetComponent <Renderer>().sharedMaterial = GloveMat;
			GloveReflection.GetComponent <Renderer>().sharedMaterial = Glove.GetComponent <Renderer>().sharedMaterial;
			Glove.transform.localScale = Vector3.one * (0.3f + YourGloveReach * 0.1f);
			GloveReflection.transform.localScale = Glove.transform.localScale;
			StartCoroutine("SendGlovePosition");
			if (IsSingle) StartCoroutine("SimShooter");
		}
		StartCoroutine(Menu.Fade(0));
		yield return new WaitForSeconds(1f);
		SkateSource.Play();
	}
	
	IEnumerator GameOver() {	// Called at end of regulation or OT
		Menu.Hid("ALL");
		Menu.Hid("Main");
		Menu.Hid("Ticker");
		Menu.Sho("GameOver");
		Menus.GameEnded = true;
		OfferVideoGold = false;
		// Sim data is reported only for games that ended by round 15, so very long overtimes are
		// left out.
		if (CurrentRound <= 15) StartCoroutine(Menu.ReportYourSimData());
		Menu.Get("GameOverRematch").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Menu.Get("GameOverRematchText").GetComponent<GUIText>().material.color = Menu.Get("GameOverQuitText").GetComponent<GUIText>().material.color;
		Menu.Get("GameOverNames").GetComponent<GUIText>().text = OppName + "\n" + YourName;
		Menu.Get("GameOverScores").GetComponent<GUIText>().text = OppScore + "\n" + YourScore;
		if (IsSeason || IsPlayoffs) {
			Menu.Hid("GameOverRematch");
			Menu.Hid("GameOverQuit");
			Menu.Sho("GameOverContinue");
			if (YourScore > OppScore) Menu.Get("GameOverSpeech").GetComponent<GUIText>().text = Loc.L("S_Congrats");
			else Menu.Get("GameOverSpeech").GetComponent<GUIText>().text = Loc.L("Good Game");
		}
		else {
			Menu.Sho("GameOverRematch");
			Menu.Sho("GameOverQuit");
			Menu.Hid("GameOverContinue");
			Menu.Get("GameOverSpeech").GetComponent<GUIText>().text = "...";
			StartCoroutine(Menu.RematchProcessBegan());
		}
		StopCoroutine("SimMatch");
		Menus.Score("gamesPlayed");
		int win = 0;
		int waves = 0;
		int thisWeek = Sport.Ssn_CurWeek();
		GameOverVideoMenu.gameObject.SetActive(false);
		if (YourScore > OppScore) {
			Menu.Sho("GameOverVictory");
			Menu.Hid("GameOverDefeat");
			WonLastGame = true;
			win = 100;
			waves = 10;
			Saver.Set("CoinsWinStreak", Saver.GetInt("CoinsWinStreak") + 1);
			Menus.HighScore("highScore", YourScore);
			Menus.Score("totalWins");
			var totalWins = Saver.GetInt("totalWins");
			// Achievement values are percentages of each threshold. For example, 25 total wins
			// gives 250 for wins1, 50 for wins2 and 6.25 for wins3.
			Menu.Achievement("wins1", totalWins * 1f / 10 * 100);
			Menu.Achievement("wins2", totalWins * 1f / 50 * 100);
			Menu.Achievement("wins3", totalWins * 1f / 400 * 100);
			if (!IsSeason && !IsPlayoffs && Menus.IsRematch) {
				Saver.Set("RematchWins", Saver.GetInt("RematchWins") + 1);
				var rematchWins = Saver.GetInt("RematchWins");
				Menu.Achievement("rematchWins1", rematchWins * 1f / 2 * 100);
				Menu.Achievement("rematchWins2", rematchWins * 1f / 10 * 100);
				Menu.Achievement("rematchWins3", rematchWins * 1f / 50 * 100);
			}
			if (!Menus.IsSim && Menus.IsFriendMatch) {
				Menus.Score("friendWins");
				var friendWins = Saver.GetInt("friendWins");
				Menu.Achievement("beatFriend1", friendWins * 1f / 1 * 100);
				Menu.Achievement("beatFriend2", friendWins * 1f / 10 * 100);
				Menu.Achievement("beatFriend3", friendWins * 1f / 50 * 100);
			}
			if (IsSeason) {
				var totalSeasonGames = Saver.GetInt("TotalSeasonWins") + 1;
				Saver.Set("TotalSeasonWins", totalSeasonGames);
				Menu.Achievement("seasonWins1", totalSeasonGames * 1f / 10 * 100);
				Menu.Achievement("seasonWins2", totalSeasonGames * 1f / 50 * 100);
				Menu.Achievement("seasonWins3", totalSeasonGames * 1f / 400 * 100);
				Sport.Ssn_GameFinished(true);
				// The season is won when the week counter has moved past every regular week and
				// every playoff round.
				if (Sport.Ssn_CurWeek() == Sport.kSsnWeeksReg + Sport.kSsnPlfRounds + 1) {
					Menus.Score("seasonChampionships");
					Menu.Achievement("seasonChamp", 100);
					if (Saver.GetBoolean("Doubler")) AddCurrency(Sport.kSsnPrize * 2);
					else AddCurrency(Sport.kSsnPrize);
					Menu.Popup(Loc.L("S_Congrats"),  Loc.L("S_WonSeason"));
				}
				else if (!Sport.Ssn_InProgress()) {
					// thisWeek is read before Ssn_GameFinished advances the week, so it tells
					// missing the playoffs apart from being eliminated in them.
					if (thisWeek == Sport.kSsnWeeksReg) Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_MissedPlayoffs"));
					else if (thisWeek > Sport.kSsnWeeksReg) Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_Eliminated"));
				}
			}
			else if (IsPlayoffs) {
				var totalPlayoffGames = Saver.GetInt("TotalPlayoffWins") + 1;
				Saver.Set("TotalPlayoffWins", totalPlayoffGames);
				Menu.Achievement("playoffWins1", totalPlayoffGames * 1f / 10 * 100);
				Menu.Achievement("playoffWins2", totalPlayoffGames * 1f / 50 * 100);
				Menu.Achievement("playoffWins3", totalPlayoffGames * 1f / 400 * 100);
				if (Sport.Plf_Win()) {
					Menus.Score("playoffChampionships");
					Menu.Achievement("playoffChamp", 100);
					if (Saver.GetBoolean("Doubler")) AddCurrency(Sport.kPlfPrize * 2);
					else AddCurrency(Sport.kPlfPrize);
					Menu.Popup(Loc.L("S_Congrats"),  Loc.L("S_WonSeason"));
				}
			}
		}
		else {
			Menu.Sho("GameOverDefeat");
			Menu.Hid("GameOverVictory");
			Saver.Set ("totalLosses", Saver.GetInt ("totalLosses") + 1);
			WonLastGame = false;
			Saver.Set("CoinsWinStreak", 0);
			if (IsSeason) {
				Sport.Ssn_GameFinished(false);
				if (!Game.Sport.Ssn_InProgress()) {
					if (thisWeek == Game.Sport.kSsnWeeksReg) Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_MissedPlayoffs"));
					else if (thisWeek > Game.Sport.kSsnWeeksReg) Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_Eliminated"));
				}
			}
			else if (IsPlayoffs) {
				Game.Sport.Plf_Reset();
				Menu.Popup(Loc.L("S_Sorry"), Loc.L("P_Eliminated"));
			}
		}
		int savePcnt;
		// The save percentage is truncated toward zero. For example, 2 makes out of 3 gives 66.
		// With no attempts it is 0, which avoids dividing by zero.
		if (Makes + Misses > 0) savePcnt = (int)(Makes * 1f / (Makes + Misses) * 100);
		else savePcnt = 0;
		// The win-streak bonus is 2 coins per consecutive win, capped at 10, so a streak of 7
		// gives 10.
		var streakBonus = Mathf.Clamp(Saver.GetInt("CoinsWinStreak") * 2, 0, 10);
		int popExtraXP;
		// XP for beating a more popular opponent is twice the popularity gap, from 0 to 200. A gap
		// of 30 gives 60 XP, and season games give none.
		if (Application.platform == RuntimePlatform.IPhonePlayer) popExtraXP = Mathf.Clamp((PopularityiOS() - OpponentPopularity) * 2, 0, 200);
		else popExtraXP = Mathf.Clamp((Saver.GetInt("Popularity") - OpponentPopularity) * 2, 0, 200);
		if (IsSeason) popExtraXP = 0;
		AddXP(win + savePcnt + popExtraXP);
		StartCoroutine("GameOverXPBar");
		Menu.Get("GameOverLevel").GetComponent<GUIText>().text = Menu.Level().ToString();
		Menu.Get("GameOverStatValues").GetComponent<GUIText>().text = win + "\n" + savePcnt + "\n" + popExtraXP + "\n";
		Menu.Get("GameOverStatExplanation").GetComponent<GUIText>().text = Loc.L("YOU") + ": " + Saver.GetInt("Popularity") + "% - " + Loc.L("OPP") + ": " + OpponentPopularity + "%";
		if (IsSeason) Menu.Get("GameOverStatExplanation").GetComponent<GUIText>().text = Loc.L("PopularityEx");
		if (YourScore > OppScore && Menu.OfferVideo()) {
			GameOverVideoMenu.gameObject.SetActive(true);
			// The video offer is built from the coin values before the Doubler is applied.
			GameOverVideoCoins = waves + streakBonus + 5;
			GameOverVideoValue.text = "+" + GameOverVideoCoins;
			OfferVideoGold = true;
		}
		if (Saver.GetBoolean("Doubler")) {
			waves *= 2;
			streakBonus *= 2;
		}
		Menu.Get("GameOverCoinValues").GetComponent<GUIText>().text = waves + "\n" + streakBonus + "\n5" + "\n";
		StartCoroutine(GameOverCoinCount(waves + streakBonus + 5));
		bool iPhoneReported = false;
		// This loop never ends, so the results screen keeps watching for share buttons until the
		// coroutine is stopped. iPhoneReported limits the share XP bonus to one per game.
		while (true) {
			if (!iPhoneReported && (Menus.SelectedButton == "GameOverShareTwitter" || Menus.SelectedButton == "GameOverShareFacebook")) {
				iPhoneReported = true;
				Menu.Hid("GameOverShare");
				if (Menus.SelectedButton == "GameOverShareFacebook") Menu.ShareFacebook("http://game-studio.example/" + App.EvbebexURL + "/");
				else if (Menus.SelectedButton == "GameOverShareTwitter") Menu.ShareTwitter("I beat " + WWW.EscapeURL(OppName) + " in " + App.Name + " for iOS and Android! " + Loc.L("FriendLast") + " http://game-studio.example/" + App.EvbebexURL + '/');
				AddXP(100);
				// The XP bar animation is restarted so it grows toward the new progress after the
				// share bonus.
				StopCoroutine("GameOverXPBar");
				StartCoroutine("GameOverXPBar");
				Menu.Get("GameOverLevel").GetComponent<GUIText>().text = Menu.Level().ToString();
			}

			yield return 0;
		}
	}
	
	IEnumerator GameOverCoinCount(int CoinsEarned) {
		var beginWith = Saver.GetInt("Currency");
		var coinText = Menu.Get("GameOverCoinFinal").GetComponent<GUIText>();
		// Coins are credited right away, and the counter only animates the display upward one coin
		// per 0.1 seconds.
		AddCurrency(CoinsEarned);
		CoinAudio.volume = 0.7f;
		coinText.text = beginWith.ToString();
		yield return new WaitForSeconds(0.5f);
		CoinAudio.Play();
		for (var i = 0; i < CoinsEarned; i++) {
			yield return new WaitForSeconds(0.1f);
			coinText.text =  (beginWith + i + 1).ToString();
		}
	}
	
	IEnumerator GameOverXPBar() {
		var XPBar = Menu.Get("GameOverLevelFill").GetComponent<GUITexture>();
		var toGo = Menu.Progress() * 89.5f * Settings.Scale;
		var inset = XPBar.pixelInset;
		// The bar is set straight to its full target width, so the growth loop below normally does
		// not run at all.
		inset.width = toGo;
		XPBar.pixelInset = inset;
		while (XPBar.pixelInset.width < Menu.Progress() * 89.5f * Settings.Scale) {
			inset = XPBar.pixelInset;
			inset.width = Mathf.Clamp(inset.width + Time.deltaTime * Settings.DPI /  2.5f, 0, Menu.Progress() * 89.5f * Settings.Scale);
			XPBar.pixelInset = inset;
			yield return 0;
		}
	}

	// Replays the opponent's recorded actions, round by round
	IEnumerator SimMatch() {
		// Rounds in the recorded opponent string are separated by a backtick, matching the
		// separator EndRoundCoroutine appends before every round after the first.
		var rounds = Regex.Split(Menus.MatchActionOpp, "`");
		var wasGoalie = IsGoalie;
		for (var round = 0; round < rounds.Length; round++) {
			var step = 1;
			var forward = true;
			string[] ballActions = null;
			string[] gloveActions = null;
			string[] kickedActions = null;
			string[] resultActions = null;
			var kickedIndex = 0;
			var resultIndex = 0;
			var lastOffset = Vector2.zero;
			if (IsGoalie) ballActions = Regex.Split(rounds[round], ",,");
			else {
				// A shooter-side round holds three segments split by "k": glove moves before the
				// kick, glove offsets after the kick, and offsets once the result is in. A round
				// with fewer than two "k" separators makes parts[1] or parts[2] throw.
				var parts = Regex.Split(rounds[round], "k");
				gloveActions = Regex.Split(parts[0], ",,");
				kickedActions = Regex.Split(parts[1], ",,");
				resultActions = Regex.Split(parts[2], ",,");
				kickedIndex = 0;
				resultIndex = 0;
				lastOffset = Vector2.zero;
			}
			// Playback for one round continues until EndRoundCoroutine flips IsGoalie, so each
			// round's replay lasts exactly as long as the live round.
			while (wasGoalie == IsGoalie) {
				if (IsGoalie) {
					yield return new WaitForSeconds(0.25f);
					// When the recording runs out, nothing more is sent and the loop keeps waiting
					// for the side change.
					if (step < ballActions.Length) {
						// A two-field entry marks the opponent's kick, and anything else is a puck
						// position.
						if (Regex.Split(ballActions[step], ",").Length == 2) ReceiveKickOpp(ballActions[step]);
						else ReceiveBallPosition(ballActions[step]);
						step++;
					}
				}
				else {
					yield return new WaitForSeconds(0.1f);
					// The glove recording plays like a ping-pong: step runs up to the last entry,
					// then back down to 1, then up again. With 5 entries the steps go
					// 1,2,3,4,3,2,1,2,... Entry 0 is never read.
					if (step == gloveActions.Length - 1) forward = false;
					else if (step == 1) forward = true;
					if (!Kicked) ReceiveGlovePosition(gloveActions[step]);
					else if (!ResultIsIn) {
						var offset = Regex.Split(kickedActions[kickedIndex], ",");
						if (kickedIndex < kickedActions.Length - 1) {
							// Kicked-phase entries are offsets from the live puck, so the recorded
							// save follows wherever this player's shot actually goes.
							ReceiveGlovePosition((float.Parse(offset[0]) + Ball.transform.position.x) + "," + (float.Parse(offset[1]) + Ball.transform.position.y));
							lastOffset = new Vector2(float.Parse(offset[0]), float.Parse(offset[1]));
							kickedIndex++;
						}
						else {
							// Once the recorded offsets run out, the last offset eases toward
							// zero, so the glove drifts onto the puck instead of freezing.
							lastOffset = Vector2.Lerp(lastOffset, Vector2.zero, Time.deltaTime * 4f);
							ReceiveGlovePosition((lastOffset.x + Ball.transform.position.x) + "," + (lastOffset.y + Ball.transform.position.y));
						}
					}
					else {
						var offset = Regex.Split(resultActions[resultIndex], ",");
						ReceiveGlovePosition((float.Parse(offset[0]) + Ball.transform.position.x) + "," + (float.Parse(offset[1]) + Ball.transform.position.y));
						// resultIndex stops at the last entry, and the final result offset is held
						// for the rest of the round.
						if (resultIndex < resultActions.Length - 1) resultIndex++;
					}
					if (forward) step++;
					else step--;
				}
			}
			wasGoalie = IsGoalie;
			// Setting round to -1 makes the loop's increment restart at 0, so the recording loops
			// forever until SimMatch is stopped in GameOver.
			if (round == rounds.Length - 1) round = -1;
		}
	}
}

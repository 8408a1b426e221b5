/*
 * Settles a finished match and runs the store for the partial Game component. GameOver scores the
 * result and hands the coin total to GameOverCoinCount and the level bar to GameOverXPBar for
 * on-screen counting. AddCurrency and AddXP are the shared helpers that every reward in this code
 * goes through to reach the saved totals and the ticker. SetStickStats, SetGloveStats and SetNames
 * fill both players' stats from comma-separated messages. MatchPrefixGenerate and
 * MatchPrefixOpponent pack and unpack those stats as a ",,,"-joined prefix whose field order must
 * stay the same on both sides. ResetVariables clears the per-match state before a new match.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public partial class Game : MonoBehaviour {
	/// <summary>
	/// Shows the end-of-match screen, then settles the result: XP, coins, achievements and season
	/// or playoff progress. It never finishes; after setup it loops once per frame to watch the
	/// share buttons, so it keeps running until SetupGame stops it when the next match or the menu
	/// is loaded.
	/// </summary>
	public virtual IEnumerator  GameOver (){
		Menu.Hid("ALL");
		Menu.Hid("Main");
		Menu.Hid("Ticker");
		Menu.Sho("GameOver");
		Menu.Sho("GameOverShare");
		Menus.GameEnded = true;
		OfferVideoGold = false;
		// Simulation data is reported only when the match ended by round 15.
		if (CurrentRound <= 15) {
			StartCoroutine(Menu.ReportYourSimData());
		}
		// The rematch button starts greyed at half alpha, and its label borrows the quit label's
		// colour.
		Menu.Get("GameOverRematch").GetComponent<GUITexture>().color = new Color(0.5F, 0.5F , 0.5F, 0.5F);
		Menu.Get("GameOverRematchText").GetComponent<GUIText>().material.color = Menu.Get("GameOverQuitText").GetComponent<GUIText>().material.color;
		Menu.Get("GameOverNames").GetComponent<GUIText>().text = OppName + "\n" + YourName;
		Menu.Get("GameOverScores").GetComponent<GUIText>().text = OppScore.ToString() + "\n" + YourScore.ToString();
		// Season and playoff matches show only Continue. Other matches show Rematch and Quit and
		// start Menu.RematchProcessBegan.
		if (IsSeason || IsPlayoffs) {
			Menu.Hid("GameOverRematch");
			Menu.Hid("GameOverQuit");
			Menu.Sho("GameOverContinue");
			if (YourScore > OppScore) {
				Menu.Get("GameOverSpeech").GetComponent<GUIText>().text = Loc.L("S_Congrats");
			} else {
				Menu.Get("GameOverSpeech").GetComponent<GUIText>().text = Loc.L("Good Game");
			}
		} else {
			Menu.Sho("GameOverRematch");
			Menu.Sho("GameOverQuit");
			Menu.Hid("GameOverContinue");
			Menu.Get("GameOverSpeech").GetComponent<GUIText>().text = "...";
			StartCoroutine(Menu.RematchProcessBegan());
		}
		// Stopping by name only affects a SimMatch coroutine that was started through the string
		// overload.
		StopCoroutine("SimMatch");
		Menus.Score("gamesPlayed");
		int VictoryBonus = 0;
		int CoinsVictory = 0;
		// This is read before Ssn_GameFinished changes the season, so the week this match belonged
		// to can be compared with kSsnWeeksReg afterwards. Equal means the last regular week, so
		// the popup says the playoffs were missed. Greater means a playoff round, so it says
		// eliminated.
		var PreviousSeasonWeek = Sport.Ssn_CurWeek();
		GameOverVideoMenu.gameObject.SetActive(false);
		// Only a strictly higher score wins, so a tie takes the defeat branch: the streak resets
		// and losses count up.
		if (YourScore > OppScore) {
			Menu.Sho("GameOverVictory");
			Menu.Hid("GameOverDefeat");
			WonLastGame = true;
			TriggerFireworks();
			KickSource.PlayOneShot(FireworksSounds[Random.Range(0, FireworksSounds.Length)]);
			VictoryBonus = 100;
			CoinsVictory = 10;
			// The streak is bumped before CoinsWinStreak is read further down. A first win after a
			// loss therefore already pays 2 streak coins.
			Saver.Set("CoinsWinStreak", Saver.GetInt("CoinsWinStreak") + 1);
			Menus.HighScore("highScore", YourScore);
			Menus.Score("totalWins");
			var Wins = Saver.GetInt("totalWins");
			// Achievement progress is a percentage of the target, and the 1f forces float
			// division. With 25 wins, wins1 gets 250, wins2 gets 50 and wins3 gets 6.25.
			Menu.Achievement("wins1", Wins * 1f / 10 * 100);
			Menu.Achievement("wins2", Wins * 1f / 50 * 100);
			Menu.Achievement("wins3", Wins * 1f / 400 * 100);
			if (IsSeason == false && IsPlayoffs == false && Menus.IsRematch) {
				Saver.Set("RematchWins", Saver.GetInt("RematchWins") + 1);
				var RematchWins = Saver.GetInt("RematchWins");
				Menu.Achievement("rematchWins1", RematchWins * 1f / 2 * 100);
				Menu.Achievement("rematchWins2", RematchWins * 1f / 10 * 100);
				Menu.Achievement("rematchWins3", RematchWins * 1f / 50 * 100);
			}
			if (Menus.IsSim == false && Menus.IsFriendMatch) {
				Menus.Score("friendWins");
				var FriendWins = Saver.GetInt("friendWins");
				Menu.Achievement("beatFriend1", FriendWins * 1f / 1 * 100);
				Menu.Achievement("beatFriend2", FriendWins * 1f / 10 * 100);
				Menu.Achievement("beatFriend3", FriendWins * 1f / 50 * 100);
			}
			if (IsSeason) {
				var SeasonWins = Saver.GetInt("TotalSeasonWins") + 1;
				Saver.Set("TotalSeasonWins", SeasonWins);
				Menu.Achievement("seasonWins1", SeasonWins * 1f / 10 * 100);
				Menu.Achievement("seasonWins2", SeasonWins * 1f / 50 * 100);
				Menu.Achievement("seasonWins3", SeasonWins * 1f / 400 * 100);
				Sport.Ssn_GameFinished(true);
				// A current week past all regular weeks and all playoff rounds means this win took
				// the title. The prize is doubled when Doubler is owned.
				if (Sport.Ssn_CurWeek() == Sport.kSsnWeeksReg + Sport.kSsnPlfRounds + 1) {
					Menus.Score("seasonChampionships");
					Menu.Achievement("seasonChamp", 100);
					if (Saver.GetBoolean("Doubler")) {
						AddCurrency(Sport.kSsnPrize * 2);
					} else {
						AddCurrency(Sport.kSsnPrize);
					}
					Menu.Popup(Loc.L("S_Congrats"), Loc.L("S_WonSeason"));
				} else	if (Sport.Ssn_InProgress() == false) {
					if (PreviousSeasonWeek == Sport.kSsnWeeksReg) {
						Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_MissedPlayoffs"));
					} else	if (PreviousSeasonWeek > Sport.kSsnWeeksReg) {
						Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_Eliminated"));
					}
				}
			} else	if (IsPlayoffs) {
				var PlayoffWins = Saver.GetInt("TotalPlayoffWins") + 1;
				Saver.Set("TotalPlayoffWins", PlayoffWins);
				Menu.Achievement("playoffWins1", PlayoffWins * 1f / 10 * 100);
				Menu.Achievement("playoffWins2", PlayoffWins * 1f / 50 * 100);
				Menu.Achievement("playoffWins3", PlayoffWins * 1f / 400 * 100);
				// A true result from Plf_Win pays kPlfPrize, doubled with Doubler, and counts a
				// playoff championship.
				if(Sport.Plf_Win()) {
					Menus.Score("playoffChampionships");
					Menu.Achievement("playoffChamp", 100);
					if (Saver.GetBoolean("Doubler")) {
						AddCurrency(Sport.kPlfPrize * 2);
					} else {
						AddCurrency(Sport.kPlfPrize);
					}
					Menu.Popup(Loc.L("S_Congrats"), Loc.L("S_WonSeason"));
				}
			}
		} else {
			Menu.Sho("GameOverDefeat");
			Menu.Hid("GameOverVictory");
			Saver.Set("totalLosses", Saver.GetInt("totalLosses") + 1);
			WonLastGame = false;
			Saver.Set("CoinsWinStreak", 0);
			if (IsSeason) {
				Sport.Ssn_GameFinished(false);
				if (Sport.Ssn_InProgress() == false) {
					if (PreviousSeasonWeek == Sport.kSsnWeeksReg) {
						Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_MissedPlayoffs"));
					}else if(PreviousSeasonWeek > Sport.kSsnWeeksReg){
						Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_Eliminated"));
					}
				}
			} else	if (IsPlayoffs) {
				// Any playoff loss resets the playoff state through Plf_Reset.
				Sport.Plf_Reset();
				Menu.Popup(Loc.L("S_Sorry"), Loc.L("P_Eliminated"));
			}
		}
		// The accuracy bonus is the make rate as a truncated whole percent: 7 makes of 9 attempts
		// gives 77. With no attempts it stays 0, so there is no division by zero.
		int AccuracyBonus;
		if (Makes + Misses > 0) {
			AccuracyBonus = (int)((float)Makes / (Makes + Misses) * 100);
		} else {
			AccuracyBonus = 0;
		}
		// The streak pays 2 coins per consecutive win, capped at 10: a streak of 3 gives 6, and a
		// streak of 7 gives 14, clamped to 10. After a loss it is 0.
		int CoinsWinStreak = Mathf.Clamp((Saver.GetInt("CoinsWinStreak") * 2), 0, 10);
		int PopularityBonus;
		// The popularity bonus is twice your lead over the opponent, clamped to 0..200. At 70
		// against 45 it is 50; trailing gives 0. Season games zero it just below.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			PopularityBonus = Mathf.Clamp(((PopularityiOS() - OpponentPopularity) * 2), 0, 200);
		} else {
			PopularityBonus = Mathf.Clamp(((Saver.GetInt("Popularity") - OpponentPopularity) * 2), 0, 200);
		}
		if (IsSeason) {
			PopularityBonus = 0;
		}
		// XP is granted before the bar coroutine starts, so the bar measures the new progress.
		// Coins are handled separately further down.
		AddXP(VictoryBonus + AccuracyBonus + PopularityBonus);
		StartCoroutine("GameOverXPBar");
		Menu.Get("GameOverLevel").GetComponent<GUIText>().text = Menu.Level().ToString();
		Menu.Get("GameOverStatValues").GetComponent<GUIText>().text = VictoryBonus.ToString() + "\n" +
		AccuracyBonus.ToString() + "\n" +
		PopularityBonus.ToString() + "\n";
		Menu.Get("GameOverStatExplanation").GetComponent<GUIText>().text = Loc.L("YOU") + ": " + Saver.GetInt("Popularity").ToString() + "% - " + Loc.L("OPP") + ": " + OpponentPopularity.ToString() + "%";
		// In season play the popularity comparison is replaced by an explanation text, since the
		// bonus shown there is 0.
		if (IsSeason) {
			Menu.Get("GameOverStatExplanation").GetComponent<GUIText>().text = Loc.L("PopularityEx");
		}
		// The video offer is computed before the Doubler step, so it uses undoubled amounts. A
		// first win gives 10 + 2 + 5 = 17 coins.
		if (YourScore > OppScore && Menu.OfferVideo()) {
			GameOverVideoMenu.gameObject.SetActive(true);
			GameOverVideoCoins = CoinsVictory + CoinsWinStreak + 5;
			GameOverVideoValue.text = "+" + GameOverVideoCoins.ToString();
			OfferVideoGold = true;
		}
		// Doubler doubles the victory and streak coins but not the flat 5. A first win with
		// Doubler pays 20 + 4 + 5 = 29.
		if (Saver.GetBoolean("Doubler")) {
			CoinsVictory *= 2;
			CoinsWinStreak *= 2;
		}
		Menu.Get("GameOverCoinValues").GetComponent<GUIText>().text = CoinsVictory.ToString()  + "\n" +
		CoinsWinStreak.ToString() + "\n" +
		"5" + "\n";
		// The full total is passed to GameOverCoinCount, which credits it at once and then
		// animates the count.
		StartCoroutine("GameOverCoinCount", CoinsVictory + CoinsWinStreak + 5);
		var HasShared = false;
		// HasShared limits the share reward to once per end screen, even though the loop keeps
		// checking SelectedButton every frame.
		while(true) {
			if (HasShared == false) {
				if (Menus.SelectedButton == "GameOverShareTwitter" || Menus.SelectedButton == "GameOverShareFacebook") {
					HasShared = true;
					Menu.Hid("GameOverShare");
					if (Menus.SelectedButton == "GameOverShareFacebook") {
						Menu.ShareFacebook("http://evbebex.com/" + App.EvbebexURL + "/");
					} else	if (Menus.SelectedButton == "GameOverShareTwitter") {
						Menu.ShareTwitter("I beat " + WWW.EscapeURL(OppName) + " in " + App.Name + " for iOS and Android! " + Loc.L("FriendLast") + " http://evbebex.com/" + App.EvbebexURL + "/");
					}
					// Sharing grants 100 XP. The bar coroutine is restarted by name so it sizes to
					// the new progress, and the level label is refreshed in case a level was
					// gained.
					AddXP(100);
					StopCoroutine("GameOverXPBar");
					StartCoroutine("GameOverXPBar");
					Menu.Get("GameOverLevel").GetComponent<GUIText>().text = Menu.Level().ToString();
				}
			}
			yield return null;
		}
	}
	/// <summary>
	/// Credits all coins immediately and only then animates the display. Stopping this coroutine
	/// early, as FinishedRewardedVideo does, skips the counting but never loses coins. The count
	/// shows one coin per 0.1 s after a 0.5 s pause, so 29 coins take about 3.4 s.
	/// </summary>
	public virtual IEnumerator  GameOverCoinCount (int CoinsEarned){
		int PreviousCoins = Saver.GetInt("Currency");
		var CoinText = Menu.Get("GameOverCoinFinal").GetComponent<GUIText>();
		AddCurrency(CoinsEarned);
		CoinAudio.volume = 0.7F;
		CoinText.text = PreviousCoins.ToString();
		yield return new WaitForSeconds(0.5F);
		CoinAudio.Play();
		for (var i = 0; i < CoinsEarned; i++) {
			yield return new WaitForSeconds(0.1F);
			CoinText.text = (PreviousCoins + i + 1).ToString();
		}
	}
	/// <summary>
	/// Sets the level fill to Menu.Progress() × 89.5 scaled pixels. The loop then grows the width
	/// by DPI / 2.5 per second, clamped to that target, for as long as it is below the target.
	/// </summary>
	public virtual IEnumerator  GameOverXPBar (){
		var GameOverFill = Menu.Get("GameOverLevelFill").GetComponent<GUITexture>();
		var StartFill_Rect = GameOverFill.pixelInset;
		StartFill_Rect.width = Menu.Progress() * 89.5F * Settings.Scale;
		GameOverFill.pixelInset = StartFill_Rect;
		while (GameOverFill.pixelInset.width < Menu.Progress() * 89.5F * Settings.Scale) {
			var InsetWidth = Mathf.Clamp(GameOverFill.pixelInset.width + (Time.deltaTime * Settings.DPI / 2.5F), 0, Menu.Progress() * 89.5F * Settings.Scale);
			var LevelFill_Rect = GameOverFill.pixelInset;
			LevelFill_Rect.width = InsetWidth;
			GameOverFill.pixelInset = LevelFill_Rect;
			yield return null;
		}
	}
	/// <summary>
	/// Video coins go straight to the saved total. The counting animation is cut off and the label
	/// shows the stored Currency, so both rewards appear at once.
	/// </summary>
	public virtual void  FinishedRewardedVideo ( bool DidComplete  ){
		if (DidComplete == true) {
			AddCurrency(GameOverVideoCoins);
		}
		StopCoroutine("GameOverCoinCount");
		Menu.Get("GameOverCoinFinal").GetComponent<GUIText>().text = Saver.GetInt("Currency").ToString();
	}
	/// <summary>
	/// The message is "side,amount", where ","[0] is the comma char. "1,0.75" sets your agility to
	/// 0.75, and any other first field sets the opponent's. Parsing with the invariant culture
	/// expects '.' as the decimal point whatever the device locale.
	/// </summary>
	public virtual void  SetStickStats ( string message  ){
		var info = message.Split(","[0]);
		var Amount = float.Parse(info[1], CultureInfo.InvariantCulture);
		if (info[0] == "1") {
			YourStickAgility = Amount;
		} else {
			OppStickAgility = Amount;
		}
	}
	public virtual void  SetGloveStats ( string message  ){
		var info = message.Split(","[0]);
		var Amount = float.Parse(info[1], CultureInfo.InvariantCulture);
		if (info[0] == "1") {
			YourGloveReach = Amount;
		} else {
			OppGloveReach = Amount;
		}
	}
	/// <summary>
	/// The message is "yourName,oppName", split on the comma.
	/// </summary>
	public virtual void  SetNames ( string message  ){
		var info = message.Split(","[0]);
		YourName = info[0];
		OppName = info[1];
	}
	/// <summary>
	/// Toggles the fire object, and plays the fire sound only when it is turned on.
	/// </summary>
	public virtual void  Fire ( GameObject WhichFire , bool EnableIt  ){
		WhichFire.active = EnableIt;
		if (EnableIt) {
			KickSource.PlayOneShot(FireLight);
		}
	}
	public virtual void  Unpause ( string message  ) {
		IsPaused = false;
	}
	/// <summary>
	/// Returns all per-match state to its start values. Kicking starts blocked, both fires are
	/// switched off (without a sound, since Fire plays one only on enable), and the round counter
	/// goes back to 0.
	/// </summary>
	public virtual void  ResetVariables (){
		Kicked = false;
		MidSwipe = false;
		StartedSwipe = false;
		LastTouchPosition = Vector2.zero;
		BallIsIn = false;
		StickIsIn = false;
		GloveIsIn = false;
		YourScore = 0;
		OppScore = 0;
		IsHalfWay = false;
		CantKick = true;
		TouchStart = Vector2.zero;
		IsPaused = false;
		TutorialPreventKick = false;
		ConsecutiveMakesYou = 0;
		ConsecutiveMakesOpp = 0;
		Fire(YourFire, false);
		Fire(OppFire, false);
		Makes = 0;
		Misses = 0;
		SkatingSpeed = 0;
		TargetStrafeSpeed = 0;
		TargetCameraTilt = 0;
		StickSway = 0;
		SkaterXTilt = 0;
		GoalieSlide = 0;
		PuckPosition = 0;
		HitGlove = false;
		IsOTQuit = false;
		CameraSwaySpeed = 4;
		CameraSwayAmp = 0.5F;
		CameraSway = Vector2.zero;
		ShooterCameraSway = Vector2.zero;
		ShooterCameraSwayAmp = 0;
		ShooterCameraSwaySpeed = 0;
		ShooterCameraSwayKickPower = 0;
		OppSwitchTrigger = false;
		GloveTargetPosition = Vector2.zero;
		BallTargetPosition = 0;
		CurrentRound = 0;
	}
	/// <summary>
	/// Reads the saved item index for each equipment slot. When the last item is equipped and
	/// ProPack is owned, the index is pushed one past it: with 5 items, a saved 4 becomes 5. Only
	/// slots 0 and 1 go into the prefix.
	/// </summary>
	public virtual void  MatchPrefixGenerate (){
		var Equipped = new int[Sport.Equipment.Length];
		for (var i =  0; i < Sport.Equipment.Length; i++) {
			Equipped[i] = Saver.GetInt("CurrentEquipment" + i.ToString());
			if (Equipped[i] == Sport.Equipment[i].Items.Length-1 && Saver.GetBoolean("ProPack")) {
				Equipped[i]++;
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// The field order (stick, agility, glove, reach, popularity) must match the indices
			// MatchPrefixOpponent reads. Floats use the invariant culture so both devices parse
			// them the same way.
			Menus.MatchPrefix = Equipped[0] + ",,," + YourStickAgility.ToString(CultureInfo.InvariantCulture) + ",,," + Equipped[1] + ",,," + YourGloveReach.ToString(CultureInfo.InvariantCulture) + ",,," + PopularityiOS();
		} else {
			Menus.MatchPrefix = Equipped[0] + ",,," + YourStickAgility.ToString(CultureInfo.InvariantCulture) + ",,," + Equipped[1] + ",,," + YourGloveReach.ToString(CultureInfo.InvariantCulture) + ",,," + Saver.GetInt("Popularity");
		}
	}
	/// <summary>
	/// Applied only when GameMode is 0. The five elements are read in the order MatchPrefixGenerate
	/// writes them, and a malformed element makes the parse calls throw.
	/// </summary>
	public virtual void  MatchPrefixOpponent ( UnityScript.Lang.Array OpponentPrefix  ){
		if (Menus.GameMode == 0) {
			ChooseStick(false, int.Parse(OpponentPrefix[0].ToString()));
			OppStickAgility = float.Parse(OpponentPrefix[1].ToString(), CultureInfo.InvariantCulture);
			ChooseGlove(false, int.Parse(OpponentPrefix[2].ToString()));
			OppGloveReach = float.Parse(OpponentPrefix[3].ToString(), CultureInfo.InvariantCulture);
			OpponentPopularity = int.Parse(OpponentPrefix[4].ToString());
			SetNames(Menus.PlayerName + "," + Menus.OpponentName);
		}
	}
	/// <summary>
	/// In playoffs, the opponent is recorded and the bracket is shown for one second before the
	/// game loads.
	/// </summary>
	public virtual IEnumerator  BeginGame ( int Mode  ){
		if (IsPlayoffs) {
			Sport.Plf_FoundPerson(Menus.OpponentName);
			ShowPlayoffs();
			yield return new WaitForSeconds(1);
		}
		StartCoroutine(Menu.LoadGame(Mode));
	}
	/// <summary>
	/// Quick match: when the live search has found nobody after ten seconds, a recorded rival is
	/// played instead.
	/// </summary>
	public virtual IEnumerator  FakeFindMatch (){
		yield return new WaitForSeconds(10);
		// The fallback runs only if no opponent has been found and the Match menu is still open. A
		// search that was cancelled or already succeeded is left alone.
		if (Menus.FoundOpponent == false && Menu.Get("Match").activeInHierarchy) {
			Menu.Hid("Match");
			StartCoroutine(Menu.FindMatch(1));
		}
	}
	public virtual void  FlurryStatsGenerate (){
		// The stats string is built as alternating name,value pairs separated by commas.
		Menus.FlurryStats = "Currency," + Saver.GetInt("Currency").ToString() + ",Wins," + Saver.GetInt("totalWins").ToString() + ",Losses," + Saver.GetInt("totalLosses").ToString() + ",Practices," + Saver.GetInt("totalPractices").ToString();
	}
	/// <summary>
	/// The plain and "managed" product ids grant the same coin pack, matching the two id sets
	/// ShowStore prices. Non-consumables are saved explicitly here, while AddCurrency saves by
	/// itself. Any other id grants nothing but still reopens the store.
	/// </summary>
	public virtual void  CompletePurchase ( string message  ){
		if (message == "coins1" || message == "coins1managed") {
			AddCurrency(400);
		} else if (message == "coins2" || message == "coins2managed") {
			AddCurrency(1200);
		} else if (message == "coins3" || message == "coins3managed") {
			AddCurrency(6000);
		} else if (message == "coins4" || message == "coins4managed") {
			AddCurrency(20000);
		} else if (message == "propack" || message == "proPack") {
			Saver.Set("ProPack" , true);
			Saver.Save();
		} else if (message == "doubler") {
			Saver.Set("Doubler" , true);
			Saver.Save();
		}
		ShowStore();
	}
	/// <summary>
	/// The store is rebuilt from a reset menu. An owned ProPack or Doubler is dimmed to 0.2 alpha
	/// with its price hidden; an unowned one shows at 0.5 alpha with its price.
	/// </summary>
	public virtual void  ShowStore (){
		Menu.RestartMenus();
		Menu.Sho("Store");
		SlideDrawers(7);
		if(Saver.GetBoolean("ProPack") == false) {
			var propackcolor = StoreProPack.color;
			propackcolor.a = 0.5F;
			StoreProPack.color = propackcolor;
			StoreProPackPrice.enabled = true;
		} else {
			var propackcolor = StoreProPack.color;
			propackcolor.a = 0.2F;
			StoreProPack.color = propackcolor;
			StoreProPackPrice.enabled = false;
		}
		if(Saver.GetBoolean("Doubler") == false) {
			var doublercolor = StoreDoubler.color;
			doublercolor.a = 0.5F;
			StoreDoubler.color = doublercolor;
			StoreDoublerPrice.enabled = true;
		} else {
			var doublercolor = StoreDoubler.color;
			doublercolor.a = 0.2F;
			StoreDoubler.color = doublercolor;
			StoreDoublerPrice.enabled = false;
		}
		// The Google storefront prices the "managed" coin ids, and all other storefronts use the
		// plain ids.
		if (Menus.AndroidStorefront() == AndroidStorefronts.Google) {
			Store0Price.text = Menu.PurchasableItemCost("coins1managed");
			Store1Price.text = Menu.PurchasableItemCost("coins2managed");
			Store2Price.text = Menu.PurchasableItemCost("coins3managed");
			Store3Price.text = Menu.PurchasableItemCost("coins4managed");
		} else {
			Store0Price.text = Menu.PurchasableItemCost("coins1");
			Store1Price.text = Menu.PurchasableItemCost("coins2");
			Store2Price.text = Menu.PurchasableItemCost("coins3");
			Store3Price.text = Menu.PurchasableItemCost("coins4");
		}
		StoreProPackPrice.text = Menu.PurchasableItemCost("propack");
		StoreDoublerPrice.text = Menu.PurchasableItemCost("doubler");
	}
	/// <summary>
	/// The first prize is always 50. Later prizes use the int Random.Range, whose upper bound is
	/// exclusive: 40 to 59 with Doubler, 20 to 29 without.
	/// </summary>
	public virtual void  PrizeClaimed ( bool FirstPrize  ){
		if (FirstPrize) {
			AddCurrency(50);
		} else if (Saver.GetBoolean("Doubler")) {
			AddCurrency(Random.Range(40, 60));
		} else {
			AddCurrency(Random.Range(20, 30));
		}
		CoinAudio.Play();
	}
	/// <summary>
	/// Refreshes once per second without end. At 125.7 s remaining it shows 2 minutes and 5.7 % 60
	/// truncated to 5, padded to "2:05". At zero or below it shows the claim text.
	/// </summary>
	public virtual IEnumerator  PrizeCounter (){
		while (true) {
			yield return new WaitForSeconds(1);
			TimeUntilNextPrize = (float)(Saver.GetDate("NextPrize") - System.DateTime.Now).TotalSeconds;
			if (TimeUntilNextPrize <= 0) {
				StorePrizeTimer.text = Loc.L("CLAIM");
			} else {
				var Minutes = (int)(Mathf.Floor(TimeUntilNextPrize / 60));
				var Seconds = (int)(TimeUntilNextPrize % 60);
				var ExtraZero = "";
				if (Seconds < 10) {
					ExtraZero = "0";
				}
				StorePrizeTimer.text = Minutes.ToString() + ":" + ExtraZero + Seconds.ToString();
			}
		}
	}
	/// <summary>
	/// A negative Change spends coins. Every call writes Currency, updates the ticker and saves.
	/// </summary>
	public virtual void  AddCurrency ( int Change  ){
		var Money = Saver.GetInt("Currency");
		Money += Change;
		Saver.Set("Currency", Money);
		TickerCurrency.text = Money.ToString();
		Saver.Save();
	}
	/// <summary>
	/// The ticker bar is 51 scaled pixels wide at full progress, while the end-screen bar in
	/// GameOverXPBar uses 89.5.
	/// </summary>
	public virtual void  AddXP ( int Change  ){
		Menu.AddExperience(Change);
		TickerLevel.text = Loc.L("Level") + " " + Menu.Level().ToString();
		var InsetWidth = Menu.Progress() * 51 * Settings.Scale;
		var LevelFill_Rect = TickerLevelFill.pixelInset;
		LevelFill_Rect.width = InsetWidth;
		TickerLevelFill.pixelInset = LevelFill_Rect;
	}
	public virtual void  AddFriends ( int Total  ){
		TickerFriends.text = Total.ToString();
		int Popularity;
		if (!Settings.IsPro && Application.platform == RuntimePlatform.IPhonePlayer) {
			Popularity = PopularityiOS();
		} else {
			Popularity = Saver.GetInt("Popularity");
		}
		TickerPopularity.text = Popularity.ToString() + "%";
		// The colour runs from red at 0 % through yellow at 50 % to green at 100 %. At 75 % the
		// red channel is 1 − 0.5 = 0.5 and green is clamped to 1.
		TickerPopularity.material.color = new Color(1 - Mathf.Clamp(((Popularity - 50) * 2f / 100), 0, 1), 0 + Mathf.Clamp((Popularity / 50f), 0, 1), 0, 0.95f);
		int Referrals;
		// On non-pro iPhone builds, referrals add the iOS-specific counter to the shared one.
		if (!Settings.IsPro && Application.platform == RuntimePlatform.IPhonePlayer) {
			Referrals = Saver.GetInt("NumberOfFriendsWhoEnteredYourCode") + Saver.GetInt("NumberOfFriendsWhoEnteredYourCode_iOS");
		} else {
			Referrals = Saver.GetInt("NumberOfFriendsWhoEnteredYourCode");
		}
		Menu.Achievement("friend1", Referrals * 1f / 1 * 100);
		Menu.Achievement("friend2", Referrals * 1f / 5 * 100);
		Menu.Achievement("friend3", Referrals * 1f / 20 * 100);
	}
	/// <summary>
	/// Submits the level read from Menu.Level() as the "level" high score.
	/// </summary>
	public virtual void  GainedLevel ( int Level  ){
		Menus.HighScore("level", Menu.Level());
	}
	public virtual void  UnlockCompleted ( string Instance  ){
		ShowEquipment();
	}
	/// <summary>
	/// Any drawer animation still running is stopped by name before the new one starts, so two
	/// never run together. This works because both calls use the string overload.
	/// </summary>
	public virtual void  SlideDrawers ( int Drawer  ){
		StopCoroutine("ExecuteDrawers");
		StartCoroutine("ExecuteDrawers", Drawer);
	}
}

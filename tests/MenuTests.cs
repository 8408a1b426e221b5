/*
 * Runs the game through the Play and Scene helpers and checks screen texts, coins and saved keys
 * across the menus. Most tests begin with Play.Start: an empty string leads into the tutorial
 * match, while Play.Returning followed by ";key=value" pairs starts with those values already
 * saved, as the coin counts below show. One test instead runs the example program twice over one
 * data folder, so the second run reads what the first wrote to PlayerPrefs.txt.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstLaunchPlaysTheTutorialMatchThenTheMenuTutorial()
	{
		Play.Start("");
		Assert.Equal(-9, Menus.GameMode);
		Play.Popup("SKATING");
		Play.Popup("STICKS");
		Play.Popup("SHOOTING");
		Scene.Swipe(0, 450, 0.15f);
		Play.Popup("DEFENDING");
		Play.Popup("GLOVES");
		// The tutorial match hands back to the menu by itself (game mode 0), within 20 seconds.
		Assert.True(Scene.WaitFor(() => Menus.GameMode == 0, 20));
		Play.Popup("Welcome!");

		// Only the flashing button is taken, one after the other.
		Play.Tap("MainPlay");
		Assert.False(Play.Shown("Play"));
		Play.Tap("TickerGetMore");
		Assert.True(Play.Shown("Store"));
		Play.Tap("StorePrize");
		Assert.Equal(50, Play.Coins);
		Play.Tap("MainPlay");
		Assert.True(Play.Shown("Play"));
		Assert.False(Menus.IsTutorial);
	}

	[Fact]
	public void ASecondStartOfTheProgramKeepsTheCoinsAndGivesNoneAway()
	{
		string Data = Path.Combine(Path.GetTempPath(), "hockey-test-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		// Same tab-separated key and value format that PlayerPrefs reads; these two keys let the
		// run start without the first-launch tutorials.
		File.WriteAllText(Path.Combine(Data, "PlayerPrefs.txt"), "LaunchedBefore\t1\nViewedMenuTutorial\t1\n");
		string First = Play.Output(Play.Example(Data, "tap TickerGetMore\ntap StorePrize\nwait 2\nshow\n"));
		Assert.Contains("TickerCurrency: 50", First);
		// A prefix match, so any timer text from 29:50 to 29:59 passes after the two-second wait.
		Assert.Contains("StorePrizeTimer: 29:5", First);
		string Second = Play.Output(Play.Example(Data, "tap TickerGetMore\ntap StorePrize\nshow\n"));
		// Still 50, not 100: the coins come back from the file, and the prize taken in the first
		// run pays nothing more.
		Assert.Contains("TickerCurrency: 50", Second);
	}

	[Fact]
	public void TheAchievementsPagesCountWhatIsComplete()
	{
		Play.Start(Play.Returning + ";Achievementwins1=100;AchievementplayAMatch=100;Achievementwins2=40");
		Play.Tap("MainTrophies", "AccoladesAchievements");
		Assert.Equal("TROPHIES: 2/21", Play.Text("AchievementsAllTrophies"));
		Assert.Equal("COMPLETION: 10%", Play.Text("AchievementsAllProgress"));
		Assert.Equal("VETERAN", Play.Text("AchievementsTitles2"));
		Assert.Equal("40%", Play.Text("AchievementsProgresses2"));
		// The arrow turns the page, so slot 1 shows another achievement.
		Play.Tap("AchievementsArrowRight");
		Assert.Equal("PAYBACK", Play.Text("AchievementsTitles1"));
	}

	[Fact]
	public void AnAchievementKeepsItsBestAndPaysOnce()
	{
		Play.Start();
		Game.Menu.Achievement("wins1", 60);
		Game.Menu.Achievement("wins1", 30);
		Assert.Equal(60, App.Achievements[1].Progress);
		Assert.Equal(0, Play.Coins);
		Game.Menu.Achievement("wins1", 250);
		Game.Menu.Achievement("wins1", 100);
		// Progress keeps the highest value and is capped at 100: 60 stays over 30, and 250 is
		// stored as 100.
		Assert.Equal(100, App.Achievements[1].Progress);
		// Only the first time progress reaches 100 pays the 50 coins; the second call at 100 adds
		// none.
		Assert.Equal(50, Play.Coins);
	}

	[Fact]
	public void LevelsNeedMoreExperienceEachTime()
	{
		Play.Start();
		Game.Menu.AddExperience(99);
		Assert.Equal(1, Game.Menu.Level());
		Game.Menu.AddExperience(1);
		Assert.Equal(2, Game.Menu.Level());
		Assert.Equal(0, Game.Menu.Progress());
		Assert.Equal(2, Saver.GetInt("level"));
		Game.Menu.AddExperience(150);
		// 150 points giving 0.5 means level 2 spans 300 points, against 100 for level 1.
		Assert.Equal(0.5f, Game.Menu.Progress());
	}

	[Fact]
	public void EquipmentIsBrowsedUnlockedAndUpgradedWithCoins()
	{
		Play.Start(Play.Returning + ";Currency=300");
		Play.Tap("MainEquipment", "Categories1");
		Assert.Equal("ROOKIE", Play.Text("EquipmentName"));
		Assert.Equal("REACH", Play.Text("EquipmentStatNames0"));
		Play.Tap("EquipmentArrowRight", "EquipmentArrowRight");
		Assert.Equal("SENIOR", Play.Text("EquipmentName"));
		Play.Tap("EquipmentUnlock");
		Play.Popup("Not enough coins", "PopupTwo2");
		Assert.Equal(300, Play.Coins);

		Play.Tap("EquipmentArrowLeft");
		Assert.Equal("-250", Play.Text("EquipmentUnlockCost"));
		Play.Tap("EquipmentUnlock");
		// 300 minus the 250 unlock cost shown above.
		Assert.Equal(50, Play.Coins);
		Assert.False(Play.Shown("EquipmentUnlock"));
		Assert.Equal(1, Saver.GetInt("CurrentEquipment1"));

		// The first tap shows the upgrade's price, the second buys it if the coins are there.
		Play.Tap("EquipmentUpgrade0");
		Assert.Equal("-153", Play.Text("EquipmentUpgradeCosts0"));
		Play.Tap("EquipmentUpgrade0");
		Play.Popup("Not enough coins", "PopupTwo1");
		Assert.True(Play.Shown("Store"));
		Saver.Set("Currency", 200);
		Play.Tap("MainEquipment", "Categories1", "EquipmentUpgrade0", "EquipmentUpgrade0");
		// 200 minus the 153 upgrade price leaves 47.
		Assert.Equal(47, Play.Coins);
		Assert.Equal("C", Play.Text("EquipmentUpgradeValues0"));
		Assert.Equal("360", Play.Text("EquipmentStatValues0"));
	}

	[Fact]
	public void TheStoreShowsPricesAndCreditsOnlyWhatIsPaid()
	{
		Play.Start();
		Play.Tap("TickerGetMore");
		Assert.Equal("$2.99", Play.Text("Store1Price"));
		Play.Tap("StoreOverlay1");
		Play.Popup("Purchase");
		Play.Tap("StoreDoubler");
		Play.Popup("Purchase");
		Play.Tap("StoreRestore");
		Assert.Equal(0, Play.Coins);
		Assert.False(Saver.GetBoolean("Doubler"));

		BillingStore.Pays = true;
		try
		{
			Play.Tap("StoreOverlay1", "StoreProPack");
		}
		finally
		{
			// Reset here so that purchases in later tests are not paid.
			BillingStore.Pays = false;
		}
		Assert.Equal(1200, Play.Coins);
		Assert.True(Saver.GetBoolean("ProPack"));
		Assert.False(Game.Menu.Get("StoreProPackPrice").GetComponent<GUIText>().enabled);
	}

	[Fact]
	public void TheOtherScreensShowWhatTheyHold()
	{
		Play.Start();
		Play.Tap("MainGames");
		Assert.True(Play.Shown("More"));
		Assert.False(Play.Shown("MainMoreBadge"));
		Play.Tap("TickerFriend");
		Assert.Matches("^[A-Z0-9]{6}$", Play.Text("FriendMyBoxCode"));
		Assert.Equal(Saver.Get("code"), Play.Text("FriendMyBoxCode"));
		Play.Start(Again: true);
		Assert.False(Play.Shown("MainMoreBadge"));
	}
}

using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Screens, buttons and popups, the player's level, achievements and coins, and the phone's
/// services (store, ads, Game Center, sharing). Lives on "Camera" beside Game; Game.Menu is it.
/// </summary>
public class Menus : MonoBehaviour
{
	// 0 is the menu, a negative mode a game against the computer (-9 the first-launch tutorial),
	// 1 a match against a player.
	public static int GameMode;
	public static int LastMode;
	public static bool IsSim;
	// Its sign picks who shoots first: negative means this player does.
	public static int RandomSeed;
	public static bool FirstOpen = true;
	public static bool IsTutorial;
	public static string TutorialAllow;
	public static int TutorialState;
	public static string PopupInstance = string.Empty;
	public static string PlayerName = string.Empty;
	public static string OpponentName = string.Empty;
	public static bool FoundOpponent;
	public static bool GameEnded;
	public static bool IsRematch;
	public static bool IsFriendMatch;
	public static string SelectedButton = string.Empty;
	public static string MatchPrefix;
	// This match's own recording, and the recording of the rival being replayed.
	public static string MatchAction = string.Empty;
	public static string MatchActionOpp = string.Empty;
	public static string FlurryStats;

	// Every screen that Hid("ALL") and RestartMenus hide: all of them but Main and Ticker.
	static readonly string[] Screens = { "Play", "Match", "Playoffs", "SeasonN", "SeasonR", "SeasonP", "Categories", "Equipment", "Accolades", "Achievements", "Store", "Friend", "More", "GameOver", "Score", "Pause" };
	// The free prize comes back this long after it was claimed.
	static readonly TimeSpan PrizeInterval = TimeSpan.FromMinutes(30);
	// Experience needed for level L is 100 * (L - 1)^2: level 2 at 100, level 3 at 400.
	const int LevelXP = 100;

	public float FadeLevel;
	int Fades;
	// This side asked a friend to a live match.
	bool Inviting;

	Game TheGame => GetComponent<Game>();

	public void Awake()
	{
		Login();
		// The friend code is made once, on the first launch.
		if (Saver.Get("code") == string.Empty)
		{
			const string Letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			string Code = string.Empty;
			for (int i = 0; i < 6; i++) Code += Letters[UnityEngine.Random.Range(0, Letters.Length)];
			Saver.Set("code", Code);
			Saver.Save();
		}
	}

	// // // // // // // // // // // //
	//  SCREENS                      //
	// // // // // // // // // // // //

	/// <summary>Finds a scene object by name, hidden ones too.</summary>
	public GameObject Get(string Name) => Resources.FindObjectsOfTypeAll(typeof(GameObject)).OfType<GameObject>().FirstOrDefault(o => o.name == Name);

	public void Sho(string Name) => Get(Name).SetActive(true);

	public void Hid(string Name)
	{
		if (Name != "ALL") Get(Name).SetActive(false);
		else foreach (string Screen in Screens) Get(Screen).SetActive(false);
	}

	public void RestartMenus() => Hid("ALL");

	public bool Begins(string Prefix) => SelectedButton.StartsWith(Prefix);

	/// <summary>The number the selected button's name ends with: "Categories1" gives 1.</summary>
	public int Trim() => int.Parse(Regex.Match(SelectedButton, "[0-9]+$").Value);

	/// <summary>Wraps text at spaces into lines of at most Width characters.</summary>
	public string BreakText(string Text, int Width)
	{
		string Result = string.Empty;
		string Line = string.Empty;
		foreach (string Word in Text.Split(' '))
		{
			if (Line.Length > 0 && Line.Length + 1 + Word.Length > Width)
			{
				Result += Line + "\n";
				Line = string.Empty;
			}
			Line += (Line.Length > 0 ? " " : string.Empty) + Word;
		}
		return Result + Line;
	}

	public void Popup(string Title, string Body)
	{
		ShowPopup(Title, Body, string.Empty, true);
	}

	public void Popup2(string Title, string Body, string Instance, string Button1 = "Yes", string Button2 = "No")
	{
		ShowPopup(Title, Body, Instance, false);
		Get("PopupTwo1Text").GetComponent<GUIText>().text = Button1;
		Get("PopupTwo2Text").GetComponent<GUIText>().text = Button2;
	}

	void ShowPopup(string Title, string Body, string Instance, bool OneButton)
	{
		PopupInstance = Instance;
		TheGame.Popup.SetActive(true);
		Get("PopupTitle").GetComponent<GUIText>().text = Title;
		Get("PopupBody").GetComponent<GUIText>().text = BreakText(Body, 40);
		Get("PopupExit").SetActive(OneButton);
		Get("PopupTwo1").SetActive(!OneButton);
		Get("PopupTwo2").SetActive(!OneButton);
	}

	/// <summary>Moves the screen's fade level to Alpha; Game waits on it between rounds. A newer fade takes over.</summary>
	public IEnumerator Fade(float Alpha)
	{
		int Call = ++Fades;
		while (FadeLevel != Alpha && Call == Fades)
		{
			FadeLevel = Mathf.MoveTowards(FadeLevel, Alpha, Time.deltaTime * 3);
			yield return null;
		}
	}

	public void FadeAudio(AudioSource Source, float Volume, float Seconds)
	{
		StartCoroutine(FadeAudioTo(Source, Volume, Seconds));
	}

	IEnumerator FadeAudioTo(AudioSource Source, float Volume, float Seconds)
	{
		float Step = Mathf.Abs(Source.volume - Volume) / Seconds;
		while (Source.volume != Volume)
		{
			Source.volume = Mathf.MoveTowards(Source.volume, Volume, Step * Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// A new touch on a shown button selects it and hands it to Game. An open popup takes only its
	/// own buttons, which close it; the menu tutorial takes only the button it allows.
	/// </summary>
	public void CheckButtons()
	{
		if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Began) return;
		GUITexture Hit = null;
		foreach (GUITexture Button in Resources.FindObjectsOfTypeAll(typeof(GUITexture)))
			if (Button.HitTest(Input.GetTouch(0).position) && (Hit == null || Button.transform.position.z > Hit.transform.position.z)) Hit = Button;
		if (Hit == null) return;
		string Name = Hit.name;
		if (TheGame.Popup.activeInHierarchy && !Name.StartsWith("Popup")) return;
		if (IsTutorial)
		{
			if (Name != TutorialAllow) return;
			TutorialState++;
		}
		SelectedButton = Name;
		if (Name == "PopupExit" || Name == "PopupTwo1" || Name == "PopupTwo2") TheGame.Popup.SetActive(false);
		TheGame.ButtonWasPressed(Name);
		if (Name == "PopupTwo1" && PopupInstance == "UnlockNotEnough") TheGame.ShowStore();
	}

	/// <summary>Fades out, sets the mode, starts this match's recording and sets the game up.</summary>
	public IEnumerator LoadGame(int Mode)
	{
		yield return StartCoroutine(Fade(1));
		LastMode = GameMode;
		GameMode = Mode;
		GameEnded = false;
		MatchAction = string.Empty;
		PlayerPrefs.SetString("TryOvertime", "0");
		if (Mode <= 0)
		{
			IsSim = false;
			IsRematch = false;
			IsFriendMatch = false;
			if (GameCenter.Peer != null) GameCenter.Leave();
		}
		TheGame.SetupGame(Mode);
		if (Mode == 0)
		{
			TheGame.FlurryStatsGenerate();
			Analytics.Log("Stats", FlurryStats);
		}
		yield return StartCoroutine(Fade(0));
	}

	// // // // // // // // // // // //
	//  PLAYER                       //
	// // // // // // // // // // // //

	public void AddExperience(int Amount)
	{
		int Before = Level();
		Saver.Set("XP", Saver.GetInt("XP") + Amount);
		Saver.Save();
		if (Level() > Before) TheGame.GainedLevel(Level());
	}

	public int Level() => 1 + (int)Mathf.Sqrt(Saver.GetInt("XP") / (float)LevelXP);

	/// <summary>How far through this level the player is, 0 to 1.</summary>
	public float Progress()
	{
		int L = Level();
		float From = LevelXP * (L - 1) * (L - 1);
		return (Saver.GetInt("XP") - From) / (LevelXP * L * L - From);
	}

	/// <summary>Keeps the best progress; the first time it reaches 100 the coins are paid and it is reported.</summary>
	public void Achievement(string Id, float Percent)
	{
		int Before = Saver.GetInt("Achievement" + Id);
		int After = (int)Mathf.Clamp(Percent, 0, 100);
		if (After <= Before) return;
		Saver.Set("Achievement" + Id, After);
		Saver.Save();
		if (After == 100)
		{
			TheGame.AddCurrency(App.Achievements.First(a => a.Id == Id).Value);
			GameCenter.ReportAchievement(Id, 100);
		}
	}

	/// <summary>Adds one to a saved stat and reports it.</summary>
	public static void Score(string Stat)
	{
		Saver.Set(Stat, Saver.GetInt(Stat) + 1);
		Saver.Save();
		GameCenter.ReportScore(Stat, Saver.GetInt(Stat));
	}

	public static void HighScore(string Stat, int Value)
	{
		if (Value <= Saver.GetInt(Stat)) return;
		Saver.Set(Stat, Value);
		Saver.Save();
		GameCenter.ReportScore(Stat, Value);
	}

	// // // // // // // // // // // //
	//  COINS                        //
	// // // // // // // // // // // //

	public static bool Unlocked(string Item) => Saver.GetBoolean("Unlocked" + Item);

	/// <summary>"Equipment0_3": item 1 costs 250 coins, and each item after it twice the one before.</summary>
	public static int UnlockValue(string Item) => 250 << (int.Parse(Item.Substring(Item.IndexOf('_') + 1)) - 1);

	public static void UnlockTry(string Item)
	{
		if (Saver.GetInt("Currency") < UnlockValue(Item))
		{
			Game.Menu.Popup2(Loc.L("NotEnough"), Loc.L("GetMoreNow"), "UnlockNotEnough");
			return;
		}
		Game.Menu.TheGame.AddCurrency(-UnlockValue(Item));
		Saver.Set("Unlocked" + Item, true);
		Saver.Save();
		Game.Menu.TheGame.UnlockCompleted(Item);
	}

	/// <summary>The free prize: the first one is the tutorial's 50 coins. The next comes after PrizeInterval.</summary>
	public IEnumerator ClaimPrizeHit(bool Claim)
	{
		if (!Claim || Saver.GetDate("NextPrize") > DateTime.Now) yield break;
		TheGame.PrizeClaimed(!Saver.GetBoolean("ClaimedFirstPrize"));
		Saver.Set("ClaimedFirstPrize", true);
		Saver.Set("NextPrize", (DateTime.Now + PrizeInterval).ToString("o"));
		Saver.Save();
	}

	public void Purchase(string Product)
	{
		BillingStore.Purchase(Product, TheGame.CompletePurchase, p => Popup(Loc.L("PurchaseFailed"), Loc.L("PurchaseFailedEx")));
	}

	public void Restore()
	{
		BillingStore.Restore(TheGame.CompletePurchase);
	}

	public string PurchasableItemCost(string Product) => BillingStore.Price(Product);

	public static AndroidStorefronts AndroidStorefront() => Application.platform == RuntimePlatform.Android ? AndroidStorefronts.Google : AndroidStorefronts.None;

	// // // // // // // // // // // //
	//  MATCHES                      //
	// // // // // // // // // // // //

	/// <summary>
	/// A live opponent through Game Center where there is one; otherwise a rival from the stock
	/// becomes the sim: its recording is replayed, and this player takes the side opposite the one
	/// it took in its first round.
	/// </summary>
	public IEnumerator FindMatch(int Mode)
	{
		if (PlayerName == string.Empty)
		{
			Login();
			yield break;
		}
		FoundOpponent = false;
		Inviting = false;
		// Game Center looks for a live opponent first; asked again while it looks, a rival is taken.
		if (RealtimeMultiplayer() && !GameCenter.Searching)
		{
			GameCenter.Search();
			yield break;
		}
		GameCenter.StopSearch();
		if (Game.Sport.NumRs() < 10) Game.Sport.CallForRs(50);
		string[] Rival = Game.Sport.TakeR();
		if (Rival == null) yield break;
		IsSim = true;
		IsRematch = false;
		IsFriendMatch = false;
		FoundOpponent = true;
		OpponentName = Rival[0];
		MatchActionOpp = Rival[2];
		TheGame.MatchPrefixOpponent(new UnityScript.Lang.Array(Regex.Split(Rival[1], ",,,")));
		RandomSeed = UnityEngine.Random.Range(1, 1000000) * (MatchActionOpp.StartsWith("true") ? -1 : 1);
		yield return StartCoroutine(TheGame.BeginGame(Mode));
	}

	/// <summary>Hands this match's recording to the game's server, where it becomes another player's rival.</summary>
	public IEnumerator ReportYourSimData()
	{
		if (PlayerName == string.Empty) yield break;
		TheGame.MatchPrefixGenerate();
		GameServer.Report(PlayerName, MatchPrefix, MatchAction);
	}

	// // // // // // // // // // // //
	//  LIVE MATCHES                 //
	// // // // // // // // // // // //

	/// <summary>Live matches go through Game Center, which only the iPhone has.</summary>
	public static bool RealtimeMultiplayer() => Application.platform == RuntimePlatform.IPhonePlayer && PlayerName != string.Empty && GameCenter.Connect();

	public void GameCenterInviteFriend(int Mode)
	{
		if (!RealtimeMultiplayer()) return;
		Inviting = true;
		FoundOpponent = false;
		GameCenter.Invite(GameCenter.PickFriend());
	}

	/// <summary>Calls Method on the other phone's Target object during a live match.</summary>
	public static void GameCenterSend(string Target, string Method, string Message, bool Reliable)
	{
		if (GameCenter.Peer != null && !IsSim) GameCenter.Send(Target, Method, Message);
	}

	/// <summary>
	/// Takes what Game Center received. A match found in the menu sends this side's name and
	/// equipment; the other side's start the game. Messages call Game on this side.
	/// </summary>
	public void Update()
	{
		while (GameCenter.Poll(out string[] Event))
		{
			if (Event[0] == "match")
			{
				if (GameMode != 0)
				{
					GameCenter.Leave();
					continue;
				}
				FoundOpponent = true;
				OpponentName = Event[1];
				RandomSeed = int.Parse(Event[2]);
				TheGame.MatchPrefixGenerate();
				GameCenter.Send("Camera", "ReceivePrefix", MatchPrefix + (Inviting ? ",,,friend" : string.Empty));
			}
			else if (Event[0] == "message") Get(Event[1]).SendMessage(Event[2], Event[3]);
			else if (Event[0] == "left") OpponentLeft();
		}
	}

	public void ReceivePrefix(string Prefix)
	{
		string[] Parts = Regex.Split(Prefix, ",,,");
		IsSim = false;
		IsRematch = false;
		IsFriendMatch = Inviting || Parts.Length > 5;
		Inviting = false;
		Hid("Match");
		TheGame.MatchPrefixOpponent(new UnityScript.Lang.Array(Parts));
		StartCoroutine(TheGame.BeginGame(1));
	}

	/// <summary>
	/// An opponent who leaves in overtime hands its side to the computer; earlier, the match is
	/// lost to the connection, and so is a playoff run.
	/// </summary>
	void OpponentLeft()
	{
		Inviting = false;
		if (GameMode != 1 || IsSim || GameEnded) return;
		if (PlayerPrefs.GetString("TryOvertime") == "1")
		{
			TheGame.QuitOT("1");
			return;
		}
		TheGame.YouDisconnected();
		Popup(Loc.L("Disconnected"), Loc.L("DisconnectedEx"));
		StartCoroutine(LoadGame(0));
	}

	/// <summary>
	/// On the game-over screen of a match against a player, the rival agrees to a rematch; pressing
	/// GameOverRematch then plays it again with the same sides.
	/// </summary>
	public IEnumerator RematchProcessBegan()
	{
		if (!IsSim) yield break;
		yield return new WaitForSeconds(1);
		GameObject Button = Get("GameOverRematch");
		Button.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 1);
		Get("GameOverRematchText").GetComponent<GUIText>().material.color = Color.white;
		while (Button.activeInHierarchy && GameEnded)
		{
			if (SelectedButton == "GameOverRematch")
			{
				SelectedButton = string.Empty;
				IsRematch = true;
				StartCoroutine(TheGame.BeginGame(1));
				yield break;
			}
			yield return null;
		}
	}

	public static void GenerateRandom()
	{
		RandomSeed = UnityEngine.Random.Range(1, 1000000) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
	}

	public static void AppendMatchAction(string Action)
	{
		MatchAction += Action;
	}

	/// <summary>"2.3", or "2" when the value rounds to a whole number.</summary>
	public static string RoundToTenths(float Value) => (Mathf.Round(Value * 10) / 10).ToString(CultureInfo.InvariantCulture);

	// // // // // // // // // // // //
	//  SERVICES                     //
	// // // // // // // // // // // //

	/// <summary>Signs in to Game Center; on the iPhone this also makes the player reachable for live matches.</summary>
	public void Login()
	{
		if (!GameCenter.Authenticate()) return;
		PlayerName = GameCenter.Alias;
		if (Application.platform == RuntimePlatform.IPhonePlayer) GameCenter.Connect();
	}

	public void ShowLeaderboards() => GameCenter.ShowLeaderboards();
	public void FirstAd() => Ads.ShowInterstitial("FirstOpen");
	public void MenuReturnAd() => Ads.ShowInterstitial("MenuReturn");
	public bool OfferVideo() => Ads.RewardedVideoReady;
	public void RunVideo() => Ads.ShowRewardedVideo(TheGame.FinishedRewardedVideo);
	public void RateApp() => Sharing.RateApp(App.Name);
	public void ShareFacebook(string Link) => Sharing.Facebook(Link);
	public void ShareTwitter(string Text) => Sharing.Twitter(Text);
}

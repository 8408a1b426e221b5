/*
 * Handles menu button presses by starting screen changes, season progress, equipment upgrades,
 * store purchases and match loads, and defines the coroutines that run during play and the
 * tutorials. ButtonWasPressed picks a branch by the menu prefix that Menu.Begins matches, then by
 * the exact button name. Each generator class holds the Game instance and hands out an enumerator
 * whose MoveNext resumes from _state. State 1 means the coroutine has finished, and the number
 * passed to YieldDefault or Yield is the state the next frame resumes at. The shot checkers end by
 * starting "Switching" one second after a result. That coroutine then waits for OppSwitchTrigger,
 * unless the game is single-player or simulated, before it starts Switch.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Only one branch of the first if/else chain runs per press. The
	/// "Achievements"/"Store"/"Pause" chain further down is a separate if, so it is tested after
	/// the first chain too.
	/// </summary>
	public virtual void ButtonWasPressed(string Name)
	{
		if (Menu.Begins("Popup"))
		{
			if (Name == "PopupTwo1")
			{
				// PopupInstance holds the instance name given to Menu.Popup2: "NewSeason" comes
				// from the SeasonRNew button and "Paused" from the Pause button.
				if (Menus.PopupInstance == "NewSeason")
				{
					Sport.Ssn_Reset();
					ShowSeason();
				}
				else if (Menus.PopupInstance == "Paused")
				{
					if (IsSeason)
					{
						int Week;
						// Week is read before Ssn_GameFinished is called, so the checks below use
						// the week of the game being left.
						Week = Sport.Ssn_CurWeek();
						Sport.Ssn_GameFinished(false);
						if (!Sport.Ssn_InProgress())
						{
							// Once the season has ended, quitting in the last regular week means
							// missed playoffs, and quitting past it means eliminated. Quitting in
							// earlier weeks shows no popup.
							if (Week == Sport.kSsnWeeksReg)
							{
								Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_MissedPlayoffs"));
							}
							else if (Week > Sport.kSsnWeeksReg)
							{
								Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_Eliminated"));
							}
						}
					}
					// Every "Paused" quit loads scene index 0, in a season or not, as the GameOver
					// buttons do.
					StartCoroutine(Menu.LoadGame(0));
				}
			}
			else if (Name == "PopupTwo2")
			{
			}
		}
		else if (Menu.Begins("Main"))
		{
			if (Name == "MainPlay")
			{
				ShowPlay();
			}
			else if (Name == "MainEquipment")
			{
				Menu.RestartMenus();
				Menu.Sho("Categories");
				SlideDrawers(1);
			}
			else if (Name == "MainTrophies")
			{
				Menu.RestartMenus();
				Menu.Sho("Accolades");
				SlideDrawers(2);
			}
			else if (Name == "MainGames")
			{
				ShowGames();
			}
			// Runs after every Main button, including names that match no branch.
			SlideStick("0");
			SlideGlove("0");
		}
		else if (Name == "PlayoffsPlay")
		{
			// This exact-name test sits ahead of the Menu.Begins("Play") branch, which clears both
			// IsSeason and IsPlayoffs.
			StartCoroutine(Menu.FindMatch(1));
		}
		else if (Menu.Begins("Play"))
		{
			// Both mode flags are cleared for any Play button, and then at most one is set again
			// by the branch that is taken.
			IsSeason = false;
			IsPlayoffs = false;
			if (Name == "PlayExhibition")
			{
				// An empty PlayerName sends the player to Menu.Login instead of into a mode.
				if (Menus.PlayerName != string.Empty)
				{
					// With realtime multiplayer the Match menu offers a quick match or an invite.
					// Without it, matchmaking starts at once.
					if (Menus.RealtimeMultiplayer())
					{
						Menu.Hid("Play");
						Menu.Sho("Match");
					}
					else
					{
						StartCoroutine(Menu.FindMatch(1));
					}
				}
				else
				{
					Menu.Login();
				}
			}
			else if (Name == "PlaySeason")
			{
				if (Menus.PlayerName != string.Empty)
				{
					IsSeason = true;
					SeasonShowYourDivision();
					ShowSeason();
				}
				else
				{
					Menu.Login();
				}
			}
			else if (Name == "PlayPlayoffs")
			{
				if (Menus.PlayerName != string.Empty)
				{
					IsPlayoffs = true;
					ShowPlayoffs();
				}
				else
				{
					Menu.Login();
				}
			}
		}
		else if (Menu.Begins("Match"))
		{
			if (Name == "MatchQuick")
			{
				StartCoroutine(Menu.FindMatch(1));
				// StopCoroutine with a string stops only coroutines started by name, so stopping
				// before starting keeps a single FakeFindMatch running.
				StopCoroutine("FakeFindMatch");
				StartCoroutine("FakeFindMatch");
			}
			else if (Name == "MatchInvite")
			{
				Menu.GameCenterInviteFriend(1);
			}
		}
		else if (Menu.Begins("SeasonN"))
		{
			if (Menu.Begins("SeasonNTeamButton"))
			{
				// Menu.Trim() gives the integer passed to Ssn_New. The standings are then
				// recentered on the player's division and redrawn.
				Sport.Ssn_New(Menu.Trim());
				SeasonShowYourDivision();
				ShowSeason();
			}
		}
		else if (Menu.Begins("SeasonR"))
		{
			if (Name == "SeasonRPlay")
			{
				StartCoroutine(Menu.LoadGame(-1));
			}
			else if (Name == "SeasonRArrow")
			{
				// Pages through divisions SeasonVisibleDivisions at a time and wraps to 0. With 6
				// divisions and 2 visible, the page goes 0, 2, 4, then 6 wraps to 0.
				SeasonStandingsPage += SeasonVisibleDivisions;
				if (SeasonStandingsPage >= Sport.kSsnDivisions.Length)
				{
					SeasonStandingsPage = 0;
				}
				ShowSeason();
			}
			else if (Name == "SeasonRNew")
			{
				Menu.Popup2(Loc.L("S_NewSeason"), Loc.L("S_NewSeasonEx"), "NewSeason");
			}
		}
		else if (Name == "SeasonPPlay")
		{
			StartCoroutine(Menu.LoadGame(-1));
		}
		else if (Menu.Begins("GameOver"))
		{
			if (Name == "GameOverQuit")
			{
				StartCoroutine(Menu.LoadGame(0));
			}
			else if (Name == "GameOverContinue")
			{
				StartCoroutine(Menu.LoadGame(0));
			}
			else if (Name == "GameOverVideo")
			{
				GameOverVideoMenu.gameObject.SetActive(false);
				Menus.FoundOpponent = false;
				Menu.RunVideo();
			}
		}
		else if (Menu.Begins("Equipment"))
		{
			if (Name == "EquipmentArrowLeft")
			{
				// Steps left and wraps to the last item. With 5 items, index 0 goes to 4.
				EquipmentVisible[EquipmentKind] = EquipmentVisible[EquipmentKind] - 1;
				if (EquipmentVisible[EquipmentKind] < 0)
				{
					EquipmentVisible[EquipmentKind] = Sport.Equipment[EquipmentKind].Items.Length - 1;
				}
				ShowEquipment();
			}
			else if (Name == "EquipmentArrowRight")
			{
				// Steps right and wraps to the first item. With 5 items, index 4 goes to 0.
				EquipmentVisible[EquipmentKind] = EquipmentVisible[EquipmentKind] + 1;
				if (EquipmentVisible[EquipmentKind] >= Sport.Equipment[EquipmentKind].Items.Length)
				{
					EquipmentVisible[EquipmentKind] = 0;
				}
				ShowEquipment();
			}
			else if (Name == "EquipmentUnlock")
			{
				// The unlock key is "Equipment", the kind, "_", and the visible index. Kind 1,
				// item 3 gives "Equipment1_3".
				Menus.UnlockTry(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Equipment", EquipmentKind.ToString()), "_"), EquipmentVisible[EquipmentKind]));
			}
			else if (Menu.Begins("EquipmentUpgrade"))
			{
				int Category;
				// Menu.Trim() gives the upgrade category index used for every array below.
				Category = Menu.Trim();
				int Level;
				Level = GetEquipmentUpgradeLevel(EquipmentKind, EquipmentVisible[EquipmentKind], Category);
				int Cost;
				// Upgrade cost grows with item index v and the current Level as (v + 2)^1.6 * (Level +
				// 3)^1.6 + scale * (v + 1) / 2. For example, v = 0, Level = 0, scale = 100 gives 3.03
				// * 5.80 + 50, which is about 67 coins.
				Cost = (int)(Mathf.Pow(EquipmentVisible[EquipmentKind] + 2, 1.6f) * Mathf.Pow(Level + 3, 1.6f) + Sport.Equipment[EquipmentKind].UpgradeCategories[Category].UpgradeCostScale * (EquipmentVisible[EquipmentKind] + 1) / 2);
				// Level 3 is the cap. At the cap the computed Cost is not used and the screen is
				// only redrawn.
				if (Level == 3)
				{
					ShowEquipment();
					return;
				}
				// A first press on a category previews it, and a second press on the same
				// highlighted category buys it.
				if (EquipmentUpgradeHighlighted != Category)
				{
					// ShowEquipment is called before the highlight is set so the preview overlays
					// are drawn on a refreshed screen.
					ShowEquipment();
					EquipmentUpgradeHighlighted = Category;
					StartCoroutine("FlashEquipmentUpgrade", EquipmentUpgradeHighlighted);
					EquipmentUpgradeOverlays[Category].gameObject.SetActive(true);
					EquipmentUpgradeCoins[Category].gameObject.SetActive(true);
					EquipmentUpgradeDarks[Category].gameObject.SetActive(true);
					EquipmentUpgradeCosts[Category].gameObject.SetActive(true);
					// The price is shown with a leading minus sign.
					EquipmentUpgradeCosts[Category].text = RuntimeServices.op_Addition("-", Cost.ToString());
					// The preview shows the level the purchase would reach.
					SetEquipmentUpgradeLevel(Category, Level + 1);
					int i;
					// Only stats whose upgrade amount is not zero get an arrow, a value and a
					// preview fill.
					for (i = 0; i < Sport.Equipment[EquipmentKind].StatNames.Length; i++)
					{
						float Amount;
						Amount = Sport.Equipment[EquipmentKind].UpgradeCategories[Category].UpgradeAmount[i];
						if (Amount != 0)
						{
							EquipmentUpgradeArrows[i].gameObject.SetActive(true);
							EquipmentStatUpgradeValues[i].gameObject.SetActive(true);
							// The amount is shown scaled by 1000, so 0.02 is displayed as "20".
							EquipmentStatUpgradeValues[i].text = (Amount * 1000).ToString();
							EquipmentUpgradeFills[i].gameObject.SetActive(true);
							float Width;
							// The preview bar is the current fill width plus Amount * 158.5 px
							// times Settings.Scale. Amount 0.02 at scale 1 adds 3.17 px.
							Width = EquipmentFills[i].pixelInset.width + Amount * 158.5f * Settings.Scale;
							Rect FillInset;
							// pixelInset is a Rect struct, so it is copied, changed and assigned
							// back. Setting the width on the property directly would not compile.
							FillInset = EquipmentUpgradeFills[i].pixelInset;
							FillInset.width = Width;
							EquipmentUpgradeFills[i].pixelInset = FillInset;
						}
					}
				}
				else if (Saver.GetInt("Currency") >= Cost)
				{
					// The coins are taken before the new level is stored under
					// "UpgradeLevel{kind}_{item}_{category}", for example "UpgradeLevel0_2_1".
					// Saver.Save() then writes both values.
					AddCurrency(-Cost);
					Saver.Set(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("UpgradeLevel", EquipmentKind.ToString()), "_"), EquipmentVisible[EquipmentKind]), "_"), Category.ToString()), Level + 1);
					Saver.Save();
					ShowEquipment();
				}
				else
				{
					Menu.Popup2(Loc.L("NotEnough"), Loc.L("GetMoreNow"), "UnlockNotEnough");
				}
			}
		}
		else if (Menu.Begins("Categories"))
		{
			// Every Categories button opens the Equipment screen. The index from Menu.Trim()
			// becomes the equipment kind shown.
			Menu.RestartMenus();
			Menu.Sho("Equipment");
			EquipmentKind = Menu.Trim();
			ShowEquipment();
		}
		else if (Menu.Begins("Accolades"))
		{
			if (Name == "AccoladesAchievements")
			{
				AchievementsPage = 0;
				StartCoroutine(ShowAchievements());
			}
			else if (Name == "AccoladesLeaderboards")
			{
				Menu.ShowLeaderboards();
			}
		}
		else if (Menu.Begins("Ticker"))
		{
			if (Name == "TickerGetMore")
			{
				ShowStore();
			}
			else if (Name == "TickerFriend")
			{
				ShowFriends();
			}
			SlideStick("0");
			SlideGlove("0");
		}
		// Three achievements fit on a page, and the last page is (count - 1) / 3. With 7
		// achievements the page stays between 0 and 2. Any Achievements press redraws the page.
		if (Menu.Begins("Achievements"))
		{
			if (Name == "AchievementsArrowLeft")
			{
				AchievementsPage = Mathf.Clamp(AchievementsPage - 1, 0, Mathf.FloorToInt((App.Achievements.Length - 1) / 3));
			}
			else if (Name == "AchievementsArrowRight")
			{
				AchievementsPage = Mathf.Clamp(AchievementsPage + 1, 0, Mathf.FloorToInt((App.Achievements.Length - 1) / 3));
			}
			StartCoroutine(ShowAchievements());
		}
		else if (Menu.Begins("Store"))
		{
			if (Name == "StorePrize")
			{
				// The prize can be claimed only once TimeUntilNextPrize has reached zero or less.
				if (!(TimeUntilNextPrize > 0))
				{
					StartCoroutine(Menu.ClaimPrizeHit(true));
				}
			}
			else if (Name == "StoreOverlay0")
			{
				// On the Google storefront each coin pack uses the product id with "managed"
				// appended. Other stores use the plain id.
				if (Menus.AndroidStorefront() == AndroidStorefronts.Google)
				{
					Menu.Purchase("coins1managed");
				}
				else
				{
					Menu.Purchase("coins1");
				}
			}
			else if (Name == "StoreOverlay1")
			{
				if (Menus.AndroidStorefront() == AndroidStorefronts.Google)
				{
					Menu.Purchase("coins2managed");
				}
				else
				{
					Menu.Purchase("coins2");
				}
			}
			else if (Name == "StoreOverlay2")
			{
				if (Menus.AndroidStorefront() == AndroidStorefronts.Google)
				{
					Menu.Purchase("coins3managed");
				}
				else
				{
					Menu.Purchase("coins3");
				}
			}
			else if (Name == "StoreOverlay3")
			{
				if (Menus.AndroidStorefront() == AndroidStorefronts.Google)
				{
					Menu.Purchase("coins4managed");
				}
				else
				{
					Menu.Purchase("coins4");
				}
			}
			else if (Name == "StoreProPack" && !Saver.GetBoolean("ProPack"))
			{
				Menu.Purchase("propack");
			}
			else if (Name == "StoreDoubler" && !Saver.GetBoolean("Doubler"))
			{
				Menu.Purchase("doubler");
			}
			else if (Name == "StoreRestore")
			{
				Menu.Restore();
			}
		}
		else if (Name == "Pause")
		{
			// The "Paused" instance makes a later PopupTwo1 press take the quit path at the top of
			// this method.
			Menu.Popup2(Loc.L("Paused"), Loc.L("QuitWarning"), "Paused", Loc.L("Quit"), Loc.L("Resume"));
		}
	}
	public virtual void Main()
	{
	}
	/// <summary>
	/// Opponent AI for simulated play. It steers the opponent by moving BallTargetPosition and
	/// shoots once the puck passes a random point.
	/// </summary>
	[System.Serializable]
	internal sealed class SimOpponentGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game Self;
		public SimOpponentGenerator(Game self)
		{
			this.Self = self;
		}
		/// <summary>
		/// Each call returns a new enumerator, so each coroutine run starts from its initial state.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new Game.SimOpponentGenerator.SimOpponentEnumerator(Self);
		}
		[System.Serializable]
		internal sealed class SimOpponentEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal float Elapsed;
			internal float Interval;
			internal float KickPosition;
			internal bool HasKicked;
			internal Game Self;
			public SimOpponentEnumerator(Game self)
			{
				this.Self = self;
			}
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						// On the first frame the shot point is picked between 10 + 5 *
						// OppDifficulty and 17 + 5 * OppDifficulty. At difficulty 0 that is 10 to
						// 17.
						Elapsed = default(float);
						Interval = UnityEngine.Random.Range(1f, 2.5f);
						KickPosition = UnityEngine.Random.Range(10 + Self.OppDifficulty * 5, 17 + Self.OppDifficulty * 5);
						HasKicked = default(bool);
						break;
				}
				Elapsed += Time.deltaTime;
				// The opponent shoots once, on the first frame PuckPosition passes KickPosition.
				// HasKicked keeps it from firing again.
				if (!HasKicked && !(Self.PuckPosition <= KickPosition))
				{
					Self.SimKickOpp();
					HasKicked = true;
				}
				else if (!(Elapsed <= Interval))
				{
					Elapsed = 0;
					// A new steering target falls within ±4.5 * (difficulty + 0.4), and the next
					// retarget comes sooner at higher difficulty. At difficulty 1 the target is
					// within ±6.3 and the interval is about 0.43 to 1.09 s.
					Self.BallTargetPosition = UnityEngine.Random.Range(-4.5f, 4.5f) * (Self.OppDifficulty + 0.4f);
					Interval = UnityEngine.Random.Range(1f, 2.5f) / (1f + Self.OppDifficulty * 1.3f);
				}
				// Resumes at state 2 every frame, which skips the setup. It never finishes on its
				// own and runs until it is stopped.
				return YieldDefault(2);
			}
		}
	}
	[System.Serializable]
	internal sealed class CheckShotGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
	{
		internal Game Self;
		public CheckShotGenerator(Game self)
		{
			this.Self = self;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
		{
			return new Game.CheckShotGenerator.CheckShotEnumerator(Self);
		}
		[System.Serializable]
		internal sealed class CheckShotEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
		{
			internal float Elapsed;
			internal Vector3 StartPosition;
			internal bool ResultCounted;
			internal bool Made;
			internal int Round;
			internal Game Self;
			public CheckShotEnumerator(Game self)
			{
				this.Self = self;
			}
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					case 3:
						Self.StartCoroutine("Switching", true);
						YieldDefault(1);
						return false;
					default:
						Elapsed = default(float);
						StartPosition = Self.Ball.transform.position;
						ResultCounted = default(bool);
						Made = default(bool);
						// Rounds are grouped in pairs into three HUD slots: CurrentRound 1–2 gives
						// slot 0, 3–4 gives slot 1, and 5 or more gives slot 2.
						Round = Mathf.Clamp((Self.CurrentRound - 1) / 2, 0, 2);
						break;
				}
				// Tracking goes on while less than 3 s have passed, no result is counted, the ball
				// still moves forward faster than 0.05, z is below 31.5, and the ball is either
				// short of z 29 or inside |x| < 1.55.
				if (!(Elapsed >= 3f) && !ResultCounted && (!(Self.Ball.GetComponent<Rigidbody>().velocity.z <= 0.05f) && (!(Self.Ball.transform.position.z >= 31.5f) && (Self.Ball.transform.position.z < 29 || Mathf.Abs(Self.Ball.transform.position.x) < 1.55f))))
				{
					Elapsed += Time.deltaTime;
					// A goal needs the ball past z 29.08, below y 1.13, and within |x| < 1.55.
					if (!(Self.Ball.transform.position.z <= 29.08f))
					{
						if (!(Self.Ball.transform.position.y >= 1.13f))
						{
							if (!(Mathf.Abs(Self.Ball.transform.position.x) >= 1.55f) && !ResultCounted)
							{
								Made = true;
								Self.KickSource.PlayOneShot(Self.CrowdCheer, 0.85f);
								Self.KickSource.PlayOneShot(Self.Horn, 0.3f);
								Self.IncrementScore(1);
								Self.Makes = Self.Makes + 1;
								Self.ConsecutiveMakesYou = Self.ConsecutiveMakesYou + 1;
								// The streak fire lights on the fourth make in a row.
								if (Self.ConsecutiveMakesYou > 3 && !Self.YourFire.active)
								{
									Self.Fire(Self.YourFire, true);
								}
								Self.HUDResultYou[Round].texture = Self.HUDO;
								Self.ShowResult(RESULT_GOAL);
								Self.KickSource.PlayOneShot(Self.Swish, 0.7f);
								ResultCounted = true;
							}
						}
					}
					return YieldDefault(2);
				}
				if (!ResultCounted)
				{
					Self.Misses = Self.Misses + 1;
					Self.KickSource.PlayOneShot(Self.CrowdBoo, 0.7f);
					Self.HUDResultYou[Round].texture = Self.HUDX;
					// Game.HitGlove decides whether a missed shot is shown as a save or a plain
					// miss.
					if (!Game.HitGlove)
					{
						Self.ShowResult(RESULT_MISS);
					}
					else
					{
						Self.ShowResult(RESULT_SAVE);
					}
				}
				if (!Made)
				{
					// Any shot that is not made ends the streak and puts out an active fire.
					if (Self.ConsecutiveMakesYou > 3 && Self.YourFire.active)
					{
						Self.Fire(Self.YourFire, false);
					}
					Self.ConsecutiveMakesYou = 0;
				}
				Self.HUDResultYou[Round].enabled = true;
				Self.ResultIsIn = true;
				// After the result is marked, a camera switch message is sent and the coroutine
				// waits 1 s. State 3 then starts Switching(true) and finishes.
				Menus.GameCenterSend("Camera", "ReceiveSwitch", "1", true);
				return Yield(3, new WaitForSeconds(1f));
			}
		}
	}
	[System.Serializable]
	internal sealed class CheckOppShotGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
	{
		internal Game Self;
		public CheckOppShotGenerator(Game self)
		{
			this.Self = self;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
		{
			return new Game.CheckOppShotGenerator.CheckOppShotEnumerator(Self);
		}
		[System.Serializable]
		internal sealed class CheckOppShotEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
		{
			internal float Elapsed;
			internal Vector3 StartPosition;
			internal bool ResultCounted;
			internal bool Made;
			internal int Round;
			internal Game Self;
			public CheckOppShotEnumerator(Game self)
			{
				this.Self = self;
			}
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					case 3:
						Self.StartCoroutine("Switching", false);
						YieldDefault(1);
						return false;
					default:
						Elapsed = default(float);
						StartPosition = Self.BallOpp.transform.position;
						ResultCounted = default(bool);
						Made = default(bool);
						Round = Mathf.Clamp((Self.CurrentRound - 1) / 2, 0, 2);
						break;
				}
				if (!(Elapsed >= 3f) && !ResultCounted && (!(Self.BallOpp.GetComponent<Rigidbody>().velocity.z <= 0.05f) && (!(Self.BallOpp.transform.position.z >= 31.5f) && (Self.BallOpp.transform.position.z < 29 || Mathf.Abs(Self.BallOpp.transform.position.x) < 1.55f))))
				{
					Elapsed += Time.deltaTime;
					if (!(Self.BallOpp.transform.position.z <= 29.08f))
					{
						if (!(Self.BallOpp.transform.position.y >= 1.13f))
						{
							if (!(Mathf.Abs(Self.BallOpp.transform.position.x) >= 1.55f) && !ResultCounted)
							{
								// Mirrors CheckShot for the opponent's puck with the crowd sounds
								// swapped. The score and result overlay are applied here only when
								// GameMode < 0 or IsSim.
								Made = true;
								Self.KickSource.PlayOneShot(Self.CrowdBoo, 0.7f);
								Self.KickSource.PlayOneShot(Self.Horn, 0.3f);
								if (Menus.GameMode < 0 || Menus.IsSim)
								{
									Self.OpponentScore("1");
									Self.ShowResult(RESULT_GOAL);
								}
								Self.ConsecutiveMakesOpp = Self.ConsecutiveMakesOpp + 1;
								if (Self.ConsecutiveMakesOpp > 3 && !Self.OppFire.active)
								{
									Self.Fire(Self.OppFire, true);
								}
								Self.HUDResultOpp[Round].texture = Self.HUDO;
								Self.KickSource.PlayOneShot(Self.Swish, 0.7f);
								ResultCounted = true;
							}
						}
					}
					return YieldDefault(2);
				}
				if (!Made)
				{
					Self.KickSource.PlayOneShot(Self.CrowdCheer, 0.85f);
					if (Self.ConsecutiveMakesOpp > 3 && Self.OppFire.active)
					{
						Self.Fire(Self.OppFire, false);
					}
					Self.ConsecutiveMakesOpp = 0;
					Self.HUDResultOpp[Round].texture = Self.HUDX;
					if (!Game.HitGlove)
					{
						if (Menus.GameMode < 0 || Menus.IsSim)
						{
							Self.ShowResult(RESULT_MISS);
						}
					}
					else
					{
						if (Menus.GameMode < 0 || Menus.IsSim)
						{
							Self.ShowResult(RESULT_SAVE);
						}
						// The device vibrates on every glove save of an opponent shot, whatever
						// the game mode.
						Handheld.Vibrate();
					}
				}
				Self.HUDResultOpp[Round].enabled = true;
				Self.ResultIsIn = true;
				Menus.GameCenterSend("Camera", "ReceiveSwitch", "1", true);
				// State 3 starts Switching(false), the opponent's side of the swap.
				return Yield(3, new WaitForSeconds(1f));
			}
		}
	}
	/// <summary>
	/// Menu tutorial. It flashes one button at a time and sets TutorialAllow to that button's name,
	/// in the order TickerGetMore, StorePrize, MainPlay.
	/// </summary>
	[System.Serializable]
	internal sealed class MenuTutorialGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game Self;
		public MenuTutorialGenerator(Game self)
		{
			this.Self = self;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new Game.MenuTutorialGenerator.MenuTutorialEnumerator(Self);
		}
		[System.Serializable]
		internal sealed class MenuTutorialEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game Self;
			public MenuTutorialEnumerator(Game self)
			{
				this.Self = self;
			}
			public override bool MoveNext()
			{
				// The local state lets one MoveNext run several steps in the same frame. It falls
				// through until it reaches a wait that yields.
				int state = _state;
				if (state == 1)
				{
					return false;
				}
				// The initial state and state 2 wait until the popup is closed before the first
				// step.
				if (state != 3 && state != 4 && state != 5)
				{
					if (Self.Popup.activeInHierarchy)
					{
						return YieldDefault(2);
					}
					Menus.IsTutorial = true;
					Menus.TutorialAllow = "TickerGetMore";
					Self.StartCoroutine("TutorialFlash", Game.Menu.Get("TickerGetMore").GetComponent<GUITexture>());
					state = 3;
				}
				if (state == 3)
				{
					// Each step waits while Menus.TutorialState still holds that step's value: 0,
					// then 1, then 2. It advances once that value changes.
					if (Menus.TutorialState == 0)
					{
						return YieldDefault(3);
					}
					Self.StopCoroutine("TutorialFlash");
					// After its step, each flashed button is left at half-grey.
					Game.Menu.Get("TickerGetMore").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
					Menus.TutorialAllow = "StorePrize";
					Self.StartCoroutine("TutorialFlash", Game.Menu.Get("StorePrize").GetComponent<GUITexture>());
					state = 4;
				}
				if (state == 4)
				{
					if (Menus.TutorialState == 1)
					{
						return YieldDefault(4);
					}
					Self.StopCoroutine("TutorialFlash");
					Game.Menu.Get("StorePrize").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
					Menus.TutorialAllow = "MainPlay";
					Self.StartCoroutine("TutorialFlash", Game.Menu.Get("MainPlay").GetComponent<GUITexture>());
				}
				// State 5 reaches this wait directly, because none of the earlier state checks
				// match it.
				if (Menus.TutorialState == 2)
				{
					return YieldDefault(5);
				}
				Self.StopCoroutine("TutorialFlash");
				Game.Menu.Get("MainPlay").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				// Finishing clears IsTutorial and opens the Play screen.
				Menus.IsTutorial = false;
				Self.ShowPlay();
				YieldDefault(1);
				return false;
			}
		}
	}
	[System.Serializable]
	internal sealed class GameTutorialGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
	{
		internal Game Self;
		public GameTutorialGenerator(Game self)
		{
			this.Self = self;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
		{
			return new Game.GameTutorialGenerator.GameTutorialEnumerator(Self);
		}
		[System.Serializable]
		internal sealed class GameTutorialEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
		{
			internal float Timer;
			internal float ExitAlpha;
			internal Color ExitColor;
			internal float FinalAlpha;
			internal Color FinalColor;
			internal Game Self;
			public GameTutorialEnumerator(Game self)
			{
				this.Self = self;
			}
			public override bool MoveNext()
			{
				int state = _state;
				if (state == 1)
				{
					return false;
				}
				// Any state outside 1–15 is treated as the start. Kicks are blocked and PopupExit
				// is dimmed to alpha 0.15, then it waits two frames.
				if (state < 1 || state > 15)
				{
					Self.TutorialPreventKick = true;
					ExitAlpha = 0.15f;
					ExitColor = Self.PopupExit.color;
					ExitColor.a = ExitAlpha;
					Self.PopupExit.color = ExitColor;
					return YieldDefault(2);
				}
				if (state == 2)
				{
					return YieldDefault(3);
				}
				if (state == 3)
				{
					state = 4;
				}
				// Popups are tied to puck progress: skating once PuckPosition reaches -14, sticks
				// at 10, and shooting at 20. At 20 kicking is allowed again.
				if (state == 4)
				{
					if (Self.PuckPosition < -14)
					{
						return YieldDefault(4);
					}
					Game.Menu.Popup("SKATING", "TILT YOUR DEVICE TO SKATE LEFT OR RIGHT AS YOU APPROACH THE NET.");
					state = 5;
				}
				if (state == 5)
				{
					if (Self.PuckPosition < 10)
					{
						return YieldDefault(5);
					}
					Game.Menu.Popup("STICKS", "BETTER STICKS OFFER IMPROVED AGILITY, ALLOWING YOU TO QUICKLY DART SIDE TO SIDE AND THROW OFF THE KEEPER.");
					state = 6;
				}
				if (state == 6)
				{
					if (Self.PuckPosition < 20)
					{
						return YieldDefault(6);
					}
					Game.Menu.Popup("SHOOTING", "TO SHOOT, SWIPE UPWARDS. SWIPE FAST TO SHOOT HARD AND HIGH. SWIPE LEFT OR RIGHT TO ANGLE YOUR SHOT.");
					Self.TutorialPreventKick = false;
					Self.TutorialWaitingForShot = true;
					state = 7;
				}
				if (state == 7)
				{
					if (Self.Popup.activeInHierarchy)
					{
						return YieldDefault(7);
					}
					Timer = default(float);
					state = 8;
				}
				if (state == 8)
				{
					// Timer only counts frames with no kick. A kick within 5 s skips straight to
					// state 10. Otherwise a reminder popup gives 5 more seconds, and the tutorial
					// moves on whether or not a shot is taken.
					if (!Self.Kicked && Timer < 5)
					{
						Timer += Time.deltaTime;
						return YieldDefault(8);
					}
					if (Timer < 5)
					{
						Self.TutorialWaitingForShot = false;
						state = 10;
					}
					else
					{
						Game.Menu.Popup("SHOOTING", "TRY TAKING A SHOT. TO SHOOT, SWIPE UPWARDS. THE SPEED OF YOUR SWIPE CONTROLS THE HEIGHT AND VELOCITY OF YOUR SHOT.");
						Timer = 0;
						state = 9;
					}
				}
				if (state == 9)
				{
					if (!Self.Kicked && Timer < 5)
					{
						Timer += Time.deltaTime;
						return YieldDefault(9);
					}
					Self.TutorialWaitingForShot = false;
					state = 10;
				}
				if (state == 10)
				{
					// Waits for Kicked to clear before waiting for the goalie phase.
					if (Self.Kicked)
					{
						return YieldDefault(10);
					}
					state = 11;
				}
				if (state == 11)
				{
					if (!Self.IsGoalie)
					{
						return YieldDefault(11);
					}
					// Two seconds after IsGoalie turns true, the defending popup is shown.
					return Yield(12, new WaitForSeconds(2f));
				}
				if (state == 12)
				{
					Game.Menu.Popup("DEFENDING", "TOUCH AND DRAG TO MOVE THE KEEPER. LIGHTING REFLEXES ARE CRITICAL FOR MAKING SAVES.");
					state = 13;
				}
				if (state == 13)
				{
					if (Self.PuckPosition < 5)
					{
						return YieldDefault(13);
					}
					Game.Menu.Popup("GLOVES", "UPGRADED GLOVES ARE LARGER AND OFFER IMPROVED REACH.");
					state = 14;
				}
				if (state == 14)
				{
					if (!Self.Kicked)
					{
						return YieldDefault(14);
					}
					// Two seconds after the opponent kicks, state 15 falls through to the end.
					// PopupExit goes to alpha 0.4 and scene 0 is loaded.
					return Yield(15, new WaitForSeconds(2f));
				}
				FinalAlpha = 0.4f;
				FinalColor = Self.PopupExit.color;
				FinalColor.a = FinalAlpha;
				Self.PopupExit.color = FinalColor;
				Self.StartCoroutine(Game.Menu.LoadGame(0));
				YieldDefault(1);
				return false;
			}
		}
	}
	/// <summary>
	/// Waits for the go-ahead to swap sides, then starts Switch for the same side.
	/// </summary>
	[System.Serializable]
	internal sealed class SwitchingGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal bool Side;
		internal Game Self;
		public SwitchingGenerator(bool Side, Game self)
		{
			this.Side = Side;
			this.Self = self;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new Game.SwitchingGenerator.SwitchingEnumerator(Side, Self);
		}
		[System.Serializable]
		internal sealed class SwitchingEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal bool Side;
			internal Game Self;
			public SwitchingEnumerator(bool Side, Game self)
			{
				this.Side = Side;
				this.Self = self;
			}
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				// Single-player and simulated games switch on the first frame. Otherwise it polls
				// each frame until OppSwitchTrigger is set.
				if (_state == 2 || !(Self.IsSingle || Menus.IsSim))
				{
					if (!Self.OppSwitchTrigger)
					{
						return YieldDefault(2);
					}
				}
				// The trigger is cleared here, so each switch needs its own new trigger.
				Self.OppSwitchTrigger = false;
				Self.StartCoroutine(Self.Switch(Side));
				YieldDefault(1);
				return false;
			}
		}
	}
	[System.Serializable]
	internal sealed partial class SwitchGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
	{
		/// <summary>
		/// Side is passed on to each enumerator. True follows the player's shot and false follows
		/// the opponent's.
		/// </summary>
		internal bool Side;
		internal Game Self;
		public SwitchGenerator(bool Side, Game self)
		{
			this.Side = Side;
			this.Self = self;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
		{
			return new Game.SwitchGenerator.SwitchEnumerator(Side, Self);
		}
		[System.Serializable]
		internal sealed partial class SwitchEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
		{
			internal int Step;
			internal Vector3 Position;
			internal bool Side;
			internal Game Self;
			public SwitchEnumerator(bool Side, Game self)
			{
				this.Side = Side;
				this.Self = self;
			}
		}
	}
}

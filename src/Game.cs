/*
 * Runs the play scene of a puck-shooting game in which the player is either a skater shooting or a
 * goalie blocking. Start fetches the Menus and Sports components from this GameObject, caches
 * textures and shaders, restores saved equipment, refreshes the saved totals and starts a first
 * level through Menu.LoadGame. Update handles menu buttons and flashing UI every frame, then stops
 * while the popup is open or in the title mode, where it only orbits the camera. In play, Kicked,
 * IsGoalie, CantKick and PuckPosition steer each frame: a skater swipes upward to call Kick, while
 * a goalie's touch point is raycast into a glove target. Glove tilt and the two puck shadows are
 * then updated from whatever moved.
 */
using System;
using UnityEngine;

[Serializable]
public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Static, and assigned in Start from components on this same GameObject, so they stay null
	/// until Start has run.
	/// </summary>
	public static Menus Menu;
	public static Sports Sport;

	public Transform DirectionalLight;
	public GameObject CourtMain;
	public GameObject CourtOpposite;

	public GameObject Ball;
	public GameObject BallOpp;
	public GameObject Stick;
	public GameObject StickReflection;
	public GameObject StickContainer;
	public GameObject Glove;
	public GameObject GloveReflection;
	public Transform Shadow;
	public Transform ShadowOpp;
	public GameObject YourFire;
	public GameObject OppFire;
	public GameObject FlareObject;

	public Material FlagMat;
	public Material ShadowMat;
	public Material ShadowMatOpp;
	public Material BallMat;
	public Material BallOppMat;
	public Material StickMat;
	public Material StickReflectionMat;
	public Material StickOppMat;
	public Material StickOppReflectionMat;
	public Material GloveMat;
	public Material GloveReflectionMat;
	public Material GloveOppMat;
	public Material GloveOppReflectionMat;
	public Material YourTrailMat;
	public Material OppTrailMat;

	public Texture[] StickTextures;
	public Texture[] GloveTextures;
	public Texture[] TrailTextures;
	Texture HUDX;
	Texture HUDO;

	public GameObject Popup;
	public GUITexture PopupExit;

	public GUITexture[] HUDResult;
	public GUITexture[] Drawers;
	public GUITexture DrawerTickerLeft;
	public GUITexture DrawerTickerRight;
	/// <summary>
	/// Start reads both values from the x insets of Drawers[0] and Drawers[1], so those two must
	/// sit at the open and closed positions in the scene.
	/// </summary>
	int DrawerClosed = 0;
	int DrawerOpen = 0;
	public GUIText StorePrizeTimer;
	public GUIText PlayoffsRound;
	public GUIText PlayoffsPrizeAmount;

	public GUIText AchievementsAllTrophies;
	public GUIText AchievementsAllProgress;
	public GUITexture AchievementsArrowLeft;
	public GUITexture AchievementsArrowRight;

	public GUIText[] AchievementsDescriptions;
	public GUIText[] AchievementsTitles;
	public GUITexture[] AchievementsCoins;
	public GUIText[] AchievmentsPayouts;
	public GUIText[] AchievementsProgresses;
	public GUITexture[] AchievementsTrophies;
	Texture2D[] Trophies;
	int AchievementsPage = 0;

	public GUIText EquipmentName;
	public GUIText[] EquipmentStatNames;
	public GUIText[] EquipmentStatValues;
	public GUIText[] EquipmentStatUpgradeValues;
	public GUITexture[] EquipmentUpgradeArrows;
	public GUITexture[] EquipmentFills;
	
	public GUITexture[] EquipmentUpgrades;
	public GUIText[] EquipmentUpgradeValues;
	public GUITexture[] EquipmentUpgradeOverlays;
	public GUITexture[] EquipmentUpgradeCoins;
	public GUIText[] EquipmentUpgradeCosts;
	public GUITexture[] EquipmentUpgradeDarks;
	public GUITexture[] EquipmentUpgradeFills;
	
	public GUITexture EquipmentUnlock;
	public GUITexture EquipmentUnlockCoin;
	public GUIText EquipmentUnlockCost;
	public GUITexture EquipmentUnlockDrawer;

	public GUITexture GameOverVideoMenu;
	public GUIText GameOverVideoValue;
	/// <summary>
	/// Captured once in Start, so Update's lerp toward white always starts from the original colour
	/// instead of compounding on the previous frame's tint.
	/// </summary>
	Color GameOverVideoCurrencyColor;
	float GameOverVideoFlash;
	int GameOverVideoCoins;
	public GUITexture MainMoreBadge;
	/// <summary>
	/// Appended to the saved key, giving "SeenMoreApps1"; Start hides the badge when that boolean
	/// is set.
	/// </summary>
	int SeenMoreApps = 1;
	
	public GUITexture SeasonROppImage;
	public GUIText SeasonRWeek;
	public GUIText SeasonRPrizeAmount;
	public GUIText SeasonROppRecord;
	public GUIText[] SeasonRStandingsDivisions;
	public GUIText[] SeasonRStandingsTeams;
	public GUIText[] SeasonRStandingsRecords;

	public GUIText Store0Price;
	public GUIText Store1Price;
	public GUIText Store2Price;
	public GUIText Store3Price;
	public GUIText StoreDoublerPrice;
	public GUIText StoreProPackPrice;
	public GUITexture StoreProPack;
	public GUITexture StoreDoubler;

	public GUIText TickerCurrency;
	public GUIText TickerLevel;
	public GUITexture TickerLevelFill;
	public GUIText TickerFriends;
	public GUIText TickerPopularity;

	public GUIText PlayBoxBody;
	public GUIText ScoreFontLeft;
	public GUIText ScoreFontRight;
	public GUIText NameFontLeft;
	public GUIText NameFontRight;
	GUIText ScoreFontYou;
	GUIText ScoreFontOpp;

	public AudioSource KickSource;
	public AudioSource CrowdSource;
	public AudioSource MusicSource;
	public AudioSource SkateSource;
	Shader LitShader;
	Shader TransparentShader;

	public AudioClip[] FireworksSounds;
	public AudioClip[] KickSounds;
	public AudioClip CrowdCheer;
	public AudioClip CrowdBoo;
	public AudioClip FireLight;
	public AudioClip Swish;
	public AudioClip StickSlide;
	public AudioClip Horn;
	public AudioClip Gong;
	public ParticleEmitter[] Fireworks;
	public ParticleAnimator[] FireworksAnimator;

	/// <summary>
	/// Once true, Update stops the pre-shot travel block and switches to the after-shot branches.
	/// </summary>
	bool Kicked;
	bool MidSwipe;
	Vector2 LastTouchPosition;
	Vector2 LastTouchPosition2;
	Vector2 CycleValue;
	bool BallIsIn;
	bool StickIsIn;
	bool GloveIsIn;
	bool IsGoalie = true;
	bool IsSingle;
	bool IsOTQuit;

	bool TutorialPreventKick;
	bool TutorialWaitingForShot;

	int YourScore;
	int OppScore;
	bool IsHalfWay;
	/// <summary>
	/// Starts true and is cleared in Update once PuckPosition passes -13.6, so earlier swipes
	/// cannot kick.
	/// </summary>
	bool CantKick = true;

	Vector2 TouchStart;
	bool IsPaused;
	string YourName;
	string OppName;
	int ConsecutiveMakesYou;
	int ConsecutiveMakesOpp;
	int Makes;
	int Misses;
	
	float YourStickAgility;
	float OppStickAgility = 1;
	float YourGloveReach = 0.1f;
	float OppGloveReach = 0.1f;
	float OppDifficulty = 1;
	
	public TrailRenderer YourTrail;
	public TrailRenderer OppTrail;

	float SkatingSpeed;
	float TargetStrafeSpeed;
	float TargetCameraTilt;
	float StickSway;
	float SkaterXTilt;
	float GoalieSlide;
	/// <summary>
	/// Distance travelled along z; for a skater it becomes the camera's z directly.
	/// </summary>
	float PuckPosition;
	/// <summary>
	/// Both sway defaults are overwritten every frame in goalie mode before they are used.
	/// </summary>
	float CameraSwaySpeed = 4.0f;
	float CameraSwayAmp = 0.5f;
	Vector2 CameraSway;

	Vector2 ShooterCameraSway;
	float ShooterCameraSwayAmp;
	float ShooterCameraSwaySpeed;
	float ShooterCameraSwayKickPower;

	bool OppSwitchTrigger;
	Vector2 GloveTargetPosition;
	float BallTargetPosition;

	GUITexture[] HUDResultYou;
	GUITexture[] HUDResultOpp;
	public static bool HitGlove;
	float StartTime;
	bool StartedSwipe;
	Vector2 GlovesLastFrame;
	Vector2 GloveSmoothDelta;
	int CurrentRound;
	public AudioClip CoinSound;
	AudioSource CoinAudio;
	int EquipmentKind;
	int[] EquipmentVisible;
	int EquipmentUpgradeHighlighted = -1;
	bool ResultIsIn;
	bool IsSeason;
	bool IsPlayoffs;
	int OpponentPopularity;
	bool WonLastGame;
	int SeasonStandingsPage;
	int SeasonVisibleDivisions;
	bool OfferVideoGold;
	float TimeUntilNextPrize;

	public virtual void Start()
	{
		// These must be fetched first, because ShowPlay, SetEquipment and the season setup below
		// go through Menu and Sport.
		Menu = (Menus) GetComponent(typeof(Menus));
		Sport = (Sports) GetComponent(typeof(Sports));
		
		// Copy mesh lightmaps for reuse
		((Renderer) CourtOpposite.GetComponent(typeof(Renderer))).lightmapIndex = ((Renderer) CourtMain.GetComponent(typeof(Renderer))).lightmapIndex;
		((Renderer) CourtOpposite.GetComponent(typeof(Renderer))).lightmapScaleOffset = ((Renderer) CourtMain.GetComponent(typeof(Renderer))).lightmapScaleOffset;
		
		// The flare object is switched off for quality settings below 3.
		if (Settings.Quality < 3) FlareObject.active = false;
		
		RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1f);
		
		// Resources.Load returns null when no asset has that name, so a missing suffixed texture
		// leaves the field null.
		HUDX = (Texture) Resources.Load("ScoreResultX" + Settings.Suffix);
		HUDO = (Texture) Resources.Load("ScoreResultO" + Settings.Suffix);
		
		// Cache these
		LitShader = Shader.Find("Mobile/Bumped Diffuse");
		TransparentShader = Shader.Find("Mobile/Transparent/Vertex Color Simple");
		print(LitShader);
		
		// Both arrays get three empty slots here; nothing in Start fills them.
		HUDResultYou = new GUITexture[3];
		HUDResultOpp = new GUITexture[3];
		
		// The drawer positions come from the scene layout and not from constants.
		GameOverVideoCurrencyColor = GameOverVideoValue.material.color;
		DrawerOpen = (int) Drawers[0].pixelInset.x;
		DrawerClosed = (int) Drawers[1].pixelInset.x;
		
		PlayBoxBody.text = Menu.BreakText(Loc.L("ModesDescription"), 34);
		ShowPlay();

		// A separate AudioSource is added at runtime, so the coin clip has its own source at
		// volume 0.4.
		CoinAudio = gameObject.AddComponent<AudioSource>();
		CoinAudio.clip = CoinSound;
		CoinAudio.volume = .4f;

		// Loads 18 textures named Achievements0 to Achievements17, each followed by
		// Settings.Suffix.
		Trophies = new Texture2D[18];
		for (int i = 0; i < Trophies.Length; i++) Trophies[i] = (Texture2D) Resources.Load("Achievements" + i + Settings.Suffix);
		
		// Equipment Sets
		EquipmentVisible = new int[Sport.Equipment.Length];
		// Each equipment slot restores its saved choice, mirrors it in EquipmentVisible and
		// applies it through SetEquipment.
		for (int i = 0; i < Sport.Equipment.Length; i++)
		{
			EquipmentVisible[i] = Saver.GetInt("CurrentEquipment" + i);
			SetEquipment(i, EquipmentVisible[i]);
		}

		// The scene must contain one GUITexture named SeasonNTeamImage plus an index for each
		// entry of Sport.teamNames.
		for (int i = 0; i < Sport.teamNames.Length; i++) Menu.Get("SeasonNTeamImage" + i).GetComponent<GUITexture>().texture = (Texture) Resources.Load("Season" + Sport.teamNames[i] + Settings.Suffix);
		// Divisions with more than 4 teams show one division per standings page; smaller ones show
		// two.
		if (Sport.kSsnTeamsPerDiv > 4) SeasonVisibleDivisions = 1; else SeasonVisibleDivisions = 2;
		SeasonShowYourDivision();
		
		// Debug builds reset currency to 8000 on every launch, before the AddCurrency call further
		// down.
		if (Debug.isDebugBuild) Saver.Set("Currency", 8000);
		if (Saver.GetBoolean("SeenMoreApps" + SeenMoreApps))
		{
			MainMoreBadge.gameObject.SetActive(false);
			MainMoreBadge.enabled = false;
		}
		
		// Both branches call AddCurrency(0), AddXP(0) and AddFriends with the saved friend count.
		// Only a first launch saves LaunchedBefore, calls StockRs, and loads level -9 when
		// DidUpgradeFromOldVersion is unset; every other path loads level 0.
		if (! Saver.GetBoolean("LaunchedBefore"))
		{
			// The flag is saved at once, so a crash during the first load still counts as
			// launched.
			Saver.Set("LaunchedBefore", true);
			Saver.Save();
			Sport.StockRs();
			AddCurrency(0);
			AddXP(0);
			AddFriends(Saver.GetInt("friends"));
			if (! Saver.GetBoolean("DidUpgradeFromOldVersion")) StartCoroutine(Menu.LoadGame(-9));
			else StartCoroutine(Menu.LoadGame(0));
		}
		else
		{
			AddCurrency(0);
			AddXP(0);
			AddFriends(Saver.GetInt("friends"));
			StartCoroutine(Menu.LoadGame(0));
		}
	}
	
	public virtual void Update()
	{
		// Editor-only shortcut: the space key loads level -1.
		if (Application.isEditor && Input.GetKeyDown("space")) StartCoroutine(Menu.LoadGame(-1));
		
		Menu.CheckButtons();
		
		// The phase advances 4 radians per second, and |sin|·0.5 + 0.3 keeps the brightness
		// between 0.3 and 0.8.
		GameOverVideoFlash += Time.deltaTime * 4;
		float flash = Mathf.Abs(Mathf.Sin(GameOverVideoFlash) * 0.5f) + 0.3f;
		GameOverVideoMenu.color = new Color(flash, flash, flash, 0.5f);
		GameOverVideoValue.material.color = Color.Lerp(GameOverVideoCurrencyColor, Color.white, flash * 0.5f);
		
		// Same phase without the 0.3 offset, so the badge alpha swings between 0 and 0.5.
		float MoreBadgeFlash = Mathf.Abs(Mathf.Sin(GameOverVideoFlash) * 0.5f);
		Color MoreBadgeColor = MainMoreBadge.color;
		MoreBadgeColor.a = MoreBadgeFlash;
		MainMoreBadge.color = MoreBadgeColor;
		
		// Buttons and flashing above keep running while the popup is open; everything below
		// freezes.
		if (Popup.activeInHierarchy) return;
		
		// // // // // // // // // // // //
		//                               //
		// TITLE CAMERA SWING            // if Mode is Menu
		//                               //
		// // // // // // // // // // // //
		if (Menus.GameMode == 0)
		{
			// The two phases run at different rates, so the orbit does not repeat quickly. x
			// ranges from -12 to 28 and z from -50 to 10 at height 10, always facing the point (0,
			// 0, 29).
			CycleValue.x += 0.12f * Time.deltaTime;
			CycleValue.y += 0.08f * Time.deltaTime;
			transform.position = new Vector3(-Mathf.Sin(CycleValue.x) * 20 + 8, 10, Mathf.Sin(CycleValue.y) * 30 - 20);
			transform.LookAt(new Vector3(0, 0, 29));
			return;
		}

		// // // // // // // // // // // //
		//                               //
		//  CONTROLS                     //
		//                               //
		// // // // // // // // // // // //
		if (! IsGoalie)
			if (Input.touchCount > 0)
			{
				Vector2 CurrentTouchPosition = Input.GetTouch(0).position;
				// A new touch resets the swipe origin and arms MidSwipe, which is cleared again
				// once no touch remains.
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					TouchStart = CurrentTouchPosition;
					LastTouchPosition = CurrentTouchPosition;
					LastTouchPosition2 = CurrentTouchPosition;
					MidSwipe = true;
				}
				else if (MidSwipe)
				{
					// A swipe only starts once the finger has risen more than 40 pixels, scaled by
					// DPI/163 (80 pixels at 326 DPI). TouchStart then moves to that point and the
					// timer starts, so slow drift before the flick is ignored.
					if (!StartedSwipe)
					if (!(CurrentTouchPosition.y - TouchStart.y <= 40 * (Settings.DPI / 163.0f)))
					{
						TouchStart = CurrentTouchPosition;
						StartedSwipe = true;
						StartTime = Time.time;
					}
					// Kicks once the rise since the re-anchored start exceeds 120 scaled pixels
					// and no gate blocks it. Example at 163 DPI: a straight 120-pixel rise in 0.1
					// s gives (0, 120·8/0.1·0.029) = (0, 278.4), so faster flicks give larger
					// vectors.
					if (StartedSwipe)
					if (!(CurrentTouchPosition.y - TouchStart.y <= 120 * (Settings.DPI / 163.0f)))
					if (!Kicked)
					if (!TutorialPreventKick)
					if (!CantKick)
					Kick(new Vector2((CurrentTouchPosition.x - TouchStart.x) / (Settings.DPI / 163.0f) * 4, (CurrentTouchPosition.y - TouchStart.y) / (Settings.DPI / 163.0f) * 8) / (Time.time - StartTime) * 0.029f);
					LastTouchPosition2 = LastTouchPosition;
					LastTouchPosition = CurrentTouchPosition;
				}
			}
			else
			{
				// Lifting the finger clears both swipe flags, so the next touch must pass the
				// 40-pixel start threshold again.
				MidSwipe = false;
				StartedSwipe = false;
			}
		
		// While the tutorial waits, camera, puck, glove and shadows all stop updating.
		if (TutorialWaitingForShot) return;
		
		
		// // // // // // // // // // // //
		//                               //
		// GOALIE CAMERA SWAY            // if is goalie
		//                               //
		// // // // // // // // // // // //
		if (IsGoalie)
		{
			if (! Kicked)
			{
				// The sway factor (PuckPosition+20)/25 has a floor of 0.5. At -20 it gives speed
				// 1.5 and amplitude 0.5; at 5 it gives speed 3 and amplitude 1.
				CameraSwaySpeed = 3.0f * Mathf.Clamp((PuckPosition + 20) / 25, 0.5f, 999);
				CameraSwayAmp = 1.0f * Mathf.Clamp((PuckPosition + 20) / 25, 0.5f, 999);
			}
			
			if (Kicked)
			{
				// After the shot, both values decay at 5 and 4 per second to a floor of 2. A value
				// already below 2 jumps straight up to 2.
				CameraSwayAmp = Mathf.Clamp(CameraSwayAmp - Time.deltaTime * 5, 2, 999);
				CameraSwaySpeed = Mathf.Clamp(CameraSwaySpeed - Time.deltaTime * 4, 2, 999);
			}
			
			CameraSway.x += 1.2f * Time.deltaTime * CameraSwaySpeed;
			CameraSway.y += 0.85f * Time.deltaTime * CameraSwaySpeed;
			// A yaw of 180 turns the goalie camera back toward the shooter; sin and cos of one
			// phase trace a small loop.
			transform.eulerAngles = new Vector3(
				Mathf.Sin(CameraSway.x) * CameraSwayAmp,
				180 + Mathf.Cos(CameraSway.x) * CameraSwayAmp,
				0
			);
			
			
			// // // // // // // // // // // //
			//                               //
			// GLOVE TARGET                  // if is goalie
			//                               //
			// // // // // // // // // // // //
			
			if (Input.touchCount > 0)
			{
				// Only layer 16 is tested, out to 300 units, using the mouse position. If nothing
				// is hit, hit keeps a zero point and the target becomes x 0, y 0.1 before
				// clamping.
				RaycastHit hit = new RaycastHit();
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				int mask = 1 << 16;
				Physics.Raycast(ray, out hit, 300, mask);

				// The slide is the touch's offset from screen centre, DPI-scaled and divided by
				// 800. Example: 400 scaled pixels left of centre gives 0.5, which is clamped to
				// 0.3.
				GoalieSlide = (Screen.width / 2 - Input.GetTouch(0).position.x) / (Settings.DPI / 163.0f) / 800;
				GoalieSlide = Mathf.Clamp(GoalieSlide, -0.3f, 0.3f);
				GloveTargetPosition.x = Mathf.Clamp(hit.point.x * 1.3f, -1.48f, 1.48f);
				// The lower limit rises with glove height: -0.87 + 1.3·scale.y, so a scale of 0.5
				// gives -0.22.
				GloveTargetPosition.y = Mathf.Clamp(hit.point.y * 1.2f + 0.1f, - 0.87f + Glove.transform.localScale.y / 1 + 0.3f * Glove.transform.localScale.y, 0.81f);
			}
			// The camera eases toward the last GoalieSlide every frame, even with no finger down.
			transform.position = new Vector3(Mathf.Lerp(transform.position.x, GoalieSlide, 20 * Time.deltaTime), transform.position.y, transform.position.z);
		}
		
		// // // // // // // // // // // //
		//                               //
		// PUCK TRAVELLING               // if not yet kicked
		//                               //
		// // // // // // // // // // // //
		if (! Kicked)
		{
			// // // // // // // // // // // //
			//                               //
			// SKATING                       // if is skater
			//                               //
			// // // // // // // // // // // //
			SkatingSpeed += 3 * Time.deltaTime;
			// Speed ramps up at 3 per second to a cap of 10, reaching full speed after about 3.3
			// s.
			SkatingSpeed = Mathf.Clamp(SkatingSpeed, 0, 10);
			
			StickSway += SkatingSpeed / 1.2f * Time.deltaTime;

			PuckPosition += SkatingSpeed * Time.deltaTime;
			if (! IsGoalie)
			{
				// Zeroing CameraSway makes a later goalie round start its sway from phase zero.
				transform.position = new Vector3(transform.position.x, transform.position.y, PuckPosition);
				CameraSway = Vector2.zero;
			}
			
			
			// // // // // // // // // // // //
			//                               //
			// STICKHANDLE                   // if is skater
			//                               //
			// // // // // // // // // // // //
			if (PuckPosition > -13.6f)
			{
				// The first frame past -13.6 plays the stick-slide sound while CantKick is still
				// true, then clears it, so the sound plays once per run. The else belongs to the
				// inner IsGoalie test: volume 1 for the skater, 0.7 for the goalie.
				if (CantKick)
				if (! Kicked) if (! IsGoalie) KickSource.PlayOneShot(StickSlide, 1.0f); else KickSource.PlayOneShot(StickSlide, 0.7f);
				CantKick = false;
				if (!IsGoalie)
				{
					// Pinned at 5 during stickhandling; the slow ease toward 85 further down is
					// outweighed by this faster pull.
					SkaterXTilt = Mathf.Clamp(Mathf.Lerp(SkaterXTilt, 5, Time.deltaTime * 4), 5, 99);
					// Tilting the device sets the strafe target, and agility raises both reach and
					// response. A tilt of 0.5 gives -6.5 at agility 0 and -17.55 at agility 0.5.
					TargetStrafeSpeed = Mathf.Lerp(TargetStrafeSpeed, - Input.acceleration.x * 13 * (1 + YourStickAgility * 3.4f), Time.deltaTime * (1.5f + YourStickAgility * 3.4f));
					TargetCameraTilt = Mathf.Lerp(TargetCameraTilt, - Input.acceleration.x * 30, Time.deltaTime * 3);

					// Strafing moves one hundredth of the target speed per frame, and x is clamped
					// to ±14.
					transform.position = new Vector3(Mathf.Clamp(transform.position.x + - TargetStrafeSpeed / 100, - 14.0f, 14.0f), transform.position.y, transform.position.z);
					
					// The puck stays 2 units ahead of the camera, offset sideways by 1.5·sin(yaw).
					Ball.transform.position = new Vector3
					(
						transform.position.x + 1.5f * Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad),
						Ball.transform.position.y,
						transform.position.z + 2
					);
				}
				
				// // // // // // // // // // // //
				//                               //
				// HANDLE OPP SKATER             // if is goalie, opp is skater
				//                               //
				// // // // // // // // // // // //
				if (IsGoalie)
				{
					// The opponent's puck stays 2 units ahead of PuckPosition. Its x eases toward
					// BallTargetPosition scaled by agility, ten times slower in single mode (0.5
					// against 5).
					BallOpp.transform.position = new Vector3
					(
						BallOpp.transform.position.x,
						BallOpp.transform.position.y,
						PuckPosition + 2
					);
					
					float followSpeed = 5;
					if (IsSingle) followSpeed = 0.5f;
					BallOpp.transform.position = new Vector3
					(
						Mathf.Lerp(BallOpp.transform.position.x, BallTargetPosition * (1 + OppStickAgility), followSpeed * Time.deltaTime * (1 + OppStickAgility)),
						BallOpp.transform.position.y,
						BallOpp.transform.position.z
					);
				}
			}
			
			// // // // // // // // // // // //
			//                               //
			// TIMEOUT KICK IF TOO FAST      // if is skater
			//                               //
			// // // // // // // // // // // //
			if (PuckPosition > 22)
			if (! IsGoalie)
			if (! Kicked)
			Kick(new Vector2(0, 0));
		

			// // // // // // // // // // // //
			//                               //
			// AFTER CONTROL                 //
			//                               //
			// // // // // // // // // // // //
			if (!IsGoalie)
			{
				// // // // // // // // // // // //
				//                               //
				// UPDATE VISUALS AFTER          // if skater
				//                               //
				// // // // // // // // // // // //
				SkaterXTilt = Mathf.Clamp(Mathf.Lerp(SkaterXTilt, 85, Time.deltaTime * 0.1f), 5, 99);
				
				// FOV is (PuckPosition+25)·2 clamped to 35–50: 35 at -7.5 and below, 50 from 0
				// onward.
				GetComponent<Camera>().fieldOfView = Mathf.Clamp((PuckPosition + 25) * 2, 35, 50);
				// Yaw comes from atan2 of the camera's offset to x 0, z 29.613, so the skater
				// camera keeps facing that point wherever it strafes.
				transform.eulerAngles = new Vector3(
					SkaterXTilt,
					Mathf.Atan2(- transform.position.x, - transform.position.z + 29.613f) * Mathf.Rad2Deg,
					TargetCameraTilt + Mathf.Sin(StickSway) * 3
				);
				// The stick swings ±4 degrees with the skating phase and pulls back by
				// SkatingSpeed/3. At full speed it sits 1.13 units behind the camera.
				Stick.transform.eulerAngles = new Vector3(270, 180 + Mathf.Sin(StickSway) * 4, -90 + Mathf.Sin(StickSway) * 4);
				Stick.transform.position = new Vector3(
					Stick.transform.position.x,
					Stick.transform.position.y,
					transform.position.z + 2.2f - SkatingSpeed / 3
				);
				
				// Skating volume rises linearly from 0 at PuckPosition -30 to 1 at 35.
				SkateSource.volume = (PuckPosition + 30) / 65;
			}
			else
			{
				// // // // // // // // // // // //
				//                               //
				// UPDATE VISUALS AFTER          // if goalie
				//                               //
				// // // // // // // // // // // //
				Stick.transform.eulerAngles = new Vector3(270, 180 + Mathf.Sin(StickSway) * 10, -90 + Mathf.Sin(StickSway) * 10);
				// The opponent's stick follows the opponent puck's x, with a wider ±10 degree
				// swing.
				Stick.transform.position = new Vector3
				(
					BallOpp.transform.position.x,
					Stick.transform.position.y,
					PuckPosition + 1.8f
				);
				
				// The goalie hears the skating at most two-thirds as loud, using a divisor of 100.
				SkateSource.volume = (PuckPosition + 30) / 100;
			}
		}
		
		
		// // // // // // // // // // // //
		//                               //
		// GOALIE TRAVELLING             // if already kicked
		//                               //
		// // // // // // // // // // // //
		else if (! IsGoalie) StickSway = Mathf.Lerp(StickSway, 0, 3 * Time.deltaTime);
		else
		{
			// // // // // // // // // // // //
			//                               //
			// GOALIE SKATING                // if kicked, goalie
			//                               //
			// // // // // // // // // // // //
			SkatingSpeed -= 16 * Time.deltaTime;
			// At 16 per second of braking, a full speed of 10 reaches zero in about 0.63 s, and
			// PuckPosition then stops advancing.
			SkatingSpeed = Mathf.Clamp(SkatingSpeed, 0, 10);
			
			PuckPosition += SkatingSpeed * Time.deltaTime;
		}
		
		
		// // // // // // // // // // // //
		//                               //
		// GLOVE VISUALS                 //
		//                               //
		// // // // // // // // // // // //
		
		float multAnim = 10.0f;
		// Only a skater in single mode changes the glove's easing rate: 3 before the shot, then
		// OppDifficulty·10+10 (20 at difficulty 1). Every other case uses 10.
		if (IsGoalie == false && IsSingle)
		{
			if (!Kicked) multAnim = 3.0f; else multAnim = OppDifficulty * 10 + 10;
		}
		Glove.transform.position = new Vector3
		(
			Mathf.Lerp(Glove.transform.position.x, GloveTargetPosition.x, Time.deltaTime * multAnim),
			Mathf.Lerp(Glove.transform.position.y, GloveTargetPosition.y, Time.deltaTime * multAnim),
			Glove.transform.position.z
		);

		// The glove's per-frame movement, scaled 10 on x and 4 on y and clamped to ±70, becomes a
		// tilt in degrees.
		GloveSmoothDelta.x = Mathf.Lerp(GloveSmoothDelta.x, (Glove.transform.position.x - GlovesLastFrame.x) / Time.deltaTime * 10, 15 * Time.deltaTime);
		GloveSmoothDelta.x = Mathf.Clamp(GloveSmoothDelta.x, - 70, 70);
		GloveSmoothDelta.y = Mathf.Lerp(GloveSmoothDelta.y, (Glove.transform.position.y - GlovesLastFrame.y) / Time.deltaTime * 4, 15 * Time.deltaTime);
		GloveSmoothDelta.y = Mathf.Clamp(GloveSmoothDelta.y, - 70, 70);
		
		// Rotation is reset before the tilt is applied, so tilts do not accumulate. The reflection
		// starts from (90, 0, 0) and tilts with the opposite signs.
		Glove.transform.eulerAngles = new Vector3(270, 180, 0);
		Glove.transform.Rotate(new Vector3(-GloveSmoothDelta.y, -GloveSmoothDelta.x, 0));
		
		this.GloveReflection.transform.eulerAngles = new Vector3(90, 0, 0);
		this.GloveReflection.transform.Rotate(new Vector3(GloveSmoothDelta.y, GloveSmoothDelta.x, 0));
		
		// This must stay after the glove moves, because the next frame's velocity is measured from
		// it.
		GlovesLastFrame = Glove.transform.position;
		
		// // // // // // // // // // // //
		//                               //
		// SHADOW                        //
		//                               //
		// // // // // // // // // // // //
		float shadowHeight = Ball.transform.position.y * 5 + 20;
		// The shadow sits on a fixed ground height and slides left by half the puck's height. Its
		// scale is y·5+20, so a puck at height 0 gives 24 by 20 by 20.
		Shadow.transform.position = new Vector3(Ball.transform.position.x - 0.18f - Ball.transform.position.y / 2 - 0.29f, -0.8577317f, Ball.transform.position.z + 0.03f);
		Shadow.transform.localScale = new Vector3(shadowHeight * 1.2f, shadowHeight, shadowHeight);
		// Alpha is (0.69 − y)/4, for example 0.25 at y -0.31, and reaches zero at y 0.69.
		ShadowMat.color = new Color(ShadowMat.color.r, ShadowMat.color.g, ShadowMat.color.b, 0 - (Ball.transform.position.y - 0.69f) / 4);
		
		float shadowHeightOpp = BallOpp.transform.position.y * 5 + 20;
		ShadowOpp.transform.position = new Vector3(BallOpp.transform.position.x - 0.18f - BallOpp.transform.position.y / 2 - 0.29f, -0.8577317f, BallOpp.transform.position.z + 0.03f);
		ShadowOpp.transform.localScale = new Vector3(shadowHeightOpp * 1.2f, shadowHeightOpp, shadowHeightOpp);
		// Halving y here makes the opponent's shadow fade at twice the height, reaching zero at y
		// 1.38.
		ShadowMatOpp.color = new Color(ShadowMatOpp.color.r, ShadowMatOpp.color.g, ShadowMatOpp.color.b, 0 - (BallOpp.transform.position.y / 2 - 0.69f) / 4);
	}
}

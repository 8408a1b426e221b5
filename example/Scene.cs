// Unity's part, with no more of it than the game needs: builds the scene that Game's public fields
// and Menus' lookups name, and plays touches into the frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Scene
{
	public const float Step = 1 / 30f;

	// The screens, each an object whose children are its buttons and texts.
	static readonly string[] Screens = { "Main", "Ticker", "Play", "Match", "Playoffs", "SeasonN", "SeasonR", "SeasonP", "Categories", "Equipment", "Accolades", "Achievements", "Store", "Friend", "More", "GameOver", "Score", "Pause", "Popup" };
	static readonly string[] Parts = { "PlayoffsNonChampionship", "PlayoffsChampionship", "GameOverShare" };
	static readonly string[] Buttons = { "PopupExit", "PopupTwo1", "PopupTwo2", "MainPlay", "MainEquipment", "MainTrophies", "MainGames", "PlayExhibition", "PlaySeason", "PlayPlayoffs", "PlayoffsPlay", "MatchQuick", "MatchInvite", "SeasonRPlay", "SeasonRArrow", "SeasonRNew", "SeasonPPlay", "GameOverQuit", "GameOverContinue", "GameOverVideo", "GameOverRematch", "GameOverShareTwitter", "GameOverShareFacebook", "EquipmentArrowLeft", "EquipmentArrowRight", "EquipmentUnlock", "Categories0", "Categories1", "AccoladesAchievements", "AccoladesLeaderboards", "TickerGetMore", "TickerFriend", "AchievementsArrowLeft", "AchievementsArrowRight", "StorePrize", "StoreOverlay0", "StoreOverlay1", "StoreOverlay2", "StoreOverlay3", "StoreProPack", "StoreDoubler", "StoreRestore", "Pause" };
	static readonly string[] Textures = { "MainMoreBadge", "TickerLevelFill", "GameOverLevelFill", "GameOverVictory", "GameOverDefeat", "ResultGoal", "ResultMiss", "ResultSave" };
	static readonly string[] Texts = { "PopupTitle", "PopupBody", "PopupTwo1Text", "PopupTwo2Text", "FriendMyBoxCode", "GameOverRematchText", "GameOverQuitText", "GameOverNames", "GameOverScores", "GameOverSpeech", "GameOverLevel", "GameOverStatValues", "GameOverStatExplanation", "GameOverCoinValues", "GameOverCoinFinal", "SeasonPRound", "SeasonPPrizeAmount", "PlayoffsNamesChamp1", "PlayoffsNamesChamp2" };
	static readonly Dictionary<string, int> Counts = new Dictionary<string, int> { { "HUDResult", 6 }, { "Drawers", 4 }, { "StickTextures", 6 }, { "GloveTextures", 6 }, { "SeasonRStandingsDivisions", 2 }, { "SeasonRStandingsTeams", 2 }, { "SeasonRStandingsRecords", 2 } };
	static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
	static int Spots;

	/// <summary>Builds the whole scene; the game starts on the next frame.</summary>
	public static Game Build()
	{
		foreach (GameObject Old in Resources.FindObjectsOfTypeAll(typeof(GameObject))) UnityEngine.Object.DestroyImmediate(Old);
		Objects.Clear();
		Spots = 0;
		Input.touches = new Touch[0];
		Input.acceleration = Vector3.zero;

		GameObject Camera = Make("Camera");
		Camera.tag = "MainCamera";
		Camera.AddComponent<Camera>();
		Camera.AddComponent<Menus>();
		Sports Sport = Camera.AddComponent<Sports>();
		Game Game = Camera.AddComponent<Game>();

		foreach (string Name in Screens.Concat(Parts)) Make(Name);
		foreach (string Name in Buttons) Button(Name);
		foreach (string Name in Textures) Make(Name).AddComponent<GUITexture>().texture = (Texture)Resources.Load(Name);
		foreach (string Name in Texts) Make(Name).AddComponent<GUIText>();
		for (int i = 0; i < Sport.teamNames.Length; i++)
		{
			Button("SeasonNTeamButton" + i);
			Make("SeasonNTeamImage" + i).AddComponent<GUITexture>();
		}
		for (int i = 1; i <= Sport.kSsnPlfRounds; i++) Make("SeasonPNames" + i).AddComponent<GUIText>();
		for (int i = 1; i < Sport.kPlfRounds; i++) Make("PlayoffsNames" + i).AddComponent<GUIText>();
		for (int i = 0; i < Sport.Equipment[0].UpgradeCategories.Length; i++) Button("EquipmentUpgrade" + i);

		// Every public field of Game gets an object named after it; an array gets Name0, Name1, ...
		foreach (FieldInfo Field in typeof(Game).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type Type = Field.FieldType;
			if (!Type.IsArray) Field.SetValue(Game, Wire(Field.Name, Type));
			else
			{
				int Count = Counts.TryGetValue(Field.Name, out int n) ? n : Field.Name == "EquipmentUpgrades" ? Sport.Equipment[0].UpgradeCategories.Length : 3;
				Array Items = Array.CreateInstance(Type.GetElementType(), Count);
				string Prefix = Field.Name == "EquipmentUpgrades" ? "EquipmentUpgrade" : Field.Name;
				for (int i = 0; i < Count; i++) Items.SetValue(Wire(Prefix + i, Type.GetElementType()), i);
				Field.SetValue(Game, Items);
			}
		}

		// The drawers: the first starts open, the others closed.
		for (int i = 0; i < 4; i++) Objects["Drawers" + i].GetComponent<GUITexture>().pixelInset = new Rect(i == 0 ? 0 : -200, 0, 200, 0);

		// The rink: the ice stops the pucks, the glove stops them and says so, and the plane in
		// front of the net on layer 16 is where a goalie's touch aims the glove.
		Box(Make("Ice"), new Vector3(0, -0.9f, 0), new Vector3(80, 0.1f, 140), false);
		GameObject Aim = Make("AimPlane");
		Aim.layer = 16;
		Box(Aim, new Vector3(0, 0, 28.75f), new Vector3(20, 10, 0.01f), true);
		Box(Game.Glove, Vector3.zero, new Vector3(2.5f, 2.5f, 1.5f), false);
		Game.Glove.AddComponent<GloveCollision>();
		Game.GloveReflection.AddComponent<GloveReflection>().Target = Game.Glove.transform;
		Game.StickReflection.AddComponent<GloveReflection>().Target = Game.Stick.transform;
		// The result banners and the hot streaks' fires start hidden.
		foreach (string Name in new[] { "ResultGoal", "ResultMiss", "ResultSave", "YourFire", "OppFire" }) Objects[Name].SetActive(false);
		Game.Ball.AddComponent<Rigidbody>();
		Game.BallOpp.AddComponent<Rigidbody>();
		return Game;
	}

	static GameObject Make(string Name)
	{
		if (Objects.TryGetValue(Name, out GameObject Found)) return Found;
		GameObject Made = new GameObject(Name);
		Objects[Name] = Made;
		// An object's screen is the longest screen name that begins its name; screens have none.
		string Screen = Screens.Contains(Name) ? null : Screens.Concat(Parts).Where(s => s != Name && Name.Replace("Achievments", "Achievements").StartsWith(s)).OrderByDescending(s => s.Length).FirstOrDefault();
		if (Name.StartsWith("PlayoffsNames")) Screen = Name.StartsWith("PlayoffsNamesChamp") ? "PlayoffsChampionship" : "PlayoffsNonChampionship";
		if (Name.StartsWith("NameFont")) Screen = "Score";
		if (Screen != null) Made.transform.parent = Make(Screen).transform;
		// Screens start hidden; the game shows them.
		if (Screens.Contains(Name) && Name != "Main" && Name != "Ticker") Made.SetActive(false);
		return Made;
	}

	/// <summary>A button is a texture on a screen spot of its own, in front of the rest.</summary>
	static GUITexture Button(string Name)
	{
		GUITexture Texture = Make(Name).GetComponent<GUITexture>() ?? Make(Name).AddComponent<GUITexture>();
		if (Texture.transform.position.z == 1) return Texture;
		int Spot = Spots++;
		Texture.transform.position = new Vector3(0, 0, 1);
		Texture.pixelInset = new Rect(Spot % 24 * 40, Spot / 24 * 20, 38, 18);
		Texture.texture = (Texture)Resources.Load(Name);
		return Texture;
	}

	static object Wire(string Name, Type Type)
	{
		if (Type == typeof(Material)) return new Material { name = Name };
		if (Type == typeof(Texture)) return Resources.Load(Name);
		if (Type == typeof(AudioClip)) return new AudioClip(Name);
		if (Name == "GameOverVideoMenu") return Button("GameOverVideo");
		GameObject Object = Make(Name);
		if (Type == typeof(GameObject))
		{
			if (Object.GetComponent<Renderer>() == null) Object.AddComponent<Renderer>();
			return Object;
		}
		if (Type == typeof(Transform))
		{
			if (Object.GetComponent<Renderer>() == null) Object.AddComponent<Renderer>();
			return Object.transform;
		}
		Component Existing = Object.GetComponent(Type);
		if (Existing != null) return Existing;
		Component Added = Object.AddComponent(Type);
		if (Added is GUITexture Texture) Texture.texture = (Texture)Resources.Load(Name);
		return Added;
	}

	static void Box(GameObject Object, Vector3 Position, Vector3 Size, bool Trigger)
	{
		if (Position != Vector3.zero) Object.transform.position = Position;
		BoxCollider Collider = Object.AddComponent<BoxCollider>();
		Collider.size = Size;
		Collider.isTrigger = Trigger;
	}

	// // // // // // // // // // // //
	//  PLAYING                      //
	// // // // // // // // // // // //

	static readonly Stopwatch Clock = Stopwatch.StartNew();
	static double Played;

	/// <summary>One frame. On the iPhone, where Game Center joins live matches, frames keep pace with the clock as on the phone.</summary>
	static void Frame()
	{
		Application.RunFrame(Step);
		if (Application.platform != RuntimePlatform.IPhonePlayer) Played = Clock.Elapsed.TotalSeconds;
		else if ((Played += Step) > Clock.Elapsed.TotalSeconds) Thread.Sleep((int)((Played - Clock.Elapsed.TotalSeconds) * 1000));
	}

	public static void Wait(float Seconds)
	{
		for (float t = 0; t < Seconds - Step / 2; t += Step) Frame();
	}

	/// <summary>Runs frames until the condition holds or the time is up; true if it held.</summary>
	public static bool WaitFor(Func<bool> Condition, float Seconds)
	{
		for (float t = 0; t < Seconds; t += Step)
		{
			if (Condition()) return true;
			Frame();
		}
		return Condition();
	}

	/// <summary>Touches the middle of a shown button for one frame; false if it is not shown.</summary>
	public static bool Tap(string Name)
	{
		GameObject Object = Resources.FindObjectsOfTypeAll(typeof(GameObject)).OfType<GameObject>().FirstOrDefault(o => o.name == Name);
		GUITexture Texture = Object?.GetComponent<GUITexture>();
		if (Texture == null || !Object.activeInHierarchy || !Texture.enabled) return false;
		Rect Inset = Texture.pixelInset;
		Vector3 Position = Texture.transform.position;
		Touch(new Vector2(Position.x * Screen.width + Inset.x + Inset.width / 2, Position.y * Screen.height + Inset.y + Inset.height / 2), TouchPhase.Began);
		Touch(Vector2.zero, TouchPhase.Ended);
		Input.touches = new Touch[0];
		return true;
	}

	/// <summary>A shot: a finger from low in the middle of the screen, moved by (DX, DY) pixels over Seconds.</summary>
	public static void Swipe(float DX, float DY, float Seconds)
	{
		Vector2 From = new Vector2(Screen.width / 2, Screen.height / 5);
		Drag(t => From + new Vector2(DX, DY) * t, Seconds);
	}

	/// <summary>The goalie's glove: a finger held at a screen point.</summary>
	public static void Hold(float X, float Y, float Seconds) => Drag(t => new Vector2(X, Y), Seconds);

	static void Drag(Func<float, Vector2> At, float Seconds)
	{
		Touch(At(0), TouchPhase.Began);
		for (float t = Step; t < Seconds + Step / 2; t += Step) Touch(At(Mathf.Min(t / Seconds, 1)), TouchPhase.Moved);
		Touch(At(1), TouchPhase.Ended);
		Input.touches = new Touch[0];
	}

	static void Touch(Vector2 Position, TouchPhase Phase)
	{
		Input.touches = new[] { new Touch { position = Position, phase = Phase } };
		Frame();
	}

	/// <summary>What is on the screen: each shown text and button, and the open popup.</summary>
	public static string Show()
	{
		var Lines = new List<string>();
		foreach (GameObject Object in Resources.FindObjectsOfTypeAll(typeof(GameObject)).OfType<GameObject>().Where(o => o.activeInHierarchy))
		{
			if (Object.transform.parent?.name == "Popup") continue;
			GUIText Text = Object.GetComponent<GUIText>();
			if (Text != null && Text.enabled && !string.IsNullOrEmpty(Text.text)) Lines.Add(Object.name + ": " + Text.text.Replace("\n", " | "));
			GUITexture Texture = Object.GetComponent<GUITexture>();
			if (Texture != null && Texture.enabled && Texture.transform.position.z == 1) Lines.Add("[" + Object.name + "]");
		}
		if (Game.Menu.Get("Popup").activeInHierarchy)
		{
			Lines.Add("POPUP " + Game.Menu.Get("PopupTitle").GetComponent<GUIText>().text + ": " + Game.Menu.Get("PopupBody").GetComponent<GUIText>().text.Replace("\n", " "));
			foreach (string Name in new[] { "PopupExit", "PopupTwo1", "PopupTwo2" })
				if (Game.Menu.Get(Name).activeSelf) Lines.Add("  [" + Name + "]" + (Name == "PopupExit" ? "" : " " + Game.Menu.Get(Name + "Text").GetComponent<GUIText>().text));
		}
		// The rink, which a renderer would draw: whose turn it is and where the pucks are.
		Game Shown = Camera.main.GetComponent<Game>();
		if (Menus.GameMode == 0 || Menus.GameEnded) { }
		else if (Camera.main.transform.position.z > 29) Lines.Add("VIEW you keep goal: their puck at " + Shown.BallOpp.transform.position + ", your glove at " + Shown.Glove.transform.position);
		else Lines.Add("VIEW you shoot: your puck at " + Shown.Ball.transform.position + ", the net at z 29, their glove at " + Shown.Glove.transform.position);
		foreach (string Name in new[] { "ResultGoal", "ResultSave", "ResultMiss" })
			if (Game.Menu.Get(Name).activeInHierarchy) Lines.Add("RESULT " + Name.Substring(6).ToLower());
		return string.Join("\n", Lines);
	}
}

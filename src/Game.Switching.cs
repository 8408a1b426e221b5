/*
 * Runs the round flow of a two-sided puck shootout. It includes a tutorial that gates popups on
 * puck position and kick state, a switch routine that swaps the player between shooter and keeper,
 * and helpers that animate gear previews, keep score and exchange positions with the opponent. In
 * multiplayer, Switching waits for ReceiveSwitch before Switch runs. Switch then stops the
 * per-side coroutines and starts those for the new side. Those coroutines are started and stopped
 * by string name, since StopCoroutine(string) only halts coroutines started that way.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Globalization;

public partial class Game : MonoBehaviour {

	public IEnumerator Tutorial() {
		// Kicking stays blocked until the shooting popup appears at puck position 20, so no shot
		// can happen before it is explained.
		TutorialPreventKick = true;

		float ExitAlpha = 0.15f;
		
		Color ExitColor = PopupExit.color;
		ExitColor.a = ExitAlpha;
		
		PopupExit.color = ExitColor;
		
		yield return null;
		yield return null;
		while (PuckPosition < -14) yield return null;

		Menu.Popup("SKATING","TILT YOUR DEVICE TO SKATE LEFT OR RIGHT AS YOU APPROACH THE NET.");
		
		while (PuckPosition < 10) yield return null;
		
		Menu.Popup("STICKS","BETTER STICKS OFFER IMPROVED AGILITY, ALLOWING YOU TO QUICKLY DART SIDE TO SIDE AND THROW OFF THE KEEPER.");
		
		while (PuckPosition < 20) yield return null;

		Menu.Popup("SHOOTING","TO SHOOT, SWIPE UPWARDS. SWIPE FAST TO SHOOT HARD AND HIGH. SWIPE LEFT OR RIGHT TO ANGLE YOUR SHOT.");
		
		TutorialPreventKick = false;
		TutorialWaitingForShot = true;
		
		while (Popup.activeInHierarchy) yield return null;
		
		// After the popup closes, the player gets five seconds of game time to shoot. If they
		// don't, the prompt repeats once with another five seconds, and then the tutorial moves on
		// regardless.
		float Counter = 0;
		
		while (!Kicked && Counter < 5) {
			Counter += Time.deltaTime;
			yield return null;
		}
		
		if (Counter >= 5) {
			Menu.Popup("SHOOTING","TRY TAKING A SHOT. TO SHOOT, SWIPE UPWARDS. THE SPEED OF YOUR SWIPE CONTROLS THE HEIGHT AND VELOCITY OF YOUR SHOT.");

			Counter = 0;
			while (!Kicked && Counter < 5) {
				Counter += Time.deltaTime;
				yield return null;
			}
		}

		// Waits for Switch to clear Kicked and then for the next round to put the player in goal.
		TutorialWaitingForShot = false;
		
		while (Kicked == true) yield return null;
		while (!IsGoalie) yield return null;
		yield return new WaitForSeconds(2);

		Menu.Popup("DEFENDING","TOUCH AND DRAG TO MOVE THE KEEPER. LIGHTING REFLEXES ARE CRITICAL FOR MAKING SAVES.");

		while (PuckPosition < 5) yield return null;
		Menu.Popup("GLOVES","UPGRADED GLOVES ARE LARGER AND OFFER IMPROVED REACH.");


		while (!Kicked) yield return null;
		yield return new WaitForSeconds(2);
		
		// Brings the exit control back from the dimmed 0.15 alpha set at the start.
		ExitAlpha = 0.4f;
		
		ExitColor = PopupExit.color;
		ExitColor.a = ExitAlpha;
		
		PopupExit.color = ExitColor;

		StartCoroutine(Menu.LoadGame(0));
	}
	
	public IEnumerator Switching(bool Side) {
		// The loop also ends if IsSingle turns true mid-wait, as QuitOT does, so a departed
		// opponent cannot stall the switch.
		if (!IsSingle && !Menus.IsSim) while (!OppSwitchTrigger && !IsSingle) yield return null;

		// Clearing the trigger makes the next round wait for a fresh signal.
		OppSwitchTrigger = false;
		StartCoroutine(Switch(Side));
	}
		
	public void ReceiveSwitch(string message) {
		// Only the arrival of the message matters; its text is ignored.
		OppSwitchTrigger = true;
	}
	
	public IEnumerator Switch(bool Side) {

		CurrentRound++;

		if (CurrentRound == 3 && !IsHalfWay) {
			PlayerPrefs.SetString("HalfWayDone","1");
			IsHalfWay = true;
		}
		
		// From round 7 on, every odd round is a decision point. For example, round 7 at 3-2 ends
		// the game, while 3-3 sounds the gong and continues into overtime. The same check repeats
		// at rounds 9, 11 and so on.
		if (CurrentRound >= 7 && CurrentRound % 2 == 1) {
			if (YourScore != OppScore) {
				StartCoroutine("GameOver");
				yield break;
			}
			KickSource.PlayOneShot(Gong);
			
			HUDResultYou[2].enabled = false;
			HUDResultOpp[2].enabled = false;
			
			StartCoroutine("TryOT");
		}
		
		// The half-second fade is awaited only when GameMode is nonzero; in mode 0 the reset below
		// happens immediately.
		if (Menus.GameMode != 0) yield return StartCoroutine(Menu.Fade(0.5f));
		
		// All side-specific loops are stopped before new ones start, so shooter and keeper senders
		// or simulators never run together.
		StopCoroutine("CameraTrack");
		StopCoroutine("SendGlovePosition");
		StopCoroutine("SendBallPosition");
		
		StopCoroutine("SimShooter");
		StopCoroutine("SimGoalie");
		
		YourTrail.time = 0;
		OppTrail.time = 0;
		
		Kicked = false;
		
		CantKick = true;

		HitGlove = false;
		
		SkatingSpeed = 0;
		TargetStrafeSpeed = 0;
		TargetCameraTilt = 0;
		
		StickSway = 0;
		SkaterXTilt = 0;
		GoalieSlide = 0;
		
		ResultIsIn = false;
		
		Ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

		GloveTargetPosition = Vector2.zero;
		BallTargetPosition = 0;
		
		// Zeroes only the stick's x, keeping its height and depth.
		Stick.transform.position = Vector3.Scale(Stick.transform.position, new Vector3(0, 1, 1));
		
		IsGoalie = Side;
		
		PuckPosition = -20;
		
		// A backtick separates rounds in the match log, and each round then records its side.
		// Round 1 omits the separator so the log does not begin with one.
		if (CurrentRound != 1) Menus.AppendMatchAction("`");
		
		if (IsGoalie) Menus.AppendMatchAction("true"); else Menus.AppendMatchAction("false");
		
		if (!IsGoalie) {
			SpawnBall();
			// Parks the opponent puck far below the rink, out of view.
			BallOpp.transform.position = new Vector3(0,-999,0);
			
			transform.position = new Vector3(0, -0.15f, -20);
			GetComponent<Camera>().nearClipPlane = 0.3f;
			GetComponent<Camera>().fieldOfView = 45;
			
			DirectionalLight.transform.eulerAngles = new Vector3(50, 150, 0);
			
			GloveOppMat.shader = TransparentShader;

			Stick.GetComponent<Renderer>().sharedMaterial = StickMat;
			StickReflection.GetComponent<Renderer>().sharedMaterial = Stick.GetComponent<Renderer>().sharedMaterial;
			
			Glove.GetComponent<Renderer>().sharedMaterial = GloveOppMat;
			GloveReflection.GetComponent<Renderer>().sharedMaterial = Glove.GetComponent<Renderer>().sharedMaterial;
			
			// Keeper glove size grows with reach: 0.3 + reach × 0.1, so reach 2 gives 0.5.
			Glove.transform.localScale = Vector3.one * (0.3f + OppGloveReach * 0.1f);
			GloveReflection.transform.localScale = Glove.transform.localScale;
			
			StartCoroutine("SendBallPosition");
			
			// In single-player mode the simulated keeper opposes the player's shots.
			if (IsSingle) StartCoroutine("SimGoalie");
		}
		else {
			Ball.transform.position = new Vector3(0,-999,0);
			SpawnBallOpp();
			PuckPosition = -20;
			
			transform.position = new Vector3(0, 0, 30.7473f);
			transform.eulerAngles = new Vector3(0, 180, 0);
			GetComponent<Camera>().nearClipPlane = 1.1f;
			GetComponent<Camera>().fieldOfView = 70;
			
			DirectionalLight.transform.eulerAngles = new Vector3(50, 330, 0);
			
			GloveMat.shader = TransparentShader;
			
			Stick.GetComponent<Renderer>().sharedMaterial = StickOppMat;
			StickReflection.GetComponent<Renderer>().sharedMaterial = Stick.GetComponent<Renderer>().sharedMaterial;
			
			Glove.GetComponent<Renderer>().sharedMaterial = GloveMat;
			GloveReflection.GetComponent<Renderer>().sharedMaterial = Glove.GetComponent<Renderer>().sharedMaterial;
			
			Glove.transform.localScale = Vector3.one * (0.3f + YourGloveReach * 0.1f);
			GloveReflection.transform.localScale = Glove.transform.localScale;
			
			StartCoroutine("SendGlovePosition");
			if (IsSingle) StartCoroutine("SimShooter");
		}

		// This fade is not awaited, so the one-second wait overlaps the fade-in before the skating
		// sound starts.
		StartCoroutine(Menu.Fade(0));

		yield return new WaitForSeconds(1);
		
		SkateSource.Play();
	}
	
	public IEnumerator TryOT() {
		yield return new WaitForSeconds(1.5f);

		PlayerPrefs.SetString("TryOvertime","1");
	}
	
	/// <summary>
	/// Turns the match into single-player with a random opponent difficulty between 0.2 and 0.5. It
	/// then starts the simulator for whichever role the player is not currently in.
	/// </summary>
	public void QuitOT (string message) {
		IsSingle = true;
		IsOTQuit = true;
		
		OppDifficulty = UnityEngine.Random.Range(0.2f, 0.5f);
		
		if (IsGoalie == true) StartCoroutine("SimShooter");
		else StartCoroutine("SimGoalie");
	}
	
	public void ChooseStick(bool IsYou, int Type) {
		if (IsYou) {
			// With ProPack owned, type 4 is swapped for texture 5. This applies only to the
			// player's own gear.
			if (Saver.GetBoolean("ProPack") && Type == 4) Type = 5;
			
			StickMat.mainTexture = StickTextures[Type];
			StickReflectionMat.mainTexture = StickMat.mainTexture;
		}
		else {
			StickOppMat.mainTexture = StickTextures[Type];
			StickOppReflectionMat.mainTexture = StickOppMat.mainTexture;
		}
	}
	
	public void ChooseGlove(bool IsYou, int Type) {
		// Scale is set from the raw type before the ProPack remap: type 0 gives 0.2 and type 4
		// gives 0.3.
		Glove.transform.localScale = Vector3.one * (0.2f + (Type / 4.0f) * 0.1f);
		
		if (IsYou) {
			if (Saver.GetBoolean("ProPack") && Type == 4) Type = 5;
			
			GloveMat.mainTexture = GloveTextures[Type];
			GloveReflectionMat.mainTexture = GloveMat.mainTexture;
		}
		else {
			GloveOppMat.mainTexture = GloveTextures[Type];
			GloveOppReflectionMat.mainTexture = GloveOppMat.mainTexture;
		}
	}
	
	public void SlideStick (string message) {
		// Because && binds tighter than ||, this ignores "1" when already in and "0" when already
		// out. Any message other than "0" counts as slide-in.
		if (StickIsIn == true && message == "1" || StickIsIn == false && message == "0") return;
		StopCoroutine("StickSlideIn");
		StopCoroutine("StickSlideOut");
		if (message == "0") StartCoroutine("StickSlideOut");
		else {
			// Resets the start position before sliding in; StickSlideIn then replaces only the y
			// value.
			StickContainer.transform.localPosition = new Vector3(1.7f, 2.8f, 4.6f);
			StartCoroutine("StickSlideIn");
		}
	}
	
	public void SlideGlove (string message) {
		if (GloveIsIn == true && message == "1" || GloveIsIn == false && message == "0") return;
		
		StopCoroutine("GloveSlideIn");
		StopCoroutine("GloveSlideOut");
		if (message == "0") StartCoroutine("GloveSlideOut");
		else {
			Glove.transform.localPosition = new Vector3(0.6f, 2.8f, 1.75f);
			StartCoroutine("GloveSlideIn");
		}
	}
	
	/// <summary>
	/// CurrentX eases from 8 toward -0.1 at rate 3 per second. Because the target is below zero,
	/// the loop ends by crossing zero instead of creeping toward it forever. Afterwards the stick
	/// spins at 60 degrees per second until SlideStick stops it.
	/// </summary>
	public IEnumerator StickSlideIn() {
		StickIsIn = true;

		float CurrentX = 8.0f;
		
		while (CurrentX > 0) {
			
			CurrentX = Mathf.Lerp(CurrentX, -0.1f, Time.deltaTime * 3.0f);
			StickContainer.transform.localPosition = Vector3.Scale(StickContainer.transform.localPosition, new Vector3(1,0,1)) + new Vector3(0, CurrentX, 0);
			// The tumble angle shrinks as the stick settles: at CurrentX 8 it is sin(0.8) × 700,
			// about 502 degrees, and it reaches 0 at rest.
			StickContainer.transform.localEulerAngles = new Vector3(Mathf.Sin(CurrentX/10.0f) * 700, 0, 0);
			yield return null;
		}
		
		while (true) {
			StickContainer.transform.Rotate(new Vector3(0,Time.deltaTime * 60,0));
			yield return null;
		}
	}
	
	public IEnumerator GloveSlideIn() {
		GloveIsIn = true;
	
		float CurrentX = 2.4f;
		
		while (CurrentX > 0) {
			
			CurrentX = Mathf.Lerp(CurrentX, -0.03f, Time.deltaTime * 3.0f);
			// The glove's resting height sits 0.08 above CurrentX, with a -90 degree base tilt
			// about x.
			Glove.transform.localPosition = Vector3.Scale(Glove.transform.localPosition, new Vector3(1,0,1)) + new Vector3(0, CurrentX + 0.08f, 0);
			Glove.transform.localEulerAngles = new Vector3(Mathf.Sin(CurrentX/3.0f) * 700 - 90, 0, 0);
			yield return null;
		}
		
		while (true) {
			Glove.transform.Rotate(new Vector3(0,0,Time.deltaTime * 60));
			yield return null;
		}
	}
	
	public IEnumerator StickSlideOut() {
		StickIsIn = false;

		
		// Starts from the current height. If the stick is still at or above 5, no animation runs
		// and it stays where it is.
		float CurrentX = StickContainer.transform.localPosition.y;
		
		if (CurrentX < 5.0f) {
			// Eases toward -20 but stops once past -8, so the loop finishes in finite time.
			while (CurrentX > -8.0f) {
				CurrentX = Mathf.Lerp(CurrentX, -20.0f, Time.deltaTime * 1.0f);
				StickContainer.transform.localPosition = Vector3.Scale(StickContainer.transform.localPosition, new Vector3(1,0,1)) + new Vector3(0, CurrentX, 0);
				StickContainer.transform.localEulerAngles = new Vector3(Mathf.Sin(CurrentX/10.0f) * 400, 0, 0);
				yield return null;	
			}
		}
	}
	
	public IEnumerator GloveSlideOut() {
		GloveIsIn = false;

		float CurrentX = Glove.transform.localPosition.y;
		// Same pattern as the stick, with a threshold of 1.5 and a stop below -2.4.
		if (CurrentX < 1.5f) {
			while (CurrentX > -2.4f) {
				CurrentX = Mathf.Lerp(CurrentX, -6.0f, Time.deltaTime * 2.0f);
				Glove.transform.localPosition = Vector3.Scale(Glove.transform.localPosition, new Vector3(1,0,1)) + new Vector3(0, CurrentX, 0);
				Glove.transform.localEulerAngles = new Vector3(Mathf.Sin(CurrentX/3.0f) * 800 - 90, 0, 0);
				yield return null;
			}
		}
	}
	
	public void IncrementScore(int Points) {
		YourScore += Points;
		ScoreFontYou.text = YourScore.ToString();
	}
	
	public void OpponentScore (string message) {
		// The message must be integer text; int.Parse throws otherwise.
		OppScore += int.Parse(message);
		ScoreFontOpp.text = OppScore.ToString();
	}
	
	/// <summary>
	/// Every 0.25 seconds this logs the puck's x rounded to tenths, dropping the decimal when the
	/// value is whole. For example, 1.26 gives "1.3" and 1.04 gives "1". The live send uses full
	/// precision in invariant culture so both ends parse it the same way.
	/// </summary>
	public IEnumerator SendBallPosition () {
		while (true) {
			yield return new WaitForSeconds(0.25f);
			
			string SendString;
			SendString = (Mathf.Round(Ball.transform.position.x * 10.0f) / 10.0f).ToString("F1", CultureInfo.InvariantCulture);
			if (Mathf.Round(Ball.transform.position.x * 10.0f) / 10.0f == Mathf.Round(Ball.transform.position.x)) SendString = Mathf.Round(Ball.transform.position.x).ToString("F0", CultureInfo.InvariantCulture);
			
			Menus.AppendMatchAction(",," + SendString);
			Menus.GameCenterSend("Camera", "ReceiveBallPosition", Ball.transform.position.x.ToString(CultureInfo.InvariantCulture), true);
		}

	}
	
	/// <summary>
	/// Every 0.1 seconds this sends the glove target and logs a tick. Each tick starts with "k" on
	/// the first tick after a kick and on the first tick after the result, and with ",," otherwise.
	/// If both happen in one tick, the else-if writes the result marker on the next tick.
	/// </summary>
	public IEnumerator SendGlovePosition () {
		var FirstAfterKick = false;
		var FirstAfterResult = false;
		
		while (true) {
			yield return new WaitForSeconds(0.1f);
			
			Menus.GameCenterSend("Camera","ReceiveGlovePosition", GloveTargetPosition.x.ToString(CultureInfo.InvariantCulture) + "," + GloveTargetPosition.y.ToString(CultureInfo.InvariantCulture), true);
			
			if (!FirstAfterKick && Kicked) {
				Menus.AppendMatchAction("k");
				FirstAfterKick = true;
			}
			else if (!FirstAfterResult && ResultIsIn) {
				Menus.AppendMatchAction("k");
				FirstAfterResult = true;
			}
			else Menus.AppendMatchAction(",,");
			
			// Before the kick, the log stores the glove's absolute position; after it, the glove's
			// offset from the opponent puck.
			if (!Kicked) Menus.AppendMatchAction(Menus.RoundToTenths(GloveTargetPosition.x) + "," + Menus.RoundToTenths(GloveTargetPosition.y));
			else Menus.AppendMatchAction(Menus.RoundToTenths(GloveTargetPosition.x - BallOpp.transform.position.x) + "," + Menus.RoundToTenths(GloveTargetPosition.y - BallOpp.transform.position.y));
			

		}

	}
	
	public void ReceiveBallPosition (string message) {
		// Only the keeper uses the shooter's puck position; the shooter ignores it.
		if (IsGoalie == true) BallTargetPosition = float.Parse(message, CultureInfo.InvariantCulture);
	}
	
	public void ReceiveGlovePosition (string message) {
		if (IsGoalie != true) {
			
			string[] Parts = message.Split(',');
			
			// The message needs a comma, or Parts[1] is out of range. X is clamped to ±1.48. Y's
			// floor rises with glove scale as -0.87 + 1.3 × scale, so scale 0.5 gives -0.22, and
			// its ceiling is 0.81.
			float X = Mathf.Clamp(float.Parse(Parts[0], CultureInfo.InvariantCulture), -1.48f, 1.48f);
			float Y = Mathf.Clamp(float.Parse(Parts[1], CultureInfo.InvariantCulture), -0.87f + Glove.transform.localScale.y/1.0f + 0.3f * Glove.transform.localScale.y, 0.81f);
			
			GloveTargetPosition = new Vector2(X, Y);
		}
	}
	
	public void TriggerFireworks () {
		for (int i=0; i<Fireworks.Length; i++) {
			Vector3 Position = Fireworks[i].transform.position;
			// The integer Range overload excludes its maximum, so the first firework lands at a
			// height of 54 to 64 and the others at 44 to 57.
			if (i == 0) Position.y = UnityEngine.Random.Range(54, 65);
			else Position.y = UnityEngine.Random.Range(44, 58);
			Fireworks[i].transform.position = Position;
			
			Color[] Colors = FireworksAnimator[i].colorAnimation;
			for (int col = 0; col < Colors.Length; col++) {
				Colors[col].r = UnityEngine.Random.Range(0.0f, 1.0f);
				Colors[col].g = UnityEngine.Random.Range(0.0f, 1.0f);
				Colors[col].b = UnityEngine.Random.Range(0.0f, 1.0f);
			}
			// The edited color array is written back to colorAnimation before emitting.
			FireworksAnimator[i].colorAnimation = Colors;
			
			Fireworks[i].Emit();
		}
	}
	
	/// <summary>
	/// Adds two saved popularity counters and keeps the sum within 0 to 100.
	/// </summary>
	public int PopularityiOS() { return Mathf.Clamp(Saver.GetInt("Popularity_iOS") + Saver.GetInt("Popularity"), 0, 100); }
}

/*
 * Handles the change between rounds of a shooter-versus-goalie match and, in single play, replays
 * an opponent's recorded actions. EndRoundCoroutine advances the round count, ends the match or
 * starts overtime, stops the per-round coroutines, resets kick, motion, camera and physics state,
 * then sets up the scene for the side given by Side. It starts the matching send coroutine and,
 * when IsSingle, the simulated opponent. SimMatch splits Menus.MatchActionOpp into rounds and
 * feeds entries to ReceiveBallPosition, ReceiveKickOpp and ReceiveGlovePosition, watching IsGoalie
 * to see when sides swap.
 */
using UnityEngine;
using System.Collections;
using System;


using System.Text.RegularExpressions;
using System.Globalization;

using UnityEngine.Purchasing;

using System.Collections.Generic;

public partial class Game	// : MonoBehaviour
{
	IEnumerator EndRoundCoroutine(bool Side) {// Called at end of each round
		CurrentRound++;
		// The HalfWayDone preference is written once, guarded by IsHalfWay.
		if (CurrentRound == 3 && !IsHalfWay) {
			PlayerPrefs.SetString("HalfWayDone", "1");
			IsHalfWay = true;
		}
		// The match can only end when the new count is odd and at least 7 (7, 9, 11...); unequal
		// scores run GameOver and skip the reset, while a tie plays a gong, hides each side's
		// third result slot and starts TryOT while setup continues.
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
			yield return StartCoroutine(Menu.Fade(0.5f));
		}
		// Stopping by name only affects coroutines started by name, as the StartCoroutine calls
		// below do for the new side.
		StopCoroutine("CameraTrack");
		StopCoroutine("SendGlovePosition");
		StopCoroutine("SendBallPosition");
		StopCoroutine("SimShooter");
		StopCoroutine("SimGoalie");
		// A trail time of zero makes both trails vanish instead of streaking from the old
		// positions.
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
		// Clearing ResultIsIn also sends SimMatch back to its pre-result glove branch.
		ResultIsIn = false;
		Ball.GetComponent <Rigidbody>().velocity = Vector3.zero;
		Ball.GetComponent <Rigidbody>().angularVelocity = Vector3.zero;
		GloveTargetPosition = Vector2.zero;
		BallTargetPosition = 0;
		Vector3 stickPosition = Stick.transform.position;
		stickPosition.x = 0;
		Stick.transform.position = stickPosition;
		IsGoalie = Side;
		PuckPosition = -20;
		// A backtick is written before every round but the first, the separator SimMatch splits
		// on, followed by the side flag.
		if (CurrentRound != 1) Menus.AppendMatchAction( "`");
		if (IsGoalie) Menus.AppendMatchAction( "true"); else Menus.AppendMatchAction( "false");
		// As shooter, only your ball is live; the other is parked at y -999, and the glove scales
		// with the opponent's reach, so reach 2 gives 0.3 + 0.2 = 0.5.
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
			Glove.transform.localScale = Vector3.one * (0.3f + OppGloveReach * 0.1f);
			GloveReflection.transform.localScale = Glove.transform.localScale;
			StartCoroutine("SendBallPosition");
			if (IsSingle) StartCoroutine("SimGoalie");
		}
		else {
			// As goalie, the camera sits at the far end turned 180 degrees with a wider view, and
			// your own glove uses the transparent shader.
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
		// The fade-in is not awaited; the skate sound starts one second later.
		StartCoroutine(Menu.Fade(0));
		yield return new WaitForSeconds(1f);
		SkateSource.Play();
	}
	
	// Replays the opponent's recorded actions, round by round
	IEnumerator SimMatch() {
		// When the last round is done the index is reset to -1, so the recording loops for as long
		// as the coroutine runs.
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
			// Entries are separated by ",,"; entries with two comma fields are treated as kicks,
			// others as ball positions, and step starts at 1 so entry 0 is skipped.
			if (IsGoalie) ballActions = Regex.Split(rounds[round], ",,");
			else {
				// Expects at least three "k" parts: glove positions before the kick, glove offsets
				// after it, and offsets after the result.
				var parts = Regex.Split(rounds[round], "k");
				gloveActions = Regex.Split(parts[0], ",,");
				kickedActions = Regex.Split(parts[1], ",,");
				resultActions = Regex.Split(parts[2], ",,");
				kickedIndex = 0;
				resultIndex = 0;
				lastOffset = Vector2.zero;
			}
			// Plays this round until EndRoundCoroutine swaps IsGoalie.
			while (wasGoalie == IsGoalie) {
				if (IsGoalie) {
					yield return new WaitForSeconds(0.25f);
					if (step < ballActions.Length) {
						if (Regex.Split(ballActions[step], ",").Length == 2) ReceiveKickOpp(ballActions[step]);
						else ReceiveBallPosition(ballActions[step]);
						step++;
					}
				}
				else {
					yield return new WaitForSeconds(0.1f);
					// The glove recording plays like a ping-pong: step runs up to the last entry,
					// then back down to 1, then up again. With 5 entries the steps go
					// 1,2,3,4,3,2,1,2,... Entry 0 is never read; with one entry step stays at 1, and
					// with none the glove is left where it is.
					if (step >= gloveActions.Length - 1) forward = false;
					else if (step == 1) forward = true;
					if (!Kicked) { if (step < gloveActions.Length) ReceiveGlovePosition(gloveActions[step]); }
					else if (!ResultIsIn) {
						// Recorded offsets are relative to the ball and are added to its current x
						// and y before formatting.
						var offset = Regex.Split(kickedActions[kickedIndex], ",");
						if (kickedIndex < kickedActions.Length - 1) {
							ReceiveGlovePosition((float.Parse(offset[0], CultureInfo.InvariantCulture) + Ball.transform.position.x).ToString(CultureInfo.InvariantCulture) + "," + (float.Parse(offset[1], CultureInfo.InvariantCulture) + Ball.transform.position.y).ToString(CultureInfo.InvariantCulture));
							lastOffset = new Vector2(float.Parse(offset[0], CultureInfo.InvariantCulture), float.Parse(offset[1], CultureInfo.InvariantCulture));
							kickedIndex++;
						}
						else {
							// Past the second-to-last offset the glove eases toward the ball; with
							// deltaTime 0.02 the offset shrinks by 8% each 0.1 s tick.
							lastOffset = Vector2.Lerp(lastOffset, Vector2.zero, Time.deltaTime * 4f);
							ReceiveGlovePosition((lastOffset.x + Ball.transform.position.x).ToString(CultureInfo.InvariantCulture) + "," + (lastOffset.y + Ball.transform.position.y).ToString(CultureInfo.InvariantCulture));
						}
					}
					else {
						var offset = Regex.Split(resultActions[resultIndex], ",");
						ReceiveGlovePosition((float.Parse(offset[0], CultureInfo.InvariantCulture) + Ball.transform.position.x).ToString(CultureInfo.InvariantCulture) + "," + (float.Parse(offset[1], CultureInfo.InvariantCulture) + Ball.transform.position.y).ToString(CultureInfo.InvariantCulture));
						// The index stops at the last entry, which then repeats every tick.
						if (resultIndex < resultActions.Length - 1) resultIndex++;
					}
					if (forward) step++;
					else if (step > 1) step--;
				}
			}
			// Resetting wasGoalie lets the next round's loop run.
			wasGoalie = IsGoalie;
			if (round == rounds.Length - 1) round = -1;
		}
	}
}

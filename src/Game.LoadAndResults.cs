/*
 * Starts a game through the menu, first showing the playoffs screen for one second when in
 * playoffs, and animates a result badge. Results hides all three badges, shows the one matching
 * the result code, pulses its size, then shrinks and hides it. BulletInfo bundles a shot's ray
 * hit, origin and local hit point.
 */
using UnityEngine;
using System.Collections;

public partial class Game : MonoBehaviour {
	const int RESULT_MISS = 0;
	const int RESULT_SAVE = 1;
	const int RESULT_GOAL = 2;

	public IEnumerator LoadGame(int Mode)
	{
		if (IsPlayoffs) {
			Game.Sport.Plf_FoundPerson(Menus.OpponentName);
			ShowPlayoffs();
			yield return new WaitForSeconds(1f);
		}
		StartCoroutine(Game.Menu.LoadGame(Mode));
	}

	public static IEnumerator Results(int Result) {
		var goalShield = Game.Menu.Get("ResultGoal").GetComponent<GUITexture>();		
		var missShield = Game.Menu.Get("ResultMiss").GetComponent<GUITexture>();
		var saveShield = Game.Menu.Get("ResultSave").GetComponent<GUITexture>();
		goalShield.gameObject.SetActive(false);		
		missShield.gameObject.SetActive(false);
		saveShield.gameObject.SetActive(false);
		var t = 0.0f;
		var scaleFactor = 0.01f;
		GUITexture shield = null;
		if (Result == RESULT_MISS) shield = missShield;
		else if (Result == RESULT_SAVE) shield = saveShield;
		else if (Result == RESULT_GOAL) shield = goalShield;
		// Centering the inset on the origin makes scaling grow and shrink the badge around its
		// middle; a 64-wide texture gives x -32, width 64.
		var resultBounds = new Rect(-shield.texture.width / 2, -shield.texture.height / 2, shield.texture.width, shield.texture.height);
		shield.gameObject.SetActive(true);
		
		while (scaleFactor > 0) {
			t += 5.5f * Time.deltaTime;
			// t reaches 8 after about 1.45 seconds; until then the scale pulses between 0.25 and
			// 1.05, then falls 10 per second until the loop ends.
			if (t >= 8) scaleFactor -= Time.deltaTime * 10;
			else scaleFactor = Mathf.Abs(Mathf.Sin(t)) * 0.8f + 0.25f;
			shield.pixelInset = new Rect(resultBounds.x * scaleFactor, resultBounds.y * scaleFactor, resultBounds.width * scaleFactor, resultBounds.height * scaleFactor);
			yield return null;
		}
		shield.gameObject.SetActive(false);
	}
}

[System.Serializable]
public class BulletInfo {
	public bool WasYou;
	public RaycastHit RayHit;
	public Vector3 Origin;
	public Vector3 LocalHit;

	public BulletInfo(bool wasYou, RaycastHit rayHit, Vector3 origin, Vector3 localHit) {
		WasYou = wasYou;
		RayHit = rayHit;
		Origin = origin;
		LocalHit = localHit;
	}
}

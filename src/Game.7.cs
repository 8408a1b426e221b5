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
			// The playoff overview stays up for one second before the match loads.
			yield return new WaitForSeconds(1f);
		}
		StartCoroutine(Game.Menu.LoadGame(Mode));
	}

	/// <summary>
	/// Pulses one result banner, then shrinks and hides it. Result 0, 1 and 2 select miss, save and
	/// goal.
	/// </summary>
	public static IEnumerator Results(int Result) {
		var goalShield = Game.Menu.Get("ResultGoal").GetComponent<GUITexture>();		
		var missShield = Game.Menu.Get("ResultMiss").GetComponent<GUITexture>();
		var saveShield = Game.Menu.Get("ResultSave").GetComponent<GUITexture>();
		goalShield.gameObject.SetActive(false);		
		missShield.gameObject.SetActive(false);
		saveShield.gameObject.SetActive(false);
		var t = 0.0f;
		var scaleFactor = 0.01f;
		GUITexture _texture = null;
		if (Result == RESULT_MISS) _texture = missShield;
		else if (Result == RESULT_SAVE) _texture = saveShield;
		else if (Result == RESULT_GOAL) _texture = goalShield;
		// The inset is offset by half the texture size so scaling keeps the banner centred.
		var resultBounds = new Rect(-_texture.texture.width / 2, -_texture.texture.height / 2, _texture.texture.width, _texture.texture.height);
		_texture.gameObject.SetActive(true);
		
		while (scaleFactor > 0) {
			t += 5.5f * Time.deltaTime;
			// t grows 5.5 per second, so pulsing lasts about 1.45 s. Then the scale drops 10 per
			// second until it reaches zero.
			if (t >= 8) scaleFactor -= Time.deltaTime * 10;
			else scaleFactor = Mathf.Abs(Mathf.Sin(t)) * 0.8f + 0.25f;
			_texture.pixelInset = new Rect(resultBounds.x * scaleFactor, resultBounds.y * scaleFactor, resultBounds.width * scaleFactor, resultBounds.height * scaleFactor);
			yield return null;
		}
		_texture.gameObject.SetActive(false);
	}

	public IEnumerator ShowAchievements() {
		Game.Menu.RestartMenus();
		Game.Menu.Sho("Achievements");
		var n = 0;

		for (var i = 0; i < App.Achievements.Length; i++) {
			print(App.Achievements[i].Progress);
			if (App.Achievements[i].Progress == 100) n++;
		}
		
		// Example: 4 of 12 complete gives 33.
		var p = (int)Mathf.Round(n * 1f / App.Achievements.Length * 100);
		AchievementsAllTrophies.text = Loc.L("Trophies").ToUpper()+(": "+n+"/"+App.Achievements.Length);
		AchievementsAllProgress.text = Loc.L("Completion").ToUpper()+(": "+p+"%");
		
		for (var i = 0; i < 3; i++) {
			// Each page shows three achievements. Slots past the end of the list are hidden.
			var num = AchievementsPage * 3 + i;
			
			if (App.Achievements.Length > num) {
				AchievementsDescriptions[i].gameObject.SetActive(true);
				AchievementsTitles[i].gameObject.SetActive(true);
				AchievementsTrophies[i].gameObject.SetActive(true);							
				AchievementsDescriptions[i].text = App.Achievements[num].Description.ToUpper();
				AchievementsTitles[i].text = App.Achievements[num].Name.ToUpper();
				AchievmentsPayouts[i].text = "+"+App.Achievements[num].Value;
				var percent = App.Achievements[num].Progress;
				AchievementsProgresses[i].text = Mathf.Round(percent)+"%";
				// Red at 0%, yellow at 50%, green at 100%.
				AchievementsProgresses[i].material.color = new Color(1-Mathf.Clamp((percent-50)*2/100f, 0f, 1), 0+Mathf.Clamp(percent/50f, 0f, 1), 0f, 0.95f);
				AchievementsTrophies[i].texture = Trophies[App.Achievements[num].TrophyImage];
				
				if (App.Achievements[num].Progress != 100) {
					AchievementsDescriptions[i].material.color = new Color(0.4f, 0.4f, 0.4f, 1f);
					AchievementsTitles[i].material.color = new Color(0.4f, 0.4f, 0.4f, 1f);
					AchievementsTrophies[i].color = new Color(0.12f, 0.12f, 0.12f, 0.35f);
					AchievementsCoins[i].gameObject.SetActive(true);
					AchievmentsPayouts[i].gameObject.SetActive(true);
					AchievementsProgresses[i].gameObject.SetActive(true);
				}
				else {
					AchievementsDescriptions[i].material.color = new Color(1, 1, 1, 0.91f);
					AchievementsTitles[i].material.color = new Color(1, 1, 1, 0.91f);
					AchievementsTrophies[i].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
					AchievementsCoins[i].gameObject.SetActive(false);
					AchievmentsPayouts[i].gameObject.SetActive(false);
					AchievementsProgresses[i].gameObject.SetActive(false);
				}
			}
			
			else {
				AchievementsDescriptions[i].gameObject.SetActive(false);
				AchievementsTitles[i].gameObject.SetActive(false);
				AchievementsCoins[i].gameObject.SetActive(false);
				AchievmentsPayouts[i].gameObject.SetActive(false);
				AchievementsProgresses[i].gameObject.SetActive(false);
				AchievementsTrophies[i].gameObject.SetActive(false);
			}
		}
		
		var leftColor = AchievementsArrowLeft.color;
		leftColor.a = 0.5f;
		AchievementsArrowLeft.color = leftColor;
		var rightColor = AchievementsArrowRight.color;
		rightColor.a = 0.5f;
		AchievementsArrowRight.color = rightColor;
		// Both arrows reset to half alpha. After one frame the arrow at either end of the list is
		// dimmed further.
		yield return null;
		
		if (AchievementsPage == 0) {
			leftColor = AchievementsArrowLeft.color;
			leftColor.a = 0.2f;
			AchievementsArrowLeft.color = leftColor;
		}
		
		// The last page index uses integer division. Example: 7 achievements gives page 2.
		if (AchievementsPage == Mathf.FloorToInt((App.Achievements.Length-1)/3)) {
			rightColor = AchievementsArrowRight.color;
			rightColor.a = 0.2f;
			AchievementsArrowRight.color = rightColor;
		}
	}
	
}

[System.Serializable]
public class BulletInfo {
	public bool WasYou;
	public RaycastHit RayHit;
	public Vector3 Origin;
	public Vector3 LocalHit;

	public BulletInfo(bool W, RaycastHit R, Vector3 O, Vector3 L) {
		WasYou = W;
		RayHit = R;
		Origin = O;
		LocalHit = L;
	}
}

using UnityEngine;

/// <summary>
/// On the glove: a puck that hits it turns the shot into a save.
/// </summary>
[System.Serializable]
public class GloveCollision : MonoBehaviour {
	public void OnCollisionEnter(Collision Hit) {
		Game.HitGlove = true;
	}
}

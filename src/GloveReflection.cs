/*
 * After other updates each frame, places this object at the target's x and z, with y mirrored and
 * offset.
 */
using UnityEngine;

[System.Serializable]
public class GloveReflection : MonoBehaviour {
	public Transform Target;

	public void LateUpdate () {
		transform.position = new Vector3(Target.position.x, -(Target.position.y+0.8277103f)-0.9277103f, Target.position.z);
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Plays its curve on the object's scale over duration seconds (by default it shrinks the object
/// away); EndTween stops it and restores the scale it started from.
/// </summary>
public class CurveTween : MonoBehaviour {
	public AnimationCurve curve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 0.0f));
	public float duration = 0.5f;

	Vector3 startScale;
	Coroutine tween;

	public void StartTween() {
		EndTween();
		startScale = transform.localScale;
		tween = StartCoroutine(Tween());
	}

	public void EndTween() {
		if (tween == null) return;
		StopCoroutine(tween);
		tween = null;
		transform.localScale = startScale;
	}

	IEnumerator Tween() {
		for (float t = 0; t < duration; t += Time.deltaTime) {
			transform.localScale = startScale * curve.Evaluate(t / duration);
			yield return null;
		}
		transform.localScale = startScale * curve.Evaluate(1.0f);
	}
}

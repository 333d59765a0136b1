/*
 * Tweens a transform's position, Euler angles or local scale between two values over a duration;
 * each tween starts as a coroutine on the CommonMono host inside its constructor. Elapsed time
 * comes from Time.realtimeSinceStartup, so Time.timeScale does not slow or stop it, and the
 * fraction t / duration passes through the public curve before lerping. When time runs out the
 * value snaps to the target and the handle is cleared, which isRunning reports; Stop ends a tween
 * early and leaves the transform where it is.
 */
using System.Collections;
using UnityEngine;
public class Interpolate
{
	public class Position
	{
		/// <summary>
		/// Unity runs the coroutine up to its first yield during the constructor, so that first
		/// frame always uses this default linear curve; a curve assigned afterwards applies from
		/// the next frame.
		/// </summary>
		public AnimationCurve curve = new AnimationCurve (new Keyframe (0.0f, 0.0f), new Keyframe (1.0f, 1.0f));
		public bool isRunning{ 
			get{ 
				return cr != null;
			}
		}
		private Coroutine	cr;

		public Position (Transform transform, Vector3 from, Vector3 to, float duration, bool local = false)
		{
			cr = CommonMono.instance.StartCoroutine (Interpolation (transform, from, to, duration, local));
		}

		public void Stop ()
		{
			if (cr != null) {
				CommonMono.instance.StopCoroutine (cr);
				cr = null;
			}
		}

		IEnumerator Interpolation (Transform transform, Vector3 from, Vector3 to, float duration, bool local = false)
		{
			float t = 0.0f;
			float deltaTime = 0.0f;
			float realTimeLastFrame = Time.realtimeSinceStartup;
			// The first pass adds almost no time, and the last can carry t past duration; the snap
			// after the loop lands exactly on the target.
			while (t < duration) {
				
				deltaTime = Time.realtimeSinceStartup - realTimeLastFrame;
				realTimeLastFrame = Time.realtimeSinceStartup;
				t += deltaTime;
				if (local)
					transform.localPosition = Vector3.Lerp (from, to, curve.Evaluate ((t / duration) * 1));
				else
					transform.position = Vector3.Lerp (from, to, curve.Evaluate ((t / duration) * 1));
				
				yield return null;
			}
			if (local)
				transform.localPosition = to;
			else
				transform.position = to;
			cr = null;
		}
	}

	public class Eulers
	{
		public AnimationCurve curve = new AnimationCurve (new Keyframe (0.0f, 0.0f), new Keyframe (1.0f, 1.0f));
		public bool isRunning{ 
			get{ 
				return cr != null;
			}
		}
		private Coroutine	cr;

		public Eulers (Transform transform, Vector3 from, Vector3 to, float duration, bool local = false)
		{
			cr = CommonMono.instance.StartCoroutine (Interpolation (transform, from, to, duration, local));
		}
		
		public void Stop ()
		{
			if (cr != null) {
				CommonMono.instance.StopCoroutine (cr);
				cr = null;
			}
		}

		IEnumerator Interpolation (Transform transform, Vector3 from, Vector3 to, float duration, bool local = false)
		{
			float t = 0.0f;
			float deltaTime = 0.0f;
			float realTimeLastFrame = Time.realtimeSinceStartup;
			while (t < duration) {
				
				deltaTime = Time.realtimeSinceStartup - realTimeLastFrame;
				realTimeLastFrame = Time.realtimeSinceStartup;
				t += deltaTime;
				if (local)
					transform.localEulerAngles = Vector3.Lerp (from, to, curve.Evaluate ((t / duration) * 1));
				else
					transform.eulerAngles = Vector3.Lerp (from, to, curve.Evaluate ((t / duration) * 1));
				
				yield return null;
			}
			if (local)
				transform.localEulerAngles = to;
			else
				transform.eulerAngles = to;
			cr = null;
		}
	}

	public class Scale
	{
		public AnimationCurve curve = new AnimationCurve (new Keyframe (0.0f, 0.0f), new Keyframe (1.0f, 1.0f));
		public bool isRunning{ 
			get{ 
				return cr != null;
			}
		}
		private Coroutine	cr;
		
		public Scale (Transform transform, Vector3 from, Vector3 to, float duration)
		{
			cr = CommonMono.instance.StartCoroutine (Interpolation (transform, from, to, duration));
		}
		
		public void Stop ()
		{
			if (cr != null) {
				CommonMono.instance.StopCoroutine (cr);
				cr = null;
			}
		}
		
		IEnumerator Interpolation (Transform transform, Vector3 from, Vector3 to, float duration)
		{
			float t = 0.0f;
			float deltaTime = 0.0f;
			float realTimeLastFrame = Time.realtimeSinceStartup;
			while (t < duration) {
				
				deltaTime = Time.realtimeSinceStartup - realTimeLastFrame;
				realTimeLastFrame = Time.realtimeSinceStartup;
				t += deltaTime;
				// LerpUnclamped lets curve values outside 0..1 overshoot: from 1 to 2 with the
				// curve at 1.2 gives a scale of 2.2.
				transform.localScale = Vector3.LerpUnclamped (from, to, curve.Evaluate ((t / duration) * 1));
				
				yield return null;
			}
			transform.localScale = to;
			cr = null;
		}
	}
}

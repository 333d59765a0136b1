/*
 * Moves this object's local position along the points list in a loop, animating towards each point
 * over its moveTime, for as long as the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class AutoMove : MonoBehaviour {
	[System.Serializable]
	public class Point {
		public Vector3 position;
		public float moveTime = 1f;
	}

	public Point[] points = new Point[0];

	void OnEnable () {
		// Moving needs a second point to go to.
		if(points.Length<2) return;
		// Starting the coroutine by name is what lets OnDisable stop it with StopCoroutine by the
		// same string.
		StartCoroutine("Move_c");
	}

	void OnDisable () {
		StopCoroutine("Move_c");
	}

	IEnumerator Move_c () {
		transform.localPosition = points[0].position;

		int nextPointIndex = 1;

		while (true) {
			Interpolate.Position anim = new Interpolate.Position(transform, transform.localPosition, points[nextPointIndex].position, points[nextPointIndex].moveTime, true);

			yield return new WaitForSeconds(points[nextPointIndex].moveTime);
			
			// With 3 points the targets run 1, 2, 0, 1, and so on, so the path loops back through
			// the start point.
			nextPointIndex++;
			if(nextPointIndex >= points.Length) {
				nextPointIndex = 0;
			}

			anim.Stop();
		}
	}
}

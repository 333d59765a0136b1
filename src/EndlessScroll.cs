/*
 * Scrolls this object's children downward in an endless loop, two at a time. The speed follows
 * SpeedCurve for about 25 seconds. OnEnable caches the children and starts both the scrolling
 * coroutine and a speed coroutine, which share the speed field and the StopAnnim flag. Each scroll
 * pass moves the current and next child down by the next child's height, advances both indices and
 * then restarts itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessScroll : MonoBehaviour {

	Transform[] children;

	public float speed = 50f;
	int currentChild = 0, nextChild = 1;
	public bool randomize;

	public AnimationCurve SpeedCurve;

	float AnnimationTime = 5f;
	float PeekSpedd = 15000;
	bool StopAnnim;
	void OnEnable ()
	{
		children = new Transform[transform.childCount];
		for(int i = 0; i < children.Length; i++)
		{
			children[i] = transform.GetChild(i);
		}
		StartAnnim ();
	}

	void StartAnnim()
	{
		Scroll ();
		StartCoroutine (Speed_Time_Handler());
	}

	IEnumerator Speed_Time_Handler()
	{
		for (int i = 0; i < AnnimationTime * 25; i++) {
			// The loop runs 125 steps (5 × 25), sampling the curve at i/125 and scaling it to a
			// peak of 15000. Each step waits 0.2 s, so the whole curve takes about 25 seconds.
			speed = (PeekSpedd) * SpeedCurve.Evaluate (((float)i / (AnnimationTime * 25)));
			yield return new WaitForSeconds (AnnimationTime / 25);
		}
		StopAnnim = true;
	}


	void Scroll ()
	{
		// With fewer than two children there is no next child to bring in, so no pass starts.
		if(children.Length < 2)
		{
			return;
		}
		else
		{
			// Shuffles in place: each slot draws a random child from the remaining pool without
			// replacement.
			if(randomize)
			{
				List<Transform> tempList = new List<Transform>();
				int random = 0;
				tempList.AddRange(children);
				for(int i = 0; i < children.Length; i++)
				{
					random = Random.Range(0,tempList.Count);
					children[i] = tempList[random];
					tempList.RemoveAt(random);
				}
			}

			StartCoroutine(Scroll_c());
		}
	}


	IEnumerator Scroll_c()
	{
		float heightCurrent = children[currentChild].GetComponent<RectTransform>().rect.height;
		float heightNext    = children[nextChild].GetComponent<RectTransform>().rect.height;
		float distanceToTravel = heightNext;
		float distanceTravelled = 0f;
		float distanceTravelDelta = 0f;

		for(int i = 0; i < children.Length; i++)
		{
			children[i].gameObject.SetActive(false);
		}

		// The current child sits half its height below the origin and the next sits half its
		// height above, and only these two are shown.
		children[currentChild].localPosition = new Vector3(0,-heightCurrent / 2f,0);
		children[nextChild].localPosition = new Vector3(0,heightNext / 2f,0);
		children[currentChild].gameObject.SetActive(true);
		children[nextChild].gameObject.SetActive(true);

		// Once the speed coroutine has finished, the next pass sets speed to zero and clears the
		// flag, which stops further movement.
		if(StopAnnim)
		{
			speed = 0;
			StopAnnim = false;
		}


		while(distanceTravelled < distanceToTravel)
		{
			yield return null;
			distanceTravelDelta = Time.deltaTime * speed;
			children[currentChild].localPosition = children[currentChild].localPosition - new Vector3(0,distanceTravelDelta,0);
			children[nextChild].localPosition = children[nextChild].localPosition - new Vector3(0,distanceTravelDelta,0);
			distanceTravelled += distanceTravelDelta;
		}

		// Both indices wrap to 0 after the last child, so with three children the pairs run (0,1),
		// (1,2), (2,0).
		currentChild++;
		if(currentChild > children.Length - 1)
		{
			currentChild = 0;
		}

		nextChild++;
		if(nextChild > children.Length - 1)
		{
			nextChild = 0;
		}

		StartCoroutine(Scroll_c());
	}
}

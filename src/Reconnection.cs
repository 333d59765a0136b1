/*
 * Polls network reachability every second, shows a loader and a reconnect popup, and raises static
 * events for other code. On a loss it raises OnInternetDisconnected and waits up to
 * waitForConnectionTime; if still offline it shows the popup and the polling coroutine ends until
 * Reconnect starts it again. On a return it waits reconnectionTime and, if still online, hides the
 * loader and raises OnInternetReconnected. Resuming from pause shows the loader and checks again
 * after 2 seconds.
 */
using UnityEngine;
using System;
using System.Collections;

public class Reconnection : MonoBehaviour {
	public static Action OnInternetDisconnected;
	public static Action OnInternetReconnected;
	public static Action OnApplicationResumed;

	public static bool fireAppSuspensionEvent = true;

	[SerializeField ()]
	GameObject internetConnectionLoader;
	[SerializeField ()]
	GameObject reconnectPopup;

	[SerializeField ()]
	[Tooltip("Time to wait for connection before showing disconnect popup")]
	float waitForConnectionTime = 30.0f;
	[SerializeField ()]
	[Tooltip("Time to wait after connection is found to allow game to catch up")]
	float reconnectionTime = 2.0f;

	private static bool isInternetAvailable = true;
	public static bool IsInternetAvailable
	{
		get{ 
			// False from a detected loss until the reconnect delay has passed, even if
			// reachability is already back.
			return (Application.internetReachability != NetworkReachability.NotReachable && isInternetAvailable) ;
		}
	}

	void OnEnable ()
	{
	}

	bool wasConnected = true;

	void Start ()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			wasConnected = false;

		StartCoroutine ("CheckConnection");
	}

	IEnumerator CheckConnection ()
	{
		while (true) {
			yield return new WaitForSeconds (1);
			if (Application.internetReachability == NetworkReachability.NotReachable && wasConnected) {
				if (OnInternetDisconnected != null)
					OnInternetDisconnected ();

				wasConnected = false;
				isInternetAvailable = false;
				//Display connection error.
				internetConnectionLoader.SetActive (true);
				float t = 0;

				while (t < waitForConnectionTime && Application.internetReachability == NetworkReachability.NotReachable) {
					// Counts scaled frame time, so this timeout stretches with Time.timeScale.
					t += Time.deltaTime;
					yield return null;
				}

				// If the link returned in time the loader stays up and wasConnected stays false,
				// so the next poll takes the reconnected branch.
				if (t >= waitForConnectionTime) {
					reconnectPopup.SetActive (true);
					yield break;
				}
			}
			else if (Application.internetReachability != NetworkReachability.NotReachable && !wasConnected) {
				internetConnectionLoader.SetActive (true);

				yield return new WaitForSeconds (reconnectionTime);

				if (Application.internetReachability != NetworkReachability.NotReachable) {
					internetConnectionLoader.SetActive (false);

					if (OnInternetReconnected != null)
						OnInternetReconnected ();

					wasConnected = true;

					isInternetAvailable = true;
				}
			}
		}
	}

	void OnApplicationPause (bool paused)
	{
		// Cancelling first leaves at most one pending check across repeated pause and resume.
		CancelInvoke ("FireReconnectionEvent");

		if (!paused && fireAppSuspensionEvent) {
			internetConnectionLoader.SetActive (true);
			Invoke ("FireReconnectionEvent", 2f);
		}
	}

	void FireReconnectionEvent ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			internetConnectionLoader.SetActive (false);
			if (OnApplicationResumed != null)
				OnApplicationResumed ();
		}
	}

	public void Reconnect ()
	{
		// Offline: wait again; online again: go through the reconnected branch.
		wasConnected = Application.internetReachability == NetworkReachability.NotReachable;
		StartCoroutine ("CheckConnection");
		reconnectPopup.SetActive (false);
	}
}

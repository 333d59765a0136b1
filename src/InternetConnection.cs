using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The splash's internet check on demand: pings once and calls one of the two callbacks.
/// </summary>
public class InternetConnection {
	public static InternetConnection mInternetAvailability = new InternetConnection();

	public void CheckConnection(Action available, Action notAvailable) {
		CommonMono.instance.StartCoroutine(Ping(available, notAvailable));
	}

	IEnumerator Ping(Action available, Action notAvailable) {
		WWW ping = new WWW("http://google.com");
		yield return ping;
		if (string.IsNullOrEmpty(ping.error)) {
			available();
		} else {
			notAvailable();
		}
	}
}

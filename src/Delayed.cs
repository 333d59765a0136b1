using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Calls a function after a delay in game time, on CommonMono's object, so the call is dropped
/// with that object when its scene unloads.
/// </summary>
public static class Delayed {
	public static void Function(Action function, float delay) {
		CommonMono.instance.StartCoroutine(CallAfter(function, delay));
	}

	public static void Function<T>(Action<T> function, T arg, float delay) {
		Function(() => function(arg), delay);
	}

	public static void Function<T1, T2>(Action<T1, T2> function, T1 arg1, T2 arg2, float delay) {
		Function(() => function(arg1, arg2), delay);
	}

	public static void Function<T1, T2, T3>(Action<T1, T2, T3> function, T1 arg1, T2 arg2, T3 arg3, float delay) {
		Function(() => function(arg1, arg2, arg3), delay);
	}

	static IEnumerator CallAfter(Action function, float delay) {
		yield return new WaitForSeconds(delay);
		function();
	}
}

/*
 * Gives plain classes a MonoBehaviour to run coroutines on, creating a GameObject named CommonMono
 * on first use or whenever the current one is inactive.
 */
using UnityEngine;

public class CommonMono : MonoBehaviour {
	
	static CommonMono _instance;
	
	public static CommonMono instance {
		get {
			if (_instance == null) {
				_instance = InstantiateNewObject ();
			} else if (!_instance.gameObject.activeSelf) {
				_instance = InstantiateNewObject ();
			}
			
			return _instance;
		}
	}
	
	static CommonMono InstantiateNewObject ()
	{
		GameObject obj = new GameObject ();
		obj.name = "CommonMono";
		obj.AddComponent<CommonMono> ();
		return obj.GetComponent<CommonMono> ();
	}
}

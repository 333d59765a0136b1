/*
 * Writes "v" and the app version into the attached Text on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetVersion : MonoBehaviour {

	void Awake ()
	{
		GetComponent<Text>().text = "v" + UnityEngine.Application.version;
	}
}

/*
 * Holds only a text note to edit in the Unity inspector, with no behaviour of its own.
 */
using UnityEngine;

public class EditorNote : MonoBehaviour {
	public string note = "Please note:\n";
}

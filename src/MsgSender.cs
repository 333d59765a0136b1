/*
 * Holds two inspector-edited lists, bools and message strings, with no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class MsgSender : MonoBehaviour {
	public List<bool> worksInEditor = new List<bool>();
	public List<string> msgs = new List<string>();
}

/*
 * Shows a chat line with the sender's name coloured, resets the scale to one, and starts the
 * object's CurveTween 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chating : MonoBehaviour {

	public Text MsgText;
	// Use this for initialization
	public void ShowMsg(string messager,string msg)
	{
		this.transform.localScale =new Vector3 (1,1,1);
		this.MsgText.text = "<color=#FEF54FFF>"+messager+"</color> : "+msg;
		Delayed.Function(StopShowMsg, 1.5f);
	}
	void StopShowMsg ()
	{
		this.transform.gameObject.GetComponent<CurveTween> ().StartTween ();
	}
}

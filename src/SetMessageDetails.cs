using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One admin message in the message list: when it was sent and its text.
/// </summary>
public class SetMessageDetails : MonoBehaviour {
	public Text TimeText;
	public Text MessageText;

	public void SetMessage(string time, string message) {
		TimeText.text = time;
		MessageText.text = message;
	}
}

/*
 * Clears the chat field when shown, fills it from a preset message by index, and on send hides the
 * panel and passes the text to Teen_Patti.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendMsg : MonoBehaviour {

	public InputField SenderPlayerMsgInputField;
	public Text[] Predifinemsg_text;
	void OnEnable()
	{
		SenderPlayerMsgInputField.text = string.Empty;
	}
	public void OnClickSendPlayerMsg(){
		this.gameObject.SetActive (false);
		Teen_Patti.teen_patti.SendMsg (SenderPlayerMsgInputField.text);

	}
	public void OnSlecetPreDefineMsgs(int id){
		SenderPlayerMsgInputField.text=Predifinemsg_text [id].text;
	}
}

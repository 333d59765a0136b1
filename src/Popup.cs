using System;
using UnityEngine;
using UnityEngine.UI;

// The table's message box: a message and one or two buttons. A button's OnClick calls OnClickFirst
// or OnClickSecond, which dismiss the box and then run that button's action.
public class Popup : MonoBehaviour
{
	private static Popup instance;

	public GameObject panel;

	public Text messageText;

	public Text firstButtonText;

	public Text secondButtonText;

	public GameObject secondButton;

	private Action firstAction;

	private Action secondAction;

	private void Awake()
	{
		Popup.instance = this;
	}

	public static void Show(string message, string button, Action action)
	{
		Popup.Show(message, button, action, null, null);
	}

	// A null second label shows the first button alone.
	public static void Show(string message, string yes, Action yesAction, string no, Action noAction)
	{
		Popup.instance.messageText.text = message;
		Popup.instance.firstButtonText.text = yes;
		Popup.instance.secondButtonText.text = no;
		Popup.instance.secondButton.SetActive(no != null);
		Popup.instance.firstAction = yesAction;
		Popup.instance.secondAction = noAction;
		Popup.instance.panel.SetActive(true);
	}

	public static void Dismiss()
	{
		Popup.instance.panel.SetActive(false);
	}

	public void OnClickFirst()
	{
		this.Press(this.firstAction);
	}

	public void OnClickSecond()
	{
		this.Press(this.secondAction);
	}

	// Dismissed first, so an action may show the next popup.
	private void Press(Action action)
	{
		Popup.Dismiss();
		action();
	}
}

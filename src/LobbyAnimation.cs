using UnityEngine;

/// <summary>
/// Opens the lobby's popups. on is the sound button's state, set by GamePlay.
/// </summary>
public class LobbyAnimation : MonoBehaviour {
	public static bool on;

	public void BonusButtonClick() {
		LobbyServer.instance.BonusPopup.SetActive(true);
	}

	public void OnClickMessage() {
		LobbyServer.instance.MessagePopUp.SetActive(true);
		LobbyServer.instance.RequestForMessage();
	}

	public void StoreButtonClick() {
		StoreScreen.instance.gameObject.SetActive(true);
		StoreScreen.instance.InItializeComponent(LobbyServer.instance.ShopResponse);
	}
}

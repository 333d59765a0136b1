/*
 * Button handlers for the login and lobby menus: login loads the Lobby scene, and the others
 * switch which of the lobby, help and setting panels are active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DummyUITest : MonoBehaviour {

	public GameObject LobbyScreen, FirstHelpScreen, SecondHelpScreen, ThirdHelpScreen, SettingScreen;

	void Start () {
		
	}

	void Update () {
		
	}

	public void OnClickLoginButton()
	{
		// Loading by name needs a scene called Lobby in the build settings.
		SceneManager.LoadScene ("Lobby");
	}

	public void OnHelpButtonClick()
	{
		FirstHelpScreen.SetActive (true);
		SettingScreen.SetActive (false);
		LobbyScreen.SetActive (true);
	}

	public void OnSettingButtonClick()
	{
		SettingScreen.SetActive (true);
		FirstHelpScreen.SetActive (false);
		LobbyScreen.SetActive (false);
	}

	public void OnSettingBackButtonClick()
	{
		LobbyScreen.SetActive (true);
		SettingScreen.SetActive (false);
		FirstHelpScreen.SetActive (false);
	}

}

using UnityEngine;

// The start of the GameRoom scene: connects when needed, then seats GameTable in the room the
// lobby stored under "RequestedSFSRoomValue". The loading screen stays up until the table's Info.
public class GameRoom : MonoBehaviour
{
	public GameObject loadingScreen;

	public GameTable gameTable;

	private void Start()
	{
		if (SFS.connectedToServer)
		{
			this.JoinTable();
		}
		else
		{
			SFS.Connect(this.JoinTable, delegate()
			{
				Popup.Show("Couldn't connect to the server.", "Retry", this.Start);
			});
		}
	}

	private void JoinTable()
	{
		this.gameTable.StartGame(PlayerPrefs.GetString("RequestedSFSRoomValue"));
	}

	public void HideLoadingScreen()
	{
		this.loadingScreen.SetActive(false);
	}
}

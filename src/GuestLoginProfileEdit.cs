/*
 * Lets the player pick an avatar and a name in a popup. SetNameOfPopUp prepares the popup and
 * restores the stored avatar choice. The click handlers record the chosen number and highlight its
 * image. OnClickSaveButton stores the number in PlayerPrefs and sends it with the name to the
 * lobby server. Avatar numbers count from 1 and map to image index number minus 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class GuestLoginProfileEdit : MonoBehaviour {

    public InputField NameOfPlayer;
	/// <summary>
	/// Holds the chosen avatar number. It starts at 1, so saving without a click picks the first
	/// avatar.
	/// </summary>
	int imgnum = 1;
    public Sprite NonHeighLight;
    public Sprite HeighLight;
    public GameObject Container;
    public Text NameOfPopUp;
    public GameObject CloseButton;
    public List<Image> ImageItems;
    public void SetNameOfPopUp(string name)
    {
        NameOfPopUp.text = name;
        // The guest variant hides the close button, which leaves save as the only way out.
        if (name == "Guest Login")
        {
            CloseButton.SetActive(false);
        }
        else
        {
            CloseButton.SetActive(true);
        }

        if (PlayerPrefs.GetInt("ProfileImageNumber", 0) != 0)
        {
            OnClickProfile(PlayerPrefs.GetInt("ProfileImageNumber"));
        }

        // A stored 3 sets imgnum to 3 and highlights ImageItems[2].
        if (PlayerPrefs.GetInt("ProfileImageNumber") != 0)
        {
            OnClickProfile(ImageItems[PlayerPrefs.GetInt("ProfileImageNumber") - 1]);
        }
    }

    public void OnClickProfile(Image Img)
    {
        InitializeImg();
        Img.sprite = HeighLight;
    }
    private void InitializeImg()
    {
        // Resets the first child image of every container item, so only one highlight remains
        // after OnClickProfile(Image).
        for (int i = 0; i < Container.transform.childCount; i++)
        {
            Container.transform.GetChild(i).transform.GetChild(0).GetComponent<Image>().sprite = NonHeighLight;
        }
    }
    public void OnClickProfile(int ImgNumber)
    {
        imgnum = ImgNumber;
    }
    public void OnClickSaveButton()
    {
       
		// If the name matches the current user and the stored avatar matches imgnum, nothing has
		// changed, so the panel closes without a server call.
		if (NameOfPlayer.text == MyInfo.My_UserName && PlayerPrefs.HasKey("ProfileImageNumber") && PlayerPrefs.GetInt("ProfileImageNumber") == imgnum)
        {
            Lobby.instance.GuestPanel.SetActive(false);
			return;
        }

		// Only a chosen avatar (1 or more) is stored; a refused save keeps the stored one.
		if((imgnum - 1) != -1){
			PlayerPrefs.SetInt("ProfileImageNumber", imgnum);
			// The sprite index is the stored number minus 1, the same mapping used for ImageItems.
			MyInfo.MyProfileImage = GetProfileSprite.instance.GetProfilePic(PlayerPrefs.GetInt("ProfileImageNumber") - 1);
			LobbyServer.instance.ChangeAvatar_Name(PlayerPrefs.GetInt("ProfileImageNumber"), NameOfPlayer.text);
		}else{
			MessageManager.instance.ShowToastMessage("Please select any image");
		}

    }
    public void OnClickCloseButton()
    {
        this.gameObject.SetActive(false);
    }

}

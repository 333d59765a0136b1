/*
 * Drives the lobby screen. On enable, it opens the guest avatar popup when needed, keeps the
 * screen awake, fills the name and avatar from MyInfo and starts a one-second bonus countdown.
 * Update watches for a missing avatar sprite and either reapplies the stored one or downloads it
 * from MyInfo.ImgUrl, using a flag that allows one download at a time. Other handlers show the
 * loading overlay, request a table match from the lobby server and open the store page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;

public class Lobby : MonoBehaviour
{

    public static Lobby instance;

	[Header("Player Profile")]
    /*********GameObject Items************/
    public Text userName;                       // set username in text
    public Text UserAmount;                     // set User amount in Text
    public Text UserBullets;                    // set the User number of Button
    public Text Level_Text;
    public Image MyProfileImage;
    public Text LoaderText;
    public GameObject Loder;
    public GameObject GuestPanel;
    /*************Variables**********************/
    Coroutine ENnum;
    public Text BonusTime;
    public Transform imagesContainer;
    public Sprite profileHighlight;
    public InputField userNameProfile;


    void OnEnable()
    {
        instance = this;
        // A guest with no stored avatar number must pick one before using the lobby.
        if (MyInfo.LoginUsing == "guest" && PlayerPrefs.GetInt("ProfileImageNumber", 0) == 0)
        {
            GuestPanel.SetActive(true);
            GuestPanel.GetComponent<GuestLoginProfileEdit>().SetNameOfPopUp("Guest Login");
        }
        else
        {
            GuestPanel.SetActive(false);
        }

        // Stops the device from dimming or locking while the lobby is shown.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        UpdateUserName();
        UpdateProfileImage();
        StartBonusTimerAnnim(MyInfo.BonusRemaingTime);
    }



    public void StartBonusTimerAnnim(int bonusTime)
    {
        // The handle is replaced each time the countdown restarts.
        ENnum = StartCoroutine(TimerAnnimation(bonusTime));
    }


    public string SetTimerText(int time)
    {
        string timerText = string.Empty;

        // Formats seconds as hh:mm:ss, and time / 60 is integer division. For 3725, minutes is 62
        // and seconds is 5; the hour part then becomes 01 and minutes becomes 2, giving 01:02:05.
        // An input of 125 gives 00:02:05.
        float _minutes = Mathf.Floor(time / 60);
        float _seconds = Mathf.Floor(time % 60);

        if (_minutes >= 60)
        {
            timerText = (Mathf.Floor(_minutes / 60).ToString("00")) + ":";
            _minutes = Mathf.Floor(_minutes % 60);
        }
        else
        {
            timerText = "00:";
        }

        timerText = timerText + _minutes.ToString("00") + ":" + _seconds.ToString("00");

        return timerText;
    }

    IEnumerator TimerAnnimation(int sec)
    {
        // Each tick takes one second off both the local count and MyInfo.BonusRemaingTime, so the
        // shared value stays in step for the next time the lobby opens. A count already at 0 just
        // shows 00:00:00.
        if(sec > 0)
        {
            MyInfo.BonusRemaingTime--;
            sec--;
        }
        BonusTime.text = SetTimerText(sec);

        yield return new WaitForSeconds(1f);
        if (sec > 0)
        {
            // The countdown continues by starting a fresh coroutine each second rather than
            // looping.
            ENnum = StartCoroutine(TimerAnnimation(sec));
        }
        else
        {
            if (MyInfo.BonusBullets == 0 && MyInfo.BonusChips != 0)
            {
            }
            StopCoroutine("ENnum");
        }
    }


    public void UpdateProfileImage()
    {
        MyProfileImage.sprite = MyInfo.MyProfileImage;
        if (PlayerPrefs.GetInt("ProfileImageNumber", 0) != 0)
        {
            // Avatar numbers count from 1; a stored 0 means none chosen yet.
            imagesContainer.GetChild(PlayerPrefs.GetInt("ProfileImageNumber") - 1).GetComponent<Image>().sprite = profileHighlight;
        }
    }

    public void UpdateLevel(string level)
    {
        Level_Text.text = level;
    }


    public void UpdateUserName()
    {
        userName.text = MyInfo.My_UserName;
        userNameProfile.text = MyInfo.My_UserName;
    }

    // Use this for initialization
    void Start()
    {

    }

    //This function use to set the User amount and User Number of bullets
    public void SetUserAmount_Bullets(string Amt, string bullets)
    {
        UserAmount.text = Amt;
        UserBullets.text = bullets;
    }


    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
        // Runs each frame until the avatar Image has a sprite. With no URL the stored sprite is
        // applied; otherwise one download is started.
        if (MyProfileImage.sprite == null && MyInfo.MyProfileImage != null)
        {
            if (string.IsNullOrEmpty(MyInfo.ImgUrl))
            {
                UpdateProfileImage();
            }
            else if (!IsProfileDownloading)
            {
                DownloadProfile(MyInfo.ImgUrl);
            }
        }
    }
    /// <summary>
    /// Set while a download is in progress, so Update does not start another one every frame.
    /// </summary>
    bool IsProfileDownloading = false;
    void DownloadProfile(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        IsProfileDownloading = true;
        StartCoroutine(downloadProfilePicImg(url));
    }

    IEnumerator downloadProfilePicImg(string url)
    {
        // The 1x1 texture is resized when the downloaded image is loaded into it.
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;
        IsProfileDownloading = false;

        // A failed download keeps the stored sprite, which is shown so Update stops asking again.
        if (string.IsNullOrEmpty(www.error))
        {
            IsProfileDownloading = false;
            www.LoadImageIntoTexture(texture);
            // The sprite covers the whole texture and has its pivot at the center.
            MyInfo.MyProfileImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
        }
        UpdateProfileImage();
        www.Dispose();
    }
    public void OnPlayNowButtonClick()
    {
	// The overlay is shown before the match request, so it is visible while waiting for the reply.
	LoaderHandler (true,"Arranging table");
      LobbyServer.instance.TableMatchRequest();
       
	}

	public void LoaderHandler(bool makeVisible)
		{
			// The one-argument form uses the default text Loading.
			LoaderHandler (makeVisible, "Loading");
		}
	public void LoaderHandler(bool makeVisible, string loaderText)
	{
		Loder.SetActive (makeVisible);
		LoaderText.text = loaderText;
	}

	public void OnClickRateUsSubmit()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.prisania.teenpatti_ultimate");
	}
	

}

/*
 * Drives the login scene. It logs a player in through Facebook or as a guest by sending a
 * SocialMediaLogin extension request to the SFS server, then reads the server's reply and moves on
 * to the Lobby scene. Both login buttons first check SFS.connectedToServer; if the client is not
 * connected, they only ask splashServer to connect, so the player must press again. The Facebook
 * path runs FB init, then login with read permissions, then two graph requests, and only the name
 * and email result feeds the server request. Replies arrive through OnExtensionResponseReceived,
 * which is subscribed while the component is enabled.
 */
using Facebook.Unity;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginServer : MonoBehaviour
{
    string userFbName = string.Empty, userFbEmail = string.Empty;
    public SplashServerBackup splashServer;
    public Text LoaderText;
    public GameObject Loder, Avtar_Name_SelectionPopUp, MultiLogin_User_Pop_Up;
    public Text debugText;
    bool GotProfileImage;
    /// <summary>
    /// Set on every OnEnable, so the most recently enabled LoginServer wins.
    /// </summary>
    public static LoginServer instance = null;
    private const string SOCIAL_MEDIA_LOGIN = "SocialMediaLogin";
    public static bool isLogin;
    private const string EDIT_PROFILE_INFO = "EditProfileInfo";
    private const string ADMIN_MESSAGES = "SendMessage";
    /// <summary>
    /// The request sent under this command is the one used when the player chooses to continue
    /// despite an existing session.
    /// </summary>
    private const string MULTIPLE_LOGIN = "DisconnectUser";
    /// <summary>
    /// Filled from the server's alreadyLoggedIn flag; it decides between the multi-login popup and
    /// GetPlayerDetails.
    /// </summary>
    bool IsplayerAlReadyLogin;

    private void OnEnable()
    {
        instance = this;
        if (Loder != null)
            Loder.SetActive(false);
        // Paired with the unsubscribe in OnDisable, so a disabled login screen stops reacting to
        // server replies.
        SFS.ExtensionResponseReceived += OnExtensionResponseReceived;
        // Clears LobbyServer's static share link whenever the login screen is enabled.
        LobbyServer.shareLink = string.Empty;
        ISFSArray arr = new SFSArray();
        var sfsObject = new SFSObject();
        sfsObject.PutSFSArray("arr", arr);
        SFSDataWrapper dw = sfsObject.GetData("arr");
    }

    private void OnDisable()
    {
        SFS.ExtensionResponseReceived -= OnExtensionResponseReceived;
    }

    private void OnExtensionResponseReceived(string _extName, SFSObject _dataObject)
    {
        // Commands not listed here are ignored.
        switch (_extName)
        {
            case SOCIAL_MEDIA_LOGIN:
                HandleFbStoreData(_dataObject);
                break;
            case EDIT_PROFILE_INFO:
                Avtar_Name_SelectionPopUp.SetActive(false);
                break;
            case ADMIN_MESSAGES:
                MyInfo.AdminMessage = _dataObject;
                break;
            // GetUserDetails refreshes money and bullets and then goes straight to the Lobby
            // scene.
            case "GetUserDetails":
                MyInfo.My_Amount = _dataObject.GetDouble("game_money");
                MyInfo.My_Bullets = _dataObject.GetInt("bullets");
                ShowMessage_SceneChange();
                break;
        }
    }

    #region facebook
    /// <summary>
    /// Initializes the Facebook SDK and lets its callback, OnInitComplete, start the login; if the
    /// SDK is already initialized, it starts the login directly.
    /// </summary>
    public void StartingToInitializeFb()
    {
        if (!FB.IsInitialized)
        {
            CallForInit();
        }
        else
        {
            OnInitComplete();
        }
    }

    void CallForInit()
    {
        FB.Init(OnInitComplete, OnHideUnity, null);
    }

    /// <summary>
    /// Runs both as the FB.Init callback and as a direct call. It requests the three read
    /// permissions, and the answer arrives in AuthCallback.
    /// </summary>
    void OnInitComplete()
    {
        List<string> permissions = new List<string>()
        {
            "public_profile",
            "email",
            "user_friends"
        };
        FB.LogInWithReadPermissions(permissions, AuthCallback);
    }

    void OnHideUnity(bool isGameShown)
    {
    }

    /// <summary>
    /// Shows the loader first, and it stays visible until a later step hides it. When the server is
    /// not yet connected, this call only starts a connection and does not begin the Facebook login.
    /// </summary>
    public void CallForFbLogin()
    {
        AudioPlayer.PlaySFX("Common_Button", 0f);
        LoaderText.text = "Logging in";
        Loder.SetActive(true);
        MyInfo.LoginUsing = "facebook";
        if (SFS.connectedToServer)
        {
            if (FB.IsInitialized)
            {
                OnInitComplete();
            }
            else
            {
                StartingToInitializeFb();
            }
        }
        else
        {
            splashServer.ConnectToSFS();
        }
    }

    /// <summary>
    /// Tests FB.IsLoggedIn rather than the result object. When the user is logged in, it fires two
    /// independent graph requests, so the picture and the details can arrive in either order; only
    /// the details callback continues the login.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me?fields=email,first_name,last_name", HttpMethod.GET, GetUserDetail);
            FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, AssignProfileImge);
        }
        else
        {
            MessageManager.instance.ShowToastMessage("Login cancelled");
            Loder.SetActive(false);
        }
    }

    /// <summary>
    /// Only stores a sprite, and only when no numbered profile image is saved (ProfileImageNumber
    /// is 0 or missing). GotProfileImage is set even when no texture came back.
    /// </summary>
    void AssignProfileImge(IGraphResult result)
    {
        GotProfileImage = true;

        if (result.Texture != null)
        {
            if (PlayerPrefs.GetInt("ProfileImageNumber", 0) == 0)
            {
                // The rect assumes the texture has the requested size of 128 by 128.
                MyInfo.MyProfileImage = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
            }
        }
    }

    void GetUserDetail(IResult result)
    {
        // A failed graph request (network error, denied permission) has no result dictionary.
        if (result.ResultDictionary == null)
        {
            MessageManager.instance.ShowToastMessage("Login failed");
            Loder.SetActive(false);
            return;
        }
        // Each missing key becomes an empty string, so a previous user's value is not left in
        // MyInfo.
        if (result.ResultDictionary.ContainsKey("first_name"))
        {
            MyInfo.userFbFirstName = string.Empty + result.ResultDictionary["first_name"];
        }
        else
        {
            MyInfo.userFbFirstName = string.Empty;
        }
        if (result.ResultDictionary.ContainsKey("last_name"))
        {
            MyInfo.userFblastName = string.Empty + result.ResultDictionary["last_name"];
        }
        else
        {
            MyInfo.userFblastName = string.Empty;
        }
        if (result.ResultDictionary.ContainsKey("name"))
        {
            userFbName = string.Empty + result.ResultDictionary["name"];
        }
        else
        {
            userFbName = string.Empty;
        }

        if (result.ResultDictionary.ContainsKey("name"))
        {
            userFbName = string.Empty + result.ResultDictionary["name"];
        }
        else
        {
            userFbName = string.Empty;
        }


        if (result.ResultDictionary.ContainsKey("email"))
        {
            MyInfo.userEmail = string.Empty + result.ResultDictionary["email"];
        }
        else
        {
            MyInfo.userEmail = string.Empty;
        }

        // The Facebook user id from the current access token becomes My_ID, which the server
        // request sends as userName.
        MyInfo.My_ID = AccessToken.CurrentAccessToken.UserId;
        sendingUserDeatilStoringRequest();
    }

    /// <summary>
    /// Builds the same field set as the guest request, but with the Facebook names, email and an
    /// avatar address built from My_ID. The reply comes back as a SocialMediaLogin response, which
    /// HandleFbStoreData handles.
    /// </summary>
    public void sendingUserDeatilStoringRequest()
    {
        MyInfo.LoginUsing = "facebook";
        SFSObject data = new SFSObject();
        data.PutUtfString("userName", MyInfo.My_ID);
        data.PutUtfString("fname", MyInfo.userFbFirstName);
        data.PutUtfString("lname", MyInfo.userFblastName);
        data.PutUtfString("email", MyInfo.userEmail);
        data.PutUtfString("avtar", "https://graph.facebook.com/" + MyInfo.My_ID + "/picture");
        data.PutUtfString("ipAddress", DeviceDetails.DeviceIP);
        data.PutUtfString("registerfrom", MyInfo.LoginUsing);
        data.PutUtfString("deviceType", DeviceDetails.DeviceType);
        data.PutUtfString("browserType", "unity");
        SFS.SendExtensionRequest(SOCIAL_MEDIA_LOGIN, data);
    }
    #endregion

    /// <summary>
    /// Button entry point: plays the click sound, then runs the shared guest flow.
    /// </summary>
    public void OnClickGuestButton()
    {
        LoaderText.text = "Logging in";
        AudioPlayer.PlaySFX("Common_Button", 0f);
        OnGuestbuttonClick();
    }

    public void OnGuestbuttonClick()
    {
        LoaderText.text = "Logging in";
        Loder.SetActive(true);
        // LoginUsing is sent as registerfrom, which lets the server tell guest logins from
        // Facebook logins.
        MyInfo.LoginUsing = "guest";
        if (SFS.connectedToServer)
        {
            // When the device identifier contains either of two fixed values, it is not used as
            // the guest name. The advertising identifier is requested instead and used in its
            // place if it is non-empty.
            if (SystemInfo.deviceUniqueIdentifier.Contains("00000000000000000000000000000000") || SystemInfo.deviceUniqueIdentifier.Contains("cd9e459ea708a948d5c2f5a6ca8838cf"))
            {
                // A false return is treated as failure at once: a toast is shown and the loader is
                // hidden.
                bool IsInitialying = Application.RequestAdvertisingIdentifierAsync(delegate (string advertisingId, bool trackingEnabled, string errorMsg)
                {
                    if (!string.IsNullOrEmpty(advertisingId))
                    {
                        _OnGuestbuttonClick(advertisingId);
                    }
                    else
                    {
                        MessageManager.instance.ShowToastMessage("Login failed");
                        Loder.SetActive(false);

                    }
                });
                if (!IsInitialying)
                {
                    MessageManager.instance.ShowToastMessage("Login failed");
                    Loder.SetActive(false);
                }
            }
            else
            {
                _OnGuestbuttonClick(SystemInfo.deviceUniqueIdentifier);
            }
        }
        else
        {
            splashServer.ConnectToSFS();
        }
    }

    /// <summary>
    /// Guest request: the user name is the device or advertising id and the first name is the
    /// device name, while the last name and email are empty.
    /// </summary>
    void _OnGuestbuttonClick(string userName)
    {
        SFSObject data = new SFSObject();
        data.PutUtfString("userName", userName);
        data.PutUtfString("fname", SystemInfo.deviceName);
        data.PutUtfString("lname", string.Empty);
        data.PutUtfString("email", string.Empty);
        data.PutUtfString("avtar", " ");
        data.PutUtfString("ipAddress", DeviceDetails.DeviceIP);
        data.PutUtfString("registerfrom", MyInfo.LoginUsing);
        data.PutUtfString("deviceType", DeviceDetails.DeviceType);
        data.PutUtfString("browserType", "unity");
        SFS.SendExtensionRequest(SOCIAL_MEDIA_LOGIN, data);
        Debug.Log("SOCIAL_MEDIA_LOGIN : " + data.GetDump());
    }

    /// <summary>
    /// Both arguments are ignored. The popup is closed and the lobby login runs.
    /// </summary>
    public void ChangeAvatar_Name(int img_ID, string player_Name)
    {
        Avtar_Name_SelectionPopUp.SetActive(false);
        Loder.SetActive(true);
        LoaderText.text = "Logging in";
        GetPlayerDetails();
    }

    /// <summary>
    /// Handles the SocialMediaLogin reply. On success it copies account data into MyInfo, sets up
    /// the profile image, then either shows the multi-login popup or logs into the lobby. On
    /// failure it hides the loader and shows a toast chosen by the message field.
    /// </summary>
    void HandleFbStoreData(SFSObject dataObject)
    {
        Debug.Log("Response of data storage : " + dataObject.GetDump());
        if (dataObject.GetBool("loginStatus"))
        {
            MyInfo.My_UserName = dataObject.GetUtfString("userName");
            MyInfo.My_UserID = dataObject.GetInt("userId");
            MyInfo.My_Amount = dataObject.GetDouble("currentChips");
            MyInfo.My_Bullets = dataObject.GetInt("totalBullets");
            // The three bonus fields are read only when bonus_bullets is present; otherwise the
            // previous MyInfo values stay.
            if (dataObject.ContainsKey("bonus_bullets"))
            {
                MyInfo.BonusBullets = dataObject.GetInt("bonus_bullets");
                MyInfo.BonusChips = dataObject.GetDouble("bonus_chips");
                MyInfo.BonusRemaingTime = dataObject.GetInt("remainingTime");
            }
            IsplayerAlReadyLogin = dataObject.GetBool("alreadyLoggedIn");
            if (dataObject.GetUtfString("registerfrom") == "facebook")
            {
                // A userAvtar shorter than two characters is treated as a built-in avatar number,
                // e.g. "3" stores 3 and loads picture index 2. A longer value is kept as an image
                // URL, and the saved number is removed.
                if (dataObject.GetUtfString("userAvtar").Length < 2)
                {
                    PlayerPrefs.SetInt("ProfileImageNumber", int.Parse(dataObject.GetUtfString("userAvtar")));
                    // Zero means no built-in avatar, so no sprite is assigned.
                    if (PlayerPrefs.GetInt("ProfileImageNumber", 0) != 0)
                    {
                        MyInfo.MyProfileImage = GetProfileSprite.instance.GetProfilePic(PlayerPrefs.GetInt("ProfileImageNumber") - 1);
                    }
                }
                else
                {
                    PlayerPrefs.DeleteKey("ProfileImageNumber");
                    MyInfo.ImgUrl = dataObject.GetUtfString("userAvtar");
                }
                // isLogin is set only on the Facebook branch.
                isLogin = true;
            }
            else if (dataObject.GetUtfString("registerfrom") == "guest")
            {
                // Guest avatars are parsed as a number without the length test used on the
                // Facebook branch.
                PlayerPrefs.SetInt("ProfileImageNumber", int.Parse(dataObject.GetUtfString("userAvtar")));
                if (PlayerPrefs.GetInt("ProfileImageNumber", 0) != 0)
                {
                    MyInfo.MyProfileImage = GetProfileSprite.instance.GetProfilePic(PlayerPrefs.GetInt("ProfileImageNumber") - 1);
                }
            }

            // The popup hands the decision to the player; OnClickYesToContinue or OnClickNOToStop
            // takes over from there.
            if (IsplayerAlReadyLogin)
            {
                Loder.SetActive(false);
                MultiLogin_User_Pop_Up.SetActive(true);
            }
            else
            {
                GetPlayerDetails();
            }
        }
        else
        {
            Loder.SetActive(false);
            // Known message codes get specific toasts; email_block and ip_block share the same
            // text, and any other code gets the generic message.
            if (dataObject.GetUtfString("message") == "user_account_deleted")
            {
                MessageManager.instance.ShowToastMessage("Your account is deleted! contact admin.");
            }
            else if (dataObject.GetUtfString("message") == "inactive_user")
            {
                MessageManager.instance.ShowToastMessage("Your account is inactive! contact admin.");
            }
            else if (dataObject.GetUtfString("message") == "not_register")
            {
                MessageManager.instance.ShowToastMessage("Your account is not registered! contact admin.");
            }
            else if (dataObject.GetUtfString("message") == "email_block")
            {
                MessageManager.instance.ShowToastMessage("Your account is block! contact admin.");
            }
            else if (dataObject.GetUtfString("message") == "ip_block")
            {
                MessageManager.instance.ShowToastMessage("Your account is block! contact admin.");
            }
            else
            {
                MessageManager.instance.ShowToastMessage("Login failed. Please try later.");
            }

        }
    }

    /// <summary>
    /// Logs out, then logs in again under My_UserName with an empty password in the lobby zone,
    /// then switches to the lobby room, and only then loads the Lobby scene. Each step starts in
    /// the previous step's success callback, and no step is given an error callback.
    /// </summary>
    void GetPlayerDetails()
    {
        SFS.Logout(() =>
        {
            SFS.Login(MyInfo.My_UserName, "", ZoneManager.Lobby_Zone, () =>
            {
                SFS.SwitchRoom(ZoneManager.LobbyRoom, () =>
                {
                    SceneManager.LoadScene("Lobby");

                }, null);
            }, null);
        }, null);
    }

    void ShowMessage_SceneChange()
    {
        ChangeScene();
    }

    /// <summary>
    /// Shows the avatar and name popup only when no numbered profile image has been saved.
    /// </summary>
    public void OpenGuestPanel()
    {
        if (PlayerPrefs.GetInt("ProfileImageNumber", 0) == 0)
        {
            Avtar_Name_SelectionPopUp.SetActive(true);
        }
    }

    void ChangeScene()
    {
        SceneManager.LoadScene("Lobby");
    }

    /// <summary>
    /// Sends an empty MULTIPLE_LOGIN request.
    /// </summary>
    void HandleMultiLogin()
    {
        SFSObject data = new SFSObject();
        SFS.SendExtensionRequest(MULTIPLE_LOGIN, data);
    }

    /// <summary>
    /// Sends the request for the other session and loads the Lobby at once, without waiting for a
    /// reply or running GetPlayerDetails.
    /// </summary>
    public void OnClickYesToContinue()
    {
        Loder.SetActive(true);
        LoaderText.text = "Logging in";
        MultiLogin_User_Pop_Up.SetActive(false);
        HandleMultiLogin();
        SceneManager.LoadScene("Lobby");
    }
    /// <summary>
    /// Declining disconnects this client and closes the popup and loader, leaving the login screen
    /// as it was.
    /// </summary>
    public void OnClickNOToStop()
    {
        SFS.Disconnect(null, null);
        Loder.SetActive(false);
        MultiLogin_User_Pop_Up.SetActive(false);
    }
}

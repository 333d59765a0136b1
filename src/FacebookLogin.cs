/*
 * Handles Facebook sign-in for two buttons. One logs in to read the user's name, email and profile
 * picture. The other logs in and then opens a Facebook page. Each button sets the three flags and
 * shows the lobby loader before calling InitializeFB, which initializes the SDK if needed and then
 * asks for read permissions. AuthCallback reads the flags to choose which Graph API requests to
 * send. Their callbacks store the results in LobbyServer and MyInfo, and the details callback
 * passes control to LobbyServer.SwitchLogin.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FacebookLogin : MonoBehaviour
{
    /// <summary>
    /// Set by the button handlers before login so that AuthCallback knows which follow-up requests
    /// to make; they keep their values until the next button press.
    /// </summary>
    bool AccessFBDetails, AccessFBPic,AccessFBLike;

    string FbPageLink = "https://www.facebook.com/Example-Card-Game-000000000000000";
    public void OnClickFBLikeButton()
    {
        AccessFBLike = true;
        AccessFBDetails = false;
        AccessFBPic = false;
        Lobby.instance.LoaderHandler(true);
        InitializeFB();
    }

    public void OnClickFbLogin()
    {
        AccessFBLike = false;
        AccessFBDetails = true;
        AccessFBPic = true;
        Lobby.instance.LoaderHandler(true, "Logging in");
        InitializeFB();
    }
    /// <summary>
    /// If the SDK is already initialized, login is requested at once; otherwise FB.Init calls
    /// OnInitComplete once the SDK is ready.
    /// </summary>
    void InitializeFB()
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
    void OnInitComplete()
    {
        // The login dialog asks for these read permissions, and fields such as email may be absent
        // from the later response.
        var perms = new List<string>() { "public_profile" , "email" , "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }
    // Call this back function to start initialize Fb SDK.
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
        FB.Init(OnInitComplete, OnHideUnity);
    }

    void OnHideUnity(bool isGameShown)
    {
    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            if (AccessFBLike)
                CheckUserLikes();
            // The details and picture requests run independently, so the picture may arrive before
            // or after SwitchLogin runs.
            if (AccessFBDetails)
                FB.API("/me?fields=email,first_name,last_name", HttpMethod.GET, GetUserDetail);
            if (AccessFBPic)
                FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, AssignProfileImge);

        }
        else
        {

            // A cancelled or failed login only hides the loader.
            Lobby.instance.LoaderHandler(false);
        }
    }
    #region Get user details
    void GetUserDetail(IResult result)
    {
        // A failed graph request (network error, denied permission) has no result dictionary.
        if (result.ResultDictionary == null)
        {
            Lobby.instance.LoaderHandler(false);
            return;
        }
        // Each missing field is stored as an empty string, so no value from an earlier login is
        // left behind.
        if (result.ResultDictionary.ContainsKey("first_name"))
            LobbyServer.instance.userFbFirstName = "" + result.ResultDictionary["first_name"] ;
            else
            LobbyServer.instance.userFbFirstName = "";

        if (result.ResultDictionary.ContainsKey("last_name"))
            LobbyServer.instance.userFblastName = "" + result.ResultDictionary["last_name"];
        else
            LobbyServer.instance.userFblastName = "";

        if (result.ResultDictionary.ContainsKey("name"))
            LobbyServer.instance.userFbName = "" + result.ResultDictionary["name"];
        else
            LobbyServer.instance.userFbName = "";

        if (result.ResultDictionary.ContainsKey("name"))
            LobbyServer.instance.userFbName = "" + result.ResultDictionary["name"];
        else
            LobbyServer.instance.userFbName = "";


        if (result.ResultDictionary.ContainsKey("email"))
            LobbyServer.instance.userEmail = "" + result.ResultDictionary["email"];
        else
            LobbyServer.instance.userEmail = "";

        // The user id comes from the session's access token, not from the graph response.
        MyInfo.My_ID = AccessToken.CurrentAccessToken.UserId;

        // This is reached only when the details request returned a dictionary; a failed request
        // hides the loader at the early return instead.
        LobbyServer.instance.SwitchLogin();
    }
    #endregion
    void AssignProfileImge(IGraphResult result) {
        if (result.Texture != null)
        {
          // The sprite covers a fixed 128×128 rect that matches the requested picture size, with
          // its pivot at the bottom-left corner. A missing texture leaves MyProfileImage
          // unchanged.
          MyInfo.MyProfileImage = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
        }
    }
    #region to check if user Likes our Fb page 
    void CheckUserLikes() {
        FB.API("/me/likes/000000000000001", HttpMethod.GET, APICallback);
    }
    void APICallback(IResult result)
    {
        // The loader is hidden first, and the page opens whether the likes request succeeded or
        // not.
        Lobby.instance.LoaderHandler(false);
        // A failed request has no result dictionary; the page opens all the same.
        foreach (KeyValuePair<string, object> item in result.ResultDictionary ?? new Dictionary<string, object>())
        {
            List<object> list = (List<object>)item.Value;
        }
        // Open the Facebook Page into facebook App or browser .
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL(FbPageLink);
        }
    }
    /// <summary>
    /// check for app is present in android or not
    /// </summary>
    /// <param name="package">Package name </param>
    bool checkPackageAppIsPresent(string package)
    {
        // Reaches the Android PackageManager through the Unity player's current activity and scans
        // the installed packages for an exact name match.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int size = appList.Call<int>("size");
        for (int i = 0; i < size; i++)
        {
          
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
            // Each element proxy is disposed after its name is read, releasing its Java reference
            // inside the loop.
            appInfo.Dispose();
           
            if (packageNew.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
#endregion

/*
 * Logs a player in over SFS. On enable it listens for extension responses and does an anonymous
 * zone login. The login button logs out, logs in again under the typed name, then runs a coroutine
 * that posts the password to a web endpoint, trims the reply and sends a "Login" extension request
 * with name, trimmed password, device IP/type and browser type. The "Login" response reaches
 * HandleLogin_ through OnExtensionResponse: success fills MyInfo and loads the Lobby scene, and
 * failure hides the loader. Quitting logs out and disconnects.
 */
using RSG;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class LoginServerBackup : MonoBehaviour
{
    public string deviceType = "Unity";
    public string browserType = "PC";
    public string zone = "Tpatti_login";

    public string pasEncrypt = SFS.databaseAddress + "/teenpatti_web/index.php/Web_service/passwordency";


    /// <summary>
    /// SendingRequest posts the password to this URL. It is built from SFS.databaseAddress when the
    /// component is constructed.
    /// </summary>
    string passEncrypt = SFS.databaseAddress + "/teenpatti_web/index.php/Web_service/passwordency";
    public InputField userName, password;
    public GameObject Loader;
    /// <summary>
    /// Static, so the id from the last "Login" response stays readable from other scenes after this
    /// one unloads.
    /// </summary>
    public static int userId;
    private static Dictionary<String, int> valuesByName;

    /// <summary>
    /// The handler is attached before the zone login, so extension responses sent after login are
    /// delivered here.
    /// </summary>
    void OnEnable()
    {
        /* Subscribing extension response event listener       
         * we have called SFS.connect(AddListeners) before coming to this scene !
         * Now we are direct calling Login() and geting ExtensionReposne after receving sfs_login_respose from server !
         */
        SFS.ExtensionResponseReceived+= OnExtensionResponse;

        /* Login to the zone */
        SFS.Login(string.Empty, string.Empty, zone, null);

        LobbyServer.fromLogin = true;
    }
    void Start()
    {
        
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    public void PasswordEncrypt()
    {

    }

    private class PassWebResponse
    {
        public string message;
        public string status;
    }
    /// <summary>
    /// Parses a JSON reply with message and status fields and sends the same "Login" request as
    /// SendingRequest, using message as the password.
    /// </summary>
    void OnReceiveingEncryptedPass(string response)
    {
        PassWebResponse result = JsonUtility.FromJson<PassWebResponse>(response);
        //----------------------Sending login request to the server-----------------------------

        SFSObject objOut = new SFSObject();

        objOut.PutUtfString("userName", userName.text);
        objOut.PutUtfString("password", result.message); //passwordEncrypted is returned from the webservice
        objOut.PutUtfString("ipAddress", DeviceDetails.DeviceIP);

        objOut.PutUtfString("deviceType", DeviceDetails.DeviceType);

        objOut.PutUtfString("browserType", browserType);
        SFS.SendExtensionRequest("Login", objOut);
    }
    void OnFailToReceiveEncryptedPass(string response)
    {
    }

    public void OnLoginButtonClick()
    {
        // Logs out first so the named login replaces the anonymous session. The loader and the
        // password request start only inside the second login's callback, so they never run before
        // that login completes.
        SFS.Logout(() =>
        {
            SFS.Login(userName.text, "", zone, () =>
            {
                Loader.SetActive(true);
                StartCoroutine(SendingRequest());

            });

        });

    }

    public void OnExtensionResponse( String cmd, Sfs2X.Entities.Data.SFSObject responseParams)
    {
        // Only "GetUserDetails" and "Login" are handled; any other command is ignored.
        switch (cmd)
        {
            case "GetUserDetails":
                HandleGetUserDetail(responseParams);
                break;
            case "Login":
                HandleLogin_(responseParams);
                break;
        }
    }

    private void HandleGetUserDetail(SFSObject dataObject)
    {
        if (dataObject.GetBool("dbResult"))
        {

        }
    }

    public void HandleLogin_(SFSObject dataObject)
    {
        // Read before the status check, so userId changes even when the login fails.
        userId = dataObject.GetInt("userId");

        bool loginStatus = dataObject.GetBool("loginStatus");
        string message = dataObject.GetUtfString("message");

        if (loginStatus)
        {
            MyInfo.My_UserID = userId;
            MyInfo.My_UserName = userName.text;
            SceneManager.LoadScene("Lobby");
        }
        else
        {
            // Hiding the loader on failure lets the user press the button again.
            Loader.SetActive(false);
        }
    }

    public void GetUserInfo()
    {
        SFSObject objOut = new SFSObject();
        SFS.SendExtensionRequest("GetUserDetails", objOut);
    }

    IEnumerator SendingRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("password", password.text);
        WWW encryptRequest = new WWW(passEncrypt, form);

        yield return encryptRequest;
        // Example: a reply of "Zabc" followed by a newline loses its quotes and the newline to
        // become Zabc, and the Substring below drops the first character, leaving abc.
        string PassEncrypted = encryptRequest.text.Replace("\"", "");
        PassEncrypted = PassEncrypted.Replace("\n", "");
        // A network error or an empty reply after trimming hides the loader and ends the coroutine
        // without sending a request.
        if (!string.IsNullOrEmpty(encryptRequest.error) || PassEncrypted.Length == 0)
        {
            Loader.SetActive(false);
            yield break;
        }
        PassEncrypted = PassEncrypted.Substring(1, PassEncrypted.Length - 1);
        SFSObject objOut = new SFSObject();

        objOut.PutUtfString("userName", userName.text);
        objOut.PutUtfString("password", PassEncrypted); //passwordEncrypted is returned from the webservice
        objOut.PutUtfString("ipAddress", DeviceDetails.DeviceIP);

        objOut.PutUtfString("deviceType", DeviceDetails.DeviceType);

        objOut.PutUtfString("browserType", browserType);
        SFS.SendExtensionRequest("Login", objOut);
    }
    void OnApplicationQuit()
    {
        // Logout goes before Disconnect so the session ends while the connection is still open.
        SFS.Logout(null);
        SFS.Disconnect(null);
    }
}

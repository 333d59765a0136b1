/*
 * Checks internet access by requesting a web page and, on failure, waits seven seconds in total
 * and retries indefinitely. Once a request succeeds it makes sure SFS is connected and loads the
 * Login scene. The extension-response handler is attached on enable and detached on disable.
 */
using RSG;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sfs2X.Entities.Data;

public class SplashServerBackup : MonoBehaviour
{
    private static Action OnServerConnected;

    #region Unity Methods

    void OnEnable()
    {
        StartCoroutine(ConnectToInternet());

        /* Subscribing extension response event listener*/
        SFS.ExtensionResponseReceived += OnSFSExtensionResponse;
    }

    void OnDisable()
    {
        SFS.ExtensionResponseReceived -= OnSFSExtensionResponse;
    }

    #endregion

    #region UI Interaction Methods

    /// <summary>
    /// Check's for internet avalilable or Not
    /// </summary>
    /// <returns></returns>
    /// 
    private IEnumerator ConnectToInternet()
    {
        WWW ping = new WWW("http://google.com");

        yield return ping;

        if (string.IsNullOrEmpty(ping.error))
        {
            ConnectToSFS();
        }
        else
        {
#region Reconnect
            // Three waits of 1, 1 and 5 seconds add up to 7 seconds before the check restarts. It
            // restarts by name as a new coroutine.
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(5);
            StartCoroutine("ConnectToInternet");
#endregion

        }

    }
    #endregion

    #region SFS Connection Methods Call
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Connect to SFS
    /// </summary>
    public void ConnectToSFS()
    {
        // The Login scene loads only after a connection exists: at once if already connected,
        // otherwise in the Connect callback.
        if (!SFS.connectedToServer)
        {
            SFS.Connect(() =>
            {
                SceneManager.LoadScene("Login");
            });
        }
        else
        {
            SceneManager.LoadScene("Login");

        }
    }

    private void OnSFSExtensionResponse(string cmd, Sfs2X.Entities.Data.SFSObject dataObject)
    {
    }

    #endregion
}

/*
 * Plays the login screen's opening scale-up from zero to full size when the scene starts. On
 * application quit it logs out of the SFS server and disconnects from it. StopLoader hides the
 * loader object.
 */
using System.Collections;
using UnityEngine;

public class Login : MonoBehaviour
{
    public GameObject Loader;
    public Transform loaderBG, fromLoader, toLoader, loginScreen;
    Interpolate.Position posAnim;
    Interpolate.Scale scaleAnim;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoginScreenAnim());
    }

    IEnumerator LoaderBgAnim()
    {
        posAnim = new Interpolate.Position(loaderBG, fromLoader.position, toLoader.position, 0.6f, false);
        yield return new WaitForSeconds(0.6f);
    }

    IEnumerator LoginScreenAnim()
    {
        scaleAnim = new Interpolate.Scale(loginScreen, new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0.3f);
        yield return new WaitForSeconds(0.3f);
    }

    public void StopLoader()
    {
        Loader.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnApplicationQuit()
    {
        // Logout runs before Disconnect, and both get null callbacks, so nothing follows either
        // call.
        SFS.Logout(null, null);
        SFS.Disconnect(null, null);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu shown over the table; switching table is disabled while seated at a private table.
/// </summary>
public class MenuScreen : MonoBehaviour
{
    public GameObject ConfirmationPopUp;
    public Button SwitchTableButton;
    // Use this for initialization
    private void OnEnable()
    {
        // The button is only ever disabled here, so it stays non-interactable on later enables.
        if (GamePlay.instance.IsPrivateTable)
            SwitchTableButton.interactable = false;
    }
    // Update is called once per frame
    void Update()
    {
    }


    public void OnClickExitToLoby()
    {
        ConfirmationPopUp.SetActive(true);
    }

    public void OnClickNoForConfirmation()
    {
        ConfirmationPopUp.SetActive(false);
    }
}

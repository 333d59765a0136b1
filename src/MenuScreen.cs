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
        // Switching table is offered everywhere but at a private table.
        SwitchTableButton.interactable = !GamePlay.instance.IsPrivateTable;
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

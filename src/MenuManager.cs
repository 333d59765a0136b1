/*
 * Switches which child panels of this object are shown. On start, children 0 and 1 are shown and
 * all others are hidden. ActivateMenuManager then shows one chosen child and hides every other
 * child from index 1 up, leaving child 0 as it was.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public GameObject[] Check;

    // Use this for initialization
    void Start()
    {
        WhenScriptEnable();
    }

    public void WhenScriptEnable()
    {
        // For example, with four children, 0 and 1 become active and 2 and 3 become inactive.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (i == 0)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (i == 1)
            {
                transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void ActivateMenuManager(int getNumber)
    {
        // getNumber must be a valid child index. With getNumber 0, child 0 stays on and every
        // other child is hidden.
        transform.GetChild(getNumber).gameObject.SetActive(true);
        for (int i = 1; i < transform.childCount; i++)
        {
            if (i != getNumber)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void LobbyBackButtonClick()
    {
        SceneManager.LoadScene("Lobby");
    }
}

/*
 * Fills a dropdown with a placeholder entry followed by a fixed list of server hosts, and writes
 * the chosen host into SFS_Online.serverHost. Option 0 is the placeholder, so option n maps to
 * servers[n - 1]. OnClickOk hides the panel only after a real server has been picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectServer : MonoBehaviour
{
    public Dropdown SelectServerDropDown;
    string[] servers = new string[] { "beta.game-server.example", "192.168.0.8", "203.0.113.40" };

    // Use this for initialization
    void Start()
    {
        SelectServerDropDown.options.Clear();
        SelectServerDropDown.captionText.text = "Select Server";
        SelectServerDropDown.options.Add(new Dropdown.OptionData("Select Server"));
        for (int i = 0; i < servers.Length; i++)
        {
            SelectServerDropDown.options.Add(new Dropdown.OptionData(servers[i]));
        }
    }

    public void SelectServerList()
    {
        // For example, dropdown value 2 selects the second host in the list, while value 0 leaves
        // serverHost unchanged.
        if (SelectServerDropDown.value != 0)
        {
            SFS_Online.serverHost = servers[SelectServerDropDown.value - 1];
        }
    }

    public void OnClickOk()
    {
        if (SelectServerDropDown.value != 0)
        {
            gameObject.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true only for the first two hosts in the list.
    /// </summary>
    bool IsServerValid(string serverName)
    {
        if (serverName == "beta.game-server.example" || serverName == "192.168.0.8")
        {
            return true;
        }
        return false;
    }
}

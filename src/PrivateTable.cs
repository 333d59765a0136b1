/*
 * Lets the player join a private table by code or create a new one through LobbyServer. Create
 * requests are gated by a flag that is set when a request is sent and cleared when a
 * CreatePrivateTable extension response arrives, so repeated clicks send only one request at a
 * time. The response subscription lasts from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class PrivateTable : MonoBehaviour
{
    public InputField PrivateTableCode_InputField;
    bool RequestForPrivateTable;

    void Awake()
    {
        SFS.ExtensionResponseReceived += OnExtensionResponse;
    }

    void OnDestroy()
    {
        SFS.ExtensionResponseReceived -= OnExtensionResponse;
    }

    // The answer to a create request lets the next one through.
    void OnExtensionResponse(string cmd, SFSObject dataObject)
    {
        if (cmd == "CreatePrivateTable")
        {
            RequestForPrivateTable = false;
        }
    }

    public void OnClickEnterToJoinPrivateTable()
    {
        if (!string.IsNullOrEmpty(PrivateTableCode_InputField.text))
        {
            // Codes are upper-cased before joining, so "ab12" and "AB12" join the same table.
            LobbyServer.instance.JoinPrivateTable(PrivateTableCode_InputField.text.ToUpper());
        }
        else
        {
            MessageManager.instance.ShowToastMessage("Enter table code .");
        }
    }

    public void OnClickCreatePrivateTable()
    {
        // If no CreatePrivateTable response arrives, the flag stays set and further create clicks
        // are ignored until this component is recreated.
        if (RequestForPrivateTable)
        {
            return;
        }
        RequestForPrivateTable = true;
        LobbyServer.instance.CreatePrivateTable(0);
    }
}

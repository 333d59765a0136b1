using UnityEngine;
using UnityEngine.UI;

public class PrivateTable : MonoBehaviour
{
    public InputField PrivateTableCode_InputField;
    bool RequestForPrivateTable;

    public void OnClickEnterToJoinPrivateTable()
    {
        if (!string.IsNullOrEmpty(PrivateTableCode_InputField.text))
        {
            LobbyServer.instance.JoinPrivateTable(PrivateTableCode_InputField.text.ToUpper());
        }
        else
        {
            MessageManager.instance.ShowToastMessage("Enter table code .");
        }
    }

    public void OnClickCreatePrivateTable()
    {
        if (RequestForPrivateTable)
        {
            return;
        }
        RequestForPrivateTable = true;
        LobbyServer.instance.CreatePrivateTable(0);
    }
}

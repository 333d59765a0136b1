using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

/// <summary>
/// The tournament registration answer: its message, the tournament's end, and the table to join.
/// </summary>
public class TournamentConfirmation : MonoBehaviour {
	public Text Message_Text;
	public Text EndDate_Text;

	public string TableName = string.Empty;

	public void UpdateConfimationMSG(SFSObject dataObject, string endDate) {
		TableName = dataObject.GetUtfString("tableName");
		Message_Text.text = dataObject.GetUtfString("message");
		EndDate_Text.text = endDate;
	}
}

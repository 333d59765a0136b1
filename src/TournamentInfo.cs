using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tournament panel: shows the running tournament and keeps its id and fee for the requests.
/// </summary>
public class TournamentInfo : MonoBehaviour {
	public Text TournamentName_Text;
	public Text StartTime_Text;
	public Text EntryFee_Text;
	public Text Players_Text;

	public int TournamentId;
	public double TournamentEntryFee;

	public void UpdateTournamentInfo(string tournamentName, string startTime, double entryFee, int totalUserJoin, int maxPlayer, int tournamentId) {
		TournamentId = tournamentId;
		TournamentEntryFee = entryFee;
		TournamentName_Text.text = tournamentName;
		StartTime_Text.text = startTime;
		EntryFee_Text.text = FormattedString.FromDouble(entryFee);
		Players_Text.text = totalUserJoin + "/" + maxPlayer;
	}
}

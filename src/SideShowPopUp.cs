/*
 * Shows an incoming side show request and sends the player's accept or reject answer with the
 * sender, receiver and request IDs saved when it opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideShowPopUp : MonoBehaviour
{
    public GameObject My_Turn_PopUp, Table_Info;
    public Text SideShowText;
    int SenderId;
    int ReceiverId;

    int RequestId;

    public void ShowSideShow(int senderId, int receiverId, int requestId, string msg, int turnTime)
    {
        SenderId = senderId;
        ReceiverId = receiverId;
        RequestId = requestId;
        // The turn popup and table info are hidden while the request is on screen; either answer
        // restores the table info and closes this popup.
        My_Turn_PopUp.SetActive(false);
        Table_Info.SetActive(false);
        SideShowText.text = msg;
    }
    public void OnClickAcceptSideShow()
    {
        AudioPlayer.PlaySFX("SideShowAccept");
        Teen_Patti.teen_patti.SideShowAcceptOrReject(SenderId, ReceiverId, true, RequestId);
        Table_Info.SetActive(true);
        gameObject.SetActive(false);
    }

    public void OnClickRejectSideShow()
    {
        AudioPlayer.PlaySFX("SideShowReject");
        Teen_Patti.teen_patti.SideShowAcceptOrReject(SenderId, ReceiverId, false, RequestId);
        Table_Info.SetActive(true);
        gameObject.SetActive(false);
    }
}

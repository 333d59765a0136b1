/*
 * Keeps the zone and room names used elsewhere as mutable static strings shared across all scenes.
 * GamePlay_Zone starts empty.
 */
using UnityEngine;


public class ZoneManager : MonoBehaviour
{
    public static string Login_Zone = "UTpatti_login";
    public static string Lobby_Zone = "UTpatti_Lobby";
    public static string LobbyRoom = "Lobby";
    public static string GamePlay_Zone = "";
    public static string Private_Table_GamePlay_Zone = "UTpatti_pvt_Game";
    public static string PlayNow_Table_GamePlay_Zone = "UTpatti_Game";
    public static string Tournament_Table_GamePlay_Zone = "UTpatti_tour";
}

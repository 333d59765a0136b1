/*
 * Drives the lobby scene's SmartFoxServer session through the static SFS wrapper. Public actions
 * build SFSObject payloads and send them as named extension requests. Every reply comes back
 * through OnExtensionResponseReceived, which matches the command string and passes the data to a
 * handler that updates MyInfo, the Lobby UI and popups. Start makes sure there is a connection and
 * a login to the lobby zone and room, then fetches the user's details. Static fields such as
 * sceneLoadCount, bonusDataReceived, messageDataReceived, shareLink and tableName keep their
 * values across scene reloads. Going to a table stores the room name in PlayerPrefs, sets
 * ZoneManager.GamePlay_Zone and loads GamePlay; logout and fatal failures load SplashScreen.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine.SceneManagement;
using Sfs2X.Util;
using UnityEngine.UI;
using System;

public class LobbyServer : MonoBehaviour
{
    /// <summary>
    /// Each constant serves both as the request name that is sent and as the case label in
    /// OnExtensionResponseReceived, so a reply is handled only if the server answers with the same
    /// command string.
    /// </summary>
    private const string QICK_MATCH_REQUEST= "QuickMatchRequest";
    private const string GET_USER_DETAILS ="GetUserDetails";
    private const string LOG_OUT="Logout";
    private const string CREATE_PRIVATE_TABLE="CreatePrivateTable" ;
    private const string JOIN_PRIVATE_TABLE="GetPrivateTable";
    private const string EDIT_PROFILE_INFO="EditProfileInfo";
    private const string GET_NOLIMIT_DATA="GetAllBoots";
    private const string SOCIAL_MEDIA_LOGIN="SocialMediaLogin";
    private const string GET_TOURNAMENT_INFO="GetTournamentInfo";
    private const string RESERVE_TOURNAMENT="GetTournamentJoinTable";
    private const string JOIN_TOURNAMENT="JoinTournamentTable";
    private const string CANCEL_TOURNAMENT="CancelJoinTournament";
    private const string UPDATE_PURCHAGED_ITEM="PurchaseItems";
    private const string ACCEPT_BONUS= "GetBonus";
    private const string ADMIN_MESSAGES="SendMessage";
    private const string GET_MY_MESSAGE="PlayerMessages";
    private const string GET_USER_LEVEL="GetUserLevel";
    private const string ITEM_LIST_GAME="ItemListGame";
    private const string FORCE_FULLY_LOGOUT="AdminForcedLogout";
    private const string UPDATE_DEVICE_TOKEN = "UpdateDeviceToken";


     /// <summary>
     /// Start reads this once and resets it to false, then shows the cached MyInfo amount and
     /// bullets before fresh details arrive from the server.
     /// </summary>
     public static bool fromLogin = false;

    /// <summary>
    /// Sent as "moneyType" with quick-match and tournament-join requests.
    /// </summary>
    private string moneyType="Game Money";
    public MenuManager menuManager;
    public string maxPlayer=string.Empty;

    public GameObject SettingPanel;

    /// <summary>
    /// Assigned in OnEnable, so it points at the most recently enabled lobby component.
    /// </summary>
    public static LobbyServer instance;
    /// <summary>
    /// Chooses what happens after a logout: true (set by onYesButtonClick) leads back to
    /// SplashScreen, while false (set by SwitchLogin) makes HandleLogoutUser log in again and send
    /// a social-login request.
    /// </summary>
    private bool IsLogOutToLoby=true;

    public GameObject BonusPopup;
    public GameObject NolimitData;
    public GameObject Tournament;
    public GameObject TournamentReservation;
    public GameObject MessageNotification;
    public GameObject MessagePopUp;
    public GameObject MultipleLogin_PopUp;
    public GameObject ForceFullyLogOut_PopUp;

    public Text[] playerName;
    public Text[] playerAmount;

    public LobbyAnimation lobbyAnimation;

    /// <summary>
    /// These two static flags decide whether the bonus popup or the message popup opens by itself,
    /// and this happens only on the first lobby load.
    /// </summary>
    private static bool bonusDataReceived;
    private static bool messageDataReceived = false;
    /// <summary>
    /// Keeps the raw reply to the last ITEM_LIST_GAME request.
    /// </summary>
    public SFSObject ShopResponse;

    /// <summary>
    /// True only while ProccedLogin deliberately drops and re-creates the connection, so that
    /// OnConnectionLost ignores that drop.
    /// </summary>
    private bool manualDisconnect;
    /// <summary>
    /// Set when the user logs out to the lobby, so a later connection-lost event does not show the
    /// "Connection lost" loader.
    /// </summary>
    private bool logoutClicked = false;

    public static string userName = string.Empty;

    public static string shareLink = string.Empty;
    public static string tableName = string.Empty;

    /// <summary>
    /// Follows the result of the last tournament-info reply and gates
    /// OnClickTournamentToReservation.
    /// </summary>
    public bool CanGoForReservation = true;
    /// <summary>
    /// Checked by many request methods, which call Reconnect and skip sending while it is true;
    /// ConnectToSFS clears it once it reconnects.
    /// </summary>
    private bool IsConnectionLost = false;

    public string userFbName = string.Empty;
    public string userFbFirstName = string.Empty;
    public string userFblastName = string.Empty;
    public string userFbEmail = string.Empty;

    public string userEmail = string.Empty;

    /// <summary>
    /// Set by GotAdminMessage; RequestForMessage fetches messages only when it is true.
    /// </summary>
    public bool HaveAnyMessage = false;

    /// <summary>
    /// Subscribes to SFS events; OnDisable removes the same handlers. Each enable raises
    /// sceneLoadCount, so the first lobby enable since startup gives it a value of 1.
    /// </summary>
    void OnEnable()
    {
        instance = this;
		sceneLoadCount++;

        SFS.ExtensionResponseReceived +=OnExtensionResponseReceived;
        SFS.ConnectionToServerLost += OnConnectionLost;
    }

    string TournamentEndDate = string.Empty;
	/// <summary>
	/// Static, so it counts lobby enables over the whole run. HnadleEditProfile also raises it.
	/// Example: the first visit gives 1; after a profile edit it is 2, so the rejoin skips the
	/// first-visit popups.
	/// </summary>
	private static int sceneLoadCount = 0;

    /// <summary>
    /// Covers three cases: connected and logged in, which goes straight to OnRoomJoinSuccess;
    /// connected but not logged in, which logs in again; and not connected, which connects first,
    /// with FailedConnection as the failure callback.
    /// </summary>
    void Start()
    {
        if (SFS_Online.sfs.IsConnected)
        {
			if (SFS.loggedIn) {
				OnRoomJoinSuccess ();
			} else {
				ReLoginToLobby (true);
			}
        }
        else
        {
			SFS.Connect (() => {
                ReLoginToLobby(true);
            },FailedConnection);
		}

		// Shows cached values at once; HandleGetUserDetail replaces them when the details reply
		// arrives.
		if (fromLogin) {
			fromLogin = false;
			Lobby.instance.SetUserAmount_Bullets (FormattedString.FromDouble (MyInfo.My_Amount, true, true), FormattedString.FromInt (MyInfo.My_Bullets, false, false));
		}

        // Links the Branch session to the current user id before any share link is made.
        Branch.setIdentity(MyInfo.My_UserID.ToString());

		// shareLink is static and stays empty until a Branch URL arrives, so every lobby Start
		// tries again until one succeeds.
		if (shareLink == string.Empty) {
            GenerateShareLink();
        }
    }

    /// <summary>
    /// Logs in with the stored user name and an empty password to Lobby_Zone, then switches to
    /// LobbyRoom. Only getData true goes on to OnRoomJoinSuccess, which fetches the details. A
    /// failed login disconnects and passes FailedConnection to Disconnect.
    /// </summary>
    private void ReLoginToLobby(bool getData = false)
    {
        SFS.Login(MyInfo.My_UserName, string.Empty, ZoneManager.Lobby_Zone, () =>
        {
            SFS.SwitchRoom(ZoneManager.LobbyRoom, () =>
            {
                if(getData)
                {
                    OnRoomJoinSuccess();
                }
            }, null);
        }, () =>
        {
            SFS.Disconnect(FailedConnection, null);
        });
    }

    /// <summary>
    /// Shows a toast, then hands the SplashScreen load to Delayed.Function with 1.5f.
    /// </summary>
    private void FailedConnection()
    {
        MessageManager.instance.ShowToastMessage("Connection failed. Please try later.");

        Delayed.Function(SceneManager.LoadScene, "SplashScreen", 1.5f);
    }
    /// <summary>
    /// The room switch starts only inside the zone-switch callback, so the room is always joined in
    /// the new zone. Zone failure has a null callback, so nothing happens after it.
    /// </summary>
    void ChangeZoneAndRoom(string zone, string room)
    {
        SFS.SwitchZone(zone, () => { SFS.SwitchRoom(room, OnRoomJoinSuccess, OnRoomJoinFailure); }, null);
    }

    /// <summary>
    /// Hides the loader first. After a profile edit, IsProfileUpated skips the details fetch once
    /// and shows a success toast instead.
    /// </summary>
    void OnRoomJoinSuccess()
    {
        Lobby.instance.LoaderHandler(false);

        if (IsProfileUpated)
        {
            IsProfileUpated = false;// for enable getting user info form server
            MessageManager.instance.ShowToastMessage("Avtar and name Updated successfully");
            Delayed.Function(Lobby.instance.GuestPanel.SetActive, false, 2f);
        }
        else
        {
			GetUserInfo();
        }

        // Only on the first lobby load: bonusDataReceived is marked, then the bonus opens if its
        // timer is 0, or else pending messages open. Only one of them opens here; the ACCEPT_BONUS
        // reply opens messages later.
        if (sceneLoadCount == 1)
        {
            bonusDataReceived = true;
            if (MyInfo.BonusRemaingTime == 0)
            {
                Delayed.Function(lobbyAnimation.BonusButtonClick, 0.2f);
            }
            else if (messageDataReceived && HaveAnyMessage)
            {
                Delayed.Function(lobbyAnimation.OnClickMessage, 0.2f);
            }
        }
    }

    void OnRoomJoinFailure(string msg)
	{
        Lobby.instance.LoaderHandler (false);
    }

    /// <summary>
    /// Each frame in which Escape is pressed asks the menu manager for menu 4.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            menuManager.ActivateMenuManager(4);
        }
    }

    /// <summary>
    /// Without this, a disabled or destroyed lobby would keep getting SFS responses and connection
    /// events.
    /// </summary>
    void OnDisable()
    {
        SFS.ExtensionResponseReceived -=OnExtensionResponseReceived;
        SFS.ConnectionToServerLost -= OnConnectionLost;
    }

    /// <summary>
    /// Sends a logout and then a disconnect, with no callbacks, because the app is closing.
    /// </summary>
    private void OnApplicationQuit()
    {
        SFS.Logout(null, null);
        SFS.Disconnect(null, null);
    }

    // This can be disconnect due to sfs or Network ! here only handeling Sfs disconnect!
    public void OnConnectionLost(String reason)
    {
        if (manualDisconnect)
        {
            return;
        }

        if(reason == "idle")
        {
            try
            {
                SFS.Connect(() =>
                {
                    ReLoginToLobby(true); //Relogin when connection lost
                }, FailedConnection);
            }
            catch (Exception)
            {
                FailedConnection();
            }
        } else if (!IsPlayerLogoutFroceFullyByAdmin && !logoutClicked)
        {
            Lobby.instance.LoaderHandler(true, "Connection lost");

            if (reason == "unknown")
            {
                // If the network is reachable, the drop is treated as a login from another device;
                // if not, it is treated as a lost network. Both paths end at SplashScreen.
                InternetConnection.mInternetAvailability.CheckConnection(NetAvailable, NetIsNotAvailable);
            }
            
        }
    }
    void NetAvailable()
    {
        // Push handling is stopped through FirebasePushNotification before the scene change is
        // handed to Delayed.Function with 3f.
        MessageManager.instance.ShowToastMessage("You are disconnected from other device !");
        FirebasePushNotification.instance.OnDestroy();
        Delayed.Function(SceneManager.LoadScene, "SplashScreen", 3f);
    }

    void NetIsNotAvailable()
    {
        MessageManager.instance.ShowToastMessage("Your Connection lost ....! ");
        FirebasePushNotification.instance.OnDestroy();
        Delayed.Function(SceneManager.LoadScene, "SplashScreen", 3f);
    }

    public void onYesButtonClick()
    {
        // The flag must be set before Logout, because Logout and HandleLogoutUser read it to
        // decide where to go.
        IsLogOutToLoby=true;
        Lobby.instance.LoaderHandler(true, "Logging out");
        Logout();
        Branch.logout();
    }

    public void SwitchLogin()
    {
        // Keeps the connection open after the logout request; HandleLogoutUser then logs in again
        // and sends the Facebook details.
        IsLogOutToLoby=false;
        Logout();
    }

    public void Logout()
    {
        {
            // When connected, the logout request is always sent. A lobby logout then disconnects
            // and loads SplashScreen right away instead of waiting for the reply. A switch-login
            // sends the request and leaves the rest to the reply. With no connection, the scene is
            // left directly.
            if (SFS.connectedToServer)
            {
                SFSObject obj = new SFSObject();
                obj.PutUtfString("userName", MyInfo.My_UserName);
                SFS.SendExtensionRequest(LOG_OUT, obj);
                if (IsLogOutToLoby)
                {
                    logoutClicked = true;
                    SFS.Disconnect(null, null);
                    FirebasePushNotification.instance.OnDestroy();
                    SceneManager.LoadScene("SplashScreen");
                }

            }
            else
            {
                FirebasePushNotification.instance.OnDestroy();
                SceneManager.LoadScene("SplashScreen");
            }
        }
    }

    /// <summary>
    /// Sends two separate requests, level first and then details; each reply is handled on its own
    /// in the dispatcher, and the two may arrive in either order.
    /// </summary>
    public void GetUserInfo()
    {
        GetUserLevel();

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        SFS.SendExtensionRequest(GET_USER_DETAILS, obj);
    }

    private void GetUserLevel()
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        SFS.SendExtensionRequest(GET_USER_LEVEL, obj);
    }

    /// <summary>
    /// A bootAmt of 0 means creating a private table, which leads to the private gameplay zone. Any
    /// other value is treated as joining a table with that boot and uses the play-now zone.
    /// Example: 500 shows "Joining table". SwitchToGamePlay reads the flag when the reply arrives.
    /// </summary>
    public void CreatePrivateTable(int bootAmt) // for Creating happy hour also
    {
        Lobby.instance.Loder.SetActive(true);
        if (bootAmt == 0)
        {
            IsGoingToPriavateTable = true;

            Lobby.instance.LoaderText.text = "Creating table";
        }
        else
        {
            IsGoingToPriavateTable = false;

            Lobby.instance.LoaderText.text = "Joining table";
        }

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutInt("bootAmt", bootAmt);
        obj.PutUtfString("previousTable", string.Empty);
        SFS.SendExtensionRequest(CREATE_PRIVATE_TABLE, obj);
    }

    /// <summary>
    /// Sends an empty payload; the reply hides the loader and passes "bootAmts" to the NoLimit
    /// component.
    /// </summary>
    public void GetNoLimitTableData()
    {
        SFSObject obj = new SFSObject();
        SFS.SendExtensionRequest(GET_NOLIMIT_DATA, obj);
    }

    /// <summary>
    /// Leaves the lobby room and logs out before loading the table, so the gameplay scene can log
    /// in to the private zone itself. A failure in either step has a null callback, so the loader
    /// stays up.
    /// </summary>
    public void JoinPrivateTable(string tableId)
    {
        Lobby.instance.Loder.SetActive(true);
        Lobby.instance.LoaderText.text = "Joining table";
        SFS.LeaveRoom
            (
                () =>
                {
                    SFS.Logout(() => {
                        IsGoingToPriavateTable = true;
                        SwitchToGamePlay(tableId);
                    }, null);
                }, null
                );
    }

    /// <summary>
    /// Loads GamePlay without setting a zone or room, so it uses whatever ZoneManager and
    /// PlayerPrefs already hold.
    /// </summary>
    public void OnGameplayButtonClick()
    {
        SceneManager.LoadSceneAsync("GamePlay");
    }

    /// <summary>
    /// Command names that match no case, such as an unexpected reply, are ignored.
    /// </summary>
    void OnExtensionResponseReceived(string _extName, SFSObject _dataObject)
    {
        switch (_extName)
        {
            case QICK_MATCH_REQUEST:
                HandleQuickMatchRequest(_dataObject);
                break;

            case GET_USER_DETAILS:
                HandleGetUserDetail(_dataObject);
                break;

            case LOG_OUT:
                HandleLogoutUser(_dataObject);
                break;

            case CREATE_PRIVATE_TABLE:
                HandleCreatePrivateTable(_dataObject);
                break;

            case JOIN_PRIVATE_TABLE:
                // A reply to this command only shows the server's message.
                MessageManager.instance.ShowToastMessage(_dataObject.GetUtfString("message"));
                break;

            case EDIT_PROFILE_INFO:
                HnadleEditProfile(_dataObject);
                break;
            case GET_NOLIMIT_DATA:
                Lobby.instance.LoaderHandler(false);

				// Hides the loader, then passes the boot amounts to the NoLimit component on
				// NolimitData.
				NolimitData.GetComponent<NoLimit> ().UpdatePossibleBoot (_dataObject.GetIntArray("bootAmts"));
                break;

            case SOCIAL_MEDIA_LOGIN:
                HandleLoginSwitch(_dataObject);
                break;

            case GET_TOURNAMENT_INFO:
                HandleTournamentInfo(_dataObject);
                break;
            case RESERVE_TOURNAMENT:
                HandleTournamentReservation(_dataObject);
                break;
            case JOIN_TOURNAMENT:
               
                // Enters the table only when the database step succeeded; on failure the loader
                // shown by JoinTournament is not hidden here.
                if(_dataObject.GetBool("dbResult"))
                {
                    HandleJoinTable();
                }
                
                break;
            // No action is taken on a cancel reply.
            case CANCEL_TOURNAMENT:
                break;
            // On success it clears the local bonus, parses the remaining seconds from a string
            // (int.Parse throws if the text is not numeric), restarts the timer and refreshes
            // balances. Pending messages open whatever the result, which finishes the first-visit
            // bonus-then-messages chain.
            case ACCEPT_BONUS:
                if (_dataObject.GetBool("dbResult"))
                {
                    MyInfo.BonusBullets = 0;
                    MyInfo.BonusChips = 0;
                    MyInfo.BonusRemaingTime = int.Parse(_dataObject.GetUtfString("remain_inseconds"));
                    Lobby.instance.StartBonusTimerAnnim(MyInfo.BonusRemaingTime);
                    GetUserInfo();
                }

                if (messageDataReceived && HaveAnyMessage)
                {
                    lobbyAnimation.OnClickMessage();
                }
                break;

            // A pushed admin message only raises the notification flag; its content is fetched
            // later by RequestForMessage.
            case ADMIN_MESSAGES:
                GotAdminMessage();
                break;

            case UPDATE_PURCHAGED_ITEM:
                if(_dataObject.GetBool("dbResult"))
                {
                    GetUserInfo();
                }
                break;

            // Also marks that messages exist, and fills the popup only if it is already open;
            // otherwise the reply's content is dropped.
            case GET_MY_MESSAGE:
                if (_dataObject.GetBool("dbResult"))
                {
                    GotAdminMessage();
                    if(MessagePopUp.activeSelf)
                    {
                        Lobby.instance.LoaderHandler(false);
                        MessagePopUp.GetComponent<AdminMessage>().SetMessages(_dataObject);
                    }
                }
                break;

            case GET_USER_LEVEL:
                Lobby.instance.UpdateLevel(_dataObject.GetUtfString("level"));
                break;

            case ITEM_LIST_GAME:
                ShopResponse = _dataObject;
                break;

            // This flag makes OnConnectionLost skip the "Connection lost" loader when the server
            // drops a session that the admin ended.
            case FORCE_FULLY_LOGOUT:
                IsPlayerLogoutFroceFullyByAdmin = _dataObject.GetBool("isAdminForcedLogout");
                
                if(IsPlayerLogoutFroceFullyByAdmin)
                {
                    ForceFullyLogOut_PopUp.SetActive(true);
                }

                break;

            // The reply to the token update is received and ignored.
            case UPDATE_DEVICE_TOKEN: // do nothing
                break;
        }
    }

    /// <summary>
    /// Called after every successful details reply, so the shop list is refreshed along with the
    /// balances.
    /// </summary>
    void GetStoreDetails()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        SFS.SendExtensionRequest(ITEM_LIST_GAME, obj);
    }

    /// <summary>
    /// Always shows the notification. On the first lobby load, if the bonus check has already run
    /// and this is the first message notice, the message popup opens unless the bonus popup is
    /// showing. Example: bonus not ready, then one message arrives and the popup opens; a second
    /// message does not open it again.
    /// </summary>
    void GotAdminMessage()
    {
        HaveAnyMessage = true;
        MessageNotification.SetActive(true);
        if (sceneLoadCount == 1)
        {
            if (bonusDataReceived && !messageDataReceived)
            {
                if (!BonusPopup.activeSelf)
                {
                    lobbyAnimation.OnClickMessage();
                }
            }

            messageDataReceived = true;
        }
    }

    bool IsPlayerLogoutFroceFullyByAdmin = false;

    /// <summary>
    /// Asks the server only when a notification has been seen; otherwise it shows a toast and sends
    /// nothing.
    /// </summary>
    public void RequestForMessage()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        if (HaveAnyMessage)
        {
            Lobby.instance.LoaderHandler(true, "Fetching messages");
            SFSObject obj = new SFSObject();

            obj.PutInt("userId", MyInfo.My_UserID);
            SFS.SendExtensionRequest(GET_MY_MESSAGE, obj);
        }
        else
        {
            MessageManager.instance.ShowToastMessage("You don't have any message");
        }
    }

    /// <summary>
    /// The table name comes from the TournamentConfirmation component that the reservation reply
    /// filled earlier.
    /// </summary>
    void HandleJoinTable()
    {
        tableName = TournamentReservation.GetComponent<TournamentConfirmation>().TableName;
        ZoneManager.GamePlay_Zone = ZoneManager.Tournament_Table_GamePlay_Zone;

        PlayerPrefs.SetString("RequestedSFSRoomValue", tableName);

        SceneManager.LoadSceneAsync("GamePlay");
    }

    /// <summary>
    /// TournamentEndDate is empty unless a tournament-info reply has already succeeded.
    /// </summary>
    void HandleTournamentReservation(SFSObject dataObject)
    {
        Lobby.instance.LoaderHandler(false);

        TournamentReservation.GetComponent<TournamentConfirmation>().UpdateConfimationMSG(dataObject, TournamentEndDate);
    }

    void HandleTournamentInfo(SFSObject dataObject)
    {
        Lobby.instance.LoaderHandler(false);

        // On failure, reservations are blocked, the server's message is shown, and hiding the
        // tournament panel is handed to Delayed.Function with 2f.
        if (dataObject.GetBool("dbResult"))
        {
            CanGoForReservation = true;

            Tournament.GetComponent<TournamentInfo>().UpdateTournamentInfo(dataObject.GetUtfString("tournamentName"),
                                                                           dataObject.GetUtfString("tournament_start_time"),
                                                                           dataObject.GetDouble("entry_fees"),
                                                                           dataObject.GetInt("totalUserJoin"),
                                                                           dataObject.GetInt("tournamentMaxPlayer"),
                                                                           dataObject.GetInt("tournamentId"));

            TournamentEndDate = dataObject.GetUtfString("tournament_end_time");
        }
        else
        {
            CanGoForReservation = false;
            MessageManager.instance.ShowToastMessage(dataObject.GetUtfString("message"));
            Delayed.Function(Tournament.SetActive, false, 2f);
        }
    }

    /// <summary>
    /// A successful login by a user who is already logged in elsewhere keeps the reply and asks the
    /// user; otherwise the login goes ahead. On failure, the message codes become toasts and every
    /// failure ends at SplashScreen.
    /// </summary>
    void HandleLoginSwitch(SFSObject dataObject)
    {
        if (dataObject.GetBool("loginStatus"))
        {
            if (dataObject.GetBool("alreadyLoggedIn"))
            {
                MultipleLogin_PopUp.SetActive(true);
                LoginResponse = dataObject;
            }
            else
            {
                ProccedLogin(dataObject);
            }
        }
        else
        {
            if(dataObject.GetUtfString("message") == "user_account_deleted")
            {
                MessageManager.instance.ShowToastMessage("Your account is deleted ! contact admin");
            }
            else if(dataObject.GetUtfString("message") == "inactive_user")
            {
                MessageManager.instance.ShowToastMessage("Your account is inactive ! contact admin");
            }
            else if (dataObject.GetUtfString("message") == "not_register")
            {
                MessageManager.instance.ShowToastMessage("Your account is not register ! contact admin");
            }
            else if (dataObject.GetUtfString("message") == "email_block")
            {
                MessageManager.instance.ShowToastMessage("Your account is block ! contact admin");
            }
            else if (dataObject.GetUtfString("message") == "ip_block")
            {
                MessageManager.instance.ShowToastMessage("Your account is block ! contact admin");
            }
            else
            {
                MessageManager.instance.ShowToastMessage("Some Problem ! Try later...");
            }

            FirebasePushNotification.instance.OnDestroy();
            Delayed.Function(SceneManager.LoadScene, "SplashScreen", 3f);
        }
    }

    /// <summary>
    /// Holds the login reply until the user answers the multiple-login popup.
    /// </summary>
    SFSObject LoginResponse;

    /// <summary>
    /// Goes ahead with the login reply kept by HandleLoginSwitch.
    /// </summary>
    public void OnClickYesOfMultilogin()
    {
        MultipleLogin_PopUp.SetActive(false);
        ProccedLogin(LoginResponse);
    }

    /// <summary>
    /// Declining drops the connection and returns to SplashScreen through Delayed.Function with 1f.
    /// </summary>
    public void OnClickNoOfMultilogin()
    {
        MultipleLogin_PopUp.SetActive(false);
        SFS.Disconnect(null, null);
        FirebasePushNotification.instance.OnDestroy();
        Delayed.Function(SceneManager.LoadScene, "SplashScreen", 1f);
    }

    /// <summary>
    /// Takes the user name and id from the reply, then chains Logout, Disconnect, Connect and a
    /// login to Login_Zone under the new name. Finally ChangeZoneAndRoom moves to the lobby, which
    /// ends in OnRoomJoinSuccess. Each step starts only in the callback of the one before it.
    /// </summary>
    private void ProccedLogin(SFSObject dataObject)
    {
        // For Showing update on lobby
        MyInfo.My_UserName = dataObject.GetUtfString("userName");
        MyInfo.My_UserID = dataObject.GetInt("userId");
        Lobby.instance.UpdateUserName();

        SFS.Logout(() =>
        {
            // Set before Disconnect so the connection-lost event caused by this deliberate drop is
            // ignored; it is cleared after the new connection.
            manualDisconnect = true;
            SFS.Disconnect(() =>
            {
                SFS.Connect(() =>
                {
                    manualDisconnect = false;
                    SFS.Login(MyInfo.My_UserName, string.Empty, ZoneManager.Login_Zone, () => { ChangeZoneAndRoom(ZoneManager.Lobby_Zone, ZoneManager.LobbyRoom); }, null);
                }, null);
            }, null);
        }, null);
    }

    /// <summary>
    /// Builds a Branch link keyed on the user id, used as canonical identifier, referer metadata
    /// and alias. The callback stores the URL in the static shareLink; if there is an error,
    /// shareLink stays empty and the next Start tries again.
    /// </summary>
    void GenerateShareLink()
    {
        BranchUniversalObject buo = new BranchUniversalObject();
        buo.canonicalIdentifier = MyInfo.My_UserID.ToString();
        buo.title = "Teen Patti Ultimate Plus";
        buo.contentDescription = "Teen Patti Ultimate Plus";

        buo.metadata.Add("referer", MyInfo.My_UserID.ToString());

        //Add the properties you desire to the link
        BranchLinkProperties lp = new BranchLinkProperties();
        lp.feature = "share";
        lp.channel = "WhatsApp";
        lp.stage = "2";
        lp.controlParams.Add("$desktop_url", "http://www.cardgame-site.example");
        lp.controlParams.Add("$android_url", "https://play.google.com/store/apps/details?id=com.example.cardgame");
        lp.controlParams.Add("$ios_url", "https://itunes.apple.com/us/app/card-game/id0000000000");
        lp.alias = MyInfo.My_UserID.ToString();

        Branch.getShortURL(buo, lp, (url, error) =>
        {
            if (error != null)
            {
            }
            else if (url != null)
            {
                shareLink = url;
            }
        });
    }

    /// <summary>
    /// On success it raises sceneLoadCount so the rejoin skips the first-visit popups, and sets
    /// IsProfileUpated so OnRoomJoinSuccess shows a toast instead of fetching details. It then
    /// reconnects through ProccedLogin, which reads "userName" and "userId" from this reply.
    /// </summary>
    void HnadleEditProfile(SFSObject dataObject)
    {
        if (dataObject.GetBool("dbResult"))
        {
            sceneLoadCount++;
            MyInfo.My_UserName = dataObject.GetUtfString("userName");

            // To update username
            Lobby.instance.UpdateUserName();
            Lobby.instance.UpdateProfileImage();

            IsProfileUpated = true;

            ProccedLogin(dataObject);
        }
        else
        {
            // On failure, only a taken user name gets its own message; every other code shows a
            // general retry toast.
            Lobby.instance.LoaderHandler(false);

            if (dataObject.GetUtfString("message") == "user_name_already_exits")
            {
                MessageManager.instance.ShowToastMessage("user name already exits");
            }
            else
            {
                MessageManager.instance.ShowToastMessage("Some glitch ! try again...");
            }
        }
    }

    /// <summary>
    /// Set just before a table request or join, and read by SwitchToGamePlay to pick the gameplay
    /// zone.
    /// </summary>
    bool IsGoingToPriavateTable = false;
    bool IsProfileUpated = false;

    void JoinPrivateTable()
    {

    }

    /// <summary>
    /// On a successful logout it either disconnects to SplashScreen, or for a switch-login logs in
    /// to Login_Zone with an empty name and then sends the Facebook registration request. A failed
    /// logout also disconnects and returns to SplashScreen.
    /// </summary>
    void HandleLogoutUser(SFSObject dataObject)
    {
        if (dataObject.GetBool("logoutStatus"))
        {
            if (IsLogOutToLoby)
            {
                SFS.Disconnect(null, null);
                FirebasePushNotification.instance.OnDestroy();
                Delayed.Function(SceneManager.LoadScene, "SplashScreen", 3f);
            }
            else
            {
                SFS.Login(string.Empty, string.Empty, ZoneManager.Login_Zone, () => { sendingUserDeatilStoringRequest(); }, null);
            }
        }
        else // It should not happen ! even it is close that scene from sfs!
        {
            SFS.Disconnect(null, null);
            FirebasePushNotification.instance.OnDestroy();
            Delayed.Function(SceneManager.LoadScene, "SplashScreen", 3f);
        }
    }

    void LeveRoomSuccess()
    {

    }

    /// <summary>
    /// Uses this component's userFb* and userEmail fields with a fixed avatar value of "17", unlike
    /// LoginWithFB, which reads MyInfo. Those fields must be filled before SwitchLogin. The reply
    /// goes to HandleLoginSwitch.
    /// </summary>
    public void sendingUserDeatilStoringRequest()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        MyInfo.LoginUsing = "facebook";

        SFSObject obj = new SFSObject();
        obj.PutUtfString("userName", MyInfo.My_ID);
        obj.PutUtfString("fname", userFbFirstName);
        obj.PutUtfString("lname", userFblastName);
        obj.PutUtfString("email", userEmail);
        obj.PutUtfString("avtar", "17");
        obj.PutUtfString("ipAddress", DeviceDetails.DeviceIP);
        obj.PutUtfString("registerfrom", MyInfo.LoginUsing);
        obj.PutUtfString("deviceType", DeviceDetails.DeviceType);
        obj.PutUtfString("browserType", "unity");
        SFS.SendExtensionRequest(SOCIAL_MEDIA_LOGIN, obj);
    }

    /// <summary>
    /// When dbResult is false nothing happens, so a loader shown earlier stays up.
    /// </summary>
    void HandleGetUserDetail(SFSObject dataObject)
    {
        if (dataObject.GetBool("dbResult"))
        {
            Lobby.instance.LoaderHandler(false);

            MyInfo.My_Amount = dataObject.GetDouble("game_money");
            MyInfo.My_Bullets = dataObject.GetInt("bullets");

            Lobby.instance.UpdateUserName();

            // A successful details refresh closes the settings panel if it is open.
            if (SettingPanel.activeSelf)
            {
                SettingPanel.SetActive(false);
            }

            Lobby.instance.SetUserAmount_Bullets(FormattedString.FromDouble(MyInfo.My_Amount, true, true), FormattedString.FromInt(MyInfo.My_Bullets, false, false));
            GetStoreDetails();
            Lobby.instance.UpdateProfileImage();
            FireBaseTokenUpdate();
        }
    }

    /// <summary>
    /// Sends MyInfo.certificateKey as the device token each time details load; the reply is
    /// ignored.
    /// </summary>
    public void FireBaseTokenUpdate()
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutUtfString("token", MyInfo.certificateKey);
        Debug.Log("Device token : ---------- updated");
        SFS.SendExtensionRequest(UPDATE_DEVICE_TOKEN, obj);
    }

    public void ChangeAvatar_Name(int img_ID, string player_Name)
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        // Rejects only null, empty, a single space, "_" and "-". Example: two spaces pass the
        // check and are sent to the server.
        if(string.IsNullOrEmpty(player_Name) || player_Name == " " || player_Name == "_" || player_Name == "-")
        {
            MessageManager.instance.ShowToastMessage("Please enter valid name");
            return;
        }
       
        // The loader stays until HnadleEditProfile hides it on failure, or until the rejoin
        // through OnRoomJoinSuccess.
        Lobby.instance.LoaderHandler(true, "Submitting data");

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutUtfString("userName", player_Name);
        obj.PutInt("avtarId", img_ID);
        SFS.SendExtensionRequest(EDIT_PROFILE_INFO, obj);
    }

    /// <summary>
    /// The table is entered only when the reply has "tableName"; a reply without it leaves the
    /// lobby as it is.
    /// </summary>
    void HandleQuickMatchRequest(SFSObject dataObject)
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        tableName = dataObject.GetUtfString("tableName");

        if (dataObject.ContainsKey("tableName"))
        {
            ZoneManager.GamePlay_Zone = ZoneManager.PlayNow_Table_GamePlay_Zone;

            PlayerPrefs.SetString("RequestedSFSRoomValue", dataObject.GetUtfString("tableName"));

            SceneManager.LoadSceneAsync("GamePlay");
        }
    }

    /// <summary>
    /// Every status other than "Room already exist" is shown as a toast, and then the player moves
    /// to the table either way. A failure shows the server's message and stays in the lobby.
    /// </summary>
    void HandleCreatePrivateTable(SFSObject dataObject)
    {
        if (dataObject.GetBool("dbResult"))
        {
            if (dataObject.GetUtfString("createPrivateRoomStatus") != "Room already exist")
            {
                MessageManager.instance.ShowToastMessage(dataObject.GetUtfString("createPrivateRoomStatus"));
            }

            SwitchToGamePlay(dataObject.GetUtfString("tableName"));
        }
        else
        {
            MessageManager.instance.ShowToastMessage(dataObject.GetUtfString("message"));
            // failure message here
        }
    }

    /// <summary>
    /// Picks the private or play-now gameplay zone from IsGoingToPriavateTable, then passes the
    /// room name on through the static tableName and PlayerPrefs before loading GamePlay.
    /// </summary>
    private void SwitchToGamePlay(string roomName)
    {
        if(IsGoingToPriavateTable)
        {
            ZoneManager.GamePlay_Zone = ZoneManager.Private_Table_GamePlay_Zone;
        }
        else
        {
            ZoneManager.GamePlay_Zone = ZoneManager.PlayNow_Table_GamePlay_Zone;
        }
        tableName = roomName;
        PlayerPrefs.SetString("RequestedSFSRoomValue", roomName);
        SceneManager.LoadSceneAsync("GamePlay");
    }

    /// <summary>
    /// Here the user id is sent as a string, while most other requests send it as an int;
    /// "previousTable" is always empty.
    /// </summary>
    public void TableMatchRequest()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutUtfString("moneyType", moneyType);
        obj.PutUtfString("userId", MyInfo.My_UserID.ToString());
        obj.PutUtfString("previousTable", string.Empty);
        SFS.SendExtensionRequest(QICK_MATCH_REQUEST, obj);
    }

    public void GetInformationOfTournament()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        // The loader stays up until HandleTournamentInfo hides it.
        Lobby.instance.LoaderHandler(true, "Fetching tournament information");

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        SFS.SendExtensionRequest(GET_TOURNAMENT_INFO, obj);
    }

    /// <summary>
    /// Sends only when the last tournament-info reply succeeded; otherwise the click does nothing.
    /// </summary>
    public void OnClickTournamentToReservation() // after click on register this request is passing
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        if (CanGoForReservation)
        {
            Lobby.instance.LoaderHandler(true,"Registering for tournament");
            SFSObject obj = new SFSObject();
            obj.PutInt("userId", MyInfo.My_UserID);
            obj.PutInt("tourId", Tournament.GetComponent<TournamentInfo>().TournamentId);
            SFS.SendExtensionRequest(RESERVE_TOURNAMENT, obj);
        }
    }

    /// <summary>
    /// The entry fee and tournament id come from the TournamentInfo component filled by the info
    /// reply; a successful reply goes to HandleJoinTable.
    /// </summary>
    public void JoinTournament(int tableID)
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        Lobby.instance.LoaderHandler(true, "Joining tournament");
        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutUtfString("moneyType", moneyType);
        obj.PutInt("tableId", tableID);
        obj.PutDouble("amount", Tournament.GetComponent<TournamentInfo>().TournamentEntryFee);
        obj.PutInt("tournamentId", Tournament.GetComponent<TournamentInfo>().TournamentId);
        SFS.SendExtensionRequest(JOIN_TOURNAMENT,obj);
    }

    public void CancelTournament()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutInt("tourId", Tournament.GetComponent<TournamentInfo>().TournamentId);
        SFS.SendExtensionRequest(CANCEL_TOURNAMENT, obj);
    }

    /// <summary>
    /// Both overloads use the same PurchaseItems command. This one reports the amount, type, item
    /// and quantity; a successful reply refreshes the user details.
    /// </summary>
    public void UpdatePurchasedItem(string itemType, double paidAmount, int freeQuantities, int itemID)
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutDouble("amount", paidAmount);
        obj.PutUtfString("itemType", itemType);
        obj.PutInt("itemId", itemID);
        obj.PutInt("quantity",freeQuantities);
        SFS.SendExtensionRequest(UPDATE_PURCHAGED_ITEM,obj);
    }

    /// <summary>
    /// This overload sends the encrypted key and order key instead of the item fields; the reply is
    /// handled the same way.
    /// </summary>
    public void UpdatePurchasedItem(string encriptedKey ,string orderKey)
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutInt("userId", MyInfo.My_UserID);
        obj.PutUtfString("encriptedKey", encriptedKey);
        obj.PutUtfString("orderKey",orderKey);
        SFS.SendExtensionRequest(UPDATE_PURCHAGED_ITEM, obj);
    }

    /// <summary>
    /// The reply restarts the bonus timer and may open pending messages.
    /// </summary>
    public void AcceptBonus()
    {
        if (IsConnectionLost)
        {
            Reconnect();
            return;
        }

        SFSObject obj = new SFSObject();
        obj.PutInt("userId",MyInfo.My_UserID);
        SFS.SendExtensionRequest(ACCEPT_BONUS,obj);
    }

    private void Reconnect()
    {
        ConnectToSFS();
    }

    /// <summary>
    /// Does nothing if already connected. After connecting it clears IsConnectionLost, logs in to
    /// Login_Zone with an empty name and sends the social-login request that matches
    /// MyInfo.LoginUsing. A failed Connect calls this method again, so it keeps trying until a
    /// connection succeeds; a failed login does nothing.
    /// </summary>
    public void ConnectToSFS()
    {
        // will enter here once disconnect, so this message will be handled here
        if (!SFS.connectedToServer)
        {
            SFS.Connect(() =>
            {
                IsConnectionLost = false;
                SFS.Login(string.Empty, string.Empty, ZoneManager.Login_Zone, () =>
                {
                    if (MyInfo.LoginUsing == "facebook")
                    {
                        LoginWithFB();
                    }
                    else
                    {
                        LoginWithGuest();
                    }
                }, 
                () => 
                {
                        // reconnection failed
                    });
            }, () => 
            {
                ConnectToSFS();
            });
        }
    }

    /// <summary>
    /// The avatar is built from the Graph API picture path for MyInfo.My_ID; the reply goes to
    /// HandleLoginSwitch.
    /// </summary>
    public void LoginWithFB()
    {
        MyInfo.LoginUsing = "facebook";
        SFSObject obj = new SFSObject();
        obj.PutUtfString("userName", MyInfo.My_ID);
        obj.PutUtfString("fname", MyInfo.userFbFirstName);
        obj.PutUtfString("lname", MyInfo.userFblastName);
        obj.PutUtfString("email", MyInfo.userEmail);
        obj.PutUtfString("avtar", "https://graph.facebook.com/" + MyInfo.My_ID + "/picture");
        obj.PutUtfString("ipAddress", DeviceDetails.DeviceIP);

        obj.PutUtfString("registerfrom", MyInfo.LoginUsing);
        obj.PutUtfString("deviceType", DeviceDetails.DeviceType);
        obj.PutUtfString("browserType", "unity");
        SFS.SendExtensionRequest(SOCIAL_MEDIA_LOGIN, obj);
    }

    /// <summary>
    /// Uses the device's unique identifier as the user name and the device name as the first name,
    /// and sends only while connected.
    /// </summary>
    public void LoginWithGuest()
    {
        MyInfo.LoginUsing = "guest";
        if (SFS.connectedToServer)
        {
            SFSObject obj = new SFSObject();
            obj.PutUtfString("userName", SystemInfo.deviceUniqueIdentifier);
            obj.PutUtfString("fname", SystemInfo.deviceName);
            obj.PutUtfString("lname", string.Empty);
            obj.PutUtfString("email", string.Empty);
            obj.PutUtfString("avtar", " ");
            obj.PutUtfString("ipAddress", DeviceDetails.DeviceIP);
            obj.PutUtfString("registerfrom", MyInfo.LoginUsing);
            obj.PutUtfString("deviceType", DeviceDetails.DeviceType);
            obj.PutUtfString("browserType", "unity");
            SFS.SendExtensionRequest(SOCIAL_MEDIA_LOGIN, obj);
        }
    }
}

/*
 * Drives one card-table scene against a SmartFoxServer 2X back end. Start logs into the gameplay
 * zone and joins the room named by LobbyServer.tableName, then arms a 3-second InfoTimeout that
 * leaves the table unless a successful Info response cancels it. Player actions such as seeing
 * cards, betting, side shows, chat, purchases and table switches go out as extension requests.
 * Replies arriving through SFS.ExtensionResponseReceived pass through OnExtensionResponseReceived,
 * which drops replies for other rooms or with older timestamps and dispatches the rest, mostly
 * into GamePlay.instance. Flags such as switching, LogOutToLobby, IsForceSideShow and
 * IsForcefullylogOut carry state from a request to the reply that arrives later.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Start stores the live component in the static teen_patti, so delayed callbacks and other scripts
/// reach it; a later instance's Start overwrites it.
/// </summary>
public class Teen_Patti : MonoBehaviour {

	#region ExtensionEventNames
	/// <summary>
	/// These strings must match the server's command names exactly, because they are both the
	/// request names passed to SendExtensionRequest and the case labels in the response switch;
	/// some replies (BootDeducted, TurnStatus, PlayerBet and others) are matched by inline literals
	/// instead.
	/// </summary>
	const string INFO = "Info";
	const string GAME_AND_PLAYER_INFO = "GameAndPlayersInfo";
	const string PLAYER_INFO = "PlayersInfo";
	const string JOIN_IN = "JoinIn";
	const string PlAYER_CARDS = "PlayerCards";
	const string BET_PLACED = "BetPlaced";
	const string CREATE_PRIVATE_TABLE = "CreatePrivateTable";
	const string WINNER = "Winner";
	const string SIDE_SHOW = "SendSideShowRequest";
	const string ACCEPT_REJECT_SIDE_SHOW = "SideShowRequestAcceptOrReject";
	const string SIDE_SHOW_CARDS = "SideShowCards";
	const string SEEN_PLAYER = "SeenPlayer";
	const string FIRST_BETTING_PLAYER = "FirstBettingPlayer";
	const string TOURNAMENT_WIN = "TournamentTableWinner";
	const string QICK_MATCH_REQUEST = "QuickMatchRequest";
	const string LOG_OUT_USER = "LogoutUser";
	const string UPDATE_PURCHAGED_ITEM = "PurchaseItems";
	const string ADMIN_MESSAGES = "SendMessage";
	const string ITEM_LIST_GAME = "ItemListGame";
	const string FORCE_FULLY_LOGOUT = "AdminForcedLogout";
	const string SWITCH_TOURNAMENT_TABLE = "SwitchTournamentTable";
	const string USER_LEAVE_ROOM = "UserLeaveRoom";


	#endregion ExtensionEventNames
	public static Teen_Patti teen_patti;
	public GameObject MenuScreen;
	public GameObject BlindLoder;
	
	/// <summary>
	/// Filled from the Info reply's playersName, playersID and resevedSeats arrays.
	/// </summary>
	string[] playerName;
	int[] playerId;
	int[] reservedSeats;
	/// <summary>
	/// Total boot shown on the table, computed by CollectionOfbootAmount as player count times the
	/// whole-number boot.
	/// </summary>
	int bootAmountCollection;
	/// <summary>
	/// Per-hand boot from Info's bootAmt; it is static, so it keeps its value across scene reloads,
	/// and it feeds boot notifications, table-switch requests and the boot total.
	/// </summary>
	public static double getBootAMount;
	string gameRoom = "NO_0001";
	int desiredSeat = -1;
	public Text tableBootCollectionText;
	/// <summary>
	/// Sent as moneyType in quick-match requests.
	/// </summary>
	string moneyType = "Game Money";
	[Header("Exit Confirmation")]
	public GameObject ReallywantExit;
	public GameObject ForcefullyOutNotification;

	[Header("Chaitng")]
    public GameObject MsgPopUp;
	/// <summary>
	/// Frame-based throttle: a send sets it to 40 and Update lowers it by one per frame, so at 60
	/// fps about two thirds of a second must pass before another see or bet request goes out.
	/// </summary>
	int WaitCounter = 0;
	/// <summary>
	/// Highest responseTime accepted so far; a reply stamped lower is discarded, and an equal one
	/// still passes.
	/// </summary>
	long lastResponseTime = 0;
	/// <summary>
	/// Set from the side-show reply; it decides whether the next SideShowCards payload is shown at
	/// once or held in SideShowCardsdataObject.
	/// </summary>
	bool IsForceSideShow;
	public SFSObject SideShowCardsdataObject;
	int tableId;
	/// <summary>
	/// Set from the admin forced-logout reply; while true, an "unknown" disconnect does not trigger
	/// a reconnect.
	/// </summary>
	bool IsPlayerLogoutFroceFullyByAdmin;
	public SFSObject ShopResponse;
	/// <summary>
	/// Set by Logout so that late GameAndPlayersInfo and PlayersInfo replies do not rebuild the
	/// table while the player is leaving.
	/// </summary>
	bool LogOutToLobby;
	/// <summary>
	/// Max pot and max chaal come from Info and are sent back when asking for a quick-match table.
	/// </summary>
	double MaxPotAmt;
	double MaxChallAmt;
	/// <summary>
	/// Set when the server lists this user as inactive, so OnLeaveRoomSuccess shows the forced-out
	/// notice instead of logging back into the lobby.
	/// </summary>
	bool IsForcefullylogOut;
	/// <summary>
	/// Remembers whether the last LeaveGame call was a table switch; HandleLeaveGame reads it when
	/// the UserLeaveRoom reply arrives.
	/// </summary>
	bool switching;

	/// <summary>
	/// The static instance is set before joining, so replies and delayed calls can use it;
	/// InfoTimeout fires after 3 seconds unless a successful Info reply or a table-full PlayersInfo
	/// reply cancels it.
	/// </summary>
	void Start() {
		teen_patti = this;
		StartGame();
		Invoke("InfoTimeout", 3f);
	}

	/// <summary>
	/// The counter stops at zero. GetKey stays true while Escape is held, so the exit confirmation
	/// is re-activated on every such frame.
	/// </summary>
	void Update()
    {
		if(WaitCounter > 0)
        {
			WaitCounter--;
        }
		if (Input.GetKey(KeyCode.Escape))
		{
			ReallywantExit.SetActive(true);
		}
    }

	/// <summary>
	/// Handlers are added here and removed in OnDisable with the same set of events, so a disabled
	/// or unloaded table stops receiving network and resume callbacks.
	/// </summary>
	void OnEnable() {

	    SFS.ExtensionResponseReceived += OnExtensionResponseReceived;
	    SFS.ConnectionToServerLost += OnConnectionLost;
	    SFS.OnNewPublicMessage += OnPublicMsgRead;
	    Reconnection.OnApplicationResumed += OnApplicationResumed;
	    Reconnection.OnInternetReconnected += OnInternetReconnection;

	}
	void OnDisable() {

	    SFS.ExtensionResponseReceived -= OnExtensionResponseReceived;
	    SFS.ConnectionToServerLost -= OnConnectionLost;
	    SFS.OnNewPublicMessage -= OnPublicMsgRead;
		Reconnection.OnApplicationResumed -= OnApplicationResumed;
	    Reconnection.OnInternetReconnected -= OnInternetReconnection;

	}

	// When internet get connected after some disconnection
	void OnInternetReconnection() {

	    // Reconnects only when the client is not already connected to the server.
	    if (!SFS.connectedToServer) {
	        NetAvailable();
	    }
	}

	// When game comes to foreground from backgroud 
	void OnApplicationResumed() {
        // Searches the seats for an active one showing this user's name. If the loop runs to the
        // end, i equals childCount, meaning the player is no longer seated; the player is then
        // sent to the lobby, through a fresh login if still connected, or through a full reconnect
        // otherwise.
        int i = 0;
        for (; i < GamePlay.instance.SeatContainer.transform.childCount; i++) {
            if (GamePlay.instance.SeatContainer.transform.GetChild(i).gameObject.activeSelf && GamePlay.instance.SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayerName_Text.text == MyInfo.My_UserName) {
                break;
            }
        }
        if (i == GamePlay.instance.SeatContainer.transform.childCount) {
            if (SFS_Online.sfs.IsConnected) {
                SFS.Login(MyInfo.My_UserName, "", ZoneManager.Lobby_Zone, () => {
                    SFS.SwitchRoom(ZoneManager.LobbyRoom, () => {
                        SceneManager.LoadScene("Lobby");
                    }, null);
                }, null);
            }
            else {
                NetAvailable();
            }
        }
	}

	public void OnConnectionLost(string reason)
	{
	    // An "idle" disconnect shows a message and reconnects only when internet is available. An
	    // "unknown" disconnect reconnects unless an admin forced the logout. Any other reason is
	    // ignored.
	    if (reason == "idle")
        {
            GamePlay.instance.ShowMessagePopUp("You were Idle..Connection lost ....! ", false);
	        if (Reconnection.IsInternetAvailable) {
	            NetAvailable();
	        }
	    }
	    else if (!IsPlayerLogoutFroceFullyByAdmin && reason == "unknown")
        {
	        if (Reconnection.IsInternetAvailable)
	        {
	            NetAvailable();
	        }
	        else
	        {
	            NetIsNotAvailable();
	        }
	    }

	}
	/// <summary>
	/// Chain: connect, log into the lobby zone with an empty password, switch to the lobby room,
	/// then load Lobby. A failure callback or a thrown exception shows a toast and passes
	/// SplashScreen to Delayed.Function with a 2-second argument.
	/// </summary>
	void NetAvailable() {

	    try {
	        SFS.Connect(() => {
	            SFS.Login(MyInfo.My_UserName, "", ZoneManager.Lobby_Zone, () => {
	                SFS.SwitchRoom(ZoneManager.LobbyRoom, () => {
	                    SceneManager.LoadScene("Lobby");
	                }, null);
	            }, null);
	        }, () => {
	            MessageManager.instance.ShowToastMessage("Failed to connect with server");
	            Delayed.Function<string>(SceneManager.LoadScene, "SplashScreen", 2f);
	        });

	    }
	    catch (Exception) {
	        MessageManager.instance.ShowToastMessage("Failed to connect with server");
	        Delayed.Function<string>(SceneManager.LoadScene, "SplashScreen", 2f);
	    }

	}
	void NetIsNotAvailable() {

	}
	public void QuitGamePlayToLogin()
    {
		SceneManager.LoadScene("SplashScreen");
    }
	/// <summary>
	/// When logged in, GotoLobby runs only inside the logout success callback, so the lobby login
	/// starts after the logout has finished.
	/// </summary>
	public void QuitGamePLay() {
		if (SFS.loggedIn)
        {
			SFS.Logout(() =>
			{
				GotoLobby();
			}, null);
        }
        else
        {
			GotoLobby();
		}
		
		
	}
	/// <summary>
	/// If the throttle is still counting, the request is retried through Delayed.Function with a
	/// 2-second argument, repeatedly if needed, until WaitCounter is below 1 and the request is
	/// sent.
	/// </summary>
	public void OnClickSeeButton()
	{
		if (WaitCounter < 1)
		{
			WaitCounter = 10 * 4;
			SFSObject data = new SFSObject();
			SFS.SendExtensionRequest(PlAYER_CARDS, data);
		}
        else
        {
		 Delayed.Function(OnClickSeeButton , 2f);
		}
	}
	/// <summary>
	/// Uses the same throttle as the see button, and playerTurnComplete is set as soon as the
	/// request is sent. A throttled "Blind" bet is dropped; any other throttled bet type is retried
	/// through Delayed.Function with the same arguments.
	/// </summary>
	public void PlaceBet(string betType, double Amt) {
		if (WaitCounter < 1)
		{
			WaitCounter = 10 * 4;
			SFSObject data = new SFSObject();
			data.PutUtfString("BetType", betType);
			data.PutDouble("Bet", Amt);
			SFS.SendExtensionRequest(BET_PLACED, data);
			GamePlay.instance.playerTurnComplete = true;
		}
		else if(betType != "Blind"){
			Delayed.Function( PlaceBet, betType, Amt , 2f);
		}
		
	}
	public void SideShowRequest() {
		SFSObject data = new SFSObject();
		SFS.SendExtensionRequest(SIDE_SHOW, data);
	}
	/// <summary>
	/// The side-show animation is stopped before the answer is sent. The sender, receiver and
	/// request ids are passed back unchanged so the server can match the answer to its request.
	/// </summary>
	public void SideShowAcceptOrReject(int senderId, int receiverId, bool requestStatus, int requestId) {
		GamePlay.instance.StopSideShowAnnimation();
		GamePlay.instance.StopSideShowAnimation = true;
		SFSObject data = new SFSObject();
		data.PutInt("senderId", senderId);
		data.PutInt("receiverId", receiverId);
		data.PutBool("requestStatus", requestStatus);
		data.PutInt("requestId", requestId);
		SFS.SendExtensionRequest(ACCEPT_REJECT_SIDE_SHOW, data);
	}
	/// <summary>
	/// Filters run before dispatch: a reply whose roomName differs from the current table is
	/// dropped, then a reply with a stale responseTime is dropped. Replies lacking either key skip
	/// that check. Exceptions from any handler are logged instead of propagating.
	/// </summary>
	public void OnExtensionResponseReceived(string _extName, SFSObject _dataObject) {
        
	    DumpDetails(_extName, _dataObject);
	    try {

	        if (_dataObject.ContainsKey("roomName") && _dataObject.GetUtfString("roomName") != LobbyServer.tableName) {
	            return;
	        }
	        // Example: after a reply stamped 1000, one stamped 990 returns here, while another
	        // stamped 1000 is accepted.
	        if (_dataObject.ContainsKey("responseTime")) {
	            if (_dataObject.GetLong("responseTime") < lastResponseTime) {
	                return;
	            }
	            lastResponseTime = _dataObject.GetLong("responseTime");
	        }
	        switch (_extName) {

	            case USER_LEAVE_ROOM:
	                HandleLeaveGame(_dataObject);
	                break;

	            case INFO:
	                HandleInfo(_dataObject);
	                break;

	            case JOIN_IN:
	                HandleJoinIn(_dataObject);
	                break;


	            case GAME_AND_PLAYER_INFO:
	                // Ignored once Logout has started.
	                if (LogOutToLobby)
                    {
	                    return;
	                }
	                HandleGameAndPlayerInfo(_dataObject);
	                break;

	            case PLAYER_INFO:
	                if (LogOutToLobby)
	                {
	                    return;
	                }
	                HandlePlayersInfo_(_dataObject);
	                break;

	            case "BootDeducted":
	                HandleBootDeducted(_dataObject);
	                break;
	            case "UpdateAmountOfUser":
	                // Bullets are updated only when the reply carries them.
	                GamePlay.instance.PotAmt = _dataObject.GetDouble("potAmount");
	                if (_dataObject.ContainsKey("bullets")) {
	                    MyInfo.My_Bullets = _dataObject.GetInt("bullets");
	                }
	                break;

	            case PlAYER_CARDS:
	                // Card distribution plays only when the payload includes a cards array.
	                if (_dataObject.ContainsKey("cards")) {
	                    GamePlay.instance.PlayCardDistribution(_dataObject.GetUtfStringArray("playerNames"), _dataObject.GetUtfStringArray("cards"));
	                }

	                break;

	            case "TurnStatus":
	                GamePlay.instance.ShowTurn(_dataObject);
	                break;

	            case BET_PLACED:
	                GamePlay.instance.HideTurnPopUp();
	                break;

	            case "PlayerBet":
	                GamePlay.instance.HandlePlayerBet(_dataObject);
	                GamePlay.instance.HideTurnPopUp();
	                break;

	            case SIDE_SHOW:
	                // The forced flag is recorded before the handler runs, so it is already set
	                // when the matching SideShowCards reply arrives.
	                IsForceSideShow = _dataObject.GetBool("isForcedSideShow");
	                GamePlay.instance.HandleSideShowResponse(_dataObject);
	                break;

	            case ACCEPT_REJECT_SIDE_SHOW:
	                GamePlay.instance.HandleShideSHowAcceptOrRejectResponse(_dataObject);
	                break;

	            case SIDE_SHOW_CARDS:
	                GamePlay.instance.StopSideShowAnimation = true;
	                // A forced side show stores its cards for later display and clears the flag,
	                // so only that one payload is held back; otherwise the cards are shown
	                // immediately.
	                if (IsForceSideShow) {
	                    IsForceSideShow = false;
	                    SideShowCardsdataObject = _dataObject;
	                }
	                else {
	                    GamePlay.instance.Show_SideShow_Cards(_dataObject, false);
	                }
	                break;

	            case SEEN_PLAYER:
	                GamePlay.instance.AssignPlayerSeenStatus(_dataObject.GetUtfString("player"));
	                break;

	            case WINNER:
	                GamePlay.instance.GameOver(_dataObject) ;
	                break;

	            case "GameRestarted":
	                GamePlay.instance.GameRestarted();
	                break;
	            case CREATE_PRIVATE_TABLE:
	                HandleCreatePrivateTableResponse(_dataObject);
	                break;

	            case QICK_MATCH_REQUEST:
	                HandleQuickMatchResponse(_dataObject);
	                break;
	            case FIRST_BETTING_PLAYER:
	                GamePlay.instance.AssignDealer(_dataObject);
	                break;

	            case LOG_OUT_USER:
	                HandleLogoutUser(_dataObject);
	                break;

	            case TOURNAMENT_WIN:
	                HandleTournamentWin(_dataObject);
	                break;

	            case ADMIN_MESSAGES:
	                MyInfo.AdminMessage= _dataObject;
	                break;
	            case ITEM_LIST_GAME:
	                ShopResponse = _dataObject;
	                break;

	            case UPDATE_PURCHAGED_ITEM:
	                break;

	            case FORCE_FULLY_LOGOUT:
	               
	                // Stored before the handler runs, so a disconnect that follows is not treated
	                // as one needing a reconnect.
	                IsPlayerLogoutFroceFullyByAdmin = _dataObject.GetBool("isAdminForcedLogout");
	                GamePlay.instance.HnadleForceFullyLogOut(_dataObject);
	                break;
	            case SWITCH_TOURNAMENT_TABLE:
	                Handle_Switch_Table(_dataObject);
	                break;

	            case "GetUserDetails":
	                // Refreshes the balance and bullets, then leaves the table for Lobby.
	                MyInfo.My_Amount = _dataObject.GetDouble("game_money");
	                MyInfo.My_Bullets = _dataObject.GetInt("bullets");
	                SceneManager.LoadScene("Lobby");
	                break;
	                
	        }
	    }
	    catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// The new table name goes to LobbyServer.tableName and PlayerPrefs before leaving. On a
    /// successful leave, GamePlay reloads, and its Start joins the room held in
    /// LobbyServer.tableName.
    /// </summary>
    private void Handle_Switch_Table(SFSObject dataObject) {

        LobbyServer.tableName = dataObject.GetUtfString("tableName");
        PlayerPrefs.SetString("RequestedSFSRoomValue", dataObject.GetUtfString("tableName"));
        SFS.LeaveRoom(LeaveRoomSuccessForRoomChange, LeaveRoomFailForRoomChange);
        
    }

    /// <summary>
    /// Builds one line per key in the form "[type]key:value". For example, a double 50 under "bet"
    /// gives "[double]bet:50". Type codes between UTF_STRING and SFS_OBJECT in the enum order are
    /// dumped element by element.
    /// </summary>
    private string DumpDetails(string _extName, SFSObject dataObject) {

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        string[] keys = dataObject.GetKeys();
        SFSDataWrapper wrappedValue = null;

        for (int i = 0; i < keys.Length; i++) {
            wrappedValue = dataObject.GetData(keys[i]);

            sb.AppendFormat("[{1}]{0}:", keys[i], ((SFSDataType)(wrappedValue.Type)).ToString().ToLower());

            //if it's a collection or array
            if (wrappedValue.Type > (int)SFSDataType.UTF_STRING && wrappedValue.Type < (int)SFSDataType.SFS_OBJECT) {
                sb.Append(GetCollectionDump(wrappedValue.Data as System.Collections.IEnumerable));
            }
            else {
                sb.Append(wrappedValue.Data.ToString());
            }

            sb.Append("\n");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Each element is written after a newline, so a non-empty result starts with a newline and an
    /// empty collection gives an empty string.
    /// </summary>
    public static string GetCollectionDump(System.Collections.IEnumerable collection) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        System.Collections.IEnumerator enumerator = collection.GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext()) {
            sb.Append("\n" + enumerator.Current.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// The win message is shown with a 5-second argument, while the quit is queued with 2 seconds.
    /// </summary>
    void HandleTournamentWin(SFSObject dataObject) {
		GamePlay.instance.ShowMessagePopUp(dataObject.GetUtfString("message"), true,5f);
		Delayed.Function(QuitGame,2f);
    }
	void QuitGame() {
		GamePlay.instance.Loader.SetActive(true);
		Logout();
    }
	public void HandleLogoutUser(SFSObject dataObject) {
        if (dataObject.GetBool("status")) {
        }
    }

	/// <summary>
	/// A forced-out player only sees the notification. Anyone else logs into the lobby zone,
	/// switches to the lobby room and loads Lobby.
	/// </summary>
	void OnLeaveRoomSuccess() {
        if (IsForcefullylogOut)
        {
			ForcefullyOutNotification.SetActive(true);
		}
        else
        {
			SFS.Login(MyInfo.My_UserName, "", ZoneManager.Lobby_Zone, () =>
			{
				SFS.SwitchRoom(ZoneManager.LobbyRoom, () =>
				{
					SceneManager.LoadScene("Lobby");
				}, null);
			}, null);
		}
	}
	/// <summary>
	/// The flag is set first, so table-info replies arriving during departure are ignored. When
	/// logged in, a plain room leave is sent, and its UserLeaveRoom reply leads to GotoLobby
	/// because switching is then false.
	/// </summary>
	public void Logout() {
		LogOutToLobby = true;
		GamePlay.instance.Loader.SetActive(true);
		if (SFS.loggedIn)
        {
			LeaveGame();
        }
        else
        {
			GotoLobby();
        }
	}
	public void JoinInrequest() {
		SFSObject data = new SFSObject();
		data.PutInt("seatNumber", desiredSeat);
	}
	/// <summary>
	/// Both overloads send PurchaseItems with the user id: this one with explicit amount, type,
	/// quantity and item id, and the other with an encrypted key and an order key.
	/// </summary>
	public void UpdatePurchasedItem(string itemType, double paidAmount, int freeQuantities,int itemID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("userId", MyInfo.My_UserID);
		data.PutDouble("amount", paidAmount);
		data.PutUtfString("itemType", itemType);
		data.PutInt("quantity", freeQuantities);
		data.PutInt("itemId",itemID);
		SFS.SendExtensionRequest(UPDATE_PURCHAGED_ITEM, data);


	}
	public void UpdatePurchasedItem(string encriptedKey, string orderKey)
	{
		SFSObject data = new SFSObject();
		data.PutInt("userId", MyInfo.My_UserID);
		data.PutUtfString("encriptedKey", encriptedKey);
		data.PutUtfString("orderKey",orderKey);
		SFS.SendExtensionRequest(UPDATE_PURCHAGED_ITEM, data);


	}

	/// <summary>
	/// Reached only if the Info reply did not cancel it within 3 seconds of Start; it sends a plain
	/// room leave.
	/// </summary>
	void InfoTimeout() {

		LeaveGame();

    }
	/// <summary>
	/// On success, this cancels the join timeout and copies the table setup (timer, boot, pot and
	/// chaal limits, player lists, start state, type, private flag) into fields and GamePlay. The
	/// card-distribution popup is enabled only when no game is running. A private table shows its
	/// gameName as the share code. The pot is restored only for a running game with a nonzero pot.
	/// On failure, the loader is hidden and QuitGamePLay is queued with 2 seconds.
	/// </summary>
	public void HandleInfo(SFSObject dataObject) {

        if (dataObject.GetBool("dbResult")) {

			

			CancelInvoke("InfoTimeout");
			tableId = (int)dataObject.GetLong("tableId");
			GamePlay.instance.InitializePot(false);
			MyInfo.TurnTime = dataObject.GetInt("turnTimer");
            GamePlay.instance.ShowTableInfo(dataObject);
            
            getBootAMount = dataObject.GetDouble("bootAmt");
            MaxPotAmt = dataObject.GetDouble("maxPot");
            MaxChallAmt = dataObject.GetDouble("maxChaal");
            GamePlay.instance.AssignTableBoot(getBootAMount, MaxPotAmt, MaxChallAmt, 4);
			playerName = dataObject.GetUtfStringArray("playersName");
			playerId = dataObject.GetIntArray("playersID");
			reservedSeats = dataObject.GetIntArray("resevedSeats");
			GamePlay.instance.IsGameStarted = dataObject.GetBool("gameStarted");
			GamePlay.instance.ShowDistributionCardPopUp = !GamePlay.instance.IsGameStarted;
			GamePlay.instance.TableType = dataObject.GetUtfString("gameType");
			GamePlay.instance.IsPrivateTable = dataObject.GetBool("isPrivateTable");
			
			if (dataObject.GetBool("isPrivateTable"))
            {
				GamePlay.instance.ShareCode.SetActive(true);
				GamePlay.instance.ShareCodeText.text = dataObject.GetUtfString("gameName");
			}
            else 
            {
				GamePlay.instance.ShareCode.SetActive(false);
			}
			if (GamePlay.instance.IsGameStarted && dataObject.GetDouble("potAmt") != 0)
            {
				GamePlay.instance.UpdatePotAmount(dataObject.GetDouble("potAmt"));
			}
            
			JoinInrequest();
			GetStoreDetails();
            
		}
        else {
			GamePlay.instance.Loader.SetActive(false);
            GamePlay.instance.ShowMessagePopUp("Couldn't join table. Please try again.", false);
			Delayed.Function(teen_patti.QuitGamePLay, 2f);
        }
	
    }
	/// <summary>
	/// With status true, a low balance logs the player out 2 seconds later through Invoke.
	/// Otherwise, if a game is already running, a wait-for-next-hand message is shown. A false
	/// status does nothing.
	/// </summary>
	void HandleJoinIn(SFSObject dataObject) {

		if (dataObject.GetBool("status")) {
			if (dataObject.GetBool("lowBal")) {
				GamePlay.instance.ShowMessagePopUp("You don't have sufficiant amount to play game", false);
				Invoke("Logout", 2f);
			}
			else if (GamePlay.instance.IsGameStarted) {
				GamePlay.instance.ShowMessagePopUp("Game started.. ! please wait for next hand .", false);
			}
		}
	}
	/// <summary>
	/// If this user is among the low-fund players, Logout is queued with 4 seconds. Then the pot
	/// display is set to 0 and the card pairs of every active seat are hidden.
	/// </summary>
	void HandleGameAndPlayerInfo(SFSObject dataObject) {

        if (dataObject.ContainsKey("lowFundPlayers")) {
            for (int i = 0; i < dataObject.GetUtfStringArray("lowFundPlayers").Length; i++) {
                if (MyInfo.My_UserName.Equals(dataObject.GetUtfStringArray("lowFundPlayers")[i])) {
                    GamePlay.instance.ShowMessagePopUp("You don't have amount to play", false);
                    Delayed.Function(Logout, 4f);
                    break;
                }
            }
        }
        GamePlay.instance.UpdatePotAmount(0);
        for (int i = 0; i < GamePlay.instance.SeatContainer.transform.childCount; i++) {
            if (GamePlay.instance.SeatContainer.transform.GetChild(i).gameObject.activeSelf) {
                GamePlay.instance.SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().CardsPair.SetActive(false);
            }
        }

	}
	/// <summary>
	/// With status true, a low-fund listing queues Logout with 4 seconds. An inactive listing marks
	/// the logout as forced and logs out immediately. Seat info is still assigned either way. A
	/// false status means the table is full: the join timeout is cancelled so it does not also
	/// leave, and logout plus GotoLobby are queued with 1.5 seconds.
	/// </summary>
	public void HandlePlayersInfo_(SFSObject dataObject) {

        if (dataObject.GetBool("status")) {

            if (dataObject.ContainsKey("lowFundPlayers")) {
                for (int i = 0; i < dataObject.GetUtfStringArray("lowFundPlayers").Length; i++) {
                    if (MyInfo.My_UserName.Equals(dataObject.GetUtfStringArray("lowFundPlayers")[i])) {
                        GamePlay.instance.ShowMessagePopUp("You don't have amount to play", false);
                        Delayed.Function(Logout, 4f);
                        break;
                    }
                }
            }
            if (dataObject.ContainsKey("inactiveUsers")) {
                for (int i = 0; i < dataObject.GetUtfStringArray("inactiveUsers").Length; i++) {
                    if (dataObject.GetUtfStringArray("inactiveUsers")[i] == MyInfo.My_UserName) {
                        IsForcefullylogOut = true;
                        teen_patti.Logout();
                        break;
                    }
                }
            }

			GamePlay.instance.AssignPlayersInfo(dataObject);
        }
        else {
            CancelInvoke("InfoTimeout");
            MessageManager.instance.ShowToastMessage("Table already full!");
            Delayed.Function(() => {
                if (SFS.loggedIn) {
                    SFS.Logout(null, null);
                    GotoLobby();
                }
                else {
                    GotoLobby();
                }
            }, 1.5f);
        }

	}
	/// <summary>
	/// Shows a boot notice for the players named in bootPlayers, using the boot stored from Info.
	/// </summary>
	public void HandleBootDeducted(SFSObject dataObject) {
        GamePlay.instance.PlayBootAmountNotification(dataObject.GetUtfStringArray("bootPlayers"), getBootAMount);
	}
	/// <summary>
	/// Logs into the gameplay zone with the stored credentials, then switches into
	/// LobbyServer.tableName; a failed room switch goes to FailureToJoinRoom.
	/// </summary>
	public void StartGame() {

        SFS.Login(SFS.loggedInUsername,SFS.loggedInPassword , ZoneManager.GamePlay_Zone, () => {
            SFS.SwitchRoom(LobbyServer.tableName, null, FailureToJoinRoom);
        }, () => { });
        
    }
	public void SwitchTable() {
		GamePlay.instance.Loader.SetActive(true);
		GetNewRoomRequest();
        
	}
	/// <summary>
	/// A "no_limit" table asks for a private table, and the boot is cast to int, so 50.75 is sent
	/// as 50. Every other type sends a quick-match request with the full limits, the userId as a
	/// string, and "normal" as the table type. Both requests include the current table as
	/// previousTable.
	/// </summary>
	public void GetNewRoomRequest() {
		if (GamePlay.instance.TableType == "no_limit")
		{
			SFSObject data = new SFSObject();
			data.PutInt("userId", MyInfo.My_UserID);
			data.PutInt("bootAmt", (int)getBootAMount);
			data.PutUtfString("previousTable", LobbyServer.tableName);

			SFS.SendExtensionRequest(CREATE_PRIVATE_TABLE, data);
		}
		else
		{
			SFSObject data = new SFSObject();
			data.PutUtfString("moneyType", moneyType);
			data.PutUtfString("userId", MyInfo.My_UserID.ToString());
			data.PutDouble("maxPot", MaxPotAmt);
			data.PutDouble("maxChaal",MaxChallAmt);
			data.PutDouble("bootAmt", getBootAMount);
			data.PutUtfString("bettingType", GamePlay.instance.TableType);
			data.PutUtfString("tableType", "normal");
			data.PutUtfString("previousTable", LobbyServer.tableName);
			SFS.SendExtensionRequest(QICK_MATCH_REQUEST, data);
		}
	}

	/// <summary>
	/// If the server returns the table the player already sits at, a message is shown and the menu
	/// closes. Otherwise the new name is stored and a switch-type leave is sent, whose reply
	/// reloads GamePlay.
	/// </summary>
	void HandleCreatePrivateTableResponse(SFSObject dataObject) {
		if (dataObject.GetBool("dbResult"))
		{
			if(LobbyServer.tableName == dataObject.GetUtfString("tableName"))
            {
				GamePlay.instance.ShowMessagePopUp("You are already at same table", false);
				HideMenu();
			}
			else
            {
				LobbyServer.tableName = dataObject.GetUtfString("tableName");
				PlayerPrefs.SetString("RequestedSFSRoomValue", dataObject.GetUtfString("tableName"));
				LeaveGame(true);

			}
		}
		else
		{
			GamePlay.instance.ShowMessagePopUp("glitch at server side ! try later...", false);
			HideMenu();
		}


	}

	void HandleQuickMatchResponse(SFSObject dataObject) {

		// dbResult is read here as the string "true", unlike the boolean read in the private-table
		// handler.
		if (dataObject.GetUtfString("dbResult") == "true") {
			if (LobbyServer.tableName == dataObject.GetUtfString("tableName")) {
				GamePlay.instance.ShowMessagePopUp("You are already at same table", false);
				HideMenu();
			}
			else {
				LobbyServer.tableName = dataObject.GetUtfString("tableName");
				PlayerPrefs.SetString("RequestedSFSRoomValue", dataObject.GetUtfString("tableName"));
				LeaveGame(true);
			}
		}
		else
		{
			GamePlay.instance.ShowMessagePopUp("glitch at server side ! try later...", false);
			HideMenu();
		}
	}
	/// <summary>
	/// The loader stays visible while the GamePlay reload is queued with a 3-second argument.
	/// </summary>
	void LeaveRoomSuccessForRoomChange()
    {
		GamePlay.instance.Loader.SetActive(true);
		Delayed.Function(() =>
		{
			SceneManager.LoadScene("GamePlay");
		}, 3f);
	}

	void LeaveRoomFailForRoomChange()
    {
		
	}
	void HideMenu() {
		GamePlay.instance.Loader.SetActive(false);
		MenuScreen.SetActive(false);
	}
	void ResetGameComponent() {
		GamePlay.instance.HideTurnPopUp();
		GamePlay.instance.GameRestarted();
	}

	/// <summary>
	/// QuitGamePLay is called by name through Invoke after 2 seconds, which leaves time for the
	/// message to be read.
	/// </summary>
	void FailureToJoinRoom(string mSG) {

		GamePlay.instance.ShowMessagePopUp("Unable to join table ..try later", false);
		Invoke("QuitGamePLay", 2);
    }
	/// <summary>
	/// The boot is cast to int before multiplying: 5 players with a 20.9 boot give 5 × 20 = 100.
	/// </summary>
	public void CollectionOfbootAmount(int playersMax)
    {
		bootAmountCollection = playersMax * (int)getBootAMount;
		tableBootCollectionText.text = bootAmountCollection.ToString();

	}
	/// <summary>
	/// Sends the leave type as "switch" or "roomleave" and records the choice in switching, which
	/// HandleLeaveGame reads when the server replies.
	/// </summary>
	public void LeaveGame(bool switchTable = false) {
		SFSObject data = new SFSObject();
		if (switchTable) {
			data.PutUtfString("leaveType", "switch");
		}
		else {
			data.PutUtfString("leaveType", "roomleave");
		}
		SFS.SendExtensionRequest(USER_LEAVE_ROOM, data);
		switching = switchTable;
	}

	/// <summary>
	/// After a switch, reloading GamePlay joins the table name stored beforehand; any other leave
	/// returns to the lobby.
	/// </summary>
	void HandleLeaveGame(SFSObject dataObject) {
		if (switching) {
			SceneManager.LoadScene("GamePlay");
		}
		else {
			GotoLobby();
		}
	}

	/// <summary>
	/// Logs into the lobby zone with the stored credentials, switches to the lobby room and then
	/// loads Lobby.
	/// </summary>
	public void GotoLobby() {
		SFS.Login(SFS.loggedInUsername, SFS.loggedInPassword, ZoneManager.Lobby_Zone, () => {
			SFS.SwitchRoom(ZoneManager.LobbyRoom, () => {
				SceneManager.LoadScene("Lobby");
			}, (reason) => { });
		}, () => { });
	}

	public void SendMsg(string msg) {

		SFS.SendNewPublicMessage(msg);

	}
	public void OnPublicMsgRead(string playerName, string msg) {

		GamePlay.instance.ShowPlayerMsg(playerName, msg);
	}
	/// <summary>
	/// The reply to this request is kept in ShopResponse by the dispatcher.
	/// </summary>
	void GetStoreDetails() {
		SFSObject data = new SFSObject();
		data.PutInt("userId", MyInfo.My_UserID);
		SFS.SendExtensionRequest(ITEM_LIST_GAME, data);
	}
	/// <summary>
	/// Logout sends a room leave if logged in; the SFS logout and disconnect are then called right
	/// after it.
	/// </summary>
	void OnApplicationQuit()
	{
		Logout();
		SFS.Logout(null, null);
		SFS.Disconnect(null, null);
	}
}

/*
 * Drives the on-table screen of a multiplayer card game from server messages delivered as
 * SFSObject payloads: seating players, turns and betting options, bets and the pot, boot
 * collection, card dealing, side shows and game over. Every seat is a child of SeatContainer
 * carrying a SeatInfo component, and most handlers locate a player by scanning the active children
 * for a matching name, so AssignPlayersInfo must seat players before the other handlers can find
 * them. Seat child 0 always holds the local player, and ShowTurn reads the local balance from it.
 * Animations are Interpolate objects kept in shared fields and chained through coroutines with
 * fixed WaitForSeconds delays. Side-show request and result messages are linked through
 * SenderName, ReceiverName and the StopSideShowAnimation flag, so the request handler has to run
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System.Linq;

public class GamePlay : MonoBehaviour {
	public static GamePlay _instance = null;
	/// <summary>
	/// Lazy lookup: when _instance is null the first read searches the scene with FindObjectOfType,
	/// and OnEnable assigns it directly so later reads skip that search.
	/// </summary>
	public static GamePlay instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<GamePlay>();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	//Table Info
	public string TableType = string.Empty;
	[Header("Table Info")]
	public double MaxBetAmount;
	/// <summary>
	/// Filled by AssignTableBoot, which writes "No Limit" for any value of zero or less.
	/// </summary>
	public Text MaxChaal, MaxPot, MaxBlind, BootAmount, potAmount, LoaderText;
	public GameObject TableInfo_Handler;
	//Setting
	public bool IsGameStarted, IsCardDistributed;
	//Muliti Player Game Setting
	public bool ShowDistributionCardPopUp = true;
	public bool IsPrivateTable;
	public GameObject ShareCode;
	public Text ShareCodeText;
	//Table Component
	[Header("Seat Arreangement")]
	public GameObject SeatContainer;
	/// <summary>
	/// PlayersName and PlayersType are parallel lists in the server's seat order, cleared and
	/// refilled by each AssignPlayersInfo call; an empty name marks an empty server seat.
	/// </summary>
	private List<string> PlayersName = new List<string>();
	private List<bool> PlayersType = new List<bool>();
	public bool wasPlayerTurn, playerTurnComplete;
	public Transform[] PlayersPosition;
	// my turn popUp
	[Header("My Turn Component")]
	public GameObject My_Turn_PopUp;
	public GameObject[] BettingLoader;
	// Side Show PopUpI
	[Header("Side Show Component")]
	public GameObject SideShowPopUp;
	public Transform sideShowImage;
	//My Cards
	[Header("My Cards")]
	public GameObject CardsLoader;
	//My Bullets
	[Header("My Bullets")]
	public GameObject MyBullets;
	public Text MyBullets_Text;
	//PopUps On Middle Of Screen

	[Header("Other Component")]
	public Transform gameplayScreen;
	public AnimationCurve animCurveGameplayScreen;
	public Transform bottomAnchor, fromBottomAnchor, toBottomAnchor;
	public Transform settingScreen;
	public AnimationCurve animCurveSetting;
	public Transform ratePopUp;
	public AnimationCurve animCurveRatePopUp;
	public Transform aboutPopUp;
	public AnimationCurve animCurveAboutPopUp;
	public Transform tableInfo;
	public AnimationCurve animCurveTableInfo;
	public Transform storePopUP;
	public AnimationCurve animCurveStore;
	public Transform ChatPopUp;
	public AnimationCurve animCurveChat;
	public Transform MenuPopUp;
	public AnimationCurve animCurveMenu;
	//animation
	public Transform[] cards;
	public Transform[] playingPlayerCardPosition;
	public Transform fromCard, toCard;
	public Transform[] showCards;
	public Transform[] fromShowCards;
	public Transform[] collectingBootAmount;
	public Transform toMid, collectingBootImage;
	public Text collectingBootAmt;
	public Transform startGameImage;
	public GameObject seeButton;
	public GameObject centerTableAmount;
	public GameObject onButtton, offButtton;
	public GameObject waitingForPlayersMessage;
	//Game Over
	public static bool onGame;
	/// <summary>
	/// Each new Interpolate replaces the reference held here, so only the latest tween of each kind
	/// is kept; the popup coroutines set scaleAnim.curve right after constructing it.
	/// </summary>
	Interpolate.Scale scaleAnim;
	Interpolate.Position posAnim;
	Interpolate.Eulers rotateAnim;

	public GameObject ForceFully_LogOut_PopUp;
	public GameObject Loader;

	public AudioSource audiosource;
	public AudioSource audiosource1;
	//SideShow 
	public bool StopSideShowAnimation;
	/// <summary>
	/// Holds the newest coroutine of the self-restarting side-show loop, since each pass starts a
	/// new one and stores it here, so StopSideShow always stops the current one.
	/// </summary>
	public Coroutine SIdeShowAnnim;
	private double Potamt;
	public Transform packButton, packButtonPos, blackBg, playingPLayerCards, playingPLayerCardsShow, LeftPlayerPosition, playingPlayerPos, sideShow;
	public Text chaalText, blindText;
	public Transform MessagePopUp;
	public Text Message;

	/// <summary>
	/// The only stored pot value; ShowCollectedAmount reads it, while UpdatePotAmount writes the
	/// pot label directly and leaves this value unchanged.
	/// </summary>
	public double PotAmt {
		get {
			return Potamt;
		}
		set {
			Potamt = value;
		}
	}

	/// <summary>
	/// Both PlayerPrefs keys default to 1, so sound and vibration are on when the keys were never
	/// saved; both audio sources share the same mute state.
	/// </summary>
	void OnEnable () {
		if(PlayerPrefs.GetInt("IsSoundOn", 1) == 1) {
			audiosource.GetComponent<AudioSource>().mute = false;
			audiosource1.GetComponent<AudioSource>().mute = false;
		} else {
			audiosource.GetComponent<AudioSource>().mute = true;
			audiosource1.GetComponent<AudioSource>().mute = true;
		}
		if(PlayerPrefs.GetInt("IsVibrationOn", 1) == 1) {
			MyInfo.IsVibrationOn = true;
		} else {
			MyInfo.IsVibrationOn = false;
		}
		// Assigns the singleton before anything else in the scene asks for it, so the lazy
		// FindObjectOfType search is not needed later.
		instance = this;
		setSoundButton();
		// The "Finding seat" loader stays up until AssignPlayersInfo hides it after the first
		// player list has been seated.
		HandleLoder(true, "Finding seat");
	}

	/// <summary>
	/// Convenience overload that shows or hides the loader with the default "Loading" text.
	/// </summary>
	public void HandleLoder (bool makeVisible) {
		HandleLoder(makeVisible, "Loading");
	}
	public void HandleLoder (bool makeVisible, string loaderText) {
		Loader.SetActive(makeVisible);
		LoaderText.text = loaderText;
	}

	void Start () {
		// Keeps the device screen from dimming or sleeping while a hand is in progress.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Called only from AssignPlayersInfo, once the local player's bullet count has been read from
	/// the playersBullets array.
	/// </summary>
	void ShowMyBullets (int bullets) {
		MyBullets.SetActive(true);
		MyBullets_Text.text = bullets.ToString();
	}


	/// <summary>
	/// The popup appears only when isAdminForcedLogout is true; its OK button calls
	/// OnClickOkOFForceFullyLogOut, which returns to the Lobby scene.
	/// </summary>
	public void HnadleForceFullyLogOut (SFSObject dataObject) {
		if(dataObject.GetBool("isAdminForcedLogout")) {
			ForceFully_LogOut_PopUp.SetActive(true);
		}
	}

	//Game Play Screen
	private void StartSideShowAnnimation (Vector3 senderPlayer, Vector3 receiverPlayer) {
		SIdeShowAnnim = StartCoroutine(SideShowAnimation(senderPlayer, receiverPlayer));
	}

	/// <summary>
	/// One pass moves the image from sender to receiver over one second and waits that second, then
	/// starts a fresh copy of itself unless StopSideShowAnimation is set; in that case it hides the
	/// image and stops the stored coroutine.
	/// </summary>
	IEnumerator SideShowAnimation (Vector3 senderPlayer, Vector3 receiverPlayer) {
		if(!sideShowImage.gameObject.activeSelf) {
			sideShowImage.gameObject.SetActive(true);
		}
		posAnim = new Interpolate.Position(sideShowImage, senderPlayer, receiverPlayer, 1, false);
		yield return new WaitForSeconds(1);
		if(!StopSideShowAnimation) {
			SIdeShowAnnim = StartCoroutine(SideShowAnimation(senderPlayer, receiverPlayer));
		} else {
			StopSideShow();
		}
	}

	/// <summary>
	/// The null check lets this run before any side show has ever started, as GameRestarted does;
	/// the image is hidden even if no coroutine is running.
	/// </summary>
	public void StopSideShow () {
		sideShowImage.gameObject.SetActive(false);
		if(SIdeShowAnnim != null) {
			StopCoroutine(SIdeShowAnnim);
		}
	}

	/// <summary>
	/// Same steps as StopSideShow: hide the image, then stop the stored loop coroutine if one
	/// exists.
	/// </summary>
	public void StopSideShowAnnimation () {
		sideShowImage.gameObject.SetActive(false);
		if(SIdeShowAnnim != null) {
			StopCoroutine(SIdeShowAnnim);
		}
	}

	/// <summary>
	/// For "no_limit" tables the max chaal and max pot are shown as the text "No limit"; other
	/// types format the server's maxChaal and maxPot. The boot amount is passed as a raw double in
	/// both branches.
	/// </summary>
	public void ShowTableInfo (SFSObject dataObject) {
		TableInfo_Handler.SetActive(true);
		if(dataObject.GetUtfString("gameType") == "no_limit") {
			TableInfo_Handler.transform.GetChild(0).GetComponent<TableInfo>().SetTableInfo(
				4, "No limit", dataObject.GetDouble("bootAmt"), "No limit");
		} else {
			TableInfo_Handler.transform.GetChild(0).GetComponent<TableInfo>().SetTableInfo(
				                                            4, FormattedString.FromDouble(dataObject.GetDouble("maxChaal"), false, true), dataObject.GetDouble("bootAmt"), FormattedString.FromDouble(dataObject.GetDouble("maxPot"), false, true));
		}
	}

	/// <summary>
	/// Returns without touching the label while PotAmt is 0, so a label set earlier by
	/// UpdatePotAmount stays as it is.
	/// </summary>
	public void ShowCollectedAmount () {
		if(PotAmt == 0) {
			return;
		}
		if(!potAmount.gameObject.activeSelf) {
			potAmount.gameObject.SetActive(true);
		}
		potAmount.text = FormattedString.FromDouble(PotAmt, true, true); ;
	}

	/// <summary>
	/// Clears the text either way; setVisivle only controls whether the empty label is shown.
	/// </summary>
	public void InitializePot (bool setVisivle) {
		potAmount.text = string.Empty;
		potAmount.gameObject.SetActive(setVisivle);
	}

	/// <summary>
	/// Inside this method potAmount is the double parameter, which hides the pot Text field of the
	/// same name. MaxBetAmount keeps the raw maxChal and is later passed to ShowBettingOptions; for
	/// example maxChal 0 gives MaxBetAmount 0 and the label "No Limit".
	/// </summary>
	public void AssignTableBoot (double bootAmount, double potAmount, double maxChal, int maxBlind) {
		MaxBetAmount = maxChal;
		if(maxChal > 0) {
			MaxChaal.text = maxChal.ToString();
		} else {
			MaxChaal.text = "No Limit";
		}
		if(potAmount > 0) {
			MaxPot.text = potAmount.ToString();
		} else {
			MaxPot.text = "No Limit";
		}
		if(maxBlind > 0) {
			MaxBlind.text = maxBlind.ToString();
		} else {
			MaxBlind.text = "No Limit";
		}
		if(bootAmount > 0) {
			BootAmount.text = bootAmount.ToString();
		} else {
			BootAmount.text = "No Limit";
		}

	}

	public void AssignPlayersInfo (SFSObject dataObject) {

		//get player name and type
		PlayersName.Clear();
		PlayersType.Clear();
		// The server arrays are parallel and indexed by server seat; the amount, avatar and
		// bullets arrays read below use the same index.
		PlayersName.AddRange(dataObject.GetUtfStringArray("playersName"));
		PlayersType.AddRange(dataObject.GetBoolArray("playerType"));

		// Counts occupied server seats and notes whether the local player is one of them, so the
		// waiting message shows only when the local player sits alone.
		int cntPlayersInTable = 0;
		bool isMyStandupFirst = false;
		for(int id = 0; id < PlayersName.Count; id++) {
			if(!string.IsNullOrEmpty(PlayersName[id])) {
				cntPlayersInTable++;
				if(PlayersName[id] == MyInfo.My_UserName) {
					isMyStandupFirst = true;
				}
			}
		}


		if((cntPlayersInTable == 1) && isMyStandupFirst) {
			waitingForPlayersMessage.SetActive(true);
		} else {
			waitingForPlayersMessage.SetActive(false);
		}
			//handle player leave
		string playerName = string.Empty;
		// Leave detection: each active seat whose name is absent from the new list is disabled.
		// When the list is non-empty and has no match, playerName ends up as that seat's name, and
		// if it is the local user the game quits after a delay of 2 through Delayed.Function.
		for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
			if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf) {
				bool isPlayerActive = false;
				for(int playerNo = 0; playerNo < dataObject.GetUtfStringArray("playersName").Length; playerNo++) {
					if(dataObject.GetUtfStringArray("playersName")[playerNo] == SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName) {
						isPlayerActive = true;
						break;
					} else {
						isPlayerActive = false;
						playerName = SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName;
					}
				}
				if(!isPlayerActive) {
					SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().OnLeveDesableSeat();
					if(playerName == MyInfo.My_UserName) {
						Delayed.Function(Teen_Patti.teen_patti.QuitGamePLay, 2);
					}
				}

			}
		}

		// arrange player according to players position
		int initialAssignPosition = 0;
		int myposition = 0;
		bool isMyPos = false;
		for(int playerNo = 0; playerNo < PlayersName.Count; playerNo++) {
			//check is my position or not
			if(string.Compare(PlayersName[playerNo], MyInfo.My_UserName, true) == 0) {
				MyInfo.My_Bullets = dataObject.GetIntArray("playersBullets")[playerNo];
				ShowMyBullets(MyInfo.My_Bullets);
				AssignSeatInfo(initialAssignPosition, dataObject.GetUtfStringArray("playersName")[playerNo], dataObject.GetDoubleArray("playersAmount")[playerNo], dataObject.GetBoolArray("playerType")[playerNo], dataObject.GetBool("cardDistributed"), dataObject.GetUtfStringArray("playersAvtar")[playerNo]);
				initialAssignPosition++;
				myposition = playerNo;
				isMyPos = true;
				break;
			}
		}
		//for single player situation
		if(initialAssignPosition == 0) {
			initialAssignPosition = 1;
		}
		for(int playerNo = (myposition + 1); playerNo < PlayersName.Count; playerNo++) {
			// The seat number advances even for empty or already-seated names, so relative gaps
			// are kept; players already seated keep their seat, and IsPlayerAlreadyExist only
			// refreshes their PlayerType.
			if(!string.IsNullOrEmpty(PlayersName[playerNo]) && !IsPlayerAlreadyExist(PlayersName[playerNo], dataObject.GetBoolArray("playerType")[playerNo])) {
				AssignSeatInfo(initialAssignPosition, dataObject.GetUtfStringArray("playersName")[playerNo], dataObject.GetDoubleArray("playersAmount")[playerNo], dataObject.GetBoolArray("playerType")[playerNo], dataObject.GetBool("cardDistributed"), dataObject.GetUtfStringArray("playersAvtar")[playerNo]);
			}
			initialAssignPosition++;
		}
		// With the local player absent, myposition is still 0, so the first loop started at index
		// 1; setting it to 1 makes this loop cover index 0 at the end.
		if(myposition == 0 && !isMyPos) {
			myposition = 1;
		}
		for(int playerNo = 0; playerNo < myposition; playerNo++) {
			if(!string.IsNullOrEmpty(PlayersName[playerNo]) && !IsPlayerAlreadyExist(PlayersName[playerNo], dataObject.GetBoolArray("playerType")[playerNo])) {
				AssignSeatInfo(initialAssignPosition, dataObject.GetUtfStringArray("playersName")[playerNo], dataObject.GetDoubleArray("playersAmount")[playerNo], dataObject.GetBoolArray("playerType")[playerNo], dataObject.GetBool("cardDistributed"), dataObject.GetUtfStringArray("playersAvtar")[playerNo]);
			}
			initialAssignPosition++;
		}
		HandleLoder(false);
	}

	/// <summary>
	/// Scans only active seats with a case-insensitive name match. As a side effect it writes
	/// playerType onto a matching seat, and it returns false when no active seat matches.
	/// </summary>
	private bool IsPlayerAlreadyExist (string playerName, bool playerType) {
		bool isPlayerExist = false;
		for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
			if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf) {
				if(string.Compare(playerName, SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName, true) == 0) {
					SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().PlayerType = playerType;
					isPlayerExist = true;
					break;
				} else {
					isPlayerExist = false;
				}
			}
		}
		return isPlayerExist;
	}

	/// <summary>
	/// number is the seat child index computed by the rotation in AssignPlayersInfo. The seat is
	/// activated and overwritten whether or not it held someone before.
	/// </summary>
	private void AssignSeatInfo (int number, string playersName, double playersAmt, bool playerType, bool isCardDistributed, string imgID) {
		//add info to all players
		SeatContainer.transform.GetChild(number).gameObject.SetActive(true);
		SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().SetPlayerName = playersName;
		SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().SetPlayerAmount = playersAmt;
		SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().PlayerType = playerType;
		// Avatar ids shorter than two characters are parsed as a built-in profile index, so "3"
		// calls SetPlayerProfile(3); longer ids are fetched from the server. A single non-digit
		// character would make int.Parse throw a FormatException.
		if(!string.IsNullOrEmpty(imgID)) {
			if(imgID.Length < 2) {
				SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().SetPlayerProfile(int.Parse(imgID));
			} else {
				SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().GetPlayerProfileFromServer(imgID);
			}
		}
		// A playing seat that joins after cards were dealt shows its cards at once instead of
		// waiting for the deal animation.
		if(playerType && isCardDistributed) {
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().ShowCards();
		}
		// A non-playing seat other than the local player is reset to amount 0 with all card, pack,
		// status, seen and dealer visuals cleared, the same per-seat reset GameRestarted applies.
		if(!playerType && string.Compare(playersName, MyInfo.My_UserName, true) != 0) {
			//clear all side of inactive Player
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().SetPlayerAmount = 0;
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().HideHiddenCards();
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().HidePackAnnimation();
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().HideOpenCards();
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().HidePlayerStatus();
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().IsPlayerPaked = false;
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().HandleSeenStatus(false);
			SeatContainer.transform.GetChild(number).GetComponent<SeatInfo>().StopDealerAnnimation();
		}
	}

	/// <summary>
	/// Only the seat named exactly like firstBettingPlayerName gets the dealer animation; every
	/// other active seat has it stopped, so just one marker remains.
	/// </summary>
	public void AssignDealer (SFSObject dataObject) {
		for(int i = 0; i < SeatContainer.transform.childCount; i++) {
			if(SeatContainer.transform.GetChild(i).gameObject.activeSelf) {
				if(SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("firstBettingPlayerName"))) {
					SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().StartDealerAnnimation(true);
				} else {
					SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().StopDealerAnnimation();
				}
			}
		}
	}


	/// <summary>
	/// An empty winner list only shows a restart message. A first winner named "superadmin"
	/// (case-insensitive) hides the center amount and skips both messages and payouts.
	/// </summary>
	public void GameOver (SFSObject dataObject) {
		string winners = string.Empty;
		int cntWinners = dataObject.GetUtfStringArray("winnerPlayers").Length;
		if(cntWinners < 1) {
			StartCoroutine(ShowMessage("Game Over...restarting shortly", false, 0));
			return;
		}

		if(string.Compare(dataObject.GetUtfStringArray("winnerPlayers")[0], "superadmin", true) == 0) {
			centerTableAmount.SetActive(false);
			return;
		}
		// Joins names with commas; for ["A", "B"] this gives "A, B" and the message "A, B win",
		// while one winner gives "A wins".
		for(int i = 0; i < cntWinners; i++) {

			winners += dataObject.GetUtfStringArray("winnerPlayers")[i];
			if(i < cntWinners - 1) {
				winners += ", ";
			}
		}
		if(cntWinners == 1) {
			StartCoroutine(ShowMessage(winners + " wins", false, 0));
		} else {
			StartCoroutine(ShowMessage(winners + " win", false, 0));
		}
		// The winBy text replaces the winner message after 2 seconds and stays its own 3 seconds.
		Delayed.Function<string, bool, float>(ShowMessagePopUp, dataObject.GetUtfString("winBy"), false, 0, 2);

		//set win amt
		bool isWinnerInTable = false;
		// winAmount is parallel to winnerPlayers. Each seated winner animates its own share toward
		// the middle and plays the winner sound, so several winners play it several times.
		for(int j = 0; j < cntWinners; j++) {
			for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
				if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf) {
					if(SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfStringArray("winnerPlayers")[j])) {
						isWinnerInTable = true;
						SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().CollectAmtAfterWin(toMid.position, dataObject.GetDoubleArray("winAmount")[j]);
						AudioPlayer.PlaySFX("Winner");
						SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().StartWinnerAnimation();
					}
				}
			}
		}
		// When none of the winners is seated, no payout animation runs, so the center amount is
		// hidden here instead.
		if(!isWinnerInTable) {
			centerTableAmount.SetActive(false);
		}

	}

	/// <summary>
	/// A method-group entry point so Delayed.Function can schedule a message; time is used only
	/// when chageTime is true.
	/// </summary>
	public void ShowMessagePopUp (string msg, bool chageTime, float time = 0) {
		StartCoroutine(ShowMessage(msg, chageTime, time));
	}

	/// <summary>
	/// Every active seat with an exact name match shows the message.
	/// </summary>
	public void ShowPlayerMsg (string MessagerPlayer, string Msg) {
		for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
			if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf) {
				if(SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName == MessagerPlayer) {
					SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().ShowMsg(Msg);
				}
			}
		}
	}

	/// <summary>
	/// playersNameListForBoot is a reusable buffer refilled by CollectingBootAmount. IsBlindPlayer
	/// is the local player's last known blind state: reset to true on restart and compared in
	/// ShowTurn to decide whether the betting options need rebuilding.
	/// </summary>
	List<string> playersNameListForBoot = new List<string>();
	bool IsBlindPlayer = true;

	/// <summary>
	/// Active seats are cleared but left active with their names, so the next AssignPlayersInfo
	/// treats them as already seated. Re-arming ShowDistributionCardPopUp lets the next deal play
	/// the start image once.
	/// </summary>
	public void GameRestarted () {
		TurnHandler.canEnableBettingOptions = true;
		instance.playerTurnComplete = false;
		IsBlindPlayer = true;
		ShowDistributionCardPopUp = true;
		StopSideShow();
		if(CardsLoader != null) {
			CardsLoader.SetActive(false);
		}
		for(int i = 0; i < BettingLoader.Length; i++) {
			if(BettingLoader[i] != null) {
				BettingLoader[i].SetActive(false);
			}
		}
		for(int i = 0; i < SeatContainer.transform.childCount; i++) {
			if(SeatContainer.transform.GetChild(i).gameObject.activeSelf) {
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().HideHiddenCards();
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().HidePackAnnimation();
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().HideOpenCards();
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().HidePlayerStatus();
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().IsPlayerPaked = false;
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().HandleSeenStatus(false);
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().StopDealerAnnimation();
			}
		}
		StartCoroutine(ShowMessage("Game restarting... Please wait ! ", false, 0));
	}

	/// <summary>
	/// PlayerName and cards are parallel, and PlayerName must be at least as long as cards. Each
	/// entry is a comma-separated card list, so "12,5,40" splits into three strings; a first
	/// element of "-1" or empty means that player has no cards to show.
	/// </summary>
	public void PlayCardDistribution (string[] PlayerName, string[] cards) {
		if(cards == null) {
			return;
		}
		string[] card = new string[3];
		for(int i = 0; i < cards.Length; i++) {
			string temp = cards[i];
			card = temp.Split(',');

			if(card[0] != "-1" && !string.IsNullOrEmpty(card[0])) {
				for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
					if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf && SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName == PlayerName[i]) {
						// Packed players keep their cards hidden. Other players' face-down cards
						// are then removed, while for the local player the cards loader is hidden
						// instead.
						if(SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().IsPlayerPaked == false) {
							SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().PlayShowCardsAnnimation(card, false);
						}
						if(PlayerName[i] != MyInfo.My_UserName) {
							SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().HideHiddenCards();
						} else {
							if(CardsLoader != null) {
								CardsLoader.SetActive(false);
							}
						}
					}
				}
			}
		}
		// Runs only on the first distribution after a restart: the start image shows for 3
		// seconds, then PlayCardsAnnim deals the seats.
		if(ShowDistributionCardPopUp) {
			ShowDistributionCardPopUp = false;
			StartCoroutine(StartingGameImageAnim());
		}
	}

	/// <summary>
	/// Chain: the boot image shows for 3 seconds, CollectingBootAmount animates the chips, and the
	/// pot label is updated after a delay of 1.0.
	/// </summary>
	public void PlayBootAmountNotification (string[] playersNameForBoot, double bootAmt) {
		StartCoroutine(CollectingBootImageAnim(playersNameForBoot, bootAmt));
	}

	/// <summary>
	/// All three tweens last 0.3 and overwrite posAnim in turn; both card groups start from
	/// playingPLayerCards' current position.
	/// </summary>
	IEnumerator PackAnimation () {
		blackBg.gameObject.SetActive(true);
		posAnim = new Interpolate.Position(playingPLayerCards, playingPLayerCards.position, fromBottomAnchor.position, 0.3f, false);
		posAnim = new Interpolate.Position(playingPLayerCardsShow, playingPLayerCards.position, fromBottomAnchor.position, 0.3f, false);
		packButton.gameObject.SetActive(true);
		posAnim = new Interpolate.Position(packButton, fromBottomAnchor.position, packButtonPos.position, 0.3f, false);
		yield return new WaitForSeconds(0.3f);
	}

	public void OnSideShowButtonClick () {
		StartCoroutine(SideShowAnim());
	}

	/// <summary>
	/// Each pass moves sideShow to playingPlayerPos over 0.6, snaps it back to LeftPlayerPosition
	/// and starts a fresh copy of itself, so the motion repeats with no flag to end it.
	/// </summary>
	IEnumerator SideShowAnim () {
		posAnim = new Interpolate.Position(sideShow, sideShow.position, playingPlayerPos.position, 0.6f, false);
		yield return new WaitForSeconds(0.6f);
		sideShow.position = LeftPlayerPosition.position;
		StartCoroutine(SideShowAnim());
	}

	/// <summary>
	/// The screen scales in over 1 second, then after a 2-second wait the bottom bar slides in.
	/// </summary>
	IEnumerator GameScreenAnimaton () {
		scaleAnim = new Interpolate.Scale(gameplayScreen, Vector3.zero, Vector3.one, 1f);
		scaleAnim.curve = animCurveGameplayScreen;
		yield return new WaitForSeconds(2);
		StartCoroutine(BottomAnchorAnim());
	}

	IEnumerator BottomAnchorAnim () {
		bottomAnchor.gameObject.SetActive(true);
		posAnim = new Interpolate.Position(bottomAnchor, fromBottomAnchor.position, toBottomAnchor.position, 1, false);
		yield return new WaitForSeconds(3);
	}

	public void SwitchTablebuttonClick () {
		Teen_Patti.teen_patti.SwitchTable();
	}

	public void onBackNuttonClick () {
		StartCoroutine(MenuAnim());
	}

	/// <summary>
	/// The menu scales in over 0.6 with animCurveMenu; nothing runs after the wait.
	/// </summary>
	IEnumerator MenuAnim () {
		scaleAnim = new Interpolate.Scale(MenuPopUp, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveMenu;
		yield return new WaitForSeconds(0.6f);
	}
	public string x = "Done";
	/// <summary>
	/// Sound state is stored only by whether the "On" key exists (set for on, removed for off); the
	/// stored value itself is never read here.
	/// </summary>
	public void OnSoundButtonClick () {
		// The saved state follows whichever button is active at the moment of the click, and
		// LobbyAnimation.on is kept in step with it.
		if(onButtton.activeSelf) {
			PlayerPrefs.SetString("On", x);
			LobbyAnimation.on = true;
		} else {
			PlayerPrefs.DeleteKey("On");
			LobbyAnimation.on = false;
		}
	}

	/// <summary>
	/// Called from OnEnable so the on and off buttons match the saved state; exactly one of them is
	/// left active.
	/// </summary>
	public void setSoundButton () {
		if(PlayerPrefs.HasKey("On")) {
			onButtton.SetActive(true);
			offButtton.SetActive(false);
		} else {
			offButtton.SetActive(true);
			onButtton.SetActive(false);
		}
	}


	public void OnExitToLobbyClick () {
		// The loader text is set before Logout so it shows while the move to the lobby is in
		// progress.
		HandleLoder(true, "Moving to lobby");
		Teen_Patti.teen_patti.Logout();
	}


	private void PlayerOnTable (int numberOfPlayer) {

	}

	private void PlayCardsAnnim () {

		// Checks only the first five seat children, so the container needs at least five; one
		// distribution sound plays per active playing seat, and only the local seat also enables
		// the see button.
		for(int cardNo = 0; cardNo < 5; cardNo++) {
			if(SeatContainer.transform.GetChild(cardNo).gameObject.activeSelf && SeatContainer.transform.GetChild(cardNo).GetComponent<SeatInfo>().PlayerType) {
				AudioPlayer.PlaySFX("CardsDistribution");
				if(SeatContainer.transform.GetChild(cardNo).GetComponent<SeatInfo>().SetPlayerName == MyInfo.My_UserName) {
					seeButton.SetActive(true);
					StartCoroutine(SeatContainer.transform.GetChild(cardNo).GetComponent<SeatInfo>().CardAnimation());
				} else {
					StartCoroutine(SeatContainer.transform.GetChild(cardNo).GetComponent<SeatInfo>().CardAnimation());
				}
			}
		}
	}

	/// <summary>
	/// Flips the show cards one at a time, 0.5 each. cards needs at least showCards.Length entries
	/// that parse as int, which are turned into sprites by CardManagerScript.
	/// </summary>
	IEnumerator CardSeeAnimation (string[] cards) {
		for(int i = 0; i < cards.Length; i++) {

		}

		for(int i = 0; i < showCards.Length; i++) {
			showCards[i].GetComponent<Image>().sprite = CardManagerScript.instance.getCardSprite(int.Parse(cards[i]));
			showCards[i].gameObject.SetActive(true);
			rotateAnim = new Interpolate.Eulers(showCards[i], fromShowCards[i].rotation.eulerAngles, showCards[i].rotation.eulerAngles, 0.5f, false);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// The pot is the global Teen_Patti.getBootAMount times the number of seated names in the list,
	/// not the bootAmt parameter. For example a boot of 100 and four seated names sets the pot to
	/// 400 after 1.0; listed names without a seat are not counted.
	/// </summary>
	private void CollectingBootAmount (string[] playersNameForBoot, double bootAmt) {
		int requiredForCalc = 0;
		playersNameListForBoot.Clear();
		playersNameListForBoot.AddRange(playersNameForBoot);
		for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
			if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf && playersNameListForBoot.Contains(SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName)) {
				SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().PlayBootCollectionAnim(toMid.position, bootAmt);
				requiredForCalc++;
			}
		}
		Delayed.Function<double>(UpdatePotAmount, ((Teen_Patti.getBootAMount * requiredForCalc)), 1.0f);
	}

	/// <summary>
	/// An amount of 0 hides the label; any other value shows it as plain ToString text.
	/// </summary>
	public void UpdatePotAmount (double amount) {
		potAmount.text = amount.ToString();
		potAmount.gameObject.SetActive(amount != 0);
	}

	/// <summary>
	/// Messages stay for 3 seconds unless changeTime is set, in which case time is used; the
	/// scale-in takes half of that time. A later message keeps the popup for its own time.
	/// </summary>
	IEnumerator ShowMessage (string message, bool changeTime, float time) {
		float msgTime = 3.0f;
		if(changeTime) {
			msgTime = time;
		}
		MessagePopUp.gameObject.SetActive(true);
		Message.text = message;
		scaleAnim = new Interpolate.Scale(MessagePopUp, Vector3.zero, Vector3.one, msgTime / 2);
		yield return new WaitForSeconds(msgTime);
		// The popup is hidden only if no newer message replaced the text in the meantime, so an
		// older coroutine cannot close a newer message early.
		if(Message.text == message) {
			MessagePopUp.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The boot image scales in over 1.5 and stays for 3 seconds in total before the chip
	/// collection starts.
	/// </summary>
	IEnumerator CollectingBootImageAnim (string[] playersNameForBoot, double bootAmt) {
		collectingBootImage.gameObject.SetActive(true);
		collectingBootAmt.text = bootAmt.ToString();
		scaleAnim = new Interpolate.Scale(collectingBootImage, Vector3.zero, Vector3.one, 1.5f);
		yield return new WaitForSeconds(3);
		collectingBootImage.gameObject.SetActive(false);
		CollectingBootAmount(playersNameForBoot, bootAmt);
	}

	/// <summary>
	/// Same timing as the boot image: scale in over 1.5, hold for 3 seconds, then hide and deal
	/// cards to the seats.
	/// </summary>
	IEnumerator StartingGameImageAnim () {
		startGameImage.gameObject.SetActive(true);
		scaleAnim = new Interpolate.Scale(startGameImage, Vector3.zero, Vector3.one, 1.5f);
		yield return new WaitForSeconds(3);
		startGameImage.gameObject.SetActive(false);
		PlayCardsAnnim();
	}

	//Setting
	public void settingButtonClick () {
		StartCoroutine(SettingPopUp());
	}

	/// <summary>
	/// This and the matching popup coroutines below scale in over 0.6 with their own curve; the 0.2
	/// wait ends the coroutine before the tween finishes, and nothing follows it.
	/// </summary>
	IEnumerator SettingPopUp () {
		scaleAnim = new Interpolate.Scale(settingScreen, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveSetting;
		yield return new WaitForSeconds(0.2f);
	}
	//Rate Me
	public void RateMeButtonClick () {
		StartCoroutine(RateMePopUp());
	}

	IEnumerator RateMePopUp () {
		scaleAnim = new Interpolate.Scale(ratePopUp, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveRatePopUp;
		yield return new WaitForSeconds(0.2f);
	}
	//About
	public void AboutButtonClick () {
		StartCoroutine(AboutPopUp());
	}

	IEnumerator AboutPopUp () {
		scaleAnim = new Interpolate.Scale(aboutPopUp, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveAboutPopUp;
		yield return new WaitForSeconds(0.2f);
	}
	//Table Info
	public void TableInfoButtonClick () {
		StartCoroutine(TableInfoAnim());
	}

	IEnumerator TableInfoAnim () {
		scaleAnim = new Interpolate.Scale(tableInfo, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveTableInfo;
		yield return new WaitForSeconds(0.2f);
	}
	//Store
	public void StoreButtonClick () {
		StartCoroutine(StoreAnim());
		// The store is filled from the shop response cached on Teen_Patti.teen_patti, so it needs
		// no new request when opened.
		StoreScreen.instance.InItializeComponent(Teen_Patti.teen_patti.ShopResponse);
	}

	IEnumerator StoreAnim () {
		scaleAnim = new Interpolate.Scale(storePopUP, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveStore;
		yield return new WaitForSeconds(0.2f);
	}
	//Chat
	public void ChatButtonClick () {
		StartCoroutine(ChatAnim());
	}

	IEnumerator ChatAnim () {
		scaleAnim = new Interpolate.Scale(ChatPopUp, Vector3.zero, Vector3.one, 0.6f);
		scaleAnim.curve = animCurveChat;
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// Seat 0 is the local player by construction in AssignPlayersInfo. The local-turn branch does
	/// not depend on i: the first pass opens the popup, the next one finds it open, hides the table
	/// info or refreshes the options, and returns.
	/// </summary>
	public void ShowTurn (SFSObject dataObject) {

		for(int i = 0; i < SeatContainer.transform.childCount; i++) {

			// This check does not depend on i; on the local player's turn every pass takes this
			// branch, and the first return ends the loop.
			if(MyInfo.My_UserName.Equals(dataObject.GetUtfString("whoseTurn"))) {
				if(SeatContainer.transform.GetChild(0).gameObject.activeSelf) {
					// While a side-show request popup is open, turn updates for the local player
					// are ignored.
					if(SideShowPopUp.activeSelf) {
						return;
					}
					if(My_Turn_PopUp.activeSelf) {
						if(TableInfo_Handler.activeSelf) {
							TableInfo_Handler.SetActive(false);
							return;
						} else {
							// Betting options are rebuilt only when the blind state has changed;
							// otherwise UpdateBetting below just refreshes the existing options.
							if(IsBlindPlayer != dataObject.GetBool("isBlindPlayer")) {
								IsBlindPlayer = dataObject.GetBool("isBlindPlayer");
								switch(TableType) {
									case "Classic":
										// Classic and tournament pass maxBlind and minBlind for
										// blind players and maxChaal and minChaal otherwise, with
										// no blind array. no_limit passes 0 for both limits and
										// the server's "blind" array instead.
										if(dataObject.GetBool("isBlindPlayer")) {
											My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
												dataObject.GetBool("canSideShow"),
												dataObject.GetDouble("maxBlind"),
												dataObject.GetBool("canBet"),
												dataObject.GetBool("minBlindAllowed"),
												dataObject.GetBool("canShow"),
												dataObject.GetDouble("minBlind"),
												dataObject.GetBool("maxBlindAllowed"),
												dataObject.GetBool("isBlindPlayer"),
												null,
												TableType,
												SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,
												MaxBetAmount,
												dataObject.GetBool("canforcedShow"));
										} else {
											My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
												dataObject.GetBool("canSideShow"),
												dataObject.GetDouble("maxChaal"),
												dataObject.GetBool("canBet"),
												dataObject.GetBool("minChaalAllowed"),
												dataObject.GetBool("canShow"),
												dataObject.GetDouble("minChaal"),
												dataObject.GetBool("maxChaalAllowed"),
												dataObject.GetBool("isBlindPlayer"),
												null,
												TableType,
												SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,
												MaxBetAmount,
												dataObject.GetBool("canforcedShow"));
										}
										break;
									case "no_limit":
										if(dataObject.GetBool("isBlindPlayer")) {
											My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
												dataObject.GetBool("canSideShow"),
												0,
												dataObject.GetBool("canBet"),
												dataObject.GetBool("minBlindAllowed"),
												dataObject.GetBool("canShow"),
												0,
												dataObject.GetBool("maxBlindAllowed"),
												dataObject.GetBool("isBlindPlayer"),
												dataObject.GetDoubleArray("blind"),
												TableType,
												SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,
												MaxBetAmount,
												dataObject.GetBool("canforcedShow"));
										} else {
											My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
												dataObject.GetBool("canSideShow"),
												0,
												dataObject.GetBool("canBet"),
												dataObject.GetBool("minChaalAllowed"),
												dataObject.GetBool("canShow"),
												0,
												dataObject.GetBool("maxChaalAllowed"),
												dataObject.GetBool("isBlindPlayer"),
												dataObject.GetDoubleArray("blind"),
												TableType,
												SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,
												MaxBetAmount,
												dataObject.GetBool("canforcedShow"));
										}
										break;
									case "tournament":
										if(dataObject.GetBool("isBlindPlayer")) {
											My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
												dataObject.GetBool("canSideShow"),
												dataObject.GetDouble("maxBlind"),
												dataObject.GetBool("canBet"),
												dataObject.GetBool("minBlindAllowed"),
												dataObject.GetBool("canShow"),
												dataObject.GetDouble("minBlind"),
												dataObject.GetBool("maxBlindAllowed"),
												dataObject.GetBool("isBlindPlayer"),
												null,
												TableType,
												SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,
												MaxBetAmount,
												dataObject.GetBool("canforcedShow"));
										} else {
											My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
												dataObject.GetBool("canSideShow"),
												dataObject.GetDouble("maxChaal"),
												dataObject.GetBool("canBet"),
												dataObject.GetBool("minChaalAllowed"),
												dataObject.GetBool("canShow"),
												dataObject.GetDouble("minChaal"),
												dataObject.GetBool("maxChaalAllowed"),
												dataObject.GetBool("isBlindPlayer"),
												null,
												TableType,
												SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,
												MaxBetAmount,
												dataObject.GetBool("canforcedShow"));
										}
										break;
								}
							}
							My_Turn_PopUp.GetComponent<TurnHandler>().UpdateBetting(dataObject.GetBool("isBlindPlayer"));
							return;
						}
					}
					// Vibration happens only when the popup is first opened for this turn, not on
					// later refreshes while it is already open.
					if(MyInfo.IsVibrationOn)
						Handheld.Vibrate();
					My_Turn_PopUp.SetActive(true);
					SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().PlayTurnAnniamtion();
					IsBlindPlayer = dataObject.GetBool("isBlindPlayer");
				}

				// Reached after the popup has just been opened, or when seat 0 is inactive, in
				// which case options are built without the popup or animation. A TableType other
				// than the three cases builds no options.
				switch(TableType) {
					case "Classic":
						if(dataObject.GetBool("isBlindPlayer")) {
							My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
								dataObject.GetBool("canSideShow"),
								dataObject.GetDouble("maxBlind"), dataObject.GetBool("canBet"), dataObject.GetBool("minBlindAllowed"), dataObject.GetBool("canShow"),
								dataObject.GetDouble("minBlind"), dataObject.GetBool("maxBlindAllowed"), dataObject.GetBool("isBlindPlayer"),
								null, TableType, SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,MaxBetAmount,
								dataObject.GetBool("canforcedShow"));
						} else {
							My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
								dataObject.GetBool("canSideShow"),
								dataObject.GetDouble("maxChaal"), dataObject.GetBool("canBet"), dataObject.GetBool("minChaalAllowed"), dataObject.GetBool("canShow"),
								dataObject.GetDouble("minChaal"), dataObject.GetBool("maxChaalAllowed"), dataObject.GetBool("isBlindPlayer"),
								null, TableType, SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,MaxBetAmount,
								dataObject.GetBool("canforcedShow"));
						}
						break;
					case "no_limit":
						if(dataObject.GetBool("isBlindPlayer")) {
							My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
								dataObject.GetBool("canSideShow"),
								0, dataObject.GetBool("canBet"), dataObject.GetBool("minBlindAllowed"), dataObject.GetBool("canShow"),
								0, dataObject.GetBool("maxBlindAllowed"), dataObject.GetBool("isBlindPlayer"),
								dataObject.GetDoubleArray("blind"), TableType, SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,MaxBetAmount,
								dataObject.GetBool("canforcedShow"));
						} else {
							My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
								dataObject.GetBool("canSideShow"),
								0, dataObject.GetBool("canBet"), dataObject.GetBool("minChaalAllowed"), dataObject.GetBool("canShow"),
								0, dataObject.GetBool("maxChaalAllowed"), dataObject.GetBool("isBlindPlayer"),
								dataObject.GetDoubleArray("blind"), TableType, SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,MaxBetAmount,
								dataObject.GetBool("canforcedShow"));
						}
						break;
					case "tournament":
						if(dataObject.GetBool("isBlindPlayer")) {
							My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
								dataObject.GetBool("canSideShow"),
								dataObject.GetDouble("maxBlind"), dataObject.GetBool("canBet"), dataObject.GetBool("minBlindAllowed"), dataObject.GetBool("canShow"),
								dataObject.GetDouble("minBlind"), dataObject.GetBool("maxBlindAllowed"), dataObject.GetBool("isBlindPlayer"),
								null, TableType, SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,MaxBetAmount,
								dataObject.GetBool("canforcedShow"));
						} else {
							My_Turn_PopUp.GetComponent<TurnHandler>().ShowBettingOptions(
								dataObject.GetBool("canSideShow"),
								dataObject.GetDouble("maxChaal"), dataObject.GetBool("canBet"), dataObject.GetBool("minChaalAllowed"), dataObject.GetBool("canShow"),
								dataObject.GetDouble("minChaal"), dataObject.GetBool("maxChaalAllowed"), dataObject.GetBool("isBlindPlayer"),
								null, TableType, SeatContainer.transform.GetChild(0).GetComponent<SeatInfo>().SetPlayerAmount,MaxBetAmount,
								dataObject.GetBool("canforcedShow"));
						}
						break;
				}

			} else if(SeatContainer.transform.GetChild(i).gameObject.activeSelf && SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("whoseTurn"))) {
				TurnHandler.canEnableBettingOptions = true;
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayTurnAnniamtion();
			}
		}
	}
	bool IsTurnEndingSoundPlaying;

	public void HandlePlayerBet (SFSObject dataObject) {

		// Stop Turn Sound
		IsTurnEndingSoundPlaying = false;
		// The running sound effect is stopped only for Chaal and Blind bets; other bet options
		// leave it playing.
		if(dataObject.GetUtfString("betOptions") == "Chaal" || dataObject.GetUtfString("betOptions") == "Blind") {
			AudioPlayer.StopSFX();
		}
		// For a pack, every active seat with the placer's exact name plays the pack animation and
		// is marked packed, which PlayCardDistribution later checks so no cards are shown for it.
		if(dataObject.GetBool("packed")) {
			ShowMessagePopUp("Player " + dataObject.GetUtfString("placedByName") + " " + dataObject.GetUtfString("betOptions"), false, 0);
			for(int i = 0; i < SeatContainer.transform.childCount; i++) {
				if(SeatContainer.transform.GetChild(i).gameObject.activeSelf) {
					if(MyInfo.My_UserName == dataObject.GetUtfString("placedByName")) {
					}
					if(SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("placedByName"))) {
						SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayPlayerPackAnnimation(dataObject.GetUtfString("betOptions"));
						SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().IsPlayerPaked = true;
						SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().UpdatePlayerStatus(dataObject.GetUtfString("betOptions"), FormattedString.FromDouble(dataObject.GetDouble("bet"), false, false));
					}
				}
			}
		} else {
			for(int i = 0; i < SeatContainer.transform.childCount; i++) {
				if(SeatContainer.transform.GetChild(i).gameObject.activeSelf && SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("placedByName"))) {
					if(MyInfo.My_UserName == dataObject.GetUtfString("placedByName")) {
						// Only the local player's own bet hides the betting loaders.
						for(int j = 0; j < BettingLoader.Length; j++) {
							if(BettingLoader[j] != null) {
								BettingLoader[j].SetActive(false);
							}
						}
					}
					SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayBootCollectionAnim(toMid.position, dataObject.GetDouble("bet"));
					// The new balance comes from playersAmount at the placer's index in
					// playerNames, which are parallel; if the name is not found the seat amount
					// stays unchanged.
					for(int playerNo = 0; playerNo < dataObject.GetUtfStringArray("playerNames").Length; playerNo++) {
						if(dataObject.GetUtfStringArray("playerNames")[playerNo].Equals(dataObject.GetUtfString("placedByName"))) {
							SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerAmount = dataObject.GetDoubleArray("playersAmount")[playerNo];
						}
					}
					SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().UpdatePlayerStatus(dataObject.GetUtfString("betOptions"), FormattedString.FromDouble(dataObject.GetDouble("bet"), false, false));

				}
			}
		}
		// After the chip animation time, the pot label shows PotAmt, which this method does not
		// change.
		Delayed.Function(ShowCollectedAmount, MyInfo.BootCollectionTime);
	}

	public void HandleSideShowResponse (SFSObject dataObject) {
		// A normal side show records both names for the result handler, shows the request popup to
		// the receiver and a message to everyone else, then loops the image between the two seats.
		// This message uses the key spelling "recieverName".
		if(dataObject.GetBool("isForcedSideShow") == false) {
			StopSideShowAnimation = false;
			SenderName = dataObject.GetUtfString("senderName");
			ReceiverName = dataObject.GetUtfString("recieverName");
			if(MyInfo.My_UserName.Equals(dataObject.GetUtfString("recieverName"))) {
				SideShowPopUp.SetActive(true);
				SideShowPopUp.GetComponent<SideShowPopUp>().ShowSideShow(dataObject.GetInt("senderId"), dataObject.GetInt("recieverId"), dataObject.GetInt("requestId"), dataObject.GetUtfString("senderName") + " is asking for side show?", dataObject.GetInt("turnTime"));
			} else {
				ShowMessagePopUp(dataObject.GetUtfString("senderName") + " requested " + dataObject.GetUtfString("recieverName") + " for side show", false, 0);
			}

			// A participant with no active seat keeps the zero vector, so the image animates to or
			// from the world origin.
			Vector3 senderPosition = new Vector3(0, 0, 0), receiverPosition = new Vector3(0, 0, 0);
			//Get sender and receiver position
			for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
				if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf) {
					if(SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("senderName"))) {
						senderPosition = SeatContainer.transform.GetChild(seatNo).position;
					}
					if(SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("recieverName"))) {
						receiverPosition = SeatContainer.transform.GetChild(seatNo).position;
					}
				}
			}
			StartSideShowAnnimation(senderPosition, receiverPosition);
		} else {
			// Forced side show: the sender's seat animates toward the receiver's BulletDes; if the
			// receiver is not seated, BulletTransform stays null and is passed as such.
			SenderName = dataObject.GetUtfString("senderName");
			ReceiverName = dataObject.GetUtfString("recieverName");
			Transform BulletTransform = null;
			for(int i = 0; i < SeatContainer.transform.childCount; i++) {
				if(SeatContainer.transform.GetChild(i).gameObject.activeSelf && SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("recieverName"))) {
					BulletTransform = SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().BulletDes;
				}
			}
			for(int i = 0; i < SeatContainer.transform.childCount; i++) {
				if(SeatContainer.transform.GetChild(i).gameObject.activeSelf && SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("senderName"))) {
					SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayForceSideShow(BulletTransform);
				}
			}
		}
	}

	/// <summary>
	/// Written by HandleSideShowResponse and read by HandleShideSHowAcceptOrRejectResponse, so a
	/// result message depends on an earlier request to name the players.
	/// </summary>
	string SenderName, ReceiverName;
	/// <summary>
	/// Setting the flag makes the side-show loop end itself on its next pass; the result is shown
	/// on the receiver's seat only.
	/// </summary>
	public void HandleShideSHowAcceptOrRejectResponse (SFSObject dataObject) {
		SideShowPopUp.SetActive(false);
		StopSideShowAnimation = true;

		if(dataObject.GetBool("requestType")) {
			ShowMessagePopUp(ReceiverName + " accepted " + SenderName + " for side show", false, 0);
		} else {
			ShowMessagePopUp(ReceiverName + " rejected " + SenderName + " for side show", false, 0);
		}
		for(int i = 0; i < SeatContainer.transform.childCount; i++) {
			if(SeatContainer.transform.GetChild(i).gameObject.activeSelf && SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(ReceiverName)) {
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().ShowSideShowRqstResult(dataObject.GetBool("requestType"));
			}
		}
	}

	/// <summary>
	/// Only the two participants see the cards. Each side fills a three-element array, so at most
	/// three cards fit, and the forced flag is passed only for the receiver's seat. This message
	/// reads "receiverName", spelled differently from the request message.
	/// </summary>
	public void Show_SideShow_Cards (SFSObject dataObject, bool isforceSideShow) {
		for(int i = 0; i < dataObject.GetIntArray("senderCards").Length; i++) {
		}

		for(int i = 0; i < dataObject.GetIntArray("receiverCards").Length; i++) {
		}

		if(MyInfo.My_UserName == dataObject.GetUtfString("senderName")
		   || MyInfo.My_UserName == dataObject.GetUtfString("receiverName")) {
			for(int i = 0; i < SeatContainer.transform.childCount; i++) {
				if(SeatContainer.transform.GetChild(i).gameObject.activeSelf) {
					if(SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("senderName"))) {
						string[] card = new string[3];
						for(int j = 0; j < dataObject.GetIntArray("senderCards").Length; j++) {
							card[j] = dataObject.GetIntArray("senderCards")[j].ToString();
						}
						SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayShowCardsAnnimation(card, false);
					} else if(SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().SetPlayerName.Equals(dataObject.GetUtfString("receiverName"))) {
						string[] card = new string[3];
						for(int j = 0; j < dataObject.GetIntArray("receiverCards").Length; j++) {
							card[j] = dataObject.GetIntArray("receiverCards")[j].ToString();
						}
						SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().PlayShowCardsAnnimation(card, isforceSideShow);
					}
				}
			}
		}

	}

	/// <summary>
	/// Brings the table info back; ShowTurn hides it again on a later refresh of the local turn.
	/// The turn animation stops on every active seat.
	/// </summary>
	public void HideTurnPopUp () {
		TableInfo_Handler.SetActive(true);
		My_Turn_PopUp.SetActive(false);
		for(int i = 0; i < SeatContainer.transform.childCount; i++) {
			if(SeatContainer.transform.GetChild(i).gameObject.activeSelf) {
				SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>().StopTurnAnniamtion();
			}
		}

	}

	/// <summary>
	/// The local player's own seen state is skipped here; other players are matched by exact name.
	/// </summary>
	public void AssignPlayerSeenStatus (string player) {
		if(player == MyInfo.My_UserName) {
			return;
		}
		for(int seatNo = 0; seatNo < SeatContainer.transform.childCount; seatNo++) {
			if(SeatContainer.transform.GetChild(seatNo).gameObject.activeSelf && SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().SetPlayerName.Equals(player)) {
				SeatContainer.transform.GetChild(seatNo).GetComponent<SeatInfo>().HandleSeenStatus(true);
			}
		}
	}

	/// <summary>
	/// Loads the scene by name, so a scene called "Lobby" must be included in the build for this to
	/// work.
	/// </summary>
	public void OnClickOkOFForceFullyLogOut () {
		SceneManager.LoadScene("Lobby");
	}

}

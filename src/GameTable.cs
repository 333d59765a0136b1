/*
 * Runs the client side of a card table. It listens for server extension responses and updates
 * seats, pot, community cards and the discard-round indicator from them. It also sends the local
 * player's join, bet, discard, sit-out and logout requests. OnExtensionResponseReceived routes
 * each response to a handler, and most handlers find seats by username in playersSeats, which
 * HandlePlayersInfo rebuilds on every players message. userMadeHisTurn and
 * intialCardsDistributionDisplayed carry state between messages. ShowTableCards stops and clears
 * any running card animation before drawing a new set, so a new set may arrive mid-animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameTable : MonoBehaviour
{
	/// <summary>
	/// Zone that StartGame switches to before it joins the requested room.
	/// </summary>
	public static string zone = "Tpatti_Game";

	public GameRoom gameRoom;

	[Header("Table related")]
	public GameTable.Info gameInfo;

	public Text totalPotText;

	public Transform topAnchor;

	public Transform potIndicator;

	public Transform tableCardsParent;

	public Text discardTurnRoundIndicator;

	public Text combinationsIndicator;

	public GameObject waitingForPlayersMessage;

	[Header("Main Player related")]
	public GameTable.MyState myCurrentState;

	/// <summary>
	/// The local player's own seat. HandlePlayersInfo puts this seat at the local player's server
	/// index instead of a pooled one.
	/// </summary>
	public GameSeat mySeat;

	public GameObject[] asPlayerElements;

	public GameObject asSpectatorElements;

	public GameObject roomJackpotIndicator;

	[Header("Other Players related")]
	public GameSeat[] playersSeats;

	/// <summary>
	/// Holds seat layouts, each with slot children. HandlePlayersInfo despawns pooled seats from
	/// every slot of every layout, then spawns opponents into the layout chosen by layoutRef.
	/// </summary>
	public Transform playersHolder;

	/// <summary>
	/// One-based seat number chosen in TakeSeat, and reused when HandleGetBalance sends JoinIn
	/// again. It is -1 until a seat is tapped.
	/// </summary>
	private int desiredSeat = -1;

	private int layoutRef;

	/// <summary>
	/// False after Info and GameRestarted, and true after the first PlayerCards message. It lets
	/// HandlePlayerCards tell the initial deal from later card updates.
	/// </summary>
	private bool intialCardsDistributionDisplayed;

	/// <summary>
	/// Set by postTurn once the local player acts, and cleared by PlayerBet and GameAndPlayersInfo.
	/// While set, a TurnStatus for the local seat is ignored.
	/// </summary>
	private bool userMadeHisTurn;

	/// <summary>
	/// Runs AnimateTableCards_c. crsPerCard holds the per-card flips it starts, so ShowTableCards
	/// can stop them all.
	/// </summary>
	private Coroutine crMain;

	private Coroutine[] crsPerCard;

	/// <summary>
	/// Player names from the latest GameAndPlayersInfo. The previous list is kept in oldPlayersName
	/// so new arrivals can be told apart.
	/// </summary>
	private List<string> newPlayersName = new List<string>();

	private List<string> oldPlayersName = new List<string>();

	private void OnApplicationQuit()
	{
		// LeaveGame only shows a confirmation popup. The logout request, logout and disconnect
		// below are sent without waiting for that popup.
		this.LeaveGame();
		SFSObject data = new SFSObject();
		SFS.SendExtensionRequest("LogoutUser", data);
		SFS.Logout(null, null);
		SFS.Disconnect(null, null);
	}

	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled table gets no server responses.
		SFS.ExtensionResponseReceived += this.OnExtensionResponseReceived;
	}

	private void OnDisable()
	{
		SFS.ExtensionResponseReceived -= this.OnExtensionResponseReceived;
	}

	/// <summary>
	/// Maps each response name to its handler. Place3Cards, Place4Cards and Place5Cards all go to
	/// HandleTableCards, and names not listed are ignored.
	/// </summary>
	private void OnExtensionResponseReceived(string _extName, SFSObject _dataObject)
	{
		switch (_extName)
		{
		case "GetBalance":
			this.HandleGetBalance(_dataObject);
			break;
		case "Info":
			this.HandleInfo(_dataObject);
			break;
		case "JoinIn":
			this.HandleJoinIn(_dataObject);
			break;
		default:
			if (_extName != null)
			{
				if (!(_extName == "GameAndPlayersInfo"))
				{
					if (!(_extName == "PlayersInfo"))
					{
						if (!(_extName == "AnteDeducted"))
						{
							if (!(_extName == "Blind"))
							{
								if (!(_extName == "UpdateAmountOfUser"))
								{
									if (!(_extName == "TurnStatus"))
									{
										if (!(_extName == "PlayerCards"))
										{
											if (!(_extName == "PlayerBet"))
											{
												if (!(_extName == "PlayerCombination"))
												{
													if (!(_extName == "Place3Cards"))
													{
														if (!(_extName == "Place4Cards"))
														{
															if (!(_extName == "DiscardTurnStatus"))
															{
																if (!(_extName == "BadugiDiscardedCards"))
																{
																	if (!(_extName == "DiscardingRoundOver"))
																	{
																		if (!(_extName == "Place5Cards"))
																		{
																			if (!(_extName == "BettingRoundIsOver"))
																			{
																				if (!(_extName == "Winner"))
																				{
																					if (!(_extName == "GameRestarted"))
																					{
																						if (!(_extName == "LogoutUser"))
																						{
																							return;
																						}
																						this.HandleLogoutUser(_dataObject);
																					}
																					else
																					{
																						this.HandleGameRestarted(_dataObject);
																					}
																				}
																				else
																				{
																					this.HandleWinner(_dataObject);
																				}
																			}
																			else
																			{
																				this.HandleBettingRoundOver(_dataObject);
																			}
																		}
																		else
																		{
																			this.HandleTableCards(_dataObject);
																		}
																	}
																	else
																	{
																		this.HandleDiscardingRoundOver(_dataObject);
																	}
																}
																else
																{
																	this.HandleBadugiDiscardedCards(_dataObject);
																}
															}
															else
															{
																this.HandleDiscardTurnStatus(_dataObject);
															}
														}
														else
														{
															this.HandleTableCards(_dataObject);
														}
													}
													else
													{
														this.HandleTableCards(_dataObject);
													}
												}
												else
												{
													this.HandlePlayerCombination(_dataObject);
												}
											}
											else
											{
												this.HandlePlayerBet(_dataObject);
											}
										}
										else
										{
											this.HandlePlayerCards(_dataObject);
										}
									}
									else
									{
										this.HandleTurnStatus(_dataObject);
									}
								}
								else
								{
									this.HandleUpdateAmountOfUser(_dataObject);
								}
							}
							else
							{
								this.HandleBlind(_dataObject);
							}
						}
						else
						{
							this.HandleAnteDeducted(_dataObject);
						}
					}
					else
					{
						this.HandlePlayersInfo(_dataObject);
					}
				}
				else
				{
					this.HandlePlayersAndGameInfo(_dataObject);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Reply to a JoinIn attempt. If authenticated and the balance is enough, it repeats JoinIn
	/// with the table minimum as the stake.
	/// </summary>
	private void HandleGetBalance(SFSObject dataObject)
	{
		if (!dataObject.GetBool("authenticationStatus"))
		{
			return;
		}
		if (dataObject.GetBool("lowBal"))
		{
			Popup.Show("Can't Join the game. You don't have enough chips to play!", "Ok", Popup.Dismiss);
			return;
		}
		SFSObject data = new SFSObject();
		// The cast to int drops fractions before the value is stored as a double. For example, a
		// minAmount of 150.75 is sent as 150.
		data.PutDouble("gameAmt", (int)dataObject.GetDouble("minAmount"));
		data.PutInt("seatNumber", this.desiredSeat);
		SFS.SendExtensionRequest("JoinIn", data);
	}

	/// <summary>
	/// Applies the full table snapshot. The loading screen is hidden even when the result flag is
	/// false.
	/// </summary>
	private void HandleInfo(SFSObject dataObject)
	{
		this.gameRoom.HideLoadingScreen();
		if (!dataObject.GetBool("dbResult"))
		{
			return;
		}
		this.gameInfo.tableName = dataObject.GetUtfString("gameName");
		this.gameInfo.tableType = dataObject.GetUtfString("gameTableType");
		this.gameInfo.tableOwner = dataObject.GetUtfString("gameTableOwner");
		this.gameInfo.gameType = dataObject.GetUtfString("gameType");
		this.gameInfo.moneyType = dataObject.GetUtfString("moneyType");
		this.gameInfo.smallBlind = dataObject.GetDouble("smallBlind");
		this.gameInfo.bigBlind = dataObject.GetDouble("bigBlind");
		this.gameInfo.maxBettingTime = dataObject.GetInt("bettingTimer");
		// Resetting this makes the next PlayerCards message count as the initial deal.
		this.intialCardsDistributionDisplayed = false;
		for (int i = 0; i < this.mySeat.usernameTexts.Length; i++)
		{
			this.mySeat.usernameTexts[i].text = SFS.loggedInUsername;
		}
		for (int j = 0; j < this.mySeat.amountTexts.Length; j++)
		{
			this.mySeat.amountTexts[j].text = string.Empty;
		}
		// This order matters. HandlePlayersAndGameInfo clears the community cards with an empty
		// set, and HandleTableCards then draws the cards in the snapshot.
		this.HandlePlayersAndGameInfo(dataObject);
		this.HandleTableCards(dataObject);
	}

	public void HandleJoinIn(SFSObject dataObject)
	{
		if (!dataObject.GetBool("dbResult"))
		{
			return;
		}
	}

	/// <summary>
	/// Resets per-hand UI, rebuilds the seats and remembers who was seated before this message.
	/// </summary>
	private void HandlePlayersAndGameInfo(SFSObject dataObject)
	{
		this.userMadeHisTurn = false;
		this.ShowCombinations(false, string.Empty);
		this.roomJackpotIndicator.SetActive(false);
		this.HandlePlayersInfo(dataObject);
		this.ShowTableCards(new int[0]);
		this.discardTurnRoundIndicator.transform.parent.gameObject.SetActive(false);
		// A four-zero selection with index -1 clears every discard selection on the local seat.
		this.mySeat.UpdateCardsSelection(new int[4], -1);
		// If the message has no playersName array, the catch leaves newPlayersName empty. The next
		// message then treats every name as new.
		this.oldPlayersName = this.newPlayersName;
		this.newPlayersName = new List<string>();
		try
		{
			this.newPlayersName.AddRange(dataObject.GetUtfStringArray("playersName"));
		}
		catch
		{
		}
		float arrivalDelay = 0f;
		for (int i = 0; i < this.newPlayersName.Count; i++)
		{
			if (!string.IsNullOrEmpty(this.newPlayersName[i]) && !this.oldPlayersName.Contains(this.newPlayersName[i]))
			{
				arrivalDelay += 0.3f;
			}
		}
	}

	/// <summary>
	/// Rebuilds playersSeats from the server arrays and restyles every seat for dealer, folded and
	/// dealt state.
	/// </summary>
	private void HandlePlayersInfo(SFSObject dataObject)
	{
		if (dataObject.ContainsKey("cardsDistributed"))
		{
			// Without the key, the cardsDistributed value from the previous message is kept.
			this.gameInfo.cardsDistributed = dataObject.GetBool("cardsDistributed");
		}
		int myIndex = -1;
		int serverIndex = 0;
		int slot = 0;
		try
		{
			this.playersSeats = new GameSeat[dataObject.GetUtfStringArray("playersName").Length];
		}
		catch
		{
			this.playersSeats = new GameSeat[0];
		}
		// Starts as Spectator, and becomes Player only if a name equals the logged-in username.
		// The Spectator branch below then hides the player-only controls.
		this.myCurrentState = GameTable.MyState.Spectator;
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (dataObject.GetUtfStringArray("playersName")[i] == SFS.loggedInUsername)
			{
				this.UpdateMyState(GameTable.MyState.Player);
				myIndex = i;
			}
		}
		if (this.myCurrentState == GameTable.MyState.Spectator)
		{
			this.UpdateMyState(GameTable.MyState.Spectator);
		}
		// Returns every pooled seat in every layout slot before new ones are spawned. Two levels
		// are walked: layouts, then slots.
		for (int j = 0; j < this.playersHolder.childCount; j++)
		{
			for (int k = 0; k < this.playersHolder.GetChild(j).childCount; k++)
			{
				while (this.playersHolder.GetChild(j).GetChild(k).childCount > 0)
				{
					OPool.Despawn("seats", this.playersHolder.GetChild(j).GetChild(k).GetChild(0));
				}
			}
		}
		if (this.myCurrentState == GameTable.MyState.Player)
		{
			this.playersSeats[myIndex] = this.mySeat;
			this.playersSeats[myIndex].UpdateInfo(dataObject.GetUtfStringArray("playersName")[myIndex], dataObject.GetUtfStringArray("playersName")[myIndex], dataObject.GetIntArray("playersID")[myIndex], dataObject.GetDoubleArray("playersAmount")[myIndex], false);
		}
		serverIndex = myIndex;
		// Other players are placed relative to the local player. Starting just after our own index
		// and wrapping to 0 gives, for 5 names with us at index 2, server indexes 3,4,0,1 in
		// layout slots 0,1,2,3. As a spectator myIndex is -1, so indexes run 0..n-1 into slots 0..n-1.
		for (int l = 0; l < this.playersSeats.Length; l++)
		{
			if (l != myIndex)
			{
				serverIndex++;
				if (serverIndex >= this.playersSeats.Length)
				{
					serverIndex = 0;
				}
				if (!string.IsNullOrEmpty(dataObject.GetUtfStringArray("playersName")[serverIndex]))
				{
					// The pooled prefab is picked by the slot's object name with "Holdem" in
					// front. An empty name leaves this index null but still uses up a slot.
					this.playersSeats[serverIndex] = OPool.Spawn("seats", "Holdem" + this.playersHolder.GetChild(this.layoutRef).GetChild(slot).gameObject.name, Vector3.zero, this.playersHolder.GetChild(this.layoutRef).GetChild(slot), true, default(Vector3)).GetComponent<GameSeat>();
					this.playersSeats[serverIndex].UpdateInfo(dataObject.GetUtfStringArray("playersName")[serverIndex], dataObject.GetUtfStringArray("playersName")[serverIndex], dataObject.GetIntArray("playersID")[serverIndex], dataObject.GetDoubleArray("playersAmount")[serverIndex], false);
				}
				slot++;
			}
		}
		List<string> foldedPlayers = new List<string>();
		if (dataObject.GetUtfStringArray("foldedPlayers") != null)
		{
			foldedPlayers.AddRange(dataObject.GetUtfStringArray("foldedPlayers"));
		}
		for (int m = 0; m < foldedPlayers.Count; m++)
		{
			MonoBehaviour.print(foldedPlayers[m]);
		}
		// currentDealer comes from the last AnteDeducted. A seat with a negative id is styled like
		// a folded one.
		for (int n = 0; n < this.playersSeats.Length; n++)
		{
			if (this.playersSeats[n] != null)
			{
				this.playersSeats[n].UpdateChipsStack(0.0);
				this.playersSeats[n].SetAsWinner(false);
				if (this.playersSeats[n].id == this.gameInfo.currentDealer)
				{
					this.playersSeats[n].dealerIndicator.SetActive(true);
				}
				else
				{
					this.playersSeats[n].dealerIndicator.SetActive(false);
				}
				if (foldedPlayers.Contains(this.playersSeats[n].username) || this.playersSeats[n].id < 0)
				{
					this.playersSeats[n].SetOpacity(0.7f);
					this.playersSeats[n].UpdateCards(false, null, false, false, false, 0);
				}
				else
				{
					this.playersSeats[n].SetOpacity(1f);
					if (this.gameInfo.cardsDistributed)
					{
						// Two -1 values stand in for face-down cards when a hand is already in
						// progress.
						this.playersSeats[n].UpdateCards(true, new int[] { -1, -1 }, false, false, false, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Records the dealer for the next seat rebuild, and plays the start sound one second later.
	/// </summary>
	private void HandleAnteDeducted(SFSObject dataObject)
	{
		Delayed.Function(delegate()
		{
            AudioPlayer.PlaySFX("StartGame", 0f);
		}, 1f);
		this.gameInfo.currentDealer = dataObject.GetInt("whoIsDealer");
	}

	/// <summary>
	/// Seats are matched by username. The big blind's bet and chips appear 0.3 s after the small
	/// blind's, so the two posts are staggered.
	/// </summary>
	private void HandleBlind(SFSObject dataObject)
	{
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				if (this.playersSeats[i].username.Equals(dataObject.GetUtfString("smallBlindPlacedBy")))
				{
					this.playersSeats[i].UpdateBetAmount(dataObject.GetDouble("smallBlind"));
					this.playersSeats[i].UpdateChipsStack(dataObject.GetDouble("smallBlind"));
				}
				if (this.playersSeats[i].username.Equals(dataObject.GetUtfString("bigBlindPlacedBy")))
				{
					Delayed.Function<double>(this.playersSeats[i].UpdateBetAmount, dataObject.GetDouble("bigBlind"), 0.3f);
					Delayed.Function<double>(this.playersSeats[i].UpdateChipsStack, dataObject.GetDouble("bigBlind"), 0.3f);
				}
			}
		}
	}

	/// <summary>
	/// Shows the turn timer on the acting seat and clears it on the others. For the local seat it
	/// opens the bet buttons or fires an auto action.
	/// </summary>
	private void HandleTurnStatus(SFSObject dataObject)
	{
		string whoseTurn = dataObject.GetUtfString("whoseTurn");
		double currentBet = dataObject.GetDouble("currentBet");
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				if (this.playersSeats[i].username.Equals(whoseTurn))
				{
					// After the local player has acted, a repeated notice for the local seat is
					// ignored. The return ends the whole loop, so seats after this one are left as
					// they were.
					if (this.playersSeats[i] == this.mySeat && this.userMadeHisTurn)
					{
						return;
					}
					this.playersSeats[i].ShowTurn(true, dataObject.GetInt("counter"), dataObject.GetInt("bettingTimer"), currentBet);
					if (this.playersSeats[i] == this.mySeat)
					{
						this.mySeat.ShowTurnButtons(dataObject.GetBool("checkAllowed"), dataObject.GetBool("raiseAllowed"), dataObject.GetBool("isBet"), dataObject.GetDouble("minRaiseValue"), this.mySeat.amount, dataObject.GetDouble("currentBet"));
						// Auto call fires only when ShowBet is false. Auto check-or-fold checks
						// when checking is allowed and folds otherwise. Both end in postTurn,
						// which switches the toggles off.
						if (this.mySeat.autoCallOrRaise.isOn)
						{
							if (!dataObject.GetBool("ShowBet"))
							{
								this.Call();
							}
						}
						else if (this.mySeat.autoCheckOrFold.isOn)
						{
							if (dataObject.GetBool("checkAllowed"))
							{
								this.Check();
							}
							else
							{
								this.Fold();
							}
						}
					}
					else
					{
						// Auto controls stay on the local seat while another player is acting.
						this.mySeat.ShowAutoControls(true);
					}
				}
				else
				{
					this.playersSeats[i].ShowTurn(false, 0, 1, 0.0);
				}
			}
		}
	}

	/// <summary>
	/// Shows the label for the action just placed on the bettor's seat and clears it on all others.
	/// Clearing userMadeHisTurn lets the next TurnStatus for the local seat through.
	/// </summary>
	private void HandlePlayerBet(SFSObject dataObject)
	{
		this.userMadeHisTurn = false;
		double bet = dataObject.GetDouble("bet");
		string placedByName = dataObject.GetUtfString("placedByName");
		string label = string.Empty;
		string checkSoundSuffix = "F";
		string betOption = dataObject.GetUtfString("betOptions");
		// A null or unlisted option leaves the label empty. Only Check plays a sound, and
		// secondCheck picks the alternate clip.
		if (betOption != null)
		{
			if (!(betOption == "Check"))
			{
				if (!(betOption == "AllIn"))
				{
					if (!(betOption == "Call"))
					{
						if (!(betOption == "Raise"))
						{
							if (!(betOption == "Bet"))
							{
								if (betOption == "Fold")
								{
									label = "FOLD";
								}
							}
							else
							{
								label = "BET";
							}
						}
						else
						{
							label = "RAISE";
						}
					}
					else
					{
						label = "CALL";
					}
				}
				else
				{
					label = "ALL IN";
				}
			}
			else
			{
				label = "CHECK";
				if (dataObject.GetBool("secondCheck"))
				{
                    AudioPlayer.PlaySFX("CheckGood" + checkSoundSuffix, 0f);
				}
				else
				{
                    AudioPlayer.PlaySFX("Check" + checkSoundSuffix, 0f);
				}
			}
		}
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				if (this.playersSeats[i].username.Equals(placedByName))
				{
					this.playersSeats[i].ShowBet(true, label, bet);
					if (label == "FOLD")
					{
						this.playersSeats[i].SetOpacity(0.7f);
						this.playersSeats[i].UpdateCards(false, null, false, false, false, 0);
					}
				}
				else
				{
					this.playersSeats[i].ShowBet(false, string.Empty, 0.0);
				}
			}
		}
	}

	/// <summary>
	/// Applies hole cards for both the initial deal and discard replacements. BadugiDiscardedCards
	/// is also routed here.
	/// </summary>
	private void HandlePlayerCards(SFSObject dataObject)
	{
		if (dataObject.GetUtfStringArray("cards") != null)
		{
			string[] playersCards = dataObject.GetUtfStringArray("cards");
			// The cards array has one entry per seat with a positive id, in seat order. entry
			// moves on only for such seats, so it can lag behind i.
			int entry = 0;
			for (int i = 0; i < this.playersSeats.Length; i++)
			{
				if (this.playersSeats[i] != null && this.playersSeats[i].id > 0)
				{
					// Each entry is comma-separated, and a part that does not parse becomes 0. For
					// example, "12,x" becomes [12, 0].
					string[] parts = playersCards[entry].Split(',');
					int[] values = new int[parts.Length];
					for (int j = 0; j < parts.Length; j++)
					{
						try
						{
							values[j] = int.Parse(parts[j]);
						}
						catch
						{
							values[j] = 0;
						}
					}
					// A replacement result carries playerName and replacedCardCount. Only that
					// player's seat changes: the local seat shows real values, others get four
					// face-down cards.
					if (dataObject.ContainsKey("playerName") && dataObject.ContainsKey("replacedCardCount"))
					{
						if (this.playersSeats[i].username.Equals(dataObject.GetUtfString("playerName")))
						{
							this.playersSeats[i].UpdateCards(true, (!(this.playersSeats[i] == this.mySeat)) ? new int[]
							{
								-1,
								-1,
								-1,
								-1
							} : values, false, false, false, dataObject.GetInt("replacedCardCount"));
							this.playersSeats[i].ShowDiscardTurnStatus(false, 0, 0);
						}
					}
					else
					{
						int[] hidden = new int[values.Length];
						for (int k = 0; k < hidden.Length; k++)
						{
							hidden[k] = -1;
						}
						if (!this.intialCardsDistributionDisplayed)
						{
							// On the first deal, opponents get one -1 per card. The deal is
							// animated only if cards were not already out when the seat was built.
							this.playersSeats[i].UpdateCards(true, (!(this.playersSeats[i] == this.mySeat)) ? hidden : values, !this.gameInfo.cardsDistributed, true, false, 0);
						}
						else
						{
							this.playersSeats[i].UpdateCards(false, values, false, true, false, 0);
						}
					}
					// The deal sound plays once per dealt seat on a fresh deal.
					if (!this.intialCardsDistributionDisplayed && !this.gameInfo.cardsDistributed)
					{
						AudioPlayer.PlaySFX("DistributeCard", 0f);
					}
					entry++;
				}
			}
			this.intialCardsDistributionDisplayed = true;
		}
	}

	private void HandlePlayerCombination(SFSObject dataObject)
	{
		this.ShowCombinations(true, dataObject.GetUtfString("cardCombination"));
	}

	private void HandleTableCards(SFSObject dataObject)
	{
		this.ShowTableCards(dataObject.GetIntArray("communityCards"));
	}

	/// <summary>
	/// Shows the discard timer on the seat whose turn it is. The other seats get the timer hidden.
	/// </summary>
	private void HandleDiscardTurnStatus(SFSObject dataObject)
	{
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i])
			{
				if (this.playersSeats[i].username.Equals(dataObject.GetUtfString("whoseTurn")))
				{
					this.playersSeats[i].ShowDiscardTurnStatus(true, dataObject.GetInt("discardingTimer"), dataObject.GetInt("counter"));
				}
				else
				{
					this.playersSeats[i].ShowDiscardTurnStatus(false, 10, 0);
				}
			}
		}
		// The round banner is set up only when hidden, so it slides in once per discard round.
		// HandleDiscardingRoundOver hides it again.
		if (!this.discardTurnRoundIndicator.transform.parent.gameObject.activeSelf)
		{
			string roundName = string.Empty;
			int roundNo = dataObject.GetInt("roundNo");
			// Round 2 shows AFTERNOON and round 3 shows EVENING. Any other number shows MORNING.
			if (roundNo != 2)
			{
				if (roundNo != 3)
				{
					roundName = "MORNING";
				}
				else
				{
					roundName = "EVENING";
				}
			}
			else
			{
				roundName = "AFTERNOON";
			}
			this.discardTurnRoundIndicator.text = roundName;
			this.discardTurnRoundIndicator.transform.parent.gameObject.SetActive(true);
			// The banner slides from x = -700 to the centre, and the pot moves down to y = -75 to
			// make room.
			new Interpolate.Position(this.discardTurnRoundIndicator.transform.parent, new Vector3(-700f, 0f, 0f), Vector3.zero, 0.3f, true);
			new Interpolate.Position(this.potIndicator, this.potIndicator.localPosition, new Vector3(0f, -75f, 0f), 0.3f, true);
		}
	}

	private void HandleBadugiDiscardedCards(SFSObject dataObject)
	{
		this.HandlePlayerCards(dataObject);
	}

	/// <summary>
	/// Reverses HandleDiscardTurnStatus. The banner slides out to x = 700, and the pot returns to y
	/// = 15.
	/// </summary>
	private void HandleDiscardingRoundOver(SFSObject dataObject)
	{
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				this.playersSeats[i].ShowDiscardTurnStatus(false, 0, 0);
			}
		}
		new Interpolate.Position(this.discardTurnRoundIndicator.transform.parent, Vector3.zero, new Vector3(700f, 0f, 0f), 0.3f, true);
		new Interpolate.Position(this.potIndicator, this.potIndicator.localPosition, new Vector3(0f, 15f, 0f), 0.3f, true);
		// Deactivating after 0.3 s matches the slide length. It also lets the next
		// DiscardTurnStatus show the banner again.
		Delayed.Function<bool>(this.discardTurnRoundIndicator.transform.parent.gameObject.SetActive, false, 0.3f);
	}

	/// <summary>
	/// Amounts are read by seat index, so this relies on the array having the same server order as
	/// playersSeats.
	/// </summary>
	private void HandleUpdateAmountOfUser(SFSObject dataObject)
	{
		if (dataObject.GetDoubleArray("playersAmount") != null)
		{
			for (int i = 0; i < this.playersSeats.Length; i++)
			{
				if (this.playersSeats[i] != null)
				{
					this.playersSeats[i].UpdateAmount(dataObject.GetDoubleArray("playersAmount")[i]);
				}
			}
		}
		// The stored pot is also the base for the pot-fraction raise buttons.
		this.gameInfo.currentPotAmount = dataObject.GetDouble("potAmount");
		this.totalPotText.text = FormattedString.FromDouble(this.gameInfo.currentPotAmount, true, true);
	}

	/// <summary>
	/// Clears every bet label and sends each seat's chips to the centre. It also sets a static
	/// TurnHandler flag.
	/// </summary>
	private void HandleBettingRoundOver(SFSObject dataObject)
	{
		TurnHandler.canEnableBettingOptions = true;
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				this.playersSeats[i].ShowBet(false, string.Empty, 0.0);
				this.playersSeats[i].ChipsStacksToCentre();
			}
		}
	}

	private void HandleWinner(SFSObject dataObject)
	{
		List<string> winners = new List<string>();
		winners.AddRange(dataObject.GetUtfStringArray("winnerPlayers"));
		// Cards are revealed only when winBy is not that exact text, so a win by everyone folding
		// keeps the winner's hand hidden.
		bool showCards = !dataObject.GetUtfString("winBy").Equals("EVERYONE ELSE FOLDED");
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				if (winners.Contains(this.playersSeats[i].username))
				{
					this.playersSeats[i].UpdateCards(showCards, null, false, false, true, 0);
					this.playersSeats[i].SetAsWinner(true);
				}
				else
				{
					this.playersSeats[i].UpdateCards(false, null, false, false, false, 0);
					this.playersSeats[i].SetAsWinner(false);
				}
			}
		}
		this.totalPotText.text = FormattedString.FromDouble(0.0, true, true);
		// postTurn resets the local turn state and toggles when the hand ends.
		this.postTurn();
		this.mySeat.ShowAutoControls(false);
		this.ShowCombinations(false, string.Empty);
	}

	/// <summary>
	/// Clears the table between hands. Resetting intialCardsDistributionDisplayed makes the next
	/// PlayerCards message a fresh deal.
	/// </summary>
	private void HandleGameRestarted(SFSObject dataObject)
	{
		for (int i = 0; i < this.playersSeats.Length; i++)
		{
			if (this.playersSeats[i] != null)
			{
				this.playersSeats[i].SetAsWinner(false);
				this.playersSeats[i].ShowTurn(false, 0, 1, 0.0);
				this.playersSeats[i].ShowBet(false, string.Empty, 0.0);
			}
		}
		this.ShowTableCards(new int[0]);
		this.intialCardsDistributionDisplayed = false;
		this.mySeat.UpdateCardsSelection(new int[4], -1);
	}

	private void HandleLogoutUser(SFSObject dataObject)
	{
		// Removes the tap handler added in StartGame before the lobby scene loads.
		GameCard.onTapped -= this.TappedACard;
		SceneManager.LoadScene("Lobby");
	}

	/// <summary>
	/// Subscribes to card taps and switches zone. The room is joined only in the zone switch's
	/// completion callback.
	/// </summary>
	public void StartGame(string gameRoom)
	{
		GameCard.onTapped += this.TappedACard;
		SFS.SwitchZone(GameTable.zone, delegate()
		{
			SFS.SwitchRoom(gameRoom, null, null);
		}, null);
	}

	public void TakeSeat(Transform seatTransform)
	{
		// Slot sibling indexes start at 0, so the first slot sends seat 1.
		this.desiredSeat = seatTransform.parent.GetSiblingIndex() + 1;
		SFSObject data = new SFSObject();
		data.PutInt("seatNumber", this.desiredSeat);
		SFS.SendExtensionRequest("JoinIn", data);
	}

	/// <summary>
	/// Each action button sends its bet through PlaceBet and then runs postTurn, so the turn
	/// controls close right away.
	/// </summary>
	public void Fold()
	{
		this.PlaceBet("Fold", 0.0);
		this.postTurn();
	}

	public void Bet()
	{
		this.PlaceBet("Bet", this.mySeat.betAmount);
		this.postTurn();
	}

	public void Call()
	{
		this.PlaceBet("Bet", this.mySeat.betAmount);
		this.postTurn();
	}

	public void Check()
	{
		this.PlaceBet("Check", 0.0);
		this.postTurn();
	}

	public void Raise()
	{
		this.PlaceBet("Bet", this.mySeat.raiseAmount);
		this.postTurn();
	}

	/// <summary>
	/// Uses the last pot from UpdateAmountOfUser. With a pot of 400 this sends 300, the half-pot
	/// button sends 200 and the full-pot button sends 400.
	/// </summary>
	public void RaiseThirdQuarterPot()
	{
		this.PlaceBet("Bet", this.gameInfo.currentPotAmount * 3.0 / 4.0);
		this.postTurn();
	}

	public void RaiseHalfPot()
	{
		this.PlaceBet("Bet", this.gameInfo.currentPotAmount / 2.0);
		this.postTurn();
	}

	public void RaiseFullPot()
	{
		this.PlaceBet("Bet", this.gameInfo.currentPotAmount);
		this.postTurn();
	}

	/// <summary>
	/// Sends the seat's whole balance as a Bet.
	/// </summary>
	public void RaiseAllIn()
	{
		this.PlaceBet("Bet", this.mySeat.amount);
		this.postTurn();
	}

	/// <summary>
	/// Marks the turn as taken and clears the raise amount and both auto toggles, so an auto action
	/// fires once per turn.
	/// </summary>
	private void postTurn()
	{
		this.mySeat.raiseAmount = 0.0;
		this.userMadeHisTurn = true;
		this.mySeat.ShowTurn(false, 0, 1, 0.0);
		this.mySeat.autoCallOrRaise.isOn = false;
		this.mySeat.autoCheckOrFold.isOn = false;
	}

	/// <summary>
	/// Acts only when gameType contains the substring "adugi" and the tapped card sits in the local
	/// seat's first card holder. The card's sibling index is its position in the hand.
	/// </summary>
	public void TappedACard(GameCard card)
	{
		if (!this.gameInfo.gameType.Contains("adugi"))
		{
			return;
		}
		if (card.transform.parent != this.mySeat.cardHolders[0])
		{
			return;
		}
		this.mySeat.UpdateCardsSelection(null, card.transform.GetSiblingIndex());
	}

	/// <summary>
	/// Sends the local player's selected discards. Each selected position adds its index and a card
	/// number read from the card object's name.
	/// </summary>
	public void DiscardCards()
	{
		int discardedCount = 0;
		List<int> discardedIndexes = new List<int>();
		List<int> discardedCards = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			if (this.mySeat.selectedCardsToDiscard[i] == 1)
			{
				discardedCount++;
				discardedIndexes.Add(i);
				// The number is the text between the first 'd' and the first '('. For example,
				// "card12(Clone)" gives 12.
				discardedCards.Add(int.Parse(this.mySeat.cardHolders[0].GetChild(i).gameObject.name.Split('d')[1].Split('(')[0]));
			}
		}
		this.mySeat.ShowDiscardTurnStatus(false, 0, 0);
		// The selection is cleared locally before the request is sent.
		this.mySeat.UpdateCardsSelection(new int[4], -1);
		SFSObject data = new SFSObject();
		data.PutInt("discardedCardCount", discardedCount);
		data.PutIntArray("discardedCardIndex", discardedIndexes.ToArray());
		data.PutIntArray("discardedCards", discardedCards.ToArray());
		SFS.SendExtensionRequest("DiscardCards", data);
	}

	public void SitOutNextHand(Toggle toggle)
	{
		SFSObject data = new SFSObject();
		data.PutBool("sitOutNextHand", toggle.isOn);
		SFS.SendExtensionRequest("SitOutNextHand", data);
	}

	/// <summary>
	/// On "Yes" it asks the server to log out and shows the loading screen. A LogoutUser response
	/// is handled by HandleLogoutUser.
	/// </summary>
	public void LeaveGame()
	{
		Popup.Show("Exit to the lobby?", "Yes", delegate()
		{
			SFSObject dataObject = new SFSObject();
			SFS.SendExtensionRequest("LogoutUser", dataObject);
			this.gameRoom.loadingScreen.SetActive(true);
			PlayerPrefs.DeleteKey("RequestedSFSRoomValue");
		}, "No", Popup.Dismiss);
	}

	/// <summary>
	/// Switches between player and spectator controls. The spectator path also hides the local
	/// seat's cards.
	/// </summary>
	private void UpdateMyState(GameTable.MyState state)
	{
		this.myCurrentState = state;
		if (state != GameTable.MyState.Player)
		{
			for (int j = 0; j < this.asPlayerElements.Length; j++)
			{
				this.asPlayerElements[j].SetActive(false);
			}
			this.asSpectatorElements.SetActive(true);
			this.mySeat.UpdateCards(false, null, false, false, false, 0);
		}
		else
		{
			for (int i = 0; i < this.asPlayerElements.Length; i++)
			{
				this.asPlayerElements[i].SetActive(true);
			}
			this.asSpectatorElements.SetActive(false);
		}
	}

	/// <summary>
	/// Shows a full community-card set, or clears the table when cards is null.
	/// </summary>
	private void ShowTableCards(int[] cards)
	{
		if (this.crMain != null)
		{
			base.StopCoroutine(this.crMain);
		}
		// Per-card flips are stopped too, because stopping crMain does not stop coroutines it has
		// already started.
		if (this.crsPerCard != null)
		{
			for (int i = 0; i < this.crsPerCard.Length; i++)
			{
				if (this.crsPerCard[i] != null)
				{
					base.StopCoroutine(this.crsPerCard[i]);
				}
			}
		}
		// A stopped flip leaves its flying back under the top anchor.
		while (this.topAnchor.childCount > 0)
		{
			OPool.Despawn("playerCards", this.topAnchor.GetChild(0));
		}
		// Each slot's object name is also the pool name its cards were spawned from.
		for (int j = 0; j < this.tableCardsParent.childCount; j++)
		{
			while (this.tableCardsParent.GetChild(j).childCount > 0)
			{
				OPool.Despawn(this.tableCardsParent.GetChild(j).gameObject.name, this.tableCardsParent.GetChild(j).GetChild(0));
			}
		}
		if (cards != null)
		{
			this.crMain = base.StartCoroutine(this.AnimateTableCards_c(cards));
			// With three or more cards the pot moves down to y = -75. With fewer it sits at y =
			// 15.
			if (cards.Length >= 3)
			{
				new Interpolate.Position(this.potIndicator, this.potIndicator.localPosition, new Vector3(0f, -75f, 0f), 0.3f, true);
			}
			else
			{
				new Interpolate.Position(this.potIndicator, this.potIndicator.localPosition, new Vector3(0f, 15f, 0f), 0.3f, true);
			}
		}
	}

	private void ShowCombinations(bool show, string msg = "")
	{
		this.combinationsIndicator.transform.parent.gameObject.SetActive(show);
		this.combinationsIndicator.text = msg;
	}

	/// <summary>
	/// Only newly revealed cards are animated. A 3-card flop flips all three 0.2 s apart, a 4-card
	/// set flips only index 3, and a 5-card set flips only index 4.
	/// </summary>
	private IEnumerator AnimateTableCards_c(int[] cards)
	{
		this.crsPerCard = new Coroutine[cards.Length];
		for (int i = 0; i < cards.Length; i++)
		{
			if (cards.Length == 3 || (cards.Length == 4 && i == 3) || (cards.Length == 5 && i == 4))
			{
				// Prefab names are the card value plus one. For example, value 0 spawns "card1".
				// tableCardsParent needs at least as many children as there are cards.
				this.crsPerCard[i] = base.StartCoroutine(this.AnimateATableCard_c(this.tableCardsParent.GetChild(i).gameObject.name, "card" + (cards[i] + 1).ToString(), this.tableCardsParent.GetChild(i)));
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				OPool.Spawn(this.tableCardsParent.GetChild(i).gameObject.name, "card" + (cards[i] + 1).ToString(), Vector3.zero, this.tableCardsParent.GetChild(i), true, default(Vector3));
			}
		}
		yield break;
	}

	/// <summary>
	/// Flies a back from the top anchor to the slot while turning it edge-on over 0.3 s. It then
	/// swaps in the real card, which turns from 90° back to flat over 0.15 s, so the swap is
	/// hidden.
	/// </summary>
	private IEnumerator AnimateATableCard_c(string collectionName, string cardName, Transform parent)
	{
		Transform tempTx = OPool.Spawn("playerCards", "card0", this.topAnchor.position, this.topAnchor, false, default(Vector3));
		tempTx.localScale = new Vector3(1.3f, 1.3f, 1f);
		new Interpolate.Position(tempTx, this.topAnchor.position, parent.position, 0.3f, false);
		new Interpolate.Eulers(tempTx, Vector3.zero, new Vector3(0f, 90f, 0f), 0.3f, false);
		yield return new WaitForSeconds(0.3f);
		OPool.Despawn("playerCards", tempTx);
		tempTx = OPool.Spawn(collectionName, cardName, Vector3.zero, parent, true, default(Vector3));
		new Interpolate.Eulers(tempTx, new Vector3(0f, 90f, 0f), Vector3.zero, 0.15f, false);
		yield break;
	}

	/// <summary>
	/// Each local betting action ends here. The only message type sent is BetPlaced with a type and
	/// an amount.
	/// </summary>
	private void PlaceBet(string type, double amount)
	{
		SFSObject data = new SFSObject();
		data.PutUtfString("BetType", type);
		data.PutDouble("Bet", amount);
		SFS.SendExtensionRequest("BetPlaced", data);
	}

	/// <summary>
	/// Table state shared by the handlers and raise buttons. It is serializable, so it shows in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class Info
	{
		public string tableName;

		public string tableType;

		public string tableOwner;

		public string gameType;

		public string moneyType;

		public double smallBlind;

		public double bigBlind;

		/// <summary>
		/// Whether hole cards were already out when the seat state was sent. It picks face-down
		/// cards in HandlePlayersInfo, and deal animation and sound in HandlePlayerCards.
		/// </summary>
		public bool cardsDistributed;

		public int maxBettingTime;

		public double currentPotAmount;

		/// <summary>
		/// Holds a seat id, which is compared with GameSeat.id to place the dealer indicator.
		/// </summary>
		public int currentDealer;
	}

	/// <summary>
	/// Picks which of asPlayerElements or asSpectatorElements is shown.
	/// </summary>
	public enum MyState
	{
		Spectator,
		Player
	}
}

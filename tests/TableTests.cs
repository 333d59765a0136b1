// The three-card table (scene GamePlay, Teen_Patti), and the seat picture.
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the three-card table scene against scripted server replies and checks the seats, bets,
/// popups and scene changes that follow. Msg builds each reply from typed name/value pairs, File
/// turns (key, messages) pairs into the reply map, and Info, Players and Turn supply default table,
/// seat and turn messages that tests vary through their parameters. Enter starts GamePlay with the
/// local player already connected and in the lobby room, then Joined lets the table's own join
/// reach T1. Seat, SeatNames and Cards read the layout by seat index, with seat 0 held by the local
/// player.
/// </summary>
public class TableTests : Harness
{
    /// <summary>A server message: cmd, then pairs of "name:type" and value.</summary>
    static string Msg(string cmd, params object[] pairs)
    {
        // Each "name:type" key becomes {"name": {"type": value}}, so Msg("Info", "dbResult:bool",
        // true) gives {"cmd":"Info","params":{"dbResult":{"bool":true}}}; pairs must alternate key
        // then value.
        var p = new JsonObject();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            string[] key = ((string)pairs[i]).Split(':');
            // SerializeToNode turns arrays into JSON arrays, so string[] and double[] values stay
            // lists.
            p[key[0]] = new JsonObject { [key[1]] = JsonSerializer.SerializeToNode(pairs[i + 1]) };
        }
        return new JsonObject { ["cmd"] = cmd, ["params"] = p }.ToJsonString();
    }

    /// <summary>A reply file: each key answered by one round of these messages (an http: key by its one text).</summary>
    static string File(params (string key, string[] messages)[] replies) => "{" + string.Join(",", replies.Select(r =>
        $"\"{r.key}\": " + (r.key.StartsWith("http:") ? JsonSerializer.Serialize(r.messages[0]) : $"[[{string.Join(",", r.messages)}]]"))) + "}";

    /// <summary>
    /// Default table: boot 10, max pot 5000, max chaal 640, turn timer 17, not started and not
    /// private; the type and boot vary in the stake and switch tests.
    /// </summary>
    static string Info(string type = "Classic", double boot = 10) => Msg("Info", "dbResult:bool", true, "tableId:long", 7, "turnTimer:int", 17,
        "gameType:utf", type, "bootAmt:double", boot, "maxPot:double", 5000, "maxChaal:double", 640, "gameStarted:bool", false, "isPrivateTable:bool", false);

    /// <summary>Ann (the local player) at slot 1 between Bob and an empty slot, Dan at slot 3.</summary>
    static string Players(string[] names = null, int annBullets = 2, string bobAvatar = "3", params object[] more) => Msg("PlayersInfo", new object[] {
        "status:bool", true, "playersName:utf[]", names ?? new[] { "Bob", "Ann", "", "Dan" }, "playerType:bool[]", new[] { true, true, false, true },
        "playersBullets:int[]", new[] { 1, annBullets, 0, 3 }, "playersAmount:double[]", new double[] { 500, 500, 0, 700 },
        "playersAvtar:utf[]", new[] { bobAvatar, "2", "", "4" }, "cardDistributed:bool", false }.Concat(more).ToArray());

    /// <summary>Ann at table T1 as the lobby leaves her: connected, in the lobby room, the table's zone and name set.</summary>
    void Enter(params (string key, string[] messages)[] replies)
    {
        // The setup runs with Start: it logs into the lobby zone, switches to the lobby room and
        // waits until a current room is set.
        Start("GamePlay", File(replies), () =>
        {
            MyInfo.My_UserName = "Ann";
            MyInfo.My_UserID = 42;
            // The game uses the play-now table zone.
            ZoneManager.GamePlay_Zone = ZoneManager.PlayNow_Table_GamePlay_Zone;
            LobbyServer.tableName = "T1";
            SFS.Connect(() => SFS.Login("Ann", "", ZoneManager.Lobby_Zone, () => SFS.SwitchRoom(ZoneManager.LobbyRoom)));
            Until(() => SFS.currentRoom != null);
        });
        Joined("T1");
    }

    /// <summary>Runs the table's first frame, then lets its login and join cross to the server and back with the game
    /// clock stopped (as they would well within the 3 s the table waits for its Info).</summary>
    void Joined(string table)
    {
        // One 0.1 s frame lets the table begin its login and join.
        Engine.Frame(0.1f);
        // Pumps SFS events by hand until the current room is the named table, for up to 5.
        Until(() => { SFS_Online.sfs.ProcessEvents(); return SFS.currentRoom?.Name == table; }, 5, frames: false);
    }

    /// <summary>
    /// Seats are children of SeatContainer by index.
    /// </summary>
    static SeatInfo Seat(int i) => GamePlay.instance.SeatContainer.transform.GetChild(i).GetComponent<SeatInfo>();

    /// <summary>
    /// Default turn: blind stakes 10/20, chaal stakes 20/40 and the no-limit steps 10, 20, 400 and
    /// 2000; raise sets both max-allowed flags at once.
    /// </summary>
    static string Turn(string type = "Classic", bool blind = true, bool canBet = true, bool raise = true, bool sideShow = false, bool forced = false) =>
        Msg("TurnStatus", "whoseTurn:utf", "Ann", "isBlindPlayer:bool", blind, "canBet:bool", canBet, "canShow:bool", true, "canSideShow:bool", sideShow,
            "canforcedShow:bool", forced, "minBlind:double", 10, "maxBlind:double", 20, "minChaal:double", 20, "maxChaal:double", 40,
            "minBlindAllowed:bool", true, "maxBlindAllowed:bool", raise, "minChaalAllowed:bool", true, "maxChaalAllowed:bool", raise,
            "blind:double[]", new double[] { 10, 20, 400, 2000 });

    /// <summary>
    /// join:T1 is answered by the default Info and Players, followed by any extra messages in the
    /// same round.
    /// </summary>
    static (string, string[]) Join(params string[] more) => ("join:T1", new[] { Info(), Players() }.Concat(more).ToArray());

    /// <summary>
    /// A reply for the leave request, used by tests that leave the table.
    /// </summary>
    static readonly (string, string[]) Leave = ("UserLeaveRoom", new[] { Msg("UserLeaveRoom") });

    /// <summary>
    /// Seat 0 becomes active once a seat list that includes the local player has been applied.
    /// </summary>
    void Seated() => Until(() => Seat(0).gameObject.activeSelf);

    /// <summary>
    /// Reads all five seats, giving null for an inactive one.
    /// </summary>
    static string[] SeatNames() => Enumerable.Range(0, 5).Select(i => Seat(i).gameObject.activeSelf ? Seat(i).SetPlayerName : null).ToArray();

    /// <summary>
    /// The sprite names of the seat's three card images, with null for an image that has no sprite.
    /// </summary>
    static string[] Cards(int seat) => Enumerable.Range(0, 3).Select(i => Seat(seat).PlayerShowCards.transform.GetChild(i).GetComponent<Image>().sprite?.name).ToArray();

    [Fact]
    public void JoinShowsTableLimitsAndSeatsAroundTheLocalPlayer()
    {
        Enter(Join());
        Seated();
        // The 5000 max pot reads "5 K" on the value label and 5000 on the other, and avatar "2"
        // shows as avatar2.
        foreach (string shown in new[] { "MaxChaal_Value_Text \"640\"", "BootAmount_Value_Text \"10\"", "MaxPot_Value_Text \"5 K\"",
            "MaxChaal \"640\"", "MaxPot \"5000\"", "MyBullets_Text \"2\"", "PlayerProfile image=avatar2" })
            Assert.True(Shows(shown), shown);
        // Seating starts at the local player's index 1 and wraps around: index 2 is empty, Dan is
        // at 3 and Bob at 0; the fifth seat has no index and stays empty.
        Assert.Equal(new[] { "Ann", null, "Dan", "Bob", null }, SeatNames());
        Assert.False(GamePlay.instance.Loader.activeSelf || GamePlay.instance.waitingForPlayersMessage.activeSelf);
    }

    [Fact]
    public void JoinFailuresGoBackToTheLobby()
    {
        // A failed Info shows the join error and leads back to the lobby.
        Enter(("join:T1", new[] { Msg("Info", "dbResult:bool", false) }));
        Until(() => Shows("Couldn't join table. Please try again."));
        Until(() => Engine.CurrentScene == "Lobby");
        // A PlayersInfo with status false reads as a full table.
        Enter(("join:T1", new[] { Info(), Msg("PlayersInfo", "status:bool", false) }));
        Until(() => Toast == "Table already full!");
        Until(() => Engine.CurrentScene == "Lobby");
        // No Info ever arrives, so after 3 s the table leaves with reason roomleave.
        Enter(Leave); // no Info in 3 s
        Until(() => Engine.CurrentScene == "Lobby", 5);
        Assert.Contains("roomleave", Received("UserLeaveRoom")[0]);
    }

    [Fact]
    public void SeatsKeepTheLocalPlayersPlaceAndEmptyWhenPlayersLeave()
    {
        Enter(("join:T1", new[] { Info(), Players(new[] { "Bob", "Cid", "", "Dan" }) })); // Ann not seated: seat 0 stays hers
        Until(() => !GamePlay.instance.Loader.activeSelf);
        // Without the local name, seat 0 stays empty, the seats from index 1 keep their order, and
        // Bob at index 0 goes to seat 4.
        Assert.Equal(new[] { null, "Cid", null, "Dan", "Bob" }, SeatNames());
        // The ItemListGame reply carries a seat list with only Ann; applying it empties every
        // other seat and shows the waiting message.
        Enter(Join(), ("ItemListGame", new[] { Players(new[] { "", "Ann", "", "" }) }));
        Until(() => GamePlay.instance.waitingForPlayersMessage.activeSelf);
        Assert.Equal(new[] { "Ann", null, null, null, null }, SeatNames());
    }

    [Fact]
    public void BootGoesToThePotForItsPayersAndCardsAreDealt()
    {
        // Only Ann and Bob paid the boot, while all three players were dealt cards.
        Enter(Join(Msg("BootDeducted", "bootPlayers:utf[]", new[] { "Ann", "Bob" }),
            Msg("PlayerCards", "playerNames:utf[]", new[] { "Ann", "Bob", "Dan" }, "cards:utf[]", new[] { "-1", "-1", "-1" })));
        Until(() => Shows("collectingBootAmt \"10\""));
        Until(() => GamePlay.instance.seeButton.activeSelf);
        // Seats 0, 2 and 3 hold Ann, Dan and Bob, the three players dealt.
        Assert.True(Seat(0).CardsPair.activeSelf && Seat(2).CardsPair.activeSelf && Seat(3).CardsPair.activeSelf);
        Until(() => Shows("potAmount \"20\"")); // a boot of 10 from each of the two payers
    }

    [Fact]
    public void SeeShowsTheLocalPlayersCards()
    {
        // The See request is answered with Ann's real cards, while Bob's stay hidden as -1.
        Enter(Join(), ("PlayerCards", new[] { Msg("PlayerCards", "playerNames:utf[]", new[] { "Ann", "Bob" }, "cards:utf[]", new[] { "0,12,51", "-1" }) }));
        Seated();
        Call("SeatInfo.OnClickSeeButton");
        // In this scene a card shows under its own value, so 0,12,51 become card0, card12 and
        // card51.
        Until(() => Cards(0)[2] == "card51");
        Assert.Equal(new[] { "card0", "card12", "card51" }, Cards(0));
        Assert.False(Seat(3).PlayerShowCards.activeSelf);
    }

    [Fact]
    public void TurnBetsAndShowsEveryonesBets()
    {
        // Besides Ann's bet, the BetPlaced round reports Bob seeing his cards, Dan as the first
        // better and Bob packing.
        Enter(Join(Turn()), ("BetPlaced", new[] {
            Msg("PlayerBet", "placedByName:utf", "Ann", "betOptions:utf", "Blind", "bet:double", 20, "packed:bool", false,
                "playerNames:utf[]", new[] { "Ann", "Bob" }, "playersAmount:double[]", new double[] { 480, 500 }),
            Msg("UpdateAmountOfUser", "potAmount:double", 50), Msg("SeenPlayer", "player:utf", "Bob"),
            Msg("FirstBettingPlayer", "firstBettingPlayerName:utf", "Dan"),
            Msg("PlayerBet", "placedByName:utf", "Bob", "betOptions:utf", "Packed", "bet:double", 0, "packed:bool", true) }));
        // The picker opens at the 10 minimum blind, with the blind control showing and the chaal
        // control hidden.
        Until(() => Shows("BetAmt \"10\""));
        Assert.True(Find<TurnHandler>().Blind.activeSelf && !Find<TurnHandler>().Chaal.activeSelf);
        // Plus raises the stake to the 20 maximum blind, which the Blind button then sends.
        Call("TurnHandler.OnClickPlus");
        Call("TurnHandler.OnClickBlindButton");
        Until(() => Shows("potAmount \"50\""));
        Assert.Equal("{\"BetType\":{\"utf\":\"Blind\"},\"Bet\":{\"double\":20}}", Received("BetPlaced").Single());
        Assert.False(GamePlay.instance.My_Turn_PopUp.activeSelf);
        // The PlayerBet reply sets the seat's status, the placed amount and the 480 left.
        Assert.Equal(("Blind", "20", "480"), (Seat(0).BetStatusText.text, Seat(0).PlacedBetAmount.text, Seat(0).PlayerAmount_Text.text));
        // SeenPlayer for Bob and his packed bet both mark seat 3.
        Assert.True(Shows("Player Bob Packed") && Seat(3).PackText.activeSelf && Seat(3).SeenStatus.activeSelf);
        // FirstBettingPlayer naming Dan puts the dealer mark on seat 2.
        Until(() => Seat(2).Dealer.activeSelf);
    }

    [Fact]
    public void StakePickerFollowsTheTableType()
    {
        TurnHandler turn = null;
        // Each case re-enters the table with its own join reply and waits for the turn popup.
        void TurnAt(string type, string turnStatus)
        {
            Enter(("join:T1", new[] { Info(type), Players(), turnStatus }));
            Until(() => GamePlay.instance.My_Turn_PopUp.activeSelf);
            turn = Find<TurnHandler>();
        }
        // Waits up to 1 s for exactly one BetPlaced payload with this type and amount.
        void Sent(string bet, int amount) => Until(() => Received("BetPlaced").SingleOrDefault() == $"{{\"BetType\":{{\"utf\":\"{bet}\"}},\"Bet\":{{\"double\":{amount}}}}}", 1);
        string Press(string button)
        {
            Call("TurnHandler.OnClick" + button);
            // Returns the stake, then whether Minus and Plus can be pressed, after one tap.
            return $"{turn.BetAmt.text} {turn.Minus.GetComponent<Button>().interactable} {turn.Plus.GetComponent<Button>().interactable}";
        }

        TurnAt("Classic", Turn(raise: false)); // blind stakes 10 / 20, no raise allowed
        // With raising off, Plus leaves the stake at 10 and both arrows stay disabled.
        Assert.Equal("10 False False", Press("Plus"));
        Call("TurnHandler.OnClickShowButton");
        // Show sends the current stake of 10.
        Sent("Show", 10);
        TurnAt("tournament", Turn("tournament", blind: false)); // chaal stakes 20 / 40
        Assert.True(turn.Chaal.activeSelf && !turn.Blind.activeSelf);
        // Plus moves to 40 and disables itself; Minus moves back to 20 and disables itself.
        Assert.Equal(("40 True False", "20 False True"), (Press("Plus"), Press("Minus")));
        Call("TurnHandler.OnClickPackButton");
        // Packing sends 0, after which the table's pack button appears.
        Sent("Packed", 0);
        Until(() => GamePlay.instance.packButton.gameObject.activeSelf);
        TurnAt("no_limit", Turn("no_limit", blind: false)); // steps 10, 20, 400, 2000 with 500 in hand
        // From 10, Plus gives 20 and then 400; the next step, 2000, is more than the 500 in hand,
        // so Plus is disabled; Minus then walks back to 10, where it disables itself.
        Assert.Equal(("20 True True", "400 True False", "20 True True", "10 False True"), (Press("Plus"), Press("Plus"), Press("Minus"), Press("Minus")));
        Call("TurnHandler.OnClickChaal");
        // Chaal sends the current stake of 10.
        Sent("Chaal", 10);
        TurnAt("Classic", Turn(canBet: false));
        // With canBet false, the turn shows the insufficient-amount message and hides the bet
        // options.
        Until(() => Shows("You do not have sufficient amount to place this bet "));
        Assert.False(turn.BetOptions.activeSelf);
    }

    [Fact]
    public void SideShowIsAskedAcceptedAndShowsBothHands()
    {
        // The server echoes the request as sent from Ann to Bob.
        Enter(Join(Turn(sideShow: true)), ("BetPlaced", new[] { Msg("SendSideShowRequest", "isForcedSideShow:bool", false, "senderName:utf", "Ann", "recieverName:utf", "Bob") }));
        Until(() => Find<TurnHandler>().Sideshow.activeSelf);
        Call("TurnHandler.OnClickSideShow");
        Until(() => Shows("Ann requested Bob for side show") && GamePlay.instance.sideShowImage.gameObject.activeSelf);
        // The first BetPlaced payload names a SideShow.
        Assert.Contains("SideShow", Received("BetPlaced")[0]);

        // Now Bob asks Ann, and the request carries the sender, receiver and request ids 1, 42 and
        // 9.
        Enter(Join(Msg("SendSideShowRequest", "isForcedSideShow:bool", false, "senderName:utf", "Bob", "recieverName:utf", "Ann",
                "senderId:int", 1, "recieverId:int", 42, "requestId:int", 9, "turnTime:int", 15)),
            ("SideShowRequestAcceptOrReject", new[] { Msg("SideShowRequestAcceptOrReject", "requestType:bool", true),
                Msg("SideShowCards", "senderName:utf", "Bob", "receiverName:utf", "Ann", "senderCards:int[]", new[] { 1, 2, 3 }, "receiverCards:int[]", new[] { 4, 5, 6 }) }));
        Until(() => Shows("SideShowText \"Bob is asking for side show?\""));
        Call("SideShowPopUp.OnClickAcceptSideShow");
        Until(() => Shows("Ann accepted Bob for side show") && Shows("SideShowRequestResultStatus image=AcceptImage"));
        // Accepting sends those ids back with requestStatus true.
        Assert.Equal("{\"senderId\":{\"int\":1},\"receiverId\":{\"int\":42},\"requestStatus\":{\"bool\":true},\"requestId\":{\"int\":9}}",
            Received("SideShowRequestAcceptOrReject").Single());
        // Ann at seat 0 gets the receiver cards 4,5,6 and Bob at seat 3 the sender cards 1,2,3;
        // the third card of each is checked.
        Until(() => Cards(0)[2] == "card6" && Cards(3)[2] == "card3");
    }

    [Fact]
    public void ForcedSideShowNeedsPermissionAndABullet()
    {
        // canforcedShow together with two bullets allows the forced request.
        Enter(Join(Turn(sideShow: true, forced: true)), ("BetPlaced", new[] {
            Msg("SendSideShowRequest", "isForcedSideShow:bool", true, "senderName:utf", "Ann", "recieverName:utf", "Bob"),
            Msg("SideShowCards", "senderName:utf", "Ann", "receiverName:utf", "Bob", "senderCards:int[]", new[] { 4, 5, 6 }, "receiverCards:int[]", new[] { 1, 2, 3 }) }));
        Until(() => Find<TurnHandler>().ForceSideShow.activeSelf);
        Call("TurnHandler.OnClickForceSideShow");
        // The forced side-show mark appears on Ann's seat.
        Until(() => Seat(0).ForceSideShow.activeSelf);
        Until(() => Cards(3)[2] == "card3");
        Assert.Contains("forcedSideShow", Received("BetPlaced")[0]);
        // With no bullets, the tap only shows a message and nothing is sent.
        Enter(("join:T1", new[] { Info(), Players(annBullets: 0), Turn(sideShow: true, forced: true) }));
        Until(() => Find<TurnHandler>().ForceSideShow.activeSelf);
        Call("TurnHandler.OnClickForceSideShow");
        Until(() => Shows("You don't have bullet to side show"));
        Assert.Empty(Received("BetPlaced"));
        Enter(("join:T1", new[] { Info(), Players(), Turn(sideShow: true, forced: false) })); // no permission: no button
        Until(() => Find<TurnHandler>().Sideshow.activeSelf);
        Assert.False(Find<TurnHandler>().ForceSideShow.activeSelf);
    }

    [Fact]
    public void WinnerShowsTextAmountAndAnimation()
    {
        Enter(Join(Msg("Winner", "winnerPlayers:utf[]", new[] { "Ann" }, "winAmount:double[]", new double[] { 60 }, "winBy:utf", "Pure sequence")));
        Until(() => Shows("Message \"Ann wins\""));
        Assert.True(Seat(0).winneImage.gameObject.activeSelf);
        // The 500 in hand plus the 60 won gives 560.
        Until(() => Seat(0).PlayerAmount_Text.text == "560");
        // The winBy text is shown after the winner's name.
        Until(() => Shows("Message \"Pure sequence\""));
    }

    [Fact]
    public void WinnerTextsAndRestartClearsTheSeats()
    {
        Enter(Join(Msg("Winner", "winnerPlayers:utf[]", new[] { "Ann", "Bob" }, "winAmount:double[]", new double[] { 30, 30 }, "winBy:utf", "Show")));
        // Two winners are joined with a comma and followed by "win".
        Until(() => Shows("Message \"Ann, Bob win\""));
        // An empty winner list brings the game-over message.
        Enter(Join(Msg("Winner", "winnerPlayers:utf[]", new string[0], "winAmount:double[]", new double[0])));
        Until(() => Shows("Message \"Game Over...restarting shortly\""));
        // Bob's bet sets his seat to 480 before the restart; GameRestarted keeps that amount and
        // hides his status.
        Enter(Join(Msg("PlayerBet", "placedByName:utf", "Bob", "betOptions:utf", "Chaal", "bet:double", 20, "packed:bool", false,
            "playerNames:utf[]", new[] { "Bob" }, "playersAmount:double[]", new double[] { 480 }), Msg("GameRestarted")));
        Until(() => Shows("Message \"Game restarting... Please wait ! \""));
        Assert.True(Seat(3).PlayerAmount_Text.text == "480" && !Seat(3).PlayerStatus.activeSelf);
    }

    [Fact]
    public void ChatShowsTheMessageOverTheSendersSeat()
    {
        Enter(Join());
        Seated();
        // Predefined message 1 is "Good luck", shown over the sender's seat.
        Call("SendMsg.OnSlecetPreDefineMsgs", "1");
        Call("SendMsg.OnClickSendPlayerMsg");
        Until(() => Shows("MsgText \"Good luck\""));
        // Typed text goes out through the same send button.
        Host.Set("SendMsg.SenderPlayerMsgInputField", "Nice hand");
        Call("SendMsg.OnClickSendPlayerMsg");
        Until(() => Shows("MsgText \"Nice hand\""));
    }

    [Fact]
    public void SwitchTableMovesToAnotherTableOrSaysItIsTheSame()
    {
        // The quick match reply names the current table, T1.
        Enter(Join(), ("QuickMatchRequest", new[] { Msg("QuickMatchRequest", "dbResult:utf", "true", "tableName:utf", "T1") }));
        Seated();
        Call("GamePlay.SwitchTablebuttonClick");
        Until(() => Shows("You are already at same table") && !GamePlay.instance.Loader.activeSelf);
        // The request names the current table as previousTable.
        Assert.Contains("\"previousTable\":{\"utf\":\"T1\"}", Received("QuickMatchRequest")[0]);
        // From a no_limit table with boot 50, switching sends CreatePrivateTable rather than a
        // quick match; its reply names T2, which joins with boot 100.
        Enter(("join:T1", new[] { Info("no_limit", 50), Players() }), Leave, ("join:T2", new[] { Info(boot: 100), Players() }),
            ("CreatePrivateTable", new[] { Msg("CreatePrivateTable", "dbResult:bool", true, "tableName:utf", "T2") }));
        Seated();
        GamePlay first = GamePlay.instance;
        Call("GamePlay.SwitchTablebuttonClick");
        // A new GamePlay instance replaces the first once the switch happens.
        Until(() => GamePlay.instance != first);
        Joined("T2");
        Until(() => Shows("BootAmount_Value_Text \"100\""));
        // The boot is sent as an int, 50.
        Assert.Contains("\"bootAmt\":{\"int\":50}", Received("CreatePrivateTable")[0]);
        // Leaving T1 gives the reason switch.
        Assert.Contains("switch", Received("UserLeaveRoom")[0]);
    }

    [Fact]
    public void ExitAsksOnEscapeAndGoesToTheLobby()
    {
        Enter(Join(), Leave);
        Seated();
        // Escape opens the exit confirmation, and confirming leaves with reason roomleave.
        Engine.PressKey(KeyCode.Escape);
        Until(() => Find<Teen_Patti>().ReallywantExit.activeSelf);
        Call("GamePlay.OnExitToLobbyClick");
        Until(() => Engine.CurrentScene == "Lobby");
        Assert.Contains("roomleave", Received("UserLeaveRoom")[0]);
    }

    [Fact]
    public void MenuAtAPrivateTableAndSoundSettingsOnEnable()
    {
        // The default Info with isPrivateTable switched to true.
        Enter(("join:T1", new[] { Info().Replace("\"isPrivateTable\":{\"bool\":false}", "\"isPrivateTable\":{\"bool\":true}"), Players() }));
        Seated();
        Find<MenuScreen>().gameObject.SetActive(true); // the menu button shows it
        // At a private table the switch-table button is disabled.
        Assert.False(Find<MenuScreen>().SwitchTableButton.interactable);
        Call("MenuScreen.OnClickExitToLoby");
        Assert.True(Find<Teen_Patti>().ReallywantExit.activeSelf);
        Call("MenuScreen.OnClickNoForConfirmation");
        Assert.False(Find<Teen_Patti>().ReallywantExit.activeSelf);

        // Sound and vibration are both off in the prefs.
        PlayerPrefs.SetInt("IsSoundOn", 0);
        PlayerPrefs.SetInt("IsVibrationOn", 0);
        GamePlay table = Find<GamePlay>();
        // Disabling and re-enabling the table runs its OnEnable, which applies the prefs to both
        // audio sources and the vibration flag.
        table.enabled = false;
        table.enabled = true;
        Assert.True(table.audiosource.mute && table.audiosource1.mute && !MyInfo.IsVibrationOn);
    }

    [Fact]
    public void ServerEventsTakeThePlayerOffTheTable()
    {
        // Being listed among low-fund players shows a message and leads to the lobby.
        Enter(("join:T1", new[] { Info(), Players(null, 2, "3", "lowFundPlayers:utf[]", new[] { "Ann" }) }), Leave);
        Until(() => Shows("You don't have amount to play"));
        Until(() => Engine.CurrentScene == "Lobby");
        // Being listed as inactive leads straight to the lobby.
        Enter(("join:T1", new[] { Info(), Players(null, 2, "3", "inactiveUsers:utf[]", new[] { "Ann" }) }), Leave);
        Until(() => Engine.CurrentScene == "Lobby");
        // A tournament win shows its message and then returns to the lobby.
        Enter(Join(Msg("TournamentTableWinner", "message:utf", "You won the tournament")), Leave);
        Until(() => Shows("You won the tournament"));
        Until(() => Engine.CurrentScene == "Lobby");
        // A forced logout shows a popup, and its OK button returns to the lobby.
        Enter(Join(Msg("AdminForcedLogout", "isAdminForcedLogout:bool", true)));
        Until(() => GamePlay.instance.ForceFully_LogOut_PopUp.activeSelf);
        Call("GamePlay.OnClickOkOFForceFullyLogOut");
        Until(() => Engine.CurrentScene == "Lobby");
    }

    [Fact]
    public void TableSessionMovesOrReconnectsToTheLobby()
    {
        // SwitchTournamentTable moves the player to a new table instance joined to T2 with boot
        // 100.
        Enter(Join(Msg("SwitchTournamentTable", "tableName:utf", "T2")), ("join:T2", new[] { Info(boot: 100), Players() }));
        GamePlay first = GamePlay.instance;
        Until(() => GamePlay.instance != first);
        Joined("T2");
        Until(() => Shows("BootAmount_Value_Text \"100\""));
        // Ann is absent from this seat list.
        Enter(("join:T1", new[] { Info(), Players(new[] { "Bob", "", "", "Dan" }) }));
        Until(() => !GamePlay.instance.Loader.activeSelf);
        Engine.Pause(true);
        Engine.Pause(false); // resumed, seated nowhere
        Until(() => Engine.CurrentScene == "Lobby");
        // The See request is answered by a disconnect with reason idle.
        Enter(Join(), ("PlayerCards", new[] { Msg("$disconnect", "reason:utf", "idle") }));
        Engine.Offline = true;
        // Going offline shows the connection loader.
        Until(() => Shows("internetConnectionLoader"));
        Call("SeatInfo.OnClickSeeButton");
        // The idle reason shows its own message.
        Until(() => Shows("You were Idle..Connection lost ....! "));
        Engine.Offline = false; // internet back
        Until(() => Engine.CurrentScene == "Lobby");
        // Any other disconnect reason leads straight to the lobby.
        Enter(Join(), ("PlayerCards", new[] { Msg("$disconnect", "reason:utf", "unknown") }));
        Call("SeatInfo.OnClickSeeButton");
        Until(() => Engine.CurrentScene == "Lobby");
        // The server log has to show a second connection.
        Assert.Contains("#2 connected", Server.Log);
    }

    [Fact]
    public void StoreListsTheTablesShop()
    {
        // The item list arrives with the join; its order and item types decide which prefab each
        // item uses.
        Enter(Join(), ("ItemListGame", new[] { Msg("ItemListGame", "itemIds:int[]", new[] { 1, 2 }, "names:utf[]", new[] { "Chips", "Bullets" },
            "amounts:double[]", new double[] { 10, 20 }, "itemKeys:utf[]", new[] { "chips_5k", "bullets_3" }, "quantities:int[]", new[] { 5000, 3 },
            "itemTypes:utf[]", new[] { "chips", "bullets" }) }));
        // Waits until the shop list has been stored.
        Until(() => Find<Teen_Patti>().ShopResponse != null);
        Call("GamePlay.StoreButtonClick");
        // The store scales in to full size.
        Until(() => Find<StoreScreen>().transform.localScale.x == 1);
        // 5000 chips read "5 K", and each item lists its name, quantity and price.
        Assert.Equal(new[] { "ChipItem(Clone)", "5 K", "10", "BulletItem(Clone)", "3", "20" }, Find<StoreScreen>().ParentOfItems.GetComponentsInChildren<InAppItem>()
            .SelectMany(item => new[] { item.name, item.Quantity_Text.text, item.Amount_Text.text }));
        // A fresh table without an item list shows the updating message and keeps the store
        // closed.
        Enter(Join());
        Seated();
        Call("GamePlay.StoreButtonClick");
        Until(() => Shows("Shop is updating, please wait..."));
        Assert.False(Find<StoreScreen>().gameObject.activeSelf);
    }

    [Fact]
    public void ReconnectionShowsLoaderAndPopupAndFiresResume()
    {
        bool resumed = false, reconnected = false;
        Enter(Join());
        Seated();
        // Flags record the two static events.
        Reconnection.OnApplicationResumed += () => resumed = true;
        Reconnection.OnInternetReconnected += () => reconnected = true;
        // A pause and resume shows the loader until the resume event fires.
        Engine.Pause(true);
        Engine.Pause(false);
        Assert.True(Shows("internetConnectionLoader"));
        Until(() => resumed && !Shows("internetConnectionLoader"));
        Engine.Offline = true;
        // Offline, the loader appears within 2 s and the reconnect popup within 32.
        Until(() => Shows("internetConnectionLoader"), 2);
        Until(() => Shows("reconnectPopup"), 32);
        // Reconnecting while still offline hides the popup until the wait ends again.
        Call("Reconnection.Reconnect");
        Assert.False(Shows("reconnectPopup"));
        Until(() => Shows("reconnectPopup"), 33); // still offline: it waits again
        Engine.Offline = false;
        // Back online, reconnecting fires the reconnected event and hides the loader within 5 s.
        Call("Reconnection.Reconnect");
        Until(() => reconnected && !Shows("internetConnectionLoader"), 5);
    }

    [Fact]
    public void SeatPictureComesFromItsUrl()
    {
        // Bob's avatar is a URL, and the http:/bob.png key answers its fetch.
        Enter(("join:T1", new[] { Info(), Players(bobAvatar: "http://pics.example/bob.png") }), ("http:/bob.png", new[] { "png" }));
        Seated();
        Until(() => Seat(3).PlayerProfile.sprite != null);
        // The log has to show that fetch returning 200.
        Assert.Contains(Server.Log, line => line.StartsWith("http GET http://pics.example/bob.png -> 200"));
    }
}

// The poker table (scene GameRoom, GameTable), and the rules it rests on (seat order, pot fractions).
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the poker table scene through scripted server replies and checks what the table shows and
/// what it sends back. Open builds the reply map from M and Info messages, starts GameRoom, sets
/// the requested room and the local name, and returns the table; each test then taps controls by
/// name with Call and waits with Until. Slots, Cards and Bets reduce scene state and sent payloads
/// to short comma-joined strings, so one assertion can check a whole layout or bet sequence. Seated
/// and MyTurn are reused fragments in which $user marks the local player's place.
/// </summary>
public class PokerTests : Harness
{
    /// <summary>
    /// Marks a reply as a database success; Info always puts it first in its params.
    /// </summary>
    const string Ok = """ "dbResult": {"bool": true} """;
    /// <summary>
    /// Six seats by index, with the local player in the second; the fourth and sixth are empty,
    /// with id 0 and amount 0.
    /// </summary>
    const string Seated = """ "playersName": {"utf[]": ["Bob", "$user", "Cid", "", "Dan", ""]}, "playersID": {"int[]": [1, 2, 3, 0, 5, 0]}, "playersAmount": {"double[]": [100, 200, 300, 0, 500, 0]} """;
    /// <summary>
    /// A turn for the local player with a current bet of 20 and a minimum raise of 40; the fragment
    /// ends in a comma because callers append the rest of the params.
    /// </summary>
    static string MyTurn(string more) => M("TurnStatus", """ "whoseTurn": {"utf": "$user"}, "counter": {"int": 10}, "bettingTimer": {"int": 15}, "currentBet": {"double": 20}, "raiseAllowed": {"bool": true}, "minRaiseValue": {"double": 40}, """ + more);

    /// <summary>
    /// Wraps params as {"cmd": ..., "params": {...}}; Trim and TrimEnd(',') drop a trailing comma
    /// left by a fragment, so M("X", "") gives empty params.
    /// </summary>
    static string M(string cmd, string p) => $"{{\"cmd\": \"{cmd}\", \"params\": {{{p.Trim().TrimEnd(',')}}}}}";

    /// <summary>
    /// The players and more fragments are appended verbatim after gameType, so a non-empty more has
    /// to begin with its own comma.
    /// </summary>
    static string Info(string players, string more = "") => M("Info", Ok + """, "gameType": {"utf": "Badugi"}, """ + players + more);

    /// <summary>Opens the table at room T1 as Ann with these replies (a key's rounds, each its messages).</summary>
    GameTable Open(params (string key, string[] rounds)[] replies)
    {
        // Each key maps to an array of rounds and each round to an array of messages, so
        // ("JoinIn", [a, b]) becomes "JoinIn": [[a],[b]]; a string holding two messages joined by
        // a comma still counts as one round.
        Start("GameRoom", "{" + string.Join(",", replies.Select(r => $"\"{r.key}\": [{string.Join(",", r.rounds.Select(m => "[" + m + "]"))}]")) + "}");
        // T1 matches the join:T1 reply key that every test supplies.
        PlayerPrefs.SetString("RequestedSFSRoomValue", "T1");
        SFS.loggedInUsername = "Ann";
        return Find<GameTable>();
    }

    /// <summary>
    /// Returns once the room's loading screen is hidden.
    /// </summary>
    void Joined() => Until(() => !Find<GameRoom>().loadingScreen.activeSelf);

    /// <summary>Who sits in each layout slot, - for an empty one.</summary>
    static string Slots(GameTable table) => string.Join(",", Enumerable.Range(0, 6).Select(i => table.playersHolder.GetChild(0).GetChild(i))
        .Select(slot => slot.childCount > 0 ? slot.GetComponentInChildren<GameSeat>().usernameTexts[0].text : "-"));

    /// <summary>
    /// Strips "(Clone)" so instantiated cards compare by prefab name: "card14(Clone)" reads as
    /// "card14".
    /// </summary>
    static string Cards(Transform holder) => string.Join(",", Enumerable.Range(0, holder.childCount).Select(i => holder.GetChild(i).name.Replace("(Clone)", "")));

    /// <summary>
    /// Reduces each BetPlaced payload to "type amount":
    /// {"BetType":{"utf":"Bet"},"Bet":{"double":20}} becomes "Bet 20".
    /// </summary>
    string Bets() => string.Join(",", Received("BetPlaced").Select(p => p.Replace("{\"BetType\":{\"utf\":\"", "").Replace("\"},\"Bet\":{\"double\":", " ").Replace("}}", "")));

    [Fact]
    public void SpectatorTakesASeatAndOthersSitOnFromIt()
    {
        // The minAmount of 12.75 comes back as gameAmt 12 in the second JoinIn payload checked
        // below.
        string balance = M("GetBalance", """ "authenticationStatus": {"bool": true}, "lowBal": {"bool": false}, "minAmount": {"double": 12.75} """);
        // The local name is absent from this seat list, so the table opens with the local player
        // watching.
        GameTable table = Open(("join:T1", [Info(""" "playersName": {"utf[]": ["Bob", "", "Cid", "", "Dan", ""]}, "playersID": {"int[]": [1, 0, 3, 0, 5, 0]}, "playersAmount": {"double[]": [100, 0, 300, 0, 500, 0]} """)]),
            ("JoinIn", [balance, M("JoinIn", Ok) + "," + M("PlayersInfo", Seated)]));
        Joined();
        Assert.Equal("Bob,-,Cid,-,Dan,-", Slots(table)); // a spectator sees seat n in slot n
        Call("GameTable.TakeSeat", "Seat2/Sit");
        // The local seat shows 200 only after the PlayersInfo list in the second round has been
        // applied.
        Until(() => table.mySeat.amountTexts[0].text == "200");
        // Two JoinIn requests go out: the seat number alone, then the buy-in amount together with
        // the seat number.
        Assert.Equal(["{\"seatNumber\":{\"int\":2}}", "{\"gameAmt\":{\"double\":12},\"seatNumber\":{\"int\":2}}"], Received("JoinIn"));
        Assert.Equal("Cid,-,Dan,-,Bob,-", Slots(table)); // from the seat after mine, wrapping; empty seats keep their slot
        Assert.Equal("Ann", table.mySeat.usernameTexts[0].text);
        Assert.False(table.asSpectatorElements.activeSelf);
    }

    [Fact]
    public void PlaysAHandWithADiscard()
    {
        // Only the second hand, the local player's, is face up; each -1 is a card shown face down.
        string deal = M("PlayerCards", """ "cards": {"utf[]": ["-1,-1,-1,-1", "0,13,26,39", "-1,-1,-1,-1", "-1,-1,-1,-1"]} """);
        string blind = M("Blind", """ "smallBlindPlacedBy": {"utf": "Cid"}, "smallBlind": {"double": 10}, "bigBlindPlacedBy": {"utf": "Dan"}, "bigBlind": {"double": 20} """);
        string afterCall = string.Join(",", M("PlayerBet", """ "placedByName": {"utf": "$user"}, "betOptions": {"utf": "Call"}, "bet": {"double": 20} """),
            M("UpdateAmountOfUser", """ "playersAmount": {"double[]": [100, 180, 290, 0, 480, 0]}, "potAmount": {"double": 60} """),
            M("Place3Cards", """ "communityCards": {"int[]": [5, 6, 7]} """), M("PlayerCombination", """ "cardCombination": {"utf": "Pair"} """),
            M("DiscardTurnStatus", """ "whoseTurn": {"utf": "$user"}, "discardingTimer": {"int": 10}, "counter": {"int": 10}, "roundNo": {"int": 2} """));
        string afterDiscard = M("BadugiDiscardedCards", """ "cards": {"utf[]": ["-1,-1,-1,-1", "0,26,39,51", "-1,-1,-1,-1", "-1,-1,-1,-1"]}, "playerName": {"utf": "$user"}, "replacedCardCount": {"int": 1} """)
            + "," + M("DiscardingRoundOver", "") + "," + M("Winner", """ "winnerPlayers": {"utf[]": ["$user"]}, "winBy": {"utf": "Badugi"} """);
        // Every opening message arrives in a single round on join, ending with the local player's
        // turn.
        GameTable table = Open(("join:T1", [string.Join(",", Info(Seated), blind, deal, MyTurn(""" "isBet": {"bool": false} """))]),
            ("BetPlaced", [afterCall]), ("DiscardCards", [afterDiscard]));
        Until(() => Shows("BetAmount \"20\""));
        Transform cards = table.mySeat.cardHolders[0];
        // Each card shows as its value plus one, so 0,13,26,39 become card1, card14, card27 and
        // card40.
        Assert.Equal("card1,card14,card27,card40", Cards(cards));
        // Slot 0's hand was sent as -1s and shows as four card0 backs.
        Assert.Equal("card0,card0,card0,card0", Cards(table.playersHolder.GetChild(0).GetChild(0).GetComponentInChildren<GameSeat>().cardHolders[0]));
        Assert.True(Shows("ChipsAmount \"10\"") && table.mySeat.callButton.activeSelf && table.mySeat.raiseButtons.activeSelf);

        Call("GameTable.Call");
        // The Place3Cards and DiscardTurnStatus in the Call reply fill the third community holder
        // and open the discard controls.
        Until(() => table.tableCardsParent.GetChild(2).childCount > 0 && table.mySeat.discardControls.activeSelf);
        Assert.Equal("Bet 20", Bets());
        // The 180 comes from UpdateAmountOfUser, and roundNo 2 shows as the label AFTERNOON.
        Assert.True(Shows("BetStatus \"CALL\"") && Shows("TotalPot \"60\"") && table.mySeat.amountTexts[0].text == "180" && Shows("Hand \"Pair\"") && Shows("Round \"AFTERNOON\""));
        Assert.False(table.mySeat.turnButtons.activeSelf);

        // Clicking the second card, card14, marks it for discard; the event data is null.
        cards.GetChild(1).GetComponent<GameCard>().OnPointerClick(null);
        Call("GameTable.DiscardCards");
        Until(() => table.mySeat.winnerIndicator.activeSelf);
        // The payload names index 1 and gives the card as 14, the number in its name.
        Assert.Equal("{\"discardedCardCount\":{\"int\":1},\"discardedCardIndex\":{\"int[]\":[1]},\"discardedCards\":{\"int[]\":[14]}}", Received("DiscardCards").Single());
        // The replacement hand 0,26,39,51 shows as card1, card27, card40 and card52.
        Assert.Equal("card1,card27,card40,card52", Cards(cards));
        Assert.True(Shows("TotalPot \"0\"") && !table.mySeat.discardControls.activeSelf);
    }

    [Fact]
    public void WinsByFoldsSitsOutRestartsAndLeavesAfterConfirming()
    {
        string won = M("Winner", """ "winnerPlayers": {"utf[]": ["$user"]}, "winBy": {"utf": "EVERYONE ELSE FOLDED"} """);
        // communityCards together with cardsDistributed tell the table that a hand is already
        // under way; the Winner message comes in the same round.
        GameTable table = Open(("join:T1", [Info(Seated, """, "communityCards": {"int[]": [5, 6, 7]}, "cardsDistributed": {"bool": true}""") + "," + won]),
            ("SitOutNextHand", [M("GameRestarted", "")]), ("LogoutUser", [M("LogoutUser", "")]));
        Until(() => table.mySeat.winnerIndicator.activeSelf && table.tableCardsParent.GetChild(2).childCount > 0);
        Assert.Equal("card0,card0", Cards(table.mySeat.cardHolders[0])); // joined mid-hand, face down; won by folds: not shown
        var toggle = table.asPlayerElements[0].GetComponentInChildren<UnityEngine.UI.Toggle>();
        // The toggle is switched on and then passed to SitOutNextHand, which sends its state.
        toggle.isOn = true;
        table.SitOutNextHand(toggle);
        // The GameRestarted reply clears the winner indicator and, as checked next, the first
        // table card holder.
        Until(() => !table.mySeat.winnerIndicator.activeSelf);
        Assert.Equal("{\"sitOutNextHand\":{\"bool\":true}}", Received("SitOutNextHand").Single());
        Assert.Equal(0, table.tableCardsParent.GetChild(0).childCount);

        Call("GameTable.LeaveGame");
        // The first LeaveGame only asks; the second button dismisses the question, and the first
        // button confirms on the next try.
        Assert.True(Shows("Message \"Exit to the lobby?\""));
        Call("Popup.OnClickSecond");
        Call("GameTable.LeaveGame");
        Call("Popup.OnClickFirst");
        Assert.True(Find<GameRoom>().loadingScreen.activeSelf);
        // Confirming clears the requested room value that Open had set.
        Assert.Equal("", PlayerPrefs.GetString("RequestedSFSRoomValue"));
        Until(() => Engine.CurrentScene == "Lobby");
        Assert.Single(Received("LogoutUser"));
    }

    [Fact]
    public void PotFractionRaisesAndBetsSendTheirAmounts()
    {
        // A pot of 200 and a local amount of 180 are the bases for the fractions checked below.
        string pot = M("UpdateAmountOfUser", """ "playersAmount": {"double[]": [100, 180, 300, 0, 500, 0]}, "potAmount": {"double": 200} """);
        // With isBet and checkAllowed both true, the turn shows check and bet buttons in place of
        // call and raise.
        GameTable table = Open(("join:T1", [string.Join(",", Info(Seated), pot, MyTurn(""" "isBet": {"bool": true}, "checkAllowed": {"bool": true} """))]));
        Until(() => table.mySeat.turnButtons.activeSelf);
        Assert.True(table.mySeat.checkButton.activeSelf && table.mySeat.betButton.activeSelf && Shows("BetAmount \"40\""));
        Assert.False(table.mySeat.callButton.activeSelf || table.mySeat.raiseButtons.activeSelf);
        // Eight taps are made, and each is expected to send one BetPlaced.
        foreach (string tap in new[] { "Raise", "Bet", "Fold", "Check", "RaiseHalfPot", "RaiseThirdQuarterPot", "RaiseFullPot", "RaiseAllIn" })
            Call("GameTable." + tap);
        Until(() => Received("BetPlaced").Count == 8);
        // Raise and Bet both send the 40 minimum; half, three quarters and the full pot of 200
        // give 100, 150 and 200; all-in sends the 180 the local player holds.
        Assert.Equal("Bet 40,Bet 40,Fold 0,Check 0,Bet 100,Bet 150,Bet 200,Bet 180", Bets());
    }

    [Fact]
    public void AutoCheckOrFoldFoldsWhenCheckIsNotAllowed()
    {
        // Another player's turn, without any bet fields.
        string othersTurn = M("TurnStatus", """ "whoseTurn": {"utf": "Cid"}, "counter": {"int": 10}, "bettingTimer": {"int": 15} """);
        string folded = M("PlayerBet", """ "placedByName": {"utf": "$user"}, "betOptions": {"utf": "Fold"}, "bet": {"double": 0} """);
        // The other player's turn arrives before the local one, so the box can be ticked while it
        // is not the local player's turn.
        GameTable table = Open(("join:T1", [string.Join(",", Info(Seated), othersTurn, MyTurn(""" "checkAllowed": {"bool": false} """))]),
            ("BetPlaced", [folded + "," + othersTurn]));
        table.mySeat.autoCheckOrFold.isOn = true; // ticked while others played
        // Because checkAllowed is false, the auto option sends a fold rather than a check.
        Until(() => table.mySeat.autoControls.activeSelf && Shows("BetStatus \"FOLD\""));
        Assert.Equal("Fold 0", Bets());
        // The fold also unticks the box and dims the seat to alpha 0.7.
        Assert.False(table.mySeat.autoCheckOrFold.isOn);
        Assert.Equal(0.7f, table.mySeat.canvasGroup.alpha);
    }

    [Fact]
    public void NoConnectionOrLowBalanceShowAPopup()
    {
        // AUTH is filled in per round: the first reply fails authentication, and the second
        // authenticates but reports a low balance.
        string balance = """ "authenticationStatus": {"bool": AUTH}, "lowBal": {"bool": true} """;
        // Replacing $user with Eve leaves the local name out of the seats, so Seat4 is free to
        // take.
        GameTable table = Open(("join:T1", [Info(Seated.Replace("$user", "Eve"))]),
            ("JoinIn", [M("GetBalance", balance.Replace("AUTH", "false")), M("GetBalance", balance.Replace("AUTH", "true"))]));
        // Port 1 makes the connection fail and brings up the popup; the real port is restored
        // before the first button is pressed, after which the room is joined.
        SFS_Online.serverPort = 1;
        Until(() => Shows("Message \"Couldn't connect to the server.\""));
        SFS_Online.serverPort = Server.SfsPort;
        Call("Popup.OnClickFirst");
        Joined();
        // Two taps use up both JoinIn rounds; the low-balance reply in the second round brings the
        // chips message.
        Call("GameTable.TakeSeat", "Seat4/Sit");
        Call("GameTable.TakeSeat", "Seat4/Sit");
        Until(() => Shows("Message \"Can't Join the game. You don't have enough chips to play!\""));
        Assert.Equal(2, Received("JoinIn").Count);
    }
}

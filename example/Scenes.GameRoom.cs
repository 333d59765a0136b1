// Scene GameRoom, as the host builds it: the poker table (GameTable) with its seats and cards pooled by OPool.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Only audio is shared here (its sources are unused), and the room and its table are given
    /// references to each other.
    /// </summary>
    static void GameRoom()
    {
        GameObject root = Root("GameRoom");
        Audio(root);
        GameRoom room = Add<GameRoom>(root, "GameRoom");
        room.loadingScreen = Child(root, "LoadingScreen");
        GameTable table = room.gameTable = Add<GameTable>(root, "GameTable");
        table.gameRoom = room;
        table.potIndicator = Child(table.gameObject, "Pot").transform;
        table.totalPotText = Add<Text>(table.potIndicator.gameObject, "TotalPot");
        table.tableCardsParent = Child(table.gameObject, "TableCards").transform;
        // TableCard1 to TableCard5, numbered from 1.
        for (int i = 1; i <= 5; i++) Child(table.tableCardsParent.gameObject, "TableCard" + i);
        // Each indicator text sits inside its own inactive holder, so the text stays hidden until
        // that holder is activated.
        table.discardTurnRoundIndicator = Add<Text>(Child(table.gameObject, "DiscardRound", false), "Round");
        table.combinationsIndicator = Add<Text>(Child(table.gameObject, "Combination", false), "Hand");
        // Layout slots (child 0 of playersHolder) for the other players; a spectator's sit buttons, one a seat.
        const int seats = 6;
        table.playersHolder = Child(table.gameObject, "Players").transform;
        // Layout is created first under Players, which makes it child 0.
        GameObject layout = Child(table.playersHolder.gameObject, "Layout");
        table.asSpectatorElements = Child(table.gameObject, "SpectatorControls");
        for (int i = 1; i <= seats; i++)
        {
            Child(layout, "Seat" + i);
            // Spectator seats Seat1 to Seat6 each hold a Sit child, giving paths like Seat2/Sit
            // that Host's Named resolves by their end.
            Child(Child(table.asSpectatorElements, "Seat" + i), "Sit");
        }
        GameObject playerControls = Child(table.gameObject, "PlayerControls");
        Add<Toggle>(playerControls, "SitOutNextHand");
        // Only the one object holding the sit-out toggle is listed as a player element.
        table.asPlayerElements = new[] { playerControls };
        // Our own seat is active under the table, while the pooled seats start inactive.
        table.mySeat = Seat(table.gameObject, "MySeat", true);
        // The pool's prefabs: card0 the back, card<value+1> the faces; a seat for each layout slot.
        OPool pool = Add<OPool>(root, "OPool");
        // 53 inactive GameCards, each with an Image whose blank sprite shares its name; the six
        // HoldemSeat1 to HoldemSeat6 seats follow, so prefabs holds 59 entries: cards at 0 to 52
        // and seats at 53 to 58.
        pool.prefabs = Enumerable.Range(0, 53).Select(i =>
        {
            GameCard card = Add<GameCard>(pool.gameObject, "card" + i, false);
            card.gameObject.AddComponent<Image>().sprite = Blank("card" + i);
            return card.gameObject;
        }).Concat(Enumerable.Range(1, seats).Select(i => Seat(pool.gameObject, "HoldemSeat" + i, false).gameObject)).ToArray();
        Popup popup = Add<Popup>(root, "Popup");
        popup.panel = Child(popup.gameObject, "Panel", false);
        popup.messageText = Add<Text>(popup.panel, "Message");
        popup.firstButtonText = Add<Text>(popup.panel, "First");
        popup.secondButton = Child(popup.panel, "Second");
        // The second button's label is a Text on the button object itself, not on a child.
        popup.secondButtonText = popup.secondButton.AddComponent<Text>();
        Finish(root);
    }

    /// <summary>A player's seat: name, amount, cards, chips; its turn, auto and discard controls serve on our own seat.</summary>
    static GameSeat Seat(GameObject parent, string name, bool active)
    {
        // Each array gets a single element; the turn, auto and discard groups start inactive,
        // while the buttons and toggles inside them are active.
        GameSeat seat = Add<GameSeat>(parent, name, active);
        seat.usernameTexts = new[] { Add<Text>(seat.gameObject, "Name") };
        seat.amountTexts = new[] { Add<Text>(seat.gameObject, "Amount") };
        seat.cardHolders = new[] { Child(seat.gameObject, "Cards").transform };
        seat.betStatusText = Add<Text>(seat.gameObject, "BetStatus", false);
        seat.chipsStack = Child(seat.gameObject, "Chips", false).transform;
        seat.chipsStackText = Add<Text>(seat.chipsStack.gameObject, "ChipsAmount");
        seat.turnIndicator = Child(seat.gameObject, "Turn", false);
        seat.turnTimer = Add<Image>(seat.turnIndicator, "Timer");
        seat.turnButtons = Child(seat.gameObject, "TurnButtons", false);
        seat.checkButton = Child(seat.turnButtons, "Check");
        seat.callButton = Child(seat.turnButtons, "Call");
        seat.betButton = Child(seat.turnButtons, "Bet");
        seat.raiseButtons = Child(seat.turnButtons, "Raises");
        seat.betAmountText = Add<Text>(seat.turnButtons, "BetAmount");
        seat.raiseAmountText = Add<Text>(seat.raiseButtons, "RaiseAmount");
        seat.autoControls = Child(seat.gameObject, "AutoControls", false);
        seat.autoCallOrRaise = Add<Toggle>(seat.autoControls, "AutoCallOrRaise");
        seat.autoCheckOrFold = Add<Toggle>(seat.autoControls, "AutoCheckOrFold");
        seat.discardControls = Child(seat.gameObject, "DiscardControls", false);
        // The discard button is held in no field.
        Child(seat.discardControls, "Discard");
        return seat;
    }
}

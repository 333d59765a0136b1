// Scene GamePlay (the three-card table), as the host builds it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The shared pieces (toast, audio, avatars) come first so that sources exists before the table
    /// takes its two audio sources; most of the table's panels start inactive.
    /// </summary>
    static void GamePlay()
    {
        GameObject root = Root("GamePlay");
        Messages(root);
        AudioSource[] sources = Audio(root);
        Avatars(root);
        // 52 blank sprites, card0 to card51, so CardList[i] is named card<i>.
        Add<CardManagerScript>(root, "CardManager").CardList = Enumerable.Range(0, 52).Select(i => Blank("card" + i)).ToArray();
        Add<Reconnection>(root, "Reconnection");

        GamePlay table = Add<GamePlay>(root, "GamePlay");
        GameObject go = table.gameObject;
        // sources[0] is the Music source and sources[1] the SoundEffects source, in the order
        // Audio returns them.
        table.audiosource = sources[0];
        table.audiosource1 = sources[1];
        table.TableInfo_Handler = Child(go, "TableInfo_Handler", false);
        Add<TableInfo>(table.TableInfo_Handler, "TableInfo");
        table.SeatContainer = Child(go, "SeatContainer");
        // Five inactive seats, Seat0 to Seat4; Seat runs once on each in index order and returns
        // its transform for the array.
        table.PlayersPosition = Many<SeatInfo>(table.SeatContainer, "Seat", 5, false).Select(Seat).ToArray();
        table.Loader = Child(go, "Loader", false);
        table.LoaderText = Add<Text>(table.Loader, "LoaderText");
        table.MessagePopUp = Hidden(go, "MessagePopUp");
        table.Message = Add<Text>(table.MessagePopUp.gameObject, "Message");
        table.collectingBootImage = Hidden(go, "collectingBootImage");
        table.collectingBootAmt = Add<Text>(table.collectingBootImage.gameObject, "collectingBootAmt");
        table.ShareCode = Child(go, "ShareCode", false);
        table.ShareCodeText = Add<Text>(table.ShareCode, "ShareCodeText");
        table.MyBullets = Child(go, "MyBullets", false);
        table.MyBullets_Text = Add<Text>(table.MyBullets, "MyBullets_Text");
        table.startGameImage = Hidden(go, "startGameImage");
        table.sideShowImage = Hidden(go, "sideShowImage");
        table.blackBg = Hidden(go, "blackBg");
        table.packButton = Hidden(go, "packButton");

        // The turn panel: every action inside BetOptions, Pack always there, the stake picker's buttons.
        TurnHandler turn = Add<TurnHandler>(go, "My_Turn_PopUp", false);
        table.My_Turn_PopUp = turn.gameObject;
        // BetOptions starts inactive while Pack inside it is active, so Pack shows whenever the
        // options do; every other action stays off until a script turns it on.
        GameObject options = turn.BetOptions = Child(turn.gameObject, "BetOptions", false);
        turn.Pack = Child(options, "Pack");
        turn.Blind = Child(options, "Blind", false);
        turn.Chaal = Child(options, "Chaal", false);
        turn.Sideshow = Child(options, "Sideshow", false);
        turn.ForceSideShow = Child(options, "ForceSideShow", false);
        turn.Show = Child(options, "Show", false);
        // Plus and Minus carry Button components; the field holds their objects.
        turn.Plus = Add<Button>(options, "Plus").gameObject;
        turn.Minus = Add<Button>(options, "Minus").gameObject;
        turn.BetAmt = Add<Text>(options, "BetAmt");

        // The popup holds the very same turn panel and table-info objects as the table, not
        // copies.
        SideShowPopUp sideShow = Add<SideShowPopUp>(go, "SideShowPopUp", false);
        table.SideShowPopUp = sideShow.gameObject;
        sideShow.My_Turn_PopUp = table.My_Turn_PopUp;
        sideShow.Table_Info = table.TableInfo_Handler;

        // The shop list opens by scaling up from nothing; its item templates are prefabs, outside the scene's view.
        StoreScreen store = Add<StoreScreen>(go, "Store");
        // At scale zero the store stays active yet shows nothing, and Host.Show lists it with a
        // scale entry.
        store.transform.localScale = Vector3.zero;
        table.storePopUP = store.transform;
        store.ParentOfItems = Child(store.gameObject, "Items");
        // Prefabs is inactive, so the item templates under it are active themselves but inactive
        // in hierarchy.
        GameObject prefabs = Child(root, "Prefabs", false);
        store.ChipObj = Add<InAppItem>(prefabs, "ChipItem").gameObject;
        store.BulletObj = Add<InAppItem>(prefabs, "BulletItem").gameObject;

        Teen_Patti teenPatti = Add<Teen_Patti>(root, "Teen_Patti");
        // One exit confirmation object is shared: Teen_Patti's ReallywantExit and the menu's
        // ConfirmationPopUp both point at it.
        teenPatti.ReallywantExit = Child(root, "ReallywantExit", false);
        MenuScreen menu = Add<MenuScreen>(root, "MenuScreen", false);
        teenPatti.MenuScreen = menu.gameObject;
        table.MenuPopUp = menu.transform;
        menu.ConfirmationPopUp = teenPatti.ReallywantExit;
        menu.SwitchTableButton = Add<Button>(menu.gameObject, "SwitchTable");

        // These four lines feed both the predefined texts and MsgSender.msgs, so index i is the
        // same line in each.
        string[] lines = { "Hello", "Good luck", "Well played", "Hurry up" };
        SendMsg chat = Add<SendMsg>(root, "Chat", false);
        teenPatti.MsgPopUp = chat.gameObject;
        table.ChatPopUp = chat.transform;
        chat.SenderPlayerMsgInputField = Add<InputField>(chat.gameObject, "Input");
        // Each line gets its own Text object, all named Predefined; the loop below sets their
        // texts in order.
        chat.Predifinemsg_text = lines.Select(line => Add<Text>(chat.gameObject, "Predefined")).ToArray();
        for (int i = 0; i < lines.Length; i++) chat.Predifinemsg_text[i].text = lines[i];
        Add<MsgSender>(chat.gameObject, "MsgSender").msgs = lines.ToList();
        // Finish runs last, so every reference set above is kept and only the fields still empty
        // get placeholders.
        Finish(root);
    }

    /// <summary>A seat with the children its SeatInfo indexes: three open cards, the turn animation's first child,
    /// the forced side show's tweened children 1 and 2; texts inside what shows them.</summary>
    static Transform Seat(SeatInfo seat)
    {
        GameObject go = seat.gameObject;
        seat.PlayerShowCards = Child(go, "PlayerShowCards", false);
        // Three inactive Card images, Card0 to Card2, held in no field and reached only as
        // children.
        Many<Image>(seat.PlayerShowCards, "Card", 3, false);
        seat.FromShowCards = Child(go, "FromShowCards", false);
        // FromShowCards gets plain children Card0 to Card2, with no Image on them.
        for (int i = 0; i < 3; i++) Child(seat.FromShowCards, "Card" + i);
        seat.ApponentTurnAnnimation = Child(go, "ApponentTurnAnnimation", false);
        // Glow becomes the animation's first child, and an inactive Ring sits under it.
        Child(Child(seat.ApponentTurnAnnimation, "Glow"), "Ring", false);
        seat.PlayerStatus = Child(go, "PlayerStatus", false);
        seat.BetStatusText = Add<Text>(seat.PlayerStatus, "BetStatusText");
        seat.PlacedBetAmount = Add<Text>(seat.PlayerStatus, "PlacedBetAmount");
        seat.PlayerBootAmount = Child(go, "PlayerBootAmount", false);
        seat.PlayerBootAmount_Text = Add<Text>(seat.PlayerBootAmount, "PlayerBootAmount_Text");
        seat.SideShowResult = Child(go, "SideShowResult", false);
        seat.SideShowRequestResultStatus = Add<Image>(seat.SideShowResult, "SideShowRequestResultStatus");
        // The message popup carries a CurveTween and starts inactive, with its text inside.
        seat.MessagePopUp = Add<CurveTween>(go, "MessagePopUp", false).gameObject;
        seat.MsgText = Add<Text>(seat.MessagePopUp, "MsgText");
        seat.winneImage = Hidden(go, "winneImage");
        ForceSideShowAnnimation gun = Add<ForceSideShowAnnimation>(go, "ForceSideShow", false);
        seat.ForceSideShow = gun.gameObject;
        gun.GUN = Child(gun.gameObject, "GUN").transform;
        // Flash0 and Flash1 are added after GUN, which makes them children 1 and 2 of the
        // ForceSideShow object.
        Many<CurveTween>(gun.gameObject, "Flash", 2);
        return seat.transform;
    }

    /// <summary>
    /// An inactive child handed back as a Transform, for fields of that type.
    /// </summary>
    static Transform Hidden(GameObject parent, string name) => Child(parent, name, false).transform;
}

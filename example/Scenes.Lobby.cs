// Scene Lobby, as the host builds it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// After Finish the builder also adds the push-notification object, which stays outside the
    /// Lobby root.
    /// </summary>
    static void Lobby()
    {
        GameObject root = Root("Lobby");
        Messages(root);
        AudioSource[] sources = Audio(root);
        Avatars(root);
        LobbyServer server = Add<LobbyServer>(root, "LobbyServer");
        Lobby lobby = Add<Lobby>(root, "Lobby");
        lobby.imagesContainer = Child(lobby.gameObject, "imagesContainer").transform;
        Many<Image>(lobby.imagesContainer.gameObject, "Avatar", 6);
        Add<LobbyAnimation>(root, "LobbyAnimation");
        Add<FacebookLogin>(root, "FacebookLogin");
        Add<PrivateTable>(root, "PrivateTable", false);

        // The name and avatar picker (first guest login, profile edits): its name field is the lobby's profile name.
        GuestLoginProfileEdit guest = Add<GuestLoginProfileEdit>(root, "GuestPanel", false);
        lobby.GuestPanel = guest.gameObject;
        // One InputField is both lobby.userNameProfile and guest.NameOfPlayer, so text set through
        // either reaches the same field.
        lobby.userNameProfile = guest.NameOfPlayer = Add<InputField>(guest.gameObject, "NameOfPlayer");
        guest.Container = Child(guest.gameObject, "Container");
        // ImageItems[0] is Avatar1/Frame, so Host's OnClickProfile Avatar2/Frame passes
        // ImageItems[1].
        guest.ImageItems = Enumerable.Range(1, 6).Select(i => Add<Image>(Child(guest.Container, "Avatar" + i), "Frame")).ToList();

        // LobbyServer's popups.
        server.BonusPopup = Add<BonusHandler>(root, "BonusPopup", false).gameObject;
        NoLimit noLimit = Add<NoLimit>(root, "NolimitData", false);
        server.NolimitData = noLimit.gameObject;
        // Boot0 to Boot3 and Lock0 to Lock3 are made in step, so boot text i and lock i pair up by
        // index.
        noLimit.BootAmounts = Many<Text>(noLimit.gameObject, "Boot", 4).ToList();
        noLimit.Loks = Enumerable.Range(0, 4).Select(i => Child(noLimit.gameObject, "Lock" + i)).ToArray();
        server.Tournament = Add<TournamentInfo>(root, "Tournament", false).gameObject;
        server.TournamentReservation = Add<TournamentConfirmation>(root, "TournamentReservation", false).gameObject;
        AdminMessage messagePopUp = Add<AdminMessage>(root, "MessagePopUp", false);
        server.MessagePopUp = messagePopUp.gameObject;
        messagePopUp.MsgItemParent = Child(messagePopUp.gameObject, "MsgItemParent");
        // The message item template is an active child of an active parent inside the inactive
        // popup.
        messagePopUp.MsgItem = Add<SetMessageDetails>(messagePopUp.MsgItemParent, "MsgItem").gameObject;

        // Tabs: background, home, store, settings, exit (Escape). All start active (the store sets StoreScreen.instance),
        // MenuManager.Start hides all but the first two. The item templates (prefabs) wait active under a hidden holder.
        MenuManager menus = Add<MenuManager>(root, "MenuManager");
        Child(menus.gameObject, "Background");
        Child(menus.gameObject, "Home");
        StoreScreen store = Add<StoreScreen>(menus.gameObject, "Store");
        store.ParentOfItems = Child(store.gameObject, "ParentOfItems");
        GameObject templates = Child(store.gameObject, "Templates", false);
        store.ChipObj = Add<InAppItem>(templates, "ChipObj").gameObject;
        store.BulletObj = Add<InAppItem>(templates, "BulletObj").gameObject;
        SettingScreen settings = Add<SettingScreen>(menus.gameObject, "Settings");
        // The settings tab is also the server's SettingPanel, and it takes the same Music and
        // SoundEffects sources.
        server.SettingPanel = settings.gameObject;
        settings.audiosource = sources[0];
        settings.audiosource1 = sources[1];
        Add<AboutScreen>(settings.gameObject, "About");
        Child(menus.gameObject, "Exit");

        GameObject help = Add<UI_Panel>(root, "HelpPanel", false).gameObject;
        // Four plain page children, with the title first.
        foreach (string page in new[] { "HelpTitle", "Help1", "Help2", "Help3" }) Child(help, page);
        Add<ClaimReferral>(root, "ClaimReferral", false);
        // Effects goes before Finish, so the empty fields of its components are filled too.
        Effects(root);
        Finish(root);
        // This call comes after Finish, so the push object is never part of the Lobby root.
        PushNotifications();
    }
}

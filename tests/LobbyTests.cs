// The lobby.
using System;
using System.Linq;
using OnePF;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each test enters the lobby as Neo through Enter with replies built by On and P, then drives it
/// by Host calls and checks requests through Received, shown texts through Shows, and scene and
/// statics directly.
/// </summary>
public class LobbyTests : Harness
{
    /// <summary>
    /// P types each value: dbResult as bool, 25000.0 as double and 7 as int, shown by the lobby as
    /// "25 K" and "7".
    /// </summary>
    static readonly string Details = P("dbResult", true, "game_money", 25000.0, "bullets", 7);

    /// <summary>Logs "Neo" (id 42) into the lobby as the login would: its statics and prefs set, then the scene loaded.</summary>
    void Enter(Action login = null, params string[] replies)
    {
        Start("Lobby", "{" + string.Join(", ", replies) + "}", () =>
        {
            MyInfo.My_UserName = "Neo";
            MyInfo.My_UserID = 42;
            MyInfo.BonusRemaingTime = 3725;
            login?.Invoke();
        });
        // The lobby's first GetUserDetails marks it as connected; tests below count this request,
        // so a second one means the details were loaded again.
        Until(() => Received("GetUserDetails").Count > 0, 30);
    }

    void AtTable(string table, string zone)
    {
        // Joining a table must load GamePlay and leave the table name in LobbyServer.tableName and
        // in the RequestedSFSRoomValue pref, with the expected zone.
        Until(() => Engine.CurrentScene == "GamePlay");
        Assert.Equal((table, zone, table), (LobbyServer.tableName, ZoneManager.GamePlay_Zone, PlayerPrefs.GetString("RequestedSFSRoomValue")));
    }

    static void WithFacebook(Action run, string user = "fb77,Ada,Lovelace,ada@example.com")
    {
        string account = Environment.GetEnvironmentVariable("FB_STANDIN_USER");
        Environment.SetEnvironmentVariable("FB_STANDIN_USER", user);
        try { run(); }
        finally { Environment.SetEnvironmentVariable("FB_STANDIN_USER", account); }
    }

    [Fact]
    public void FirstGuestLoginPicksAvatarAndName()
    {
        Enter(() =>
        {
            MyInfo.LoginUsing = "guest";
            PlayerPrefs.SetInt("ProfileImageNumber", 0); // the new guest's avatar "0" from the login reply
        });
        var guest = Find<GuestLoginProfileEdit>();
        // A guest gets the profile popup without its close button; 3725 s is 1 h 2 min 5 s, and
        // only "01:02:0" is matched because the countdown may already have ticked.
        Assert.True(Shows("NameOfPopUp \"Guest Login\"") && !guest.CloseButton.activeSelf && Shows("BonusTime \"01:02:0"));
        Host.Set("GuestLoginProfileEdit.NameOfPlayer", "Trinity");
        // Avatar 0 counts as no picture, so the save is refused with a toast.
        guest.OnClickProfile(0);
        Call("GuestLoginProfileEdit.OnClickSaveButton");
        Assert.Equal("Please select any image", Toast);
        // Avatar 2 is picked and its item highlighted; the save then sends the typed name with
        // avtarId 2 and the lobby shows avatar2.
        guest.OnClickProfile(2);
        guest.OnClickProfile(guest.ImageItems[1]);
        Assert.Equal("HeighLight", guest.ImageItems[1].sprite.name);
        Call("GuestLoginProfileEdit.OnClickSaveButton");
        Until(() => Received("EditProfileInfo").Count == 1);
        Assert.Contains("\"userName\":{\"utf\":\"Trinity\"},\"avtarId\":{\"int\":2}", Received("EditProfileInfo")[0]);
        Until(() => Shows("MyProfileImage image=avatar2"));
        // Saving again under the name the player already has closes the popup.
        Host.Set("GuestLoginProfileEdit.NameOfPlayer", "Neo");
        Call("GuestLoginProfileEdit.OnClickSaveButton");
        Assert.False(guest.gameObject.activeSelf);
    }

    [Fact]
    public void ProfileShowsDetailsLevelAvatarAndSendsToken()
    {
        Enter(() =>
        {
            // Image number 3 and a sprite named avatar3 stand for what the login left; the device
            // token update must carry MyInfo.certificateKey.
            PlayerPrefs.SetInt("ProfileImageNumber", 3);
            MyInfo.MyProfileImage = new Sprite { name = "avatar3" };
        }, On("GetUserDetails", Details), On("GetUserLevel", P("level", "Level 3")));
        Until(() => Received("UpdateDeviceToken").Count == 1);
        Assert.Contains(MyInfo.certificateKey, Received("UpdateDeviceToken")[0]);
        foreach (string shown in new[] { "userName \"Neo\"", "UserAmount \"25 K\"", "UserBullets \"7\"", "Level_Text \"Level 3\"",
            "MyProfileImage image=avatar3", "Avatar2 image=profileHighlight" })
            Assert.True(Shows(shown), shown);
    }

    [Fact]
    public void BonusCountsDownOpensWhenDueAndIsClaimed()
    {
        // A remaining time of 0 opens the bonus popup at once with 5000 chips ("5 K") and 2
        // bullets.
        Enter(() => (MyInfo.BonusRemaingTime, MyInfo.BonusChips, MyInfo.BonusBullets) = (0, 5000, 2),
            On("GetBonus", P("dbResult", true, "remain_inseconds", "3600")));
        // SetTimerText formats seconds as hh:mm:ss: 3725 gives 01:02:05.
        Assert.Equal("01:02:05", Find<Lobby>().SetTimerText(3725));
        Until(() => Shows("Chips_Text \"5 K\""));
        Assert.True(Shows("Bullet_Text \"2\"") && Shows("BonusTime \"00:00:00\""));
        // Claiming reloads the details, and the reply's 3600 s restarts the timer, shown as
        // 00:59:xx once it ticks.
        Call("BonusHandler.OnClickBounusOk");
        Until(() => Received("GetUserDetails").Count == 2);
        Assert.True(Shows("BonusTime \"00:59:"));
        // A second tap after the claim must not send another GetBonus.
        Call("BonusHandler.OnClickBounusOk");
        Wait(0.3f);
        Assert.Single(Received("GetBonus"));
    }

    [Fact]
    public void PlayNowGoesToTheMatchedTable()
    {
        // The matched table T1 opens in the play-now zone.
        Enter(null, On("QuickMatchRequest", P("tableName", "T1")));
        Call("Lobby.OnPlayNowButtonClick");
        AtTable("T1", ZoneManager.PlayNow_Table_GamePlay_Zone);
    }

    [Fact]
    public void PrivateTableIsCreated()
    {
        Enter(null, On("CreatePrivateTable", P("dbResult", true, "createPrivateRoomStatus", "Table created", "tableName", "P7")));
        Text toast = MessageManager.instance.toastText; // the lobby's, gone with it when the table loads
        Call("PrivateTable.OnClickCreatePrivateTable");
        AtTable("P7", ZoneManager.Private_Table_GamePlay_Zone);
        Assert.Equal("Table created", toast.text);
        // A private table is created with boot 0.
        Assert.Contains("\"bootAmt\":{\"int\":0}", Received("CreatePrivateTable")[0]);
    }

    [Fact]
    public void PrivateTableIsJoinedByCode()
    {
        Enter();
        // An empty code is refused with a toast; the lower-case code ab12 is then joined as AB12.
        Call("PrivateTable.OnClickEnterToJoinPrivateTable");
        Assert.Equal("Enter table code .", Toast);
        Host.Set("PrivateTable.PrivateTableCode_InputField", "ab12");
        Call("PrivateTable.OnClickEnterToJoinPrivateTable");
        AtTable("AB12", ZoneManager.Private_Table_GamePlay_Zone);
    }

    [Fact]
    public void NoLimitBootsLockAndSelect()
    {
        // With 5000 chips the boots 10000 and 50000 are above the player's amount, so the third
        // and fourth are locked.
        Enter(() => MyInfo.My_Amount = 5000, On("GetAllBoots", P("bootAmts", new[] { 100, 1000, 10000, 50000 })),
            On("CreatePrivateTable", P("dbResult", true, "createPrivateRoomStatus", "Room already exist", "tableName", "N1")));
        Find<NoLimit>().gameObject.SetActive(true);
        Call("LobbyServer.GetNoLimitTableData");
        Until(() => Shows("Boot3 \"50 K\""));
        Assert.Equal(new[] { false, false, true, true }, Find<NoLimit>().Loks.Select(l => l.activeSelf));
        // Index 2 is the 10000 boot and is refused; index 1, the 1000 boot, opens table N1 through
        // CreatePrivateTable with bootAmt 1000.
        Call("NoLimit.OnSelectBootAmount", "2");
        Assert.Equal("Insufficient amount to this boot", Toast);
        Text toast = MessageManager.instance.toastText;
        Call("NoLimit.OnSelectBootAmount", "1");
        AtTable("N1", ZoneManager.PlayNow_Table_GamePlay_Zone);
        Assert.Contains("\"bootAmt\":{\"int\":1000}", Received("CreatePrivateTable")[0]);
        Assert.Equal("Insufficient amount to this boot", toast.text); // no toast for a room that exists
    }

    [Fact]
    public void TournamentInfoRegistrationCancelAndJoin()
    {
        // Info shows joins over maximum as 3/9 and the fee as 500; registering shows the reply's
        // message; cancel sends id 5 as tourId; joining table 11 sends fee 500 and id 5 and opens
        // TT5 in the tournament zone.
        Enter(null, On("GetTournamentInfo", P("dbResult", true, "tournamentName", "Sunday Cup", "tournament_start_time", "18:00",
                "tournament_end_time", "21:00", "entry_fees", 500.0, "totalUserJoin", 3, "tournamentMaxPlayer", 9, "tournamentId", 5)),
            On("GetTournamentJoinTable", P("tableName", "TT5", "message", "Registered")), On("JoinTournamentTable", P("dbResult", true)));
        Find<TournamentInfo>().gameObject.SetActive(true);
        Call("LobbyServer.GetInformationOfTournament");
        Until(() => Shows("Players_Text \"3/9\""));
        Assert.True(Shows("TournamentName_Text \"Sunday Cup\"") && Shows("EntryFee_Text \"500\""));
        Find<TournamentConfirmation>().gameObject.SetActive(true);
        Call("LobbyServer.OnClickTournamentToReservation");
        Until(() => Shows("Message_Text \"Registered\""));
        Assert.True(Shows("EndDate_Text \"21:00\""));
        Call("LobbyServer.CancelTournament");
        Call("LobbyServer.JoinTournament", "11");
        AtTable("TT5", ZoneManager.Tournament_Table_GamePlay_Zone);
        Assert.Contains("\"tourId\":{\"int\":5}", Received("CancelJoinTournament")[0]);
        Assert.Contains("\"tableId\":{\"int\":11},\"amount\":{\"double\":500},\"tournamentId\":{\"int\":5}", Received("JoinTournamentTable")[0]);
    }

    [Fact]
    public void AdminMessagesAreListed()
    {
        // The server answers the join of room Lobby with SendMessage, which makes the lobby ask
        // for PlayerMessages; both messages must be listed and the notification shown.
        Enter(null, "\"join:Lobby\": [[{\"cmd\": \"SendMessage\"}]]",
            On("PlayerMessages", P("dbResult", true, "createdTimes", new[] { "Mon", "Tue" }, "messages", new[] { "Welcome", "Bonus day" })));
        Until(() => Shows("MessageText \"Bonus day\""));
        Wait(0.5f);
        Assert.True(Shows("MessageText \"Welcome\"") && Shows("MessageNotification"));
        // Half a second more must not bring a second PlayerMessages request.
        Assert.Single(Received("PlayerMessages"));
    }

    [Fact]
    public void ProfileEditRelogsInUnderTheNewName()
    {
        // Avatar 4 and name Trinity end with the success toast, the new name shown and the client
        // logged in again as Trinity in room Lobby; the 30 s wait allows for that relogin.
        Enter(null, On("EditProfileInfo", P("dbResult", true, "userName", "$userName", "userId", 42)));
        Call("LobbyServer.ChangeAvatar_Name", "4", "Trinity");
        Until(() => Toast == "Avtar and name Updated successfully", 30);
        Assert.True(Shows("userName \"Trinity\""));
        Assert.Equal(("Trinity", "Lobby"), (SFS.loggedInUsername, SFS.currentRoomName));
    }

    /// <summary>
    /// Parallel typed arrays, one entry per item: item 1 is 10000 chips for 49.5, item 2 is 5
    /// bullets for 99.
    /// </summary>
    const string Shop = "{\"itemIds\": {\"int[]\": [1, 2]}, \"names\": {\"utf[]\": [\"Chips\", \"Bullets\"]}, \"amounts\": {\"double[]\": [49.5, 99]}, " +
        "\"itemKeys\": {\"utf[]\": [\"chips_10k\", \"bullets_5\"]}, \"quantities\": {\"int[]\": [10000, 5]}, \"itemTypes\": {\"utf[]\": [\"chips\", \"bullets\"]}}";

    [Fact]
    public void StoreListsItemsAndBuysThroughBilling()
    {
        // The http entry answers the item_buy web call with status 1.
        Enter(null, On("ItemListGame", Shop), On("GetUserDetails", Details), On("PurchaseItems", P("dbResult", true)),
            "\"http:/fenroro_admin/index.php/Web_service/item_buy\": {\"status\": 1}");
        // The store opens only after the shop list has arrived.
        Until(() => Find<LobbyServer>().ShopResponse != null);
        Call("LobbyAnimation.StoreButtonClick");
        Assert.True(Shows("Quantity_Text \"10 K\"") && Shows("Amount_Text \"49.5\"") && Shows("Quantity_Text \"5\""));
        Call("StoreScreen.OnClickItemToPurchase", "chips_10k");
        Assert.Equal("There is problem ! try later...", Toast);
        OpenIAB.StandInPaid = true;
        try
        {
            Call("StoreScreen.OnClickItemToPurchase", "chips_10k");
            Until(() => Received("GetUserDetails").Count == 2, 100);
        }
        finally { OpenIAB.StandInPaid = false; }
        Assert.Equal("Successfully purchase10 K chips", Toast);
        Assert.Contains("\"orderKey\":{\"utf\":\"STANDIN.ORDER.", Received("PurchaseItems")[0]);
    }

    [Fact]
    public void SettingsMuteAndStopVibrationAndRememberIt()
    {
        Enter();
        var settings = Find<SettingScreen>();
        // Menu index 3 shows the settings; switching to 4 and back must show the off buttons, so
        // the state is remembered.
        Call("MenuManager.ActivateMenuManager", "3");
        // Sound off mutes the effects source and both settings sources, and vibration off clears
        // MyInfo.IsVibrationOn; the off buttons below undo both.
        Call("SettingScreen.OnClickSoundOnBtn");
        Call("SettingScreen.OnClickVibrationOnBtn");
        Assert.True(Find<AudioPlayer>().sfxSource.mute && settings.audiosource.mute && settings.audiosource1.mute && !MyInfo.IsVibrationOn);
        Call("MenuManager.ActivateMenuManager", "4");
        Call("MenuManager.ActivateMenuManager", "3");
        Assert.True(Shows("SoundOffBtn") && !Shows("SoundOnBtn") && Shows("VibrationOffBtn"));
        Call("SettingScreen.OnClickSoundOffBtn");
        Call("SettingScreen.OnClickVibrationOffBtn");
        Assert.True(!settings.audiosource.mute && !settings.audiosource1.mute && MyInfo.IsVibrationOn);
    }

    [Fact]
    public void LogoutReturnsToSplash()
    {
        Enter();
        // Confirming logout sends Logout with the user's name and returns to the splash scene.
        Call("LobbyServer.onYesButtonClick");
        Until(() => Engine.CurrentScene == "SplashScreen" && Received("Logout").Count == 1);
        Assert.Contains("\"userName\":{\"utf\":\"Neo\"}", Received("Logout")[0]);
    }

    [Fact]
    public void FacebookSwitchesTheGuestAndOpensThePage() => WithFacebook(() =>
    {
        Enter(null, On("Logout", P("logoutStatus", true)), On("SocialMediaLogin", P("loginStatus", true, "userName", "$userName", "userId", 77)));
        Call("FacebookLogin.OnClickFbLogin");
        Until(() => Received("GetUserDetails").Count == 2, 30);
        Assert.Contains("\"userName\":{\"utf\":\"fb77\"},\"fname\":{\"utf\":\"Ada\"},\"lname\":{\"utf\":\"Lovelace\"},\"email\":{\"utf\":\"ada@example.com\"}",
            Received("SocialMediaLogin")[0]);
        Assert.True(Shows("userName \"fb77\"") && MyInfo.LoginUsing == "facebook");
        Call("FacebookLogin.OnClickFBLikeButton");
        // OpenURL calls are read back from the captured console output.
        Assert.Contains("OpenURL https://www.facebook.com/Example-Card-Game-000000000000000", Output.ToString());
    });

    [Fact]
    public void ShareLinkIsMadeForTheUser()
    {
        Enter();
        // The share link carries the user id 42 both in its path and as referer.
        Assert.StartsWith("https://link.standin/42?", LobbyServer.shareLink);
        Assert.Contains("referer=42", LobbyServer.shareLink);
    }

    [Fact]
    public void MultipleLoginPopupProceedsOrLeaves() => WithFacebook(() =>
    {
        // alreadyLoggedIn makes the lobby ask first: yes goes on with the login and closes the
        // popup, no leaves for the splash scene.
        Enter(null, On("Logout", P("logoutStatus", true)),
            On("SocialMediaLogin", P("loginStatus", true, "alreadyLoggedIn", true, "userName", "$userName", "userId", 77)));
        GameObject popup = Find<LobbyServer>().MultipleLogin_PopUp;
        Call("FacebookLogin.OnClickFbLogin");
        Until(() => popup.activeSelf, 30);
        Call("LobbyServer.OnClickYesOfMultilogin");
        Until(() => Received("GetUserDetails").Count == 2, 30);
        Assert.True(Shows("userName \"fb77\"") && !popup.activeSelf);
        Call("FacebookLogin.OnClickFbLogin");
        Until(() => popup.activeSelf, 30);
        Call("LobbyServer.OnClickNoOfMultilogin");
        Until(() => Engine.CurrentScene == "SplashScreen");
    });

    [Fact]
    public void IdleConnectionReconnectsAndAdminCanForceLogout()
    {
        // QuickMatchRequest makes the server drop the connection with reason idle; the first join
        // of Lobby gets nothing, and the join after the reconnect gets AdminForcedLogout.
        Enter(null, On("QuickMatchRequest", "$idle"),
            "\"join:Lobby\": [[], [{\"cmd\": \"AdminForcedLogout\", \"params\": " + P("isAdminForcedLogout", true) + "}]]");
        Call("LobbyServer.TableMatchRequest");
        Until(() => Find<LobbyServer>().ForceFullyLogOut_PopUp.activeSelf, 30);
        // Two detail requests show the lobby rejoined; the player stays in room and scene Lobby
        // with the forced logout popup open.
        Assert.Equal((2, "Lobby", "Lobby"), (Received("GetUserDetails").Count, SFS.currentRoomName, Engine.CurrentScene));
    }

    [Fact]
    public void LostConnectionChecksTheInternetAndLeaves()
    {
        // After a drop with reason unknown the http reply lets the internet check succeed, and the
        // lobby then shows the toast and loader text and goes to the splash scene.
        Enter(null, On("QuickMatchRequest", "$unknown"), "\"http:/\": \"ok\"");
        Call("LobbyServer.TableMatchRequest");
        Until(() => Toast == "You are disconnected from other device !", 100);
        Assert.True(Shows("LoaderText \"Connection lost\""));
        Until(() => Engine.CurrentScene == "SplashScreen");
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Enter();
        Call("AboutScreen.OnClickTermsofService");
        Call("AboutScreen.OnClickPrivacyPolicy");
        Call("Lobby.OnClickRateUsSubmit");
        // Splitting on a string and subtracting one counts its occurrences, so each page must open
        // exactly once.
        Assert.Equal((1, 1), (Output.ToString().Split("OpenURL http://www.cardgame.example/terms-and-conditions/").Length - 1,
            Output.ToString().Split("OpenURL http://www.cardgame.example/privacy-policy/").Length - 1));
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.prisania.teenpatti_ultimate", Output.ToString());
    }

    [Fact]
    public void MenusPanelsAndPopupsSwitch()
    {
        Enter();
        // Home is the start panel; Escape puts the exit popup in its place.
        Assert.True(Shows("Home") && !Shows("Store") && !Shows("Exit"));
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Assert.True(Shows("Exit") && !Shows("Home"));
        GameObject help = Find<UI_Panel>().gameObject;
        help.SetActive(true);
        // The help panel starts on page 1, and activating item 3 shows page 3 only; the back
        // button with true then hides the panel.
        Assert.True(Shows("Help1") && !Shows("Help2"));
        help.transform.GetChild(3).gameObject.SetActive(true);
        Call("UI_Panel.ActivateMenuItem", "3");
        Assert.True(Shows("Help3") && !Shows("Help1"));
        Call("UI_Panel.WhenBackButtonCall", "true");
        Assert.False(help.activeSelf);
        GameObject referral = Find<ClaimReferral>().gameObject;
        referral.SetActive(true);
        Call("ClaimReferral.OnClickCloseButton");
        Assert.False(referral.activeSelf);
        Lobby lobby = Find<Lobby>();
        Call("MenuManager.LobbyBackButtonClick");
        // The lobby back button reloads the scene, so a new Lobby instance must appear with Home
        // shown.
        Until(() => Find<Lobby>() != lobby && Shows("Home"));
    }

    [Fact]
    public void DummyScreensSwitchAndLoginOpensTheLobby()
    {
        // In the login scene help opens over the lobby screen, and the settings back button hides
        // help again.
        Start("Login");
        var ui = Find<DummyUITest>();
        Call("DummyUITest.OnSettingButtonClick");
        Assert.True(ui.SettingScreen.activeSelf && !ui.LobbyScreen.activeSelf);
        Call("DummyUITest.OnHelpButtonClick");
        Assert.True(ui.FirstHelpScreen.activeSelf && ui.LobbyScreen.activeSelf && !ui.SettingScreen.activeSelf);
        Call("DummyUITest.OnSettingBackButtonClick");
        Assert.True(!ui.FirstHelpScreen.activeSelf && ui.LobbyScreen.activeSelf);
        Call("DummyUITest.OnClickLoginButton");
        Until(() => Engine.CurrentScene == "Lobby");
    }

    [Fact]
    public void PushMessagingTokenBecomesTheCertificateKey()
    {
        Enter();
        Assert.StartsWith("standin-", MyInfo.certificateKey);
        Assert.Contains("Firebase Messaging Initialized", Output.ToString());
    }

    [Fact]
    public void LobbyRefusalsShowTheirMessages()
    {
        // The two EditProfileInfo answers go to the first and second edits in turn;
        // CreatePrivateTable's one answer repeats for every request.
        Enter(null, On("EditProfileInfo", P("dbResult", false, "message", "user_name_already_exits"), P("dbResult", false)),
            On("CreatePrivateTable", P("dbResult", false, "message", "No free table")),
            On("GetTournamentInfo", P("dbResult", false, "message", "No tournament today")));
        // A name of "-" is refused at once, with no wait for the server.
        Call("LobbyServer.ChangeAvatar_Name", "1", "-");
        Assert.Equal("Please enter valid name", Toast);
        Call("LobbyServer.ChangeAvatar_Name", "1", "Neo");
        // The reply's message key shows with underscores as spaces; a refusal without message
        // gives the generic glitch toast.
        Until(() => Toast == "user name already exits");
        Call("LobbyServer.ChangeAvatar_Name", "1", "Neo");
        Until(() => Toast == "Some glitch ! try again...");
        Find<PrivateTable>().gameObject.SetActive(true);
        Call("PrivateTable.OnClickCreatePrivateTable");
        Until(() => Toast == "No free table");
        Call("PrivateTable.OnClickCreatePrivateTable"); // a second try is sent too
        Until(() => Received("CreatePrivateTable").Count == 2);
        // With no Facebook account the login must not leave the loader showing.
        WithFacebook(() => Call("FacebookLogin.OnClickFbLogin"), null);
        Assert.False(Find<Lobby>().Loder.activeSelf);
        // With no messages and no shop list yet, each tap gives a toast and the store stays
        // closed.
        Call("LobbyAnimation.OnClickMessage");
        Assert.Equal("You don't have any message", Toast);
        Call("LobbyAnimation.StoreButtonClick");
        Assert.True(Toast == "Shop is updating, please wait..." && !Shows("Store"));
        GameObject tournament = Find<TournamentInfo>().gameObject;
        tournament.SetActive(true);
        Call("LobbyServer.GetInformationOfTournament");
        // A refused info request toasts its message; the reservation tap then closes the panel
        // within 2.5 s without asking for a join table.
        Until(() => Toast == "No tournament today");
        Call("LobbyServer.OnClickTournamentToReservation");
        Until(() => !tournament.activeSelf, 2.5f);
        Assert.Empty(Received("GetTournamentJoinTable"));
    }
}

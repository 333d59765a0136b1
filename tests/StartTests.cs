// Splash, login, login screen. (The first guest login's avatar picker needs the Lobby scene and is tested with it.)
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the app's start from the splash screen through login to the lobby, against scripted
/// replies and the server log. ToLogin starts the splash scene with a test's extra reply entries
/// plus a default web reply, then waits for the Login scene and a logged-in connection. InLobby
/// checks the log for a login under the expected name in the lobby zone and a join of the Lobby
/// room. Accepted is the shared success body for social logins, and ToMultiLoginPrompt reuses it
/// with the already-logged-in flag set, for the two tests that answer the prompt.
/// </summary>
public class StartTests : Harness
{
    /// <summary>
    /// Default web reply: the http:/ key answers "ok", and a test can add a longer http: key next
    /// to it.
    /// </summary>
    const string Ok = "\"http:/\": \"ok\"";

    /// <summary>Splash to the login screen, logged in to the login zone; extra replies as "key": rounds.</summary>
    void ToLogin(params string[] replies)
    {
        // The default entry is appended after the test's own entries.
        Start("SplashScreen", "{" + string.Join(",", replies.Append(Ok)) + "}");
        Until(() => Engine.CurrentScene == "Login" && SFS.loggedIn);
    }

    /// <summary>
    /// $userName and $registerfrom stay as written; callers append userAvtar and the closing brace.
    /// </summary>
    const string Accepted = "\"loginStatus\": {\"bool\": true}, \"userName\": \"$userName\", \"userId\": {\"int\": 7}, " +
        "\"currentChips\": {\"double\": 500}, \"totalBullets\": {\"int\": 2}, \"registerfrom\": \"$registerfrom\", \"alreadyLoggedIn\": {\"bool\": false}, ";

    void InLobby(string user)
    {
        Until(() => Engine.CurrentScene == "Lobby");
        // The login must carry this user name in the lobby zone, and the following check requires
        // a join of the Lobby room.
        Assert.Contains(Server.Log, l => l.Contains($"{{\"a\":\"login\",\"user\":\"{user}\"") && l.Contains("\"zone\":\"UTpatti_Lobby\""));
        Assert.Contains(Server.Log, l => l.Contains("{\"a\":\"join\",\"room\":\"Lobby\""));
    }

    [Fact]
    public void SplashRetriesOfflineThenConnectsAndLoadsLogin()
    {
        Start("SplashScreen", "{" + Ok + "}");
        // The scene is reloaded with the network down, as on a fresh start without a connection.
        Engine.Offline = true;
        Engine.LoadScene("SplashScreen");  // the app starts again, offline
        // Six seconds offline keep the app on the splash screen.
        Wait(6);
        Assert.Equal("SplashScreen", Engine.CurrentScene);
        Engine.Offline = false;
        // Once online, it has to reach Login and connect within 3 s.
        Until(() => Engine.CurrentScene == "Login", 3);
        Assert.True(SFS.connectedToServer);
    }

    [Fact]
    public void GuestLoginShowsEachRefusalThenEntersLobby()
    {
        // Six refusals, each consumed in turn by one guest click, come before the final accepted
        // reply.
        string[] refusals = { "user_account_deleted", "inactive_user", "not_register", "email_block", "ip_block", "other" };
        ToLogin(On("SocialMediaLogin", refusals.Select(m => P("loginStatus", false, "message", m))
            .Append("{" + Accepted + "\"userAvtar\": {\"utf\": \"0\"}}").ToArray()));
        // email_block and ip_block share a toast, and any other message gives the generic failure.
        foreach (string toast in new[] { "Your account is deleted! contact admin.", "Your account is inactive! contact admin.",
            "Your account is not registered! contact admin.", "Your account is block! contact admin.", "Your account is block! contact admin.",
            "Login failed. Please try later." })
        {
            Call("LoginServer.OnClickGuestButton");
            // Each refusal also has to remove the logging-in loader before the next click.
            Until(() => Toast == toast && !Shows("Logging in"));
        }
        Call("LoginServer.OnClickGuestButton");
        // A guest logs in under the device's unique identifier.
        InLobby(SystemInfo.deviceUniqueIdentifier);
        // The last payload is the accepted guest login, marked guest and carrying the device name.
        string sent = Received("SocialMediaLogin").Last();
        Assert.Contains("\"registerfrom\":{\"utf\":\"guest\"}", sent);
        Assert.Contains("\"fname\":{\"utf\":\"" + SystemInfo.deviceName, sent);
    }

    [Fact]
    public void FacebookLoginCancelledThenEntersLobby()
    {
        ToLogin(On("SocialMediaLogin", "{" + Accepted + "\"userAvtar\": {\"utf\": \"https://graph.facebook.com/42/picture\"}}"));
        // The finally block unsets the variable even when an assertion fails.
        try
        {
            // With the variable unset, the Facebook login reports a cancel.
            Environment.SetEnvironmentVariable("FB_STANDIN_USER", null);
            Call("LoginServer.CallForFbLogin");
            Until(() => Toast == "Login cancelled" && !Shows("Logging in"));
            // The variable holds id, first name, last name and email, comma-separated.
            Environment.SetEnvironmentVariable("FB_STANDIN_USER", "42,Ann,Lee,ann@mail.example");
            Engine.Offline = true; // the profile request fails
            Call("LoginServer.CallForFbLogin");
            Until(() => Toast == "Login failed" && !Shows("Logging in"));
            Engine.Offline = false;
            Call("LoginServer.CallForFbLogin");
            // The Facebook id 42 becomes the lobby login name.
            InLobby("42");
            Assert.NotNull(Find<Lobby>().MyProfileImage.sprite); // the Facebook picture
        }
        finally { Environment.SetEnvironmentVariable("FB_STANDIN_USER", null); }
        Assert.Contains("\"fname\":{\"utf\":\"Ann\"},\"lname\":{\"utf\":\"Lee\"},\"email\":{\"utf\":\"ann@mail.example\"}", Received("SocialMediaLogin").Single());
    }

    [Fact]
    public void PasswordLoginRefusedHidesLoaderThenEntersLobby()
    {
        ToLogin(); // the web service fails: no Login sent, the loader goes
        // Only a user name is set, with no password.
        Host.Set("LoginServerBackup.userName", "ann");
        Call("LoginServerBackup.OnLoginButtonClick");
        Until(() => Server.Log.Any(l => l.Contains("passwordency")) && !Find<LoginServerBackup>().Loader.activeSelf);
        // Half a second more confirms that no Login request follows the failed web call.
        Wait(0.5f);
        Assert.Empty(Received("Login"));
        // Login is refused in its first round and accepted with user id 7 in its second; the
        // passwordency reply arrives with a byte-order mark and quotes, and the client has to
        // strip both to send xk9.
        ToLogin(On("Login", P("loginStatus", false), P("loginStatus", true, "userId", 7)),
            "\"http:/teenpatti_web/index.php/Web_service/passwordency\": \"\\ufeff\\\"xk9\\\"\"");  // as PHP with a BOM
        // Password login goes through the Tpatti_login zone, not the lobby zone the social logins
        // use.
        Assert.Contains(Server.Log, l => l.Contains("\"zone\":\"Tpatti_login\""));
        Host.Set("LoginServerBackup.userName", "ann");
        Host.Set("LoginServerBackup.password", "secret");
        Call("LoginServerBackup.OnLoginButtonClick");
        // The first click gets the refusal round, and the loader still goes away.
        Until(() => Received("Login").Count == 1 && !Find<LoginServerBackup>().Loader.activeSelf);
        Assert.Contains(Server.Log, l => l.Contains("passwordency password=secret"));
        Assert.Contains("\"userName\":{\"utf\":\"ann\"},\"password\":{\"utf\":\"xk9\"}", Received("Login")[0]);
        // The second click gets the accepted round, which leads to a user-details request for id
        // 7.
        Call("LoginServerBackup.OnLoginButtonClick");
        Until(() => Received("GetUserDetails").Count == 1 && Shows("userName \"ann\""));
        Assert.Contains("\"userId\":{\"int\":7}", Received("GetUserDetails")[0]);
    }

    /// <summary>A guest login answered "already logged in": the prompt opens, the loader goes, the scene stays.</summary>
    void ToMultiLoginPrompt()
    {
        // Accepted holds one "false", alreadyLoggedIn, so this Replace turns the reply into the
        // multi-login case.
        ToLogin(On("SocialMediaLogin", "{" + Accepted.Replace("false", "true") + "\"userAvtar\": {\"utf\": \"1\"}}"));
        Call("LoginServer.OnClickGuestButton");
        Until(() => Shows("MultiLogin_User_Pop_Up") && !Shows("Logging in"));
        // A second later the scene is still Login: the client waits for an answer to the prompt.
        Wait(1);
        Assert.Equal("Login", Engine.CurrentScene);
    }

    [Fact]
    public void MultiLoginYesSendsDisconnectUserAndEntersLobby()
    {
        ToMultiLoginPrompt();
        Call("LoginServer.OnClickYesToContinue");
        Until(() => Engine.CurrentScene == "Lobby" && Received("DisconnectUser").Count == 1);
    }

    [Fact]
    public void MultiLoginNoDisconnects()
    {
        ToMultiLoginPrompt();
        Call("LoginServer.OnClickNOToStop");
        // The server logs the first connection's drop as "#1 disconnected".
        Until(() => Server.Log.Contains("#1 disconnected"));
        Assert.False(SFS.connectedToServer);
        Assert.Equal("Login", Engine.CurrentScene);
    }

    [Fact]
    public void ServerChoiceSetsHostAndClosesOnceChosen()
    {
        ToLogin();
        SelectServer select = Find<SelectServer>();
        // The first option is the caption, not a host.
        Assert.Equal(new[] { "Select Server", "beta.game-server.example", "192.168.0.8", "203.0.113.40" },
            select.SelectServerDropDown.options.Select(o => o.text));
        Assert.True(Shows("Caption \"Select Server\""));
        // Confirming while the caption is still chosen keeps the default local host and leaves the
        // picker open.
        Call("SelectServer.SelectServerList");
        Call("SelectServer.OnClickOk");
        Assert.Equal("127.0.0.1", SFS_Online.serverHost);
        Assert.True(select.gameObject.activeSelf);
        // Index 1 selects the first listed host; confirming applies it and hides the picker.
        select.SelectServerDropDown.value = 1;
        Call("SelectServer.SelectServerList");
        Call("SelectServer.OnClickOk");
        Assert.Equal("beta.game-server.example", SFS_Online.serverHost);
        Assert.False(select.gameObject.activeSelf);
    }

    [Fact]
    public void LoginScreenScalesInShowsVersionAndStopsLoader()
    {
        Start("SplashScreen", "{" + Ok + "}");
        Until(() => Engine.CurrentScene == "Login");
        Transform screen = Find<Login>().loginScreen;
        // The screen sits at scale zero within 0.1 s and has grown to full size within a second.
        Until(() => screen.localScale == Vector3.zero, 0.1f);
        Until(() => screen.localScale == Vector3.one, 1);
        Assert.True(Shows("Version \"v" + Application.version + "\""));
        // A guest click shows the logging-in loader straight away, and StopLoader hides it.
        Call("LoginServer.OnClickGuestButton");
        Assert.True(Shows("Logging in"));
        Call("Login.StopLoader");
        Assert.False(Shows("Logging in"));
    }
}

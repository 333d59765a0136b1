// Jobs 1-8: splash, login, login screen.
using UnityEngine;

public class StartTests : Harness
{
    [Fact]
    public void SplashPingsConnectsAndLoadsLogin()
    {
        Start("SplashScreen", Replies(("http:/", "\"ok\"")));
        Until(() => Engine.CurrentScene == "Login");
        Assert.True(SFS.connectedToServer);
    }
}

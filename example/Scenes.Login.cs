// Scenes SplashScreen and Login, as the host builds them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void SplashScreen()
    {
        GameObject root = Root("SplashScreen");
        Add<SFSManager>(root, "SFSManager");
        Add<SplashServerBackup>(root, "SplashServer");
        Finish(root);
        PushNotifications();
    }

    /// <summary>Firebase keeps itself across scenes, which Unity allows only for a root object: the first scene that
    /// needs it (the splash, or a lobby started on its own) makes it.</summary>
    static void PushNotifications()
    {
        if (FirebasePushNotification.instance == null) new GameObject("FirebasePushNotification").AddComponent<FirebasePushNotification>();
    }

    static void Login()
    {
        GameObject root = Root("Login");
        Messages(root);
        Audio(root);
        Avatars(root);
        // One loader over the login screen, shown and hidden by all three scripts.
        GameObject loader = Child(root, "Loader", false);
        LoginServerBackup backup = Add<LoginServerBackup>(root, "LoginServerBackup");
        backup.userName = Add<InputField>(root, "userName");
        backup.password = Add<InputField>(root, "password");
        backup.Loader = loader;
        LoginServer login = Add<LoginServer>(root, "LoginServer");
        login.splashServer = Add<SplashServerBackup>(root, "SplashServer", false);
        login.Loder = loader;
        login.LoaderText = Add<Text>(loader, "LoaderText");
        login.MultiLogin_User_Pop_Up = Child(root, "MultiLogin_User_Pop_Up", false);
        Add<Login>(root, "Login").Loader = loader;
        Add<SetVersion>(root, "Version").gameObject.AddComponent<Text>();
        Add<DummyUITest>(root, "DummyUITest");
        SelectServer select = Add<SelectServer>(root, "SelectServer");
        select.SelectServerDropDown = Add<Dropdown>(select.gameObject, "Dropdown");
        select.SelectServerDropDown.captionText = Add<Text>(select.SelectServerDropDown.gameObject, "Caption");
        Finish(root);
    }

    /// <summary>The toast every scene shows its messages in.</summary>
    static void Messages(GameObject root)
    {
        MessageManager messages = Add<MessageManager>(root, "MessageManager");
        messages.toast = Add<ToastAnimator>(messages.gameObject, "Toast", false);
        messages.toast.Toast = messages.toast.gameObject;
        messages.toast.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        messages.toastText = Add<Text>(messages.toast.gameObject, "ToastText");
    }

    /// <summary>Music and sound-effect sources with a blank clip for each sound key the scripts play.</summary>
    static AudioSource[] Audio(GameObject root)
    {
        AudioPlayer player = Add<AudioPlayer>(root, "AudioPlayer");
        AudioSource[] sources = { Add<AudioSource>(root, "Music"), Add<AudioSource>(root, "SoundEffects") };
        player.sfxSource = sources[1];
        player.clips = new[] { "Common_Button", "Winner", "CardsDistribution", "StartGame", "DistributeCard", "CardUnfold", "CardSeen",
            "SideShowAccept", "SideShowReject", "Pack", "Blind", "Chaal", "Check", "CheckGood", "CheckF", "CheckGoodF" }.Select(key => new AudioClip { name = key }).ToArray();
        return sources;
    }

    /// <summary>The guest avatars to choose from.</summary>
    static void Avatars(GameObject root)
    {
        Add<GetProfileSprite>(root, "ProfileSprites").ProfileSprite = Enumerable.Range(1, 6).Select(i => Blank("avatar" + i)).ToList();
    }
}

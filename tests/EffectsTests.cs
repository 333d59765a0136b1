// Effects and helpers (toast, popup, motion, persisted data, fake responses, pictures, web posts,
// number formats, sound keys), in the Login and Lobby scenes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class EffectsTests : Harness
{
    [Fact]
    public void ToastHidesAfterItsTimeAndPopupOpensAndCloses()
    {
        Start("Login");
        GameObject toast = MessageManager.instance.toast.Toast;
        MessageManager.instance.ShowToastMessage("Saved");
        // The toast must reach full size within one game second of being shown.
        Until(() => toast.transform.localScale == Vector3.one, 1);
        // About 1.4 s after reaching full size it is still up with its text, and it must be gone
        // within the next second, which brackets how long it stays.
        Wait(1.4f);
        Assert.True(toast.activeSelf && Toast == "Saved");
        Until(() => !toast.activeSelf, 1);

        Start("Lobby");
        PopupAnimator popup = Find<PopupAnimator>();
        // Host.Call runs a "Class.Method" on the scene's instance; showing must grow the popup to
        // full size and enable its backing Image, and hiding must undo both within a second.
        Call("PopupAnimator.ShowPopUpAnimation");
        Until(() => popup.PopUp.transform.localScale == Vector3.one, 1);
        Assert.True(popup.PopUp.activeSelf && popup.GetComponent<Image>().enabled);
        Call("PopupAnimator.HidePopUpAnimation");
        Until(() => !popup.PopUp.activeSelf && !popup.GetComponent<Image>().enabled, 1);
    }

    [Fact]
    public void EffectsMoveFillScaleAndScrollBanners()
    {
        Start("Lobby");
        Transform move = Find<AutoMove>().transform, banner = Find<EndlessScroll>().transform;
        Transform[] glows = { Find<GlowingEffect>().transform, Find<PlayerTurnAnimation>().transform };
        // After five 0.1 s frames: the mover is near mid-path, both glows near half scale, the
        // fill near half a second of a 17 s fill (0.4/17 to 0.7/17, about 0.024 to 0.041), and the
        // timer drained by only 0.005 to 0.015.
        Wait(0.5f);
        Assert.InRange(move.localPosition.x, 30, 70);
        Assert.All(glows, g => Assert.InRange(g.localScale.x, 0.3f, 0.7f));
        Assert.InRange(Find<FillImage>().GetComponent<Image>().fillAmount, 0.4f / 17, 0.7f / 17);
        Assert.InRange(Find<UiTimer>().GetComponent<Image>().fillAmount, 0.985f, 0.995f);
        // The banner starts on its first item and must reach the third within five game seconds.
        Assert.True(banner.GetChild(0).gameObject.activeSelf && !banner.GetChild(2).gameObject.activeSelf);
        Until(() => !banner.GetChild(0).gameObject.activeSelf && banner.GetChild(2).gameObject.activeSelf, 5);
        // The mover and glows then turn back: x below 50 and every glow scale below 0.2.
        Until(() => move.localPosition.x < 50, 2);
        Until(() => glows.All(g => g.localScale.x < 0.2f), 2);

        Call("Chating.ShowMsg", "Ann", "Hi");
        Chating bubble = Find<Chating>();
        Assert.Equal("<color=#FEF54FFF>Ann</color> : Hi", bubble.MsgText.text);
        // The bubble holds full size for about 1.4 s, then must shrink to zero within one more
        // second.
        Wait(1.4f);
        Assert.Equal(Vector3.one, bubble.transform.localScale);
        Until(() => bubble.transform.localScale == Vector3.zero, 1);
    }

    [Fact]
    public void HorizontalScrollStepsPagesWithinItsBounds()
    {
        Start("Lobby");
        UIHorizontalScroll scroll = Find<UIHorizontalScroll>();
        Button next = scroll.ScrollUpButton.GetComponent<Button>(), previous = scroll.ScrollDownButton.GetComponent<Button>();
        // Tap clicks, waits for the tween to end, then checks the panel's x to one decimal place;
        // one page step is 200 units.
        void Tap(Button button, float x)
        {
            button.onClick.Invoke();
            Until(() => !scroll.isTweening, 3);
            Assert.Equal(x, scroll._scrollingPanel.anchoredPosition.x, 1);
        }
        Wait(3);
        Tap(next, -200);
        Tap(previous, 0);
        // At x 0 the previous button is off, and one more tap leaves the panel where it is.
        Assert.False(previous.interactable);
        Tap(previous, 0);
        // Seven steps walk to -1400, the last page, where next turns off and an eighth tap changes
        // nothing.
        for (int page = 1; page <= 7; page++) Tap(next, -200 * page);
        Assert.False(next.interactable);
        Tap(next, -1400);
        scroll.SnapToElement(2);
        Assert.Equal(-360, scroll._scrollingPanel.anchoredPosition.x, 1);

        Start("Lobby"); // a starting index holds, and a tap at once steps on from it
        scroll = Find<UIHorizontalScroll>();
        next = scroll.ScrollUpButton.GetComponent<Button>();
        // With StartingIndex 2 the panel starts at -360, so one next tap lands at -360 - 200 =
        // -560.
        scroll.StartingIndex = 2;
        Wait(0.1f);
        Tap(next, -560);
    }

    [Fact]
    public void DataManagerSavesAndLoadsJson()
    {
        Start("Lobby");
        // DataManager keeps its JSON in this file whatever its extension; save must write field u
        // into it.
        string file = Application.persistentDataPath + "/screenshot.png";
        DataManager.persistentData.u = "ann";
        DataManager.save();
        Assert.Contains("\"u\":\"ann\"", File.ReadAllText(file));
        Engine.LoadScene("Lobby");
        Assert.Equal("ann", Find<DataManager>().data.u);
        // Corrupt JSON must not stop the load and leaves u null; the file is deleted only after
        // the reload has read it.
        File.WriteAllText(file, "{broken");
        Engine.LoadScene("Lobby");
        File.Delete(file);
        Assert.Null(Find<DataManager>().data.u);
    }

    [Fact]
    public void DummyResponseReachesListenersAsAServerReply()
    {
        Start("Lobby");
        string got = null;
        // Command, message and boot are joined into one string so a single assert checks all
        // three.
        SFS.ExtensionResponseReceived += (cmd, data) => got = cmd + " " + data.GetUtfString("message") + " " + data.GetInt("boot");
        Call("DummySFSResponse.Fire");
        Assert.Equal("GetPrivateTable Table not found 100", got);
    }

    [Fact]
    public void DownloadedPictureShowsAndIsCached()
    {
        Start("Lobby", "{\"http:/pic.png\": \"picture bytes\", \"http:/me.png\": \"avatar bytes\"}", () => MyInfo.ImgUrl = "http://pics.test/me.png");
        MyInfo.MyProfileImage = new Sprite(); // a picture arriving after the lobby shows: the avatar is fetched once and shown
        const string url = "http://pics.test/pic.png";
        Image image = Find<PopupAnimator>().GetComponent<Image>();
        image.enabled = false;
        // The first download crosses threads, hence the long wait; it must set the sprite and
        // switch the hidden Image on.
        new DownloadImage.ToUIImage(url, image);
        Until(() => image.sprite != null, 100);
        Assert.True(image.enabled);
        image.sprite = null;
        // The next two requests are checked without waiting, so they must be served from
        // DownloadImage.downloadedImages, with a single GET for the URL in the log.
        new DownloadImage.ToUIImage(url, image);
        var material = new Material();
        new DownloadImage.ToMaterial(url, material);
        Assert.True(image.sprite != null && material.mainTexture == DownloadImage.downloadedImages[url]);
        Assert.Single(Server.Log, l => l.Contains("GET " + url));
        Until(() => Find<Lobby>().MyProfileImage.sprite != null);
        Wait(1);
        Assert.Single(Server.Log, l => l.Contains("GET http://pics.test/me.png"));
    }

    [Fact]
    public void RestPostCallsBackWithTextOrError()
    {
        Start("Lobby", "{\"http:/api/save\": \"saved\"}");
        var got = new List<string>();
        var form = new WWWForm();
        form.AddField("name", "ann");
        // Replies arrive on other threads in any order, so results are sorted before comparing,
        // which puts "error 404 Not Found" ahead of "text saved".
        new RestAPI.Post("http://web.test/api/save", form, text => got.Add("text " + text), error => got.Add("error " + error));
        new RestAPI.Post("http://web.test/api/none", form, text => got.Add("text " + text), error => got.Add("error " + error));
        Until(() => got.Count == 2, 100);
        Assert.Equal(new[] { "error 404 Not Found", "text saved" }, got.OrderBy(s => s));
        Assert.Contains(Server.Log, l => l.Contains("POST http://web.test/api/save name=ann"));
    }

    [Fact]
    public void NumbersShowInThousandsLakhsAndCroresAndChildrenAreCollected()
    {
        // 1500 / 1000 gives "1.5 K", 100000 is one lakh, 10000000 one crore, and 2147483647 /
        // 10000000 = 214.75 shows as "214.7 Cr"; whole values drop the decimal.
        Assert.Equal(new[] { "999", "1 K", "1.5 K", "1 L", "1 Cr", "214.7 Cr" },
            new[] { 999, 1000, 1500, 100000, 10000000, int.MaxValue }.Select(n => FormattedString.FromInt(n)));
        // With true one decimal stays: 999.5 shows as "1.0 K", 123456 as "1.2 L", and 12345678900
        // / 10000000 = 1234.57 as "1,234.6 Cr" with a group separator.
        Assert.Equal(new[] { "12.5", "1.0 K", "1.5 K", "1.2 L", "1,234.6 Cr" },
            new[] { 12.5, 999.5, 1500, 123456, 12345678900 }.Select(n => FormattedString.FromDouble(n, true)));

        Start("Lobby");
        // The list must hold the banner's three children in order, without the banner's own
        // transform.
        List<Transform> items = new ComponentsInChildren<Transform>(Find<EndlessScroll>().transform).comps;
        Assert.Equal(new[] { "BannerItem0", "BannerItem1", "BannerItem2" }, items.Select(t => t.name));
    }

    [Fact]
    public void SoundKeysPlayOnTheEffectsSource()
    {
        Start("Login");
        AudioSource sfx = Find<AudioPlayer>().sfxSource;
        AudioPlayer.PlaySFX("Winner");
        Assert.True(sfx.isPlaying && sfx.clip.name == "Winner");
        AudioPlayer.StopSFX();
        // After StopSFX an unknown key must leave the effects source silent.
        AudioPlayer.PlaySFX("NoSuchKey");
        Assert.False(sfx.isPlaying);
        // A click with null event data plays the common button sound.
        sfx.gameObject.AddComponent<ButtonAudio>().OnPointerClick(null);
        Assert.True(sfx.isPlaying && sfx.clip.name == "Common_Button");
    }
}

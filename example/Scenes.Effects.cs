// The effect components any scene may hold, added to the Lobby (just before Finish) by its builder.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static partial class Scenes
{
    static void Effects(GameObject root)
    {
        // The Image goes on first and the animator is added beside it on the same object; PopUp is
        // an inactive child of that object.
        PopupAnimator popup = Add<Image>(root, "Popup").gameObject.AddComponent<PopupAnimator>();
        popup.PopUp = Child(popup.gameObject, "PopUpPanel", false);
        Add<Image>(root, "TurnFill").gameObject.AddComponent<FillImage>();
        Add<Image>(root, "UiTimer").gameObject.AddComponent<UiTimer>();
        Add<GlowingEffect>(root, "Glow");
        Add<PlayerTurnAnimation>(root, "TurnGlow");
        // Two points, the second 100 units along x.
        Add<AutoMove>(root, "AutoMove").points = new[] { new AutoMove.Point(), new AutoMove.Point { position = new Vector3(100, 0, 0) } };
        EndlessScroll banner = Add<EndlessScroll>(root, "Banner");
        // Three banner items, each 600 wide and 100 high.
        foreach (RectTransform item in Many<RectTransform>(banner.gameObject, "BannerItem", 3)) item.sizeDelta = new Vector2(600, 100);
        // Eight pages 180 wide: the scroller steps 200 (width / 0.9) between x = 0 and -1400.
        UIHorizontalScroll scroller = Add<UIHorizontalScroll>(root, "HorizontalScroll");
        // One RectTransform serves as both the scroll rect's content and the scroller's panel,
        // assigned in a single chained statement.
        scroller.GetComponent<ScrollRect>().content = scroller._scrollingPanel = Add<RectTransform>(scroller.gameObject, "Pages");
        foreach (RectTransform page in Many<RectTransform>(scroller._scrollingPanel.gameObject, "Page", 8)) page.sizeDelta = new Vector2(180, 300);
        scroller.ScrollUpButton = Add<Button>(scroller.gameObject, "Next").gameObject;
        scroller.ScrollDownButton = Add<Button>(scroller.gameObject, "Previous").gameObject;
        Chating bubble = Add<Chating>(root, "ChatBubble");
        bubble.gameObject.AddComponent<CurveTween>();
        bubble.MsgText = Add<Text>(bubble.gameObject, "MsgText");
        Add<DataManager>(root, "DataManager");
        // A canned reply under the key GetPrivateTable, carrying a message text and a boot value
        // of 100.
        DummySFSResponse dummy = Add<DummySFSResponse>(root, "DummySFSResponse");
        dummy.key = "GetPrivateTable";
        dummy.strings = new[] { new DummySFSResponse.StringValue { key = "message", val = "Table not found" } };
        dummy.ints = new[] { new DummySFSResponse.IntValue { key = "boot", val = 100 } };
    }
}

/*
 * Drives one seat at the card table. It holds the on-screen references for a player's name,
 * balance, picture, cards, bet status and effects, and gives a public method for each visual step
 * of a round. Most animations are fire-and-forget: a method starts a coroutine or creates an
 * Interpolate object and returns at once, and timed hides use WaitForSeconds, Invoke or
 * Delayed.Function. The seat keeps little state of its own: the player's name and amount, the pack
 * and blind flags, and the dealer loop flag. Local-player checks compare the seat's name with
 * MyInfo.My_UserName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeatInfo : MonoBehaviour
{
    [Header("Player Info Refrence")]
    public Text PlayerName_Text;
    public Text PlayerAmount_Text;
    public Text PlayerBootAmount_Text;
    public Image PlayerProfile;
    string PlayerName;
    bool Playertype;
    public GameObject PlayerBootAmount;
    public Transform BootCollectionSourcePoint;

    [Header("Dealer Component")]
    public GameObject Dealer;
    public Transform DealerPos;

    [Header("Player Cards")]
    public GameObject CardsPair;
    public GameObject PlayerShowCards;
    public GameObject FromShowCards;

    public Transform PlayerCardsPos;

    [Header("Player Turn")]
    public GameObject onTurnElements;
    public GameObject ApponentTurnAnnimation;
    public GameObject FillImage;


    [Header("Player Status")]
    public bool isBlindTurn;
    public GameObject PlayerStatus;
    public Text BetStatusText;
    public Text PlacedBetAmount;
    public GameObject SeenStatus;

    [Header("Pack Info")]
    public GameObject BlackBG;
    public GameObject PackText;
    public GameObject PackAnnimFrom;
    public bool IsPlayerPaked;

    [Header("Winner Component")]
    public Transform winneImage;
    public Transform FromWinnerImagePos;
    public Transform toWinnerImagePos;
    public GameObject WinnerParticle;
    public Image RoundCircle;

    [Header("SideShow Component")]
    public GameObject SideShowResult;
    public Image SideShowRequestResultStatus;
    public Sprite AcceptImage, RejectImage;
    public GameObject ForceSideShow;
    public Transform BulletDes;
    public Transform BulletSource;
    public GameObject ForceSideShowParticleSystem;

    [Header("Player Message")]
    public GameObject MessagePopUp;
    public Text MsgText;


    /// <summary>
    /// Setting the name also writes it to the name label; the getter returns the stored field,
    /// which OnLeveDesableSeat clears to an empty string.
    /// </summary>
    public string SetPlayerName
    {
        get
        {
            return PlayerName;
        }

        set
        {
            PlayerName = value;
            PlayerName_Text.text = PlayerName;
        }
    }

    double minBlind, maxBlind, minChaal, maxChaal;

    /// <summary>
    /// Each holds the latest interpolation of its kind; starting a new animation replaces the
    /// reference without affecting the earlier one.
    /// </summary>
    private Interpolate.Scale scaleAnim;
    private Interpolate.Eulers rotateAnim;
    private Interpolate.Position posAnim;

    private double PlayerAmount;
    /// <summary>
    /// The setter keeps the field and the formatted label in step; CollectAmtAfterWin changes only
    /// the label, so this getter still returns the pre-win amount.
    /// </summary>
    public double SetPlayerAmount
    {
        get
        {
            return PlayerAmount;
        }

        set
        {
            PlayerAmount = value;
            PlayerAmount_Text.text = FormattedString.FromDouble(PlayerAmount);
        }
    }

    public bool PlayerType
    {
        get
        {
            return Playertype;
        }

        set
        {
            Playertype = value;
        }
    }

    // Profile picture ID getting from server
    // NOTE : The profile ID starts from 1 this is local, but in server there is no 1 profile Id
    public void SetPlayerProfile(int imgId)
    {
        // Subtracting 1 turns the ID into a zero-based index, e.g. ID 3 selects entry 2.
        PlayerProfile.sprite = GetProfileSprite.instance.GetProfilePic(imgId - 1);
    }

    public void GetPlayerProfileFromServer(string imgUrl)
    {
        // A null or empty URL leaves the current picture in place.
        if (!string.IsNullOrEmpty(imgUrl)) DownloadProfile(imgUrl);
    }

    void DownloadProfile(string url)
    {
        StartCoroutine(downloadProfilePicImg(url));
    }

    IEnumerator downloadProfilePicImg(string url)
    {
        // The 1x1 texture is a placeholder; LoadImageIntoTexture resizes it to the downloaded
        // image. A failed download keeps the current sprite.
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            www.LoadImageIntoTexture(texture);
            PlayerProfile.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        // Disposing releases the request once the texture has been copied or the error has been
        // seen.
        www.Dispose();
    }

    public void PlayBootCollectionAnim(Vector3 bootCollectionTargetPos, double bootAmt)
    {
        StartCoroutine(CollectingCoinsAnim(BootCollectionSourcePoint.transform.position, bootCollectionTargetPos, bootAmt));
    }

    /// <summary>
    /// Shows the amount label, slides it from source to target over MyInfo.BootCollectionTime and
    /// hides it after the same interval, so the label vanishes as it arrives.
    /// </summary>
    IEnumerator CollectingCoinsAnim(Vector3 bootCollectionSourcePos, Vector3 bootCollectionTargetPos, double bootAmt)
    {
        PlayerBootAmount.SetActive(true);
        PlayerBootAmount_Text.text = bootAmt.ToString();
        new Interpolate.Position(PlayerBootAmount.transform, bootCollectionSourcePos, bootCollectionTargetPos, MyInfo.BootCollectionTime);
        yield return new WaitForSeconds(MyInfo.BootCollectionTime);
        PlayerBootAmount.SetActive(false);
    }

    // CollectAmtAfterWin: Collecting amount to add the bid amount after winning the round
    public void CollectAmtAfterWin(Vector3 bootCollectionSourcePos, double bootAmt)
    {
        // Reuses the boot animation in reverse, from the given pot position to this seat.
        StartCoroutine(CollectingCoinsAnim(bootCollectionSourcePos, BootCollectionSourcePoint.transform.position, bootAmt));
        // Only the local player's seat updates its balance label here, and only after the coins
        // arrive; e.g. with 500 held and 100 won, the label reads 600 once BootCollectionTime has
        // passed while the stored amount stays 500.
        if (PlayerName == MyInfo.My_UserName)
        {
            Delayed.Function(() =>
            {
                PlayerAmount_Text.text = FormattedString.FromDouble(PlayerAmount + bootAmt);
            }, MyInfo.BootCollectionTime);
        }
    }

    public void PlayCardsPairAnim(int i)
    {
        StartCoroutine(CardPairsAnim(i));
    }

    IEnumerator CardPairsAnim(int i)
    {
        // The short delay comes before a 0.3 s scale-up of the face-down pair from zero.
        yield return new WaitForSeconds(0.1f);
        CardsPair.SetActive(true);
        new Interpolate.Scale(CardsPair.transform, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), .3f);
    }

    // When Player show there cards
    public void ShowCards()
    {
        CardsPair.SetActive(true);
    }

    // On Pack, Method to hide the cards
    public void HideHiddenCards()
    {
        CardsPair.SetActive(false);
    }

    /// <summary>
    /// Turns on the fill image when one is assigned, then the turn animation object and every child
    /// of its first child; the return value is always true. ApponentTurnAnnimation must have at
    /// least one child or GetChild(0) throws.
    /// </summary>
    public bool PlayTurnAnniamtion()
    {
        if (FillImage != null)
        {
            FillImage.SetActive(true);
        }
        ApponentTurnAnnimation.SetActive(true);
        var child = ApponentTurnAnnimation.transform.GetChild(0).gameObject;
        for (int i = 0; i < child.transform.childCount; i++)
        {
            child.transform.GetChild(i).gameObject.SetActive(true);
        }
        return true;
    }

    /// <summary>
    /// Undoes PlayTurnAnniamtion in reverse order, deactivating the children before their parent.
    /// </summary>
    public void StopTurnAnniamtion()
    {
        if (FillImage != null)
        {
            FillImage.SetActive(false);
        }
        var child = ApponentTurnAnnimation.transform.GetChild(0).gameObject;
        for (int i = 0; i < child.transform.childCount; i++)
        {
            child.transform.GetChild(i).gameObject.SetActive(false);
        }
        ApponentTurnAnnimation.SetActive(false);
    }

    public void OnLeveDesableSeat()
    {
        BetStatusText.text = string.Empty;
        PlayerName_Text.text = string.Empty;
        PlayerName = string.Empty;
        CardsPair.SetActive(false);
        PlayerBootAmount.SetActive(false);
        // Deactivating the seat's object also stops any coroutines running on this component.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Callers must run this as a coroutine; the card pair grows, turns and travels from the dealer
    /// to this seat's card position together in 0.5 s. The final wait means a caller that yields on
    /// it continues only after the deal ends.
    /// </summary>
    public IEnumerator CardAnimation()
    {
        CardsPair.gameObject.SetActive(true);
        scaleAnim = new Interpolate.Scale(CardsPair.transform, Vector3.zero, Vector3.one, 0.5f);
        rotateAnim = new Interpolate.Eulers(CardsPair.transform, DealerPos.rotation.eulerAngles, PlayerCardsPos.rotation.eulerAngles, 0.5f);
        posAnim = new Interpolate.Position(CardsPair.transform, DealerPos.position, PlayerCardsPos.position, 0.5f);
        yield return new WaitForSeconds(0.5f);
    }

    public void HandleSeenStatus(bool makeVisible)
    {
        // The seen marker is optional; a seat without one ignores the call.
        if (SeenStatus != null)
        {
            SeenStatus.SetActive(makeVisible);
        }
    }

    public void PlayShowCardsAnnimation(string[] cards, bool playForceSideShowParticles)
    {
        float rotationTime = 0.5f;
        // A forced side show replays its particles and shortens the per-card reveal from 0.5 s to
        // 0.1 s.
        if (playForceSideShowParticles)
        {
            rotationTime = 0.1f;
            PlayForceSideShowCardAnnim();
        }
        StartCoroutine(CardSeeAnimation(cards, rotationTime));
    }

    void PlayForceSideShowCardAnnim()
    {
        // Turning the particle object off and on again restarts it even if it is still playing.
        ForceSideShowParticleSystem.SetActive(false);
        ForceSideShowParticleSystem.SetActive(true);
    }

    /// <summary>
    /// cards must hold at least as many numeric entries as PlayerShowCards has children, since each
    /// entry is parsed with int.Parse and indexed by child position.
    /// </summary>
    IEnumerator CardSeeAnimation(string[] cards, float rotationTime)
    {
        AudioPlayer.PlaySFX("CardUnfold");
        PlayerShowCards.SetActive(true);
        posAnim = new Interpolate.Position(PlayerShowCards.transform, PlayerShowCards.transform.position, FromShowCards.transform.position, 0.1f);

        for (int i = 0; i < PlayerShowCards.transform.childCount; i++)
        {
            PlayerShowCards.transform.GetChild(i).GetComponent<Image>().sprite = CardManagerScript.instance.getCardSprite(int.Parse(cards[i]));
            // Only hidden cards get the flip from the matching FromShowCards rotation; cards
            // already face-up just take the new sprite.
            if (!PlayerShowCards.transform.GetChild(i).gameObject.activeSelf)
            {
                PlayerShowCards.transform.GetChild(i).gameObject.SetActive(true);
                rotateAnim = new Interpolate.Eulers(PlayerShowCards.transform.GetChild(i), FromShowCards.transform.GetChild(i).rotation.eulerAngles, PlayerShowCards.transform.GetChild(i).rotation.eulerAngles, rotationTime);
            }
            // The wait runs for every card, so three cards take 1.5 s at normal speed and 0.3 s
            // when forced.
            yield return new WaitForSeconds(rotationTime);
        }
    }

    // Hiding Open cards
    public void HideOpenCards()
    {
        for (int i = 0; i < PlayerShowCards.transform.childCount; i++)
        {
            // Deactivated cards flip again the next time CardSeeAnimation reveals them.
            PlayerShowCards.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void ShowTurn(bool active)
    {
        onTurnElements.SetActive(active);
    }

    public void ShowTurnButtons(double minBlind, double maxBlind, double minChaal, double maxChaal)
    {
        // A maximum chaal of zero marks the turn as blind.
        isBlindTurn = maxChaal == 0;
    }

    public void UpdatePlayerStatus(string status, string Amt)
    {
        // The status panel is switched on the first time and afterwards only has its texts
        // replaced.
        if (!PlayerStatus.activeSelf)
            PlayerStatus.SetActive(true);
        BetStatusText.text = status;
        PlacedBetAmount.text = Amt;
    }

    public void HidePlayerStatus()
    {
        PlayerStatus.SetActive(false);
    }

    public void OnClickSeeButton()
    {
        AudioPlayer.PlaySFX("CardSeen");
        Teen_Patti.teen_patti.OnClickSeeButton();
    }

    public void PlayPlayerPackAnnimation(string betOption)
    {
        StartCoroutine(PackAnimation(betOption));
    }

    // hiding on pack animation
    public void HidePackAnnimation()
    {
        BlackBG.gameObject.SetActive(false);
        PackText.SetActive(false);
    }

    IEnumerator PackAnimation(string betOption)
    {
        // Over 0.3 s the face-down pair slides to PackAnnimFrom and shrinks to nothing, while the
        // pack label moves from that point to its own position.
        BlackBG.gameObject.SetActive(true);
        posAnim = new Interpolate.Position(CardsPair.transform, CardsPair.transform.position, PackAnnimFrom.transform.position, 0.3f);
        new Interpolate.Scale(CardsPair.transform, Vector3.one, Vector3.zero, 0.3f);
        // The comparison is exact and case-sensitive; only the value SideShow leaves the open
        // cards where they are.
        if (betOption != "SideShow")
        {
            posAnim = new Interpolate.Position(PlayerShowCards.transform, CardsPair.transform.position, PackAnnimFrom.transform.position, 0.3f);
        }
        PackText.SetActive(true);
        posAnim = new Interpolate.Position(PackText.transform, PackAnnimFrom.transform.position, PackText.transform.position, 0.3f, true);
        yield return new WaitForSeconds(0.3f);
    }

    public void PlayForceSideShow(Transform targetPoint)
    {
        ForceSideShow.SetActive(true);
        ForceSideShow.GetComponent<ForceSideShowAnnimation>().StartForceSideShowAnnimation(targetPoint, BulletSource);
    }

    public void StartWinnerAnimation()
    {
        // A packed player never gets the winner effects.
        if (!IsPlayerPaked)
        {
            WinnerParticle.gameObject.SetActive(false);
            PlayParticleAnnimation();
            StartCoroutine(WinnerAnim());
        }
    }

    IEnumerator WinnerAnim()
    {
        winneImage.gameObject.SetActive(true);
        posAnim = new Interpolate.Position(winneImage, FromWinnerImagePos.position, toWinnerImagePos.position, .6f);
        rotateAnim = new Interpolate.Eulers(winneImage, FromWinnerImagePos.rotation.eulerAngles, toWinnerImagePos.rotation.eulerAngles, .6f);
        // The image moves into place in 0.6 s and stays up for the rest of the 3 s.
        yield return new WaitForSeconds(3f);
        winneImage.gameObject.SetActive(false);
    }

    public void PlayParticleAnnimation()
    {
        WinnerParticle.SetActive(false);
        WinnerParticle.SetActive(true);
    }

    IEnumerator CircleAnnim()
    {
        RoundCircle.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        RoundCircle.gameObject.SetActive(false);
    }

    public void ShowSideShowRqstResult(bool RequestAccepted)
    {
        if (RequestAccepted)
        {
            SideShowRequestResultStatus.GetComponent<Image>().sprite = AcceptImage;
        }
        else
        {
            SideShowRequestResultStatus.GetComponent<Image>().sprite = RejectImage;
        }
        SideShowResult.SetActive(true);
        // Invoke finds the method by its name, so the string must match HideSideShowRqstResult for
        // the 3 s auto-hide to run.
        Invoke("HideSideShowRqstResult", 3f);
    }

    void HideSideShowRqstResult()
    {
        SideShowResult.SetActive(false);
    }

    /// <summary>
    /// One cycle shows the dealer for 1 s, hides it for 1 s, then starts a fresh cycle while
    /// ContinueDealerAnnim is true; StartDealerAnnimation(false) therefore plays a single cycle.
    /// </summary>
    IEnumerator DealerAnnimation()
    {
        Dealer.SetActive(true);
        yield return new WaitForSeconds(1f);
        Dealer.SetActive(false);
        yield return new WaitForSeconds(1.0f);
        if (ContinueDealerAnnim)
        {
            StartDealerAnnimation(true);
        }
    }

    bool ContinueDealerAnnim = true;
    Coroutine dealerRoutine;
    public void StartDealerAnnimation(bool startAnnim)
    {
        ContinueDealerAnnim = startAnnim;
        // Each cycle stores its own coroutine here, so StopDealerAnnimation stops the one
        // currently running.
        dealerRoutine = StartCoroutine(DealerAnnimation());
    }
    public void StopDealerAnnimation()
    {
        // Clearing the flag and stopping the coroutine both end the loop, and the dealer is hidden
        // whichever phase the cycle was in.
        ContinueDealerAnnim = false;
        if (dealerRoutine != null)
        {
            StopCoroutine(dealerRoutine);
            dealerRoutine = null;
        }
        Dealer.SetActive(false);
    }

    public void ShowMsg(string msg)
    {
        // Cancelling the pending hide lets each new message stay up for a full 5 s. The scale is
        // reset so the popup appears at full size whatever scale it was left at.
        CancelInvoke("StopShowMsg");
        MessagePopUp.SetActive(true);
        MessagePopUp.transform.localScale = new Vector3(1f, 1f, 1f);
        MsgText.text = msg;
        Invoke("StopShowMsg", 5f);
    }

    void StopShowMsg()
    {
        // The popup is hidden through its CurveTween rather than deactivated here.
        MessagePopUp.transform.GetComponent<CurveTween>().StartTween();
    }
}

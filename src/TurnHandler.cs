/*
 * Shows and runs the player's betting panel for a turn. ShowBettingOptions caches the table type,
 * bet limits and balance, and sets which action buttons appear. OnClickPlus and OnClickMinus then
 * move CurrentAmt between the limits: they toggle between the two limits in Classic and tournament
 * tables and step through BlindArray in no_limit tables. Each action button sends one PlaceBet
 * call, hides the panel and clears the static canEnableBettingOptions. After that, later
 * ShowBettingOptions calls with canBet true return at once until the flag is set true again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnHandler : MonoBehaviour
{
    public Text PlayerAmount_Text;

    public GameObject Pack;
    public GameObject Blind;
    public GameObject Chaal;
    public GameObject Sideshow;
    public GameObject Show;
    public GameObject ForceSideShow;

    public GameObject BetOptions;
    public GameObject Plus;
    public GameObject Minus;
    public Text BetAmt;
    /// <summary>
    /// Static, so it is shared by every TurnHandler instance.
    /// </summary>
    public static bool canEnableBettingOptions = true;

    private double CurrentAmt;
    private double MaxAmt;
    private double MinAmt;
    /// <summary>
    /// Position in BlindArray for no_limit tables. It is reset to 0 at the start of each turn.
    /// </summary>
    private int CurreentBetIndex;
    /// <summary>
    /// These two flags gate OnClickMinus and OnClickPlus. When a flag is false, the click only
    /// plays the button sound.
    /// </summary>
    private bool MinBlindAllowed = true;
    private bool MaxBlindAllowed = true;
    private double[] BlindArray;
    /// <summary>
    /// The player's balance at the start of the turn. In no_limit tables it caps how far Plus can
    /// step.
    /// </summary>
    private double PlayerCurrentAmt;

    private string TableType = string.Empty;
    private double MaxBetAmount;
    private bool CanForceSideShow;
    public AudioSource TurnAudioSource;

    void OnEnable()
    {

    }

    public void ShowBettingOptions(bool canSideShow, double maxBlind, bool canBet, bool minBlindAllowed, bool canShow, double minBlind, bool maxBlindAllowed, bool isBlindPlayer, double[] blindArray, string tableType, double currentAmt, double maxBetAmount, bool canforcedShow)
    {
        // Logs every argument to the console on each call.
        print("=== ShowBettingOptions ===");
        print($"canSideShow: {canSideShow}");
        print($"maxBlind: {maxBlind}");
        print($"canBet: {canBet}");
        print($"minBlindAllowed: {minBlindAllowed}");
        print($"canShow: {canShow}");
        print($"minBlind: {minBlind}");
        print($"maxBlindAllowed: {maxBlindAllowed}");
        print($"isBlindPlayer: {isBlindPlayer}");
        print($"blindArray: {blindArray}");
        print($"tableType: {tableType}");
        print($"currentAmt: {currentAmt}");
        print($"maxBetAmount: {maxBetAmount}");
        print($"canforcedShow: {canforcedShow}");
        print("==========================");
        print("==========================");

        if (canBet)
        {
            // Returns before touching any button if an action was already taken and the flag has
            // not been reset.
            if (!canEnableBettingOptions) return;
            BetOptions.SetActive(true);
            Delayed.Function(TurnAudioSource.Play, 12f);
            PlayerAmount_Text.text = FormattedString.FromDouble(currentAmt);
            PlayerCurrentAmt = currentAmt;
            TableType = tableType;
            // Must be reset before the no_limit branch, which reads BlindArray at this index as
            // the minimum.
            CurreentBetIndex = 0;
            MaxBetAmount = maxBetAmount;
            CanForceSideShow = canforcedShow;
            // Classic and tournament tables share one rule: the bet is either the min blind or the
            // max blind. It starts at the min, with Minus disabled.
            if (TableType == "Classic" || TableType == "tournament")
            {
                MaxAmt = maxBlind;
                MinAmt = minBlind;
                MinBlindAllowed = minBlindAllowed;
                MaxBlindAllowed = maxBlindAllowed;
                CurrentAmt = minBlind;
                BetAmt.text = CurrentAmt.ToString();
                Minus.GetComponent<Button>().interactable = false;
                Plus.GetComponent<Button>().interactable = maxBlindAllowed;
                // A blind player gets the Blind button and anyone else gets Chaal, so only one of
                // the two is shown.
                Blind.SetActive(isBlindPlayer);
                Chaal.SetActive(!isBlindPlayer);

                Sideshow.SetActive(canSideShow);
                // Forced side show needs both permissions.
                ForceSideShow.SetActive(canSideShow && canforcedShow);
                Show.SetActive(canShow);
            }
            else if (TableType == "no_limit")
            {
                // blindArray must hold at least one value. Its first entry is the minimum and its
                // last is the maximum, so for {10, 20, 40, 80} the bet starts at 10.
                BlindArray = blindArray;
                MaxAmt = BlindArray[BlindArray.Length - 1];
                MinAmt = BlindArray[CurreentBetIndex];
                MinBlindAllowed = minBlindAllowed;
                MaxBlindAllowed = maxBlindAllowed;
                CurrentAmt = MinAmt;
                BetAmt.text = CurrentAmt.ToString();
                Minus.GetComponent<Button>().interactable = false;
                Plus.GetComponent<Button>().interactable = maxBlindAllowed;

                Blind.SetActive(isBlindPlayer);
                Chaal.SetActive(!isBlindPlayer);

                Sideshow.SetActive(canSideShow);
                ForceSideShow.SetActive(canSideShow && canforcedShow);
                Show.SetActive(canShow);
            }
        }
        else
        {
            // With canBet false, every SetActive below receives false. This hides the panel and
            // all bet buttons except Pack, which is not set here.
            GamePlay.instance.ShowMessagePopUp("You do not have sufficient amount to place this bet ", true, 4f);
            BetOptions.SetActive(canBet);
            PlayerAmount_Text.text = FormattedString.FromDouble(currentAmt);
            PlayerCurrentAmt = currentAmt;
            Blind.SetActive(canBet);
            Chaal.SetActive(canBet);

            Sideshow.SetActive(canBet);
            ForceSideShow.SetActive(canBet);
            Show.SetActive(canBet);
        }
    }

    public void OnClickPlus()
    {
        AudioPlayer.PlaySFX("Common_Button", 0);
        if (!MaxBlindAllowed) { return; }
        // Plus jumps straight to the max blind, so one tap reaches it and swaps which of the two
        // buttons is enabled.
        if (TableType == "Classic" || TableType == "tournament")
        {
            CurrentAmt = MaxAmt;
            BetAmt.text = CurrentAmt.ToString();

            if (CurrentAmt == MaxAmt)
            {
                Plus.GetComponent<Button>().interactable = false;
                Minus.GetComponent<Button>().interactable = true;
            }
        }
        else if (TableType == "no_limit")
        {
            // At the last index the click does nothing.
            if (CurreentBetIndex < BlindArray.Length - 1)
            {
                CurreentBetIndex++;
                Minus.GetComponent<Button>().interactable = true;
                // Looks one step ahead and disables Plus if the next step would cost more than the
                // player holds. For {10, 20, 40, 80} with 30 held, stepping to 20 disables Plus
                // since 40 > 30. The look-ahead is skipped at the last step.
                if (CurreentBetIndex < (BlindArray.Length - 1) && BlindArray[CurreentBetIndex + 1] > PlayerCurrentAmt)
                {
                    Plus.GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                return;
            }

            CurrentAmt = BlindArray[CurreentBetIndex];
            BetAmt.text = CurrentAmt.ToString();

            // Plus is also disabled once the bet reaches the balance or the top entry. For {10,
            // 20, 40, 80} with 100 held, stepping from 40 to 80 reaches MaxAmt and disables Plus.
            if (CurrentAmt == MaxAmt || CurrentAmt >= PlayerCurrentAmt)
            {
                Plus.GetComponent<Button>().interactable = false;
                Minus.GetComponent<Button>().interactable = true;
            }
        }
    }

    public void OnClickMinus()
    {
        AudioPlayer.PlaySFX("Common_Button", 0);

        if (!MinBlindAllowed) { return; }
        if (TableType == "Classic" || TableType == "tournament")
        {
            // Minus drops back to the min blind in one tap.
            CurrentAmt = MinAmt;
            BetAmt.text = CurrentAmt.ToString();

            if (CurrentAmt == MinAmt)
            {
                Minus.GetComponent<Button>().interactable = false;
                Plus.GetComponent<Button>().interactable = true;
            }
        }
        else if (TableType == "no_limit")
        {
            if (CurreentBetIndex > 0)
            {
                CurreentBetIndex--;
                // Any step down leaves room to step up again, so Plus is re-enabled.
                Plus.GetComponent<Button>().interactable = true;
            }
            else
            {
                return;
            }
            CurrentAmt = BlindArray[CurreentBetIndex];
            BetAmt.text = CurrentAmt.ToString();

            // Minus is disabled on reaching the first entry's value. For {10, 20, 40, 80},
            // stepping from 20 to 10 does this.
            if (CurrentAmt == MinAmt)
            {
                Minus.GetComponent<Button>().interactable = false;
                Plus.GetComponent<Button>().interactable = true;
            }
        }
    }

    public void OnClickPackButton()
    {
        canEnableBettingOptions = false;
        AudioPlayer.PlaySFX("Pack", 0);
        // Pack sends amount 0 and starts PackAnimation on GamePlay by name.
        Teen_Patti.teen_patti.PlaceBet("Packed", 0);
        GamePlay.instance.StartCoroutine("PackAnimation");
        gameObject.SetActive(false);
    }

    public void OnClickBlindButton()
    {
        canEnableBettingOptions = false;
        AudioPlayer.PlaySFX("Blind", 0);
        Teen_Patti.teen_patti.PlaceBet("Blind", CurrentAmt);
        gameObject.SetActive(false);
    }

    public void OnClickChaal()
    {
        canEnableBettingOptions = false;
        AudioPlayer.PlaySFX("Chaal", 0);
        Teen_Patti.teen_patti.PlaceBet("Chaal", CurrentAmt);
        gameObject.SetActive(false);
    }

    public void OnClickSideShow()
    {
        canEnableBettingOptions = false;
        // Side show, show and forced side show all send MinAmt. Blind and Chaal send CurrentAmt,
        // the amount chosen with Plus and Minus.
        Teen_Patti.teen_patti.PlaceBet("SideShow", MinAmt);
        gameObject.SetActive(false);
    }

    public void OnClickShowButton()
    {
        canEnableBettingOptions = false;
        Teen_Patti.teen_patti.PlaceBet("Show", MinAmt);
        gameObject.SetActive(false);
    }
    public void OnClickForceSideShow()
    {
        canEnableBettingOptions = false;
        // Forced side show needs the permission from this turn and at least one bullet; otherwise
        // a popup is shown. The panel closes either way.
        if (CanForceSideShow && MyInfo.My_Bullets > 0)
        {
            Teen_Patti.teen_patti.PlaceBet("forcedSideShow", MinAmt);

        }
        else
        {
            GamePlay.instance.ShowMessagePopUp("You don't have bullet to side show", false, 0f);
        }
        gameObject.SetActive(false);
    }

    public void UpdateBetting(bool isBlindPlayer)
    {
        // Swaps between Blind and Chaal without changing the rest of the panel.
        Blind.SetActive(isBlindPlayer);
        Chaal.SetActive(!isBlindPlayer);
    }

}

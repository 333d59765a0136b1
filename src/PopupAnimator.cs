/*
 * Scales a popup in and out with coroutines and toggles this object's Image along with it.
 * OnEnable shrinks the popup to near zero and fills in default durations. ShowPopUpAnimation
 * activates the popup and grows it along Curve. HidePopUpAnimation shrinks it to zero, then
 * deactivates it and disables the Image. Each coroutine stops the other by name, so starting one
 * cancels the opposite animation if it is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupAnimator : MonoBehaviour
{
    public GameObject PopUp;
    public AnimationCurve Curve;
    public float duration;
    public float HideDuration;

    private void OnEnable()
    {
        Initialize();
    }

    public void ShowPopUpAnimation()
    {
        try
        {
            PopUp.SetActive(true);
            GetComponent<Image>().enabled = true;
            // Started by name so that the matching StopCoroutine call in HidePopUp can cancel it.
            StartCoroutine("ShowPopUp");
        }
        catch (System.Exception)
        {
        }

    }

    IEnumerator ShowPopUp()
    {
        StopCoroutine("HidePopUp");
        float Timer = 0;

        // Each frame lerps the current scale toward Curve evaluated at the elapsed fraction, using
        // that same fraction as the lerp weight. For example, at half the duration the scale moves
        // halfway toward Curve(0.5). On the last step the fraction is at least 1, so the scale
        // lands exactly on the curve value.
        while (Timer < duration)
        {
            Timer += Time.deltaTime;
            PopUp.transform.localScale = Vector3.Lerp(PopUp.transform.localScale, new Vector3(1 * Curve.Evaluate(Timer / duration), 1 * Curve.Evaluate(Timer / duration), 1), Timer / duration);
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    public void HidePopUpAnimation()
    {
        try
        {
            StartCoroutine("HidePopUp");
        }
        catch (System.Exception)
        {
        }
    }

    IEnumerator HidePopUp()
    {
        StopCoroutine("ShowPopUp");
        float Timer = 0;
        while (Timer < HideDuration)
        {
            Timer += Time.deltaTime;

            // Uses the same scheme as ShowPopUp but toward zero, so the last step reaches zero
            // scale.
            PopUp.transform.localScale = Vector3.Lerp(PopUp.transform.localScale, new Vector3(0, 0, 0), Timer / HideDuration);
            yield return new WaitForEndOfFrame();
        }
        // Deactivation happens only after the shrink finishes, so cancelling this coroutine early
        // leaves the popup active.
        PopUp.SetActive(false);
        GetComponent<Image>().enabled = false;
        yield return null;
    }

    //===========================================================//
    //Initialize the PopUp Here & Default PopUp Sixe Is Set      //
    //===========================================================//
    void Initialize()
    {
        try
        {
            if (PopUp == null)
            {
                PopUp = gameObject;
            }
            PopUp.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            
            // A duration of zero from the inspector is replaced by a default, 0.6 seconds to show
            // and 0.2 seconds to hide.
            if (duration == 0)
            {
                duration = 0.6f;
            }
            if (HideDuration == 0)
            {
                HideDuration = 0.2f;
            }
        }
        catch (System.Exception)
        {
        }

    }
}

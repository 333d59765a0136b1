/*
 * Pops a toast in and out by scaling it. OnEnable shrinks it to 0.01 and fills in default
 * durations. ShowToastAnimation activates it and runs ShowToast, which grows it along Curve over
 * duration and then schedules the hide 1.5 seconds later. HideToast shrinks it to zero over
 * HideDuration and then deactivates it. The coroutines are started by name, so ShowToast can stop
 * a running HideToast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToastAnimator : MonoBehaviour
{
    public GameObject Toast;
    public AnimationCurve Curve;
    public float duration;
    public float HideDuration;

    private void OnEnable()
    {
        Initialize();
    }

    public void ShowToastAnimation()
    {
        try
        {
            Toast.SetActive(true);
            StartCoroutine("ShowToast");
        }
        catch (UnityException)
        {
        }
    }
    IEnumerator ShowToast()
    {
        StopCoroutine("HideToast");
        float Timer=0.0f;

        while(Timer < duration)
        {
            Timer += Time.deltaTime;
            // Lerps from the current scale, so the step size grows each frame. Example: with
            // duration 0.6 and Timer 0.3, t is 0.5 and the scale moves halfway toward Curve(0.5)
            // on both axes.
            Toast.transform.localScale = Vector3.Lerp(Toast.transform.localScale, new Vector3(1*Curve.Evaluate(Timer/duration), 1* Curve.Evaluate(Timer / duration),1), Timer/duration);
            yield return new WaitForEndOfFrame();
        }
        yield return null;
        Invoke("HideToastAnimation", 1.5f);
    }


    public void HideToastAnimation()
    {
        try
        {
            StartCoroutine("HideToast");
        }
        catch (UnityException)
        {
        }
    }
    IEnumerator HideToast()
    {
        float Timer = 0.0f;

        while (Timer < HideDuration)
        {
            Timer += Time.deltaTime;
            Toast.transform.localScale = Vector3.Lerp(Toast.transform.localScale, Vector3.zero, Timer / HideDuration);
            yield return new WaitForEndOfFrame();
        }

        Toast.SetActive(false);
        yield return null;
    }

    private void Initialize()
    {
        try
        {
            if (Toast == null)
            {
                // Without an assigned toast, the component scales its own GameObject.
                this.Toast = this.gameObject;

            }

            this.Toast.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            // Zero durations fall back to 0.6 and 0.2, which keeps Timer/duration and
            // Timer/HideDuration from dividing by zero.
            if (duration == 0)
            {
                duration = 0.6f;
            }
            if (HideDuration == 0)
            {
                HideDuration = 0.2f;
            }
        }
        catch (UnityException)
        {
        }
    }
}

/*
 * Repeats a one-second scale-up of this object from zero to full size, shaped by animCurve, for as
 * long as the object stays enabled.
 */
using System.Collections;
using UnityEngine;

public class PlayerTurnAnimation : MonoBehaviour
{
    Interpolate.Scale scaleAnim;
    public AnimationCurve animCurve;
    void OnEnable()
    {
        StartCoroutine(GlowEffect());
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator GlowEffect()
    {
        scaleAnim = new Interpolate.Scale(transform.gameObject.transform, Vector3.zero, Vector3.one, 1f);
        scaleAnim.curve = animCurve;
        yield return new WaitForSeconds(1f);
        // Restarting itself after each second makes the pulse loop, and each pass creates a new
        // Scale animation.
        StartCoroutine(GlowEffect());
    }
}

/*
 * Every second, builds a new Interpolate.Scale on this object's transform from Vector3.zero to
 * Vector3.one with the inspector curve, for as long as the object is active.
 */
using UnityEngine;
using System.Collections;

public class GlowingEffect : MonoBehaviour {

    Interpolate.Scale scaleAnim;
    public AnimationCurve animCurve;
    void OnEnable()
    {
       StartCoroutine(GlowEffect());
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator GlowEffect()
    {
        scaleAnim = new Interpolate.Scale(this.gameObject.transform,Vector3.zero, Vector3.one, 1);
        scaleAnim.curve = animCurve;       
        yield return new WaitForSeconds(1);
        // Each run starts the next one before it ends. Disabling the object stops the chain, and
        // OnEnable begins a new one.
        StartCoroutine(GlowEffect());
    }
}

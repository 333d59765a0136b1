/*
 * Plays a side-show shot. Two child tweens start, and two seconds later they end. Then the gun
 * aims at the target and a bullet flies from the source to the destination in 0.6 seconds. When it
 * lands, the side-show cards appear and both the bullet and this object are deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceSideShowAnnimation : MonoBehaviour {

    public GameObject Bullet;
    public Transform GUN;

    Interpolate.Position posAnim;


   
	// Use this for initialization
	void OnEnable () {
		
	}

    public void StartForceSideShowAnnimation(Transform bulletDest,Transform bulletSource)
    {
       
        // Only children 1 and 2 are tweened; child 0 is skipped.
        for (int i = 1; i < 3; i++)
        {
            transform.GetChild(i).GetComponent<CurveTween>().StartTween();
        }

        Delayed.Function<Transform,Transform>(FireBullet,bulletDest,bulletSource,2.0f);
    }

	public void FireBullet(Transform destinationPoint,Transform bulletSource)
    {
		
		for (int i = 1; i < 3; i++)
        {
            transform.GetChild(i).GetComponent<CurveTween>().EndTween();
        }
		GUN.LookAt(destinationPoint);
        StartCoroutine(MoveBullet(destinationPoint,bulletSource));
    }

	IEnumerator MoveBullet(Transform destinationPoint,Transform SourcePoint)
    {
        
        
        Bullet.gameObject.SetActive(true);
		posAnim = new Interpolate.Position(this.Bullet.transform,
			                                  SourcePoint.position,destinationPoint.transform.position,
			                              0.6f,false);
        // Waits as long as the interpolation, so the cards appear when the bullet arrives.
        yield return new WaitForSeconds(0.6f);

        GamePlay.instance.Show_SideShow_Cards(Teen_Patti.teen_patti.SideShowCardsdataObject, true);
        Bullet.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}

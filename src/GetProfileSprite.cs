/*
 * Holds the avatar sprite list and exposes it through a static instance, which is set each time
 * the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
public class GetProfileSprite : MonoBehaviour {
    public List<Sprite> ProfileSprite;
    public static GetProfileSprite instance;
    void OnEnable()
    {
        instance = this;
    }

    public Sprite GetProfilePic(int number)
    {
		// Numbers past the end fall back to the first sprite. With five sprites, 7 returns sprite
		// 0.
		if (number > ProfileSprite.Count - 1)
			return ProfileSprite [0];
		
        return ProfileSprite[number];
    }
}

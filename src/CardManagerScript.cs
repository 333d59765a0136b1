/*
 * Maps card indices to face sprites and back again, and publishes the most recently enabled
 * instance as a static singleton.
 */
using UnityEngine;

public class CardManagerScript : MonoBehaviour {
	public static CardManagerScript instance;
	public Sprite[] CardList;
	public Sprite BackCardSprite;

	void OnEnable ()
	{
		try {
			instance = this;

		} catch  {

		}
	}

	public Sprite getCardSprite(int index)
	{
		return CardList [index];
	}
	public int getCardNo(Sprite AssignedSprite)
	{
		for (int i = 0; i < CardList.Length; i++) {
			if (AssignedSprite == CardList [i])
				return i;
		}
		// -1 means the sprite is not in CardList.
		return -1;
	}
	public Sprite getBackCardSprite(){
		return BackCardSprite;
	}
		
	
}

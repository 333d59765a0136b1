using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A card of the poker table (the pooled card prefabs carry it). A tap raises onTapped; GameTable
// uses it to mark our cards to discard.
public class GameCard : MonoBehaviour, IPointerClickHandler
{
	public static event Action<GameCard> onTapped;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (GameCard.onTapped != null)
		{
			GameCard.onTapped(this);
		}
	}
}

/*
 * Plays the soundKey sound effect through AudioPlayer each time this UI element is clicked.
 */
using UnityEngine;

public class ButtonAudio : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler {
	public string soundKey = "Common_Button";
		
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
		AudioPlayer.PlaySFX(soundKey, 0);
	}
}

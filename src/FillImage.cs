using UnityEngine;

public class FillImage : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	void OnEnable () {
		// Resetting on enable makes each turn start from empty.
		this.gameObject.GetComponent<UnityEngine.UI.Image> ().fillAmount = 0;
	}
	// Update is called once per frame
	void Update () {
		// Adds 1/TurnTime per second, so a TurnTime of 30 fills the image in 30 s. fillAmount
		// stops at 1.
		this.gameObject.GetComponent<UnityEngine.UI.Image> ().fillAmount = this.gameObject.GetComponent<UnityEngine.UI.Image> ().fillAmount + (1.0f/MyInfo.TurnTime)* Time.deltaTime;
	}
}

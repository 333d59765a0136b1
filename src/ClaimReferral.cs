using UnityEngine;

/// <summary>
/// Referral popup; entering a code does nothing yet.
/// </summary>
public class ClaimReferral : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickCloseButton()
	{
		this.gameObject.SetActive (false);
	}

	public void OnClickEnter()
	{
		
	}
}

/*
 * Opens the terms of service page or the privacy policy page in the system browser when the
 * matching button handler is called.
 */
using UnityEngine;

public class AboutScreen : MonoBehaviour {
	string TermsofServiceLink = "http://www.cardgame.example/terms-and-conditions/";
	string PrivacyPolicy = "http://www.cardgame.example/privacy-policy/";
	public void OnClickTermsofService()
	{
		Application.OpenURL (TermsofServiceLink);
	}

	public void OnClickPrivacyPolicy()
	{
		Application.OpenURL (PrivacyPolicy);
	}
}

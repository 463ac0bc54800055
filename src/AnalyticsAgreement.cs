/*
 * Asks once for consent to anonymous usage data, stores the answer in PlayerPrefs, and fires
 * onAgree whichever answer is given.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnalyticsAgreement : MonoBehaviour {
    const string kPrivacyUrl = "https://app.example/videohop/privacy.html";

	public UnityEvent onAgree;

	// Use this for initialization
	void Start () {
        // Stored key "analytics": 0 means unanswered, 1 accepted, -1 declined; only 0 shows the
        // prompt.
        int analyticsChoice = PlayerPrefs.GetInt("analytics", 0);

        if (analyticsChoice == 0)
        {
            ModalPanel.Instance.ShowYesNoCancelWithCancelLabel("This application collects anonymous usage data to help improve your experience. Is this OK?",
                 delegate
                 {
                     PlayerPrefs.SetInt("analytics", 1);
                     onAgree.Invoke();
                 },
                 delegate
                {
                    PlayerPrefs.SetInt("analytics", -1);
                    onAgree.Invoke();
                },
                 delegate
                {
                    Application.OpenURL(kPrivacyUrl);
                    // Opening the policy leaves the key at 0, so Start runs again after one second
                    // and shows the prompt again.
                    Invoke("Start", 1f);
                }, "Privacy Policy");
        }
        else
        {
            onAgree.Invoke();
        }
	}
}

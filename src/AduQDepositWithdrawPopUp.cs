/*
 * Shows either a terms text or a notification text over one shared overlay, and each has its own
 * confirm button that hides that panel. Showing writes the message in white, then turns on the
 * overlay and the panel; hiding turns both off.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQDepositWithdrawPopUp : MonoBehaviour
{
	[Header ("Default")]
	public GameObject overlay;
	[Header ("Terms")]
	public GameObject terms;
	public Text txtTerms;
	[Header ("Notification")]
	public GameObject notification;
	public Text txtNotification;

	void SetOverlay(bool isActive)
	{
		overlay.SetActive(isActive);
	}

	public void ShowTerms(string msg)
	{
		txtTerms.TextColor(msg, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		terms.SetActive(true);
	}

	public void HideTerms()
	{
		terms.SetActive(false);
		SetOverlay(false);
	}

	public void ShowNotification(string msg)
	{
		txtNotification.TextColor(msg, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		notification.SetActive(true);
	}

	public void HideNotification()
	{
		notification.SetActive(false);
		SetOverlay(false);
	}

	public void BtnTermsYes()
	{
		HideTerms();
	}

	public void BtnNotificationYes()
	{
		HideNotification();
	}
}

/*
 * Drives the login screen's pop-ups: a warning and an announcement that share one overlay image,
 * and a promo panel whose picture is fetched from a URL. Show methods set the text, turn the
 * overlay on and reveal their panel, and hide methods undo both. The promo is requested only while
 * StaticData.isLoggedInOnce is false; otherwise the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class AduQLoginPopUp : MonoBehaviour
{
	[Header("Overlay")]
	public Image overlay;
	[Header("Warning")]
	public GameObject warning;
	public GameObject btnYes;
	public Text txtWarning;
	[Header("Announcement")]
	public GameObject annoucement;
	public Text txtAnnouncement;
	[Header("Promo")]
	public GameObject promoPanel;
	public Image promoImage;

	private void SetOverlay(bool isActive)
	{
		overlay.gameObject.SetActive(isActive);
	}

	public void ShowWarning(string message, bool isYesEnabled = true)
	{
		txtWarning.TextColor(message, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		warning.SetActive(true);
		// Callers pass false to show a warning that has no Yes button.
		btnYes.SetActive(isYesEnabled);
	}

	public void HideWarning()
	{
		warning.SetActive(false);
		SetOverlay(false);
	}

	public void ShowAnnouncement(string message)
	{
		txtAnnouncement.TextColor(message, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		annoucement.SetActive(true);
	}

	public void CloseAnnouncement()
	{
		annoucement.SetActive(false);
		SetOverlay(false);
	}

	#region Promo
	public void ShowPromotion()
	{
		// After the first login the promo request is skipped and the panel is hidden.
		if (StaticData.isLoggedInOnce == false)
			GetPromoUrl();
		else
			HidePromotion();
	}
	public void HidePromotion()
	{
		promoPanel.SetActive(false);
	}
	private void GetPromoUrl()
	{
		Debug.Log("Get promo api");
		PromoAPI.Instance.SendRequestToServer(PromoCallback);
	}
	private void PromoCallback(string promoUrl, string errorMessage)
	{
		// A null or empty URL leaves the promo panel as it was, so no panel appears.
		if(string.IsNullOrEmpty(promoUrl) == false)
		{
			// The panel is shown before its image arrives from the LoadImage coroutine.
			promoPanel.SetActive(true);
			StartCoroutine(CoreAPI.instance.LoadImage(promoUrl, null, promoImage, false));
		}
	}
	#endregion

	public void BtnYesWarning()
	{
		// Clears the login system's pop-up flag before hiding, so the login system no longer sees
		// a pop-up open.
		AduQLoginSystem.instance.popUpFlag = AduQLoginSystem.PopUpType.NotPopUp;
		HideWarning();
	}

	public void BtnYesAnnouncement()
	{
		CloseAnnouncement();
		AduQLoginSystem.instance.DoneReadAnnouncement();
	}

	public void BtnClosePromo()
	{
		HidePromotion();
	}
}

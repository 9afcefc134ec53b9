/*
 * Shows one warning message over a dimming overlay; the confirm button hides the warning and the
 * overlay together.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQAvatarPopUp : MonoBehaviour
{
	[Header("Overlay")]
	public Image overlay;
	[Header("Warning")]
	public GameObject warning;
	public Text txtWarning;

	void SetOverlay(bool isActive)
	{
		overlay.gameObject.SetActive(isActive);
	}

	public void ShowWarning(string message)
	{
		txtWarning.TextColor(message, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		warning.SetActive(true);
	}

	void HideWarning()
	{
		warning.SetActive(false);
		SetOverlay(false);
	}

	public void BtnYesWarning()
	{
		HideWarning();
	}
}

/*
 * One selectable date in the transaction history's date list. Selecting it asks
 * HistoryTransactionSystem to reset the date backgrounds, highlights this entry, then reports the
 * chosen date.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryTransactionDatePrefab : MonoBehaviour {

	//=============================================
	// REFERENCE
	//=============================================
	[Header("Reference")]
	public Sprite spBGNormal;
	public Sprite spBGGray;
	public Sprite spSelected;

	//=============================================
	// UI ELEMENTS
	//=============================================
	[Header("UI Element")]
	public Image background;
	public Text txtDate;

	/// <summary>
	/// Both are stored by Init so ResetBackground can restore the stripe and SelectElement can
	/// report the date.
	/// </summary>
	bool isOdd;
	string date;

	//=============================================
	// API
	//=============================================
	public void Init(string date, bool isOdd) {
		this.isOdd = isOdd;
		this.date = date;
		ResetBackground ();
		txtDate.text = date;
	}

	//=============================================
	// TOOLS
	//=============================================
	public void ResetBackground() {
		if(isOdd) {
			background.sprite = spBGNormal;
		} else {
			background.sprite = spBGGray;
		}
	}

	//=============================================
	// ACTION
	//=============================================
	public void SelectElement() {
		// The reset runs before spSelected is set, so this entry stays highlighted even if the
		// reset also covers it.
		HistoryTransactionSystem.Instance.ResetDateBackground ();
		background.sprite = spSelected;
		HistoryTransactionSystem.Instance.SelectDate (date);
	}
}

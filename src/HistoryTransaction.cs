/*
 * Draws one row of the chip transaction history with an alternating background chosen by isOdd,
 * amounts formatted by ChipFormatConverter, and multi-line category and reference texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryTransaction : MonoBehaviour {

	[Header("Reference")]
	public Sprite spBGNormal;
	public Sprite spBGGray;

	[Header("UI Elements")]
	public Image imgBackground;
	public Text txtDate;
	public Text txtCategory;
	public Text txtBefore;
	public Text txtChange;
	public Text txtAfter;
	public Text txtRef;

	/// <summary>
	/// Kept so ResetBackground can restore this row's stripe later.
	/// </summary>
	bool isOdd;

	//=============================================
	// APIS
	//=============================================
	public void Init(HistoryTransactionData data, bool isOdd) {
		this.isOdd = isOdd;
		ResetBackground();

		txtDate.text = data.transactionTime;
		txtCategory.text = data.category 
			+ "\nGame: " + data.gameCode;
		txtBefore.text = GlobalUtility.ChipFormatConverter(data.before);
		txtChange.text = GlobalUtility.ChipFormatConverter(data.change);
		txtAfter.text = GlobalUtility.ChipFormatConverter(data.after);
		// Builds three lines: the reference, then period, table and seat, then the card text.
		string reference = data.reference 
			+ "\nPeriod: "
			+ data.period
			+ " Table: "
			+ data.tableCode
			+ " Sit: "
			+ data.seatPosition
			+ "\n"
			+ data.card;
		txtRef.text = reference;
	}

	//=============================================
	// TOOLS
	//=============================================
	public void ResetBackground() {
		if(isOdd) {
			imgBackground.sprite = spBGNormal;
		}
		else {
			imgBackground.sprite = spBGGray;
		}
	}
}

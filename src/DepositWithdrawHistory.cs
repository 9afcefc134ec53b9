/*
 * Fills one deposit or withdraw history row with a TransactionData's date, total and progress
 * status, all in white through the TextColor extension.
 */
using UnityEngine;
using UnityEngine.UI;

public class DepositWithdrawHistory : MonoBehaviour {

	public Text txtDate;
	public Text txtTotal;
	public Text txtStatus;

	//=================================
	// APIs
	//=================================
	public void Init(TransactionData data) {
		txtDate.TextColor(data.transDate, ExtensionMethods.ColorType.White);
		txtTotal.TextColor(data.transTotal, ExtensionMethods.ColorType.White);
		txtStatus.TextColor(data.progress, ExtensionMethods.ColorType.White);
	}
}

/*
 * Shows one round's history detail: the round number in orange, an optional message, and one
 * player entry per pre-built HistoryDetailInfo row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HistoryDetail : MonoBehaviour {

	public Text txtHistoryDetailNumber;
	public Text txtHistoryMessage;
	public List<HistoryDetailInfo> listHistoryInfo = new List<HistoryDetailInfo>();
	private HistoryData historyData;

	//=================================
	// APIs
	//=================================
	public void Init(HistoryData data) {
		this.historyData = data;
		txtHistoryDetailNumber.TextColor(historyData.historyRound, ExtensionMethods.ColorType.Orange);

		// Rows past the data count are hidden and data past the row count is dropped; 6 rows and 4
		// entries leave rows 4 and 5 hidden.
		int historyInfoCount = listHistoryInfo.Count;

		// An empty message hides the message text object.
		if(data.message.Length > 0) {
			txtHistoryMessage.gameObject.SetActive(true);
			txtHistoryMessage.text = data.message;
		}
		else {
			txtHistoryMessage.gameObject.SetActive(false);
		}

		for(int i = 0; i < historyInfoCount; i++) {
			if(i < historyData.listHistoryDetailData.Count) {
				listHistoryInfo[i].SetData(historyData.listHistoryDetailData[i]);
			}
			else {
				listHistoryInfo[i].gameObject.SetActive(false);
			}
		}
	}
}

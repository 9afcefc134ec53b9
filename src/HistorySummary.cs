/*
 * Round summary cell that shows exactly one indicator chosen by the outcome: a multi-winner icon,
 * a dealer icon or a text cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistorySummary : MonoBehaviour {

	public Image iconMultiple;
	public Image iconSingle;
	public Text txtWinner;

	//=================================
	// TOOLS
	//=================================
	public void SetHistory(EnumData.HistorySummaryType type, int winner = 1) {
		// Everything is hidden before the switch, so an outcome with no case shows nothing.
		iconMultiple.enabled = false;
		iconSingle.enabled = false;
		txtWinner.enabled = false;

		// The winner text is set before the switch so OnePlayerWin shows it, e.g. winner 3 shows
		// "3"; NoWinner overwrites it with "-".
		txtWinner.TextColor(winner.ToString(), ExtensionMethods.ColorType.White);

		switch(type) {
			case EnumData.HistorySummaryType.MultiplePlayerWin:
				iconMultiple.enabled = true;
				break;
			case EnumData.HistorySummaryType.DealerWin:
				iconSingle.enabled = true;
				break;
			case EnumData.HistorySummaryType.OnePlayerWin:
				txtWinner.enabled = true;
				break;
			case EnumData.HistorySummaryType.NoWinner:
				txtWinner.TextColor("-", ExtensionMethods.ColorType.White);
				txtWinner.enabled = true;
				break;
		}
	}

}

/*
 * Fills one seat slot in a table preview. An occupied slot shows its player's name, chip count and
 * avatar, loaded asynchronously. A free slot shows "[Closed]" when the caller marks the table full
 * and "[Empty]" otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQTablePlayer : MonoBehaviour 
{
    public GameObject playerAvailable;
    public GameObject playerNoAvailable;
    public Image playerProfilePicture;
    public Text txtPlayerName;
    public Text txtPlayerChip;
		public Text txtSlotStatus;

    AduQTablePlayerData tablePlayerData;

	public void Init(AduQTablePlayerData data, bool isFull = false)
    {
        tablePlayerData = data;

        if (tablePlayerData.isAvailable)
        {
            playerAvailable.SetActive(true);
            playerNoAvailable.SetActive(false);
            // The avatar arrives through a callback, so the picture shows the previous sprite
            // until the load finishes. A load for the slot's earlier player is stopped first.
            StopAllCoroutines();
            StartCoroutine(CoreAPI.instance.LoadImage(tablePlayerData.urlPlayerProfilePicture, SetProfilePicture));

            txtPlayerName.TextColor(tablePlayerData.playerName, ExtensionMethods.ColorType.Orange);
            txtPlayerChip.TextColor(GlobalUtility.ChipFormatConverter(tablePlayerData.playerChip), ExtensionMethods.ColorType.White);
        }
        else
        {
            playerAvailable.SetActive(false);
            playerNoAvailable.SetActive(true);

			// isFull comes from the caller; a free slot on a full table reads as closed, not
			// empty.
			if (isFull) {
				txtSlotStatus.TextColor ("[Closed]", ExtensionMethods.ColorType.DarkGrey);
			} else {
				txtSlotStatus.TextColor ("[Empty]", ExtensionMethods.ColorType.DarkGrey);
			}
        }
    }

	/// <summary>
	/// Callback for LoadImage; it assigns whatever sprite the load yields.
	/// </summary>
	void SetProfilePicture(Sprite s)
	{
		playerProfilePicture.sprite = s;
	}
}

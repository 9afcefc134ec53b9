/*
 * Draws one player's line in a round's history: card sprites, card strength, nickname, signed chip
 * result, a dealer marker and an optional special-hand icon that replaces the strength text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryDetailInfo : MonoBehaviour {

	public Image[] cards;
	public Text txtCardStrength;
	public Text txtNickname;
	public Text txtChip;

	public Image iconDisplay;

	public GameObject dealer;
	//=================================
	// TOOLS
	//=================================
	public virtual void SetData(HistoryDetailData data) {
		// Card images beyond the data's card count keep whatever sprite they had.
		for(int i = 0; i < cards.Length; i++) {
			if(i < data.spriteCards.Count) {
				cards[i].sprite = data.spriteCards[i];
			}
		}
		txtCardStrength.TextColor(data.cardStrength.ToString(), ExtensionMethods.ColorType.White);
		txtNickname.TextColor(data.playerNickname, ExtensionMethods.ColorType.White);

		string nickname = data.playerNickname;
		// Chip text is colored by sign, green above zero, magenta below and white at zero; an
		// empty nickname clears it.
		if(nickname.Length > 0) {
			if(data.playerChip > 0) {
				txtChip.TextColor(GlobalUtility.ChipFormatConverter(data.playerChip), ExtensionMethods.ColorType.Green);
			}
			else if(data.playerChip < 0) {
				txtChip.TextColor(GlobalUtility.ChipFormatConverter(data.playerChip), ExtensionMethods.ColorType.Magenta);
			}
			else {
				txtChip.TextColor(GlobalUtility.ChipFormatConverter(data.playerChip), ExtensionMethods.ColorType.White);
			}
		}
		else {
			txtChip.text = string.Empty;	
		}

		if(data.isDealer) {
			dealer.SetActive(true);
		}
		else {
			dealer.SetActive(false);
		}

		// The icon is optional; it is hidden first, and shown in place of the strength text only
		// when the icon manager returns a sprite for this display type.
		if(iconDisplay != null) {
			iconDisplay.gameObject.SetActive(false);

			Sprite tmpSprite = GameHistoryIconManager.Instance.GetSpriteFromDisplayType(data.displayType);
			if(tmpSprite != null) {
				txtCardStrength.gameObject.SetActive(false);
				iconDisplay.gameObject.SetActive(true);
				iconDisplay.sprite = tmpSprite;
			}
		}
	}
}

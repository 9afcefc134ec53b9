/*
 * Lets the player pick a buy-in between the table minimum and their balance, keeping a text field
 * and a 0-to-1 slider in step, and hands the chosen amount to a callback from the caller. Init
 * reads the balance and the minimum, raises the minimum to the dealer buy-in when this player
 * would fill a bandar table that has no dealer, and resets the view. UpdateSlider and
 * UpdateInputField each recompute buyIn from one control and write it to the other, and BtnYes
 * sends whichever value was computed last.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class AduQInGameBuyInBandarPopup : MonoBehaviour
{
	public InputField inputField;
	public Slider slider;
	public Text txtMinBuyIn;
	public Text txtMinBandar;
	public Text txtWarning;

	private Action<int> actionYes;
	private Action actionNo;

	private long playerTotalChip;
	private long tableMinBuyIn;
	private long sliderValue;
	private int buyIn;

	public void Init(string msg, Action<int> actY, Action actN)
	{
		actionYes = actY;
        actionNo = actN;
		//GET PLAYER TOTAL CHIP
		playerTotalChip = AduQSystem.instance.CurrentPlayerBalance;
		//GET TABLE MIN BUYIN
		tableMinBuyIn = StaticData.selectedTableData.minBuyIn;
		// Example: a bandar zone with no dealer, totalPlayer 4 and currentPlayer 3 gives 3 + 1 >=
		// 4, so the joining player's minimum becomes the dealer buy-in.
		if(StaticData.selectedZoneData.isBandar && StaticData.selectedTableData.dealerCount == 0 && StaticData.selectedTableData.currentPlayer + 1 >= StaticData.selectedTableData.totalPlayer)
		{
			tableMinBuyIn = StaticData.selectedTableData.dealerBuyIn;
		}
        // This is the width of the slider's range in chips: slider 0 maps to tableMinBuyIn and
        // slider 1 maps to the whole balance.
        sliderValue = playerTotalChip - tableMinBuyIn;
        // Starts at tableMinBuyIn, the dealer buy-in when it was raised.
        buyIn = (int)tableMinBuyIn;
        //SET DISPLAY
        txtMinBuyIn.TextColor(StaticData.selectedTableData.minBuyIn.ChipFormatConverter(), ExtensionMethods.ColorType.White);
		txtMinBandar.TextColor(StaticData.selectedTableData.dealerBuyIn.ChipFormatConverter(), ExtensionMethods.ColorType.White);
		txtWarning.TextColor(msg, ExtensionMethods.ColorType.Red);
		inputField.contentType = InputField.ContentType.Standard;
		inputField.keyboardType = TouchScreenKeyboardType.NumberPad;
		// Each typed character goes through ValidateCharacter, and when it returns the null
		// character the InputField drops that character.
		inputField.onValidateInput += delegate(string input, int charIndex, char addedChar) { return ValidateCharacter(addedChar); };
		inputField.placeholder.GetComponent<Text>().TextColor(tableMinBuyIn.ChipFormatConverter(), ExtensionMethods.ColorType.White);
		slider.value = 0f;
		HideWarning();
		ShowSelf();
	}

	char ValidateCharacter(char charToValidate)
	{
		string st = string.Empty + charToValidate;
		Regex reg = new Regex("^[0-9.]*$");
		if(!reg.IsMatch(st))
		{
			charToValidate = '\0';
		}
		return charToValidate;
	}

	void ShowSelf()
	{
		gameObject.SetActive(true);
	}

	public void HideSelf()
	{
		gameObject.SetActive(false);
	}

	public void ShowWarning()
	{
		txtWarning.enabled = true;
	}

	public void HideWarning()
	{
		txtWarning.enabled = false;
	}

	public void UpdateSlider()
	{
		// Dots are removed before parsing so "1.000" reads as 1000; a value beyond int range
		// is above any balance.
		string digits = inputField.text.Replace(".", string.Empty);
		// An empty field falls back to the minimum, which puts the slider at 0.
		if(string.IsNullOrEmpty(digits))
		{
			buyIn = (int)tableMinBuyIn;
		}
		else if(!int.TryParse(digits, out buyIn))
		{
			buyIn = int.MaxValue;
		}
		float sliderResult = 0;
		//CONDITION
		if(buyIn >= tableMinBuyIn && buyIn <= (int)playerTotalChip)
		{
			int temp = buyIn - (int)tableMinBuyIn;
			// Example: a minimum of 1000 and a balance of 5000 give a range of 4000, so typing
			// 3.000 reads as 3000 and sets the slider to 2000 / 4000 = 0.5.
			sliderResult = (float)temp / (float)sliderValue;
		}
		else if(buyIn < tableMinBuyIn)
		{
			sliderResult = 0f;
		}
		else if(buyIn > (int)playerTotalChip)
		{
			sliderResult = 1f;
		}
		//SET
		slider.value = sliderResult;
	}

	public void UpdateInputField()
	{
		float result = slider.value * sliderValue;
		int temp = Mathf.FloorToInt(result);
		// Example: slider 0.5 over a range of 4000 floors to 2000, so buyIn becomes 1000 + 2000 =
		// 3000.
		buyIn = (int)tableMinBuyIn + temp;
		inputField.text = buyIn.ChipFormatConverter();
	}
	//BUTTON
	public void BtnClose()
	{
		if(actionNo != null)
		{
			actionNo();
			HideSelf();
		}
	}

	public void BtnYes()
	{
		if(actionYes != null)
		{
			actionYes(buyIn);
		}
	}
}

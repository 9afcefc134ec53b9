/*
 * Lets the player choose a buy-in from the table minimum up to their balance, keeping a text field
 * and a 0-to-1 slider in step, and reports the amount through the callback given to Init. The
 * minimum is read from StaticData.selectedTableData on each use rather than kept in a field.
 * sliderValue holds the number of chips between the minimum and the balance. Whichever of
 * UpdateSlider or UpdateInputField ran last sets buyIn, and BtnYes passes that value on.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class AduQInGameBuyInPopup : MonoBehaviour
{
	public InputField inputField;
	public Slider slider;
	public Text txtMinBuyIn;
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
		
		sliderValue = playerTotalChip - tableMinBuyIn;
		buyIn = StaticData.selectedTableData.minBuyIn;
		//SET DISPLAY
		txtMinBuyIn.TextColor(StaticData.selectedTableData.minBuyIn.ChipFormatConverter(), ExtensionMethods.ColorType.White);
		txtWarning.TextColor(msg, ExtensionMethods.ColorType.Red);
		inputField.contentType = InputField.ContentType.Standard;
		inputField.keyboardType = TouchScreenKeyboardType.NumberPad;
		// ValidateCharacter returns the null character for anything other than a digit or a dot,
		// and the InputField drops such a character.
		inputField.onValidateInput += delegate(string input, int charIndex, char addedChar) { return ValidateCharacter(addedChar); };
		inputField.placeholder.GetComponent<Text>().TextColor(StaticData.selectedTableData.minBuyIn.ChipFormatConverter(), ExtensionMethods.ColorType.White);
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
		// Removes the thousands dots before parsing; a value beyond int range is above any
		// balance.
		string digits = inputField.text.Replace(".", string.Empty);
		if(string.IsNullOrEmpty(digits))
		{
			buyIn = StaticData.selectedTableData.minBuyIn;
		}
		else if(!int.TryParse(digits, out buyIn))
		{
			buyIn = int.MaxValue;
		}
		float sliderResult = 0;
		//CONDITION
		if(buyIn >= StaticData.selectedTableData.minBuyIn && buyIn <= (int)playerTotalChip)
		{
			int temp = buyIn - StaticData.selectedTableData.minBuyIn;
			// Example: a minimum of 500 and a balance of 2500 give a range of 2000, so typing
			// 1.500 reads as 1500 and places the slider at 1000 / 2000 = 0.5.
			sliderResult = (float)temp / (float)sliderValue;
		}
		else if(buyIn < StaticData.selectedTableData.minBuyIn)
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
		// The floor of slider times range is added to the minimum, so slider 0.25 over a range of
		// 2000 gives 500 + 500 = 1000.
		buyIn = StaticData.selectedTableData.minBuyIn + temp;
		inputField.text = buyIn.ChipFormatConverter();
	}
	//BUTTON
	public void BtnClose()
	{
		if(actionNo != null)
		{
			// The popup hides itself only after the close callback has run.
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

/*
 * Drives the bet panel: a slider position between 0 and 1 is turned into a stake from the table's
 * blind up to its maxBlind. The stake is snapped down to steps of 500 above the blind and capped
 * by the player's current buy-in. Quick-stake buttons push the slider forward, and buttons worth
 * more than the cap are disabled. BtnConfirm sends the computed stake to QQSocketManager.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class BandarQBetSystem : MonoBehaviour 
{
	[Header("Detail")]
	public Text txtTime;
	public Text txtBalance;

	public Text txtMin;
	public Text txtMax;
	public Text txtCurrent;

	[Header("Slider")]
	public Slider sliderStakes;
	/// <summary>
	/// The width of the stake range, maxBlind minus blind. It is set once, on the first
	/// InitSliderValue call that finds it at zero or below.
	/// </summary>
	int sliderValue;

	[Header("Stakes Sprite")]
	public List<StakesSprite> listStakes = new List<StakesSprite>();

	/// <summary>
	/// Step size for stakes above the blind.
	/// </summary>
	int minSlide = 500;

	void InitSliderValue()
	{
		// Example: blind 1000 and maxBlind 11000 give a range of 10000. When the two are equal,
		// the range stays 0, so this block runs again on every call.
		if (sliderValue <= 0) 
		{
			sliderValue = StaticData.selectedTableData.maxBlind - StaticData.selectedTableData.blind;

			Debug.Log ("Slider Value " + sliderValue);

			sliderStakes.value = 0;

			txtMin.TextColor (GlobalUtility.ChipFormatConverter (StaticData.selectedTableData.blind), ExtensionMethods.ColorType.White);
			txtMax.TextColor (GlobalUtility.ChipFormatConverter (StaticData.selectedTableData.maxBlind), ExtensionMethods.ColorType.White);
			txtCurrent.TextColor (GlobalUtility.ChipFormatConverter (StaticData.selectedTableData.blind), ExtensionMethods.ColorType.White);
		}

		int playerBuyIn = 0;

		if (QQGameplaySystem.instance != null) 
		{
			playerBuyIn = QQGameplaySystem.instance.GetCurrentPlayerBuyIn ();
		}

		txtBalance.TextColor (GlobalUtility.ChipFormatConverter (playerBuyIn), ExtensionMethods.ColorType.White);
	}

	public void Init()
	{
		InitSliderValue ();
		ShowSelf ();
		SetStakes ();
	}

	public void ShowSelf()
	{
		this.gameObject.SetActive (true);
	}

	public void HideSelf()
	{
		this.gameObject.SetActive (false);
	}

	void SetStakes()
	{
		InitSliderValue ();

		int maxBlind = StaticData.selectedTableData.maxBlind;

		int playerBuyIn = QQGameplaySystem.instance.GetCurrentPlayerBuyIn ();

		// The cap is the smaller of maxBlind and buy-in. For example, with maxBlind 11000 and
		// buy-in 3000, only stakes of 3000 or less stay enabled.
		if (maxBlind > playerBuyIn) 
		{
			maxBlind = playerBuyIn;
		}

		for (int i = 0, j = listStakes.Count; i < j; i++)
		{
			if (listStakes [i].stakeValue > maxBlind) 
			{
				listStakes [i].SetButton (true);
			}
			else 
			{
				listStakes [i].SetButton (false);
			}
		}
	}

	int CalcuateRealValue()
	{
		float maxValue = QQGameplaySystem.instance.GetCurrentPlayerBuyIn () - StaticData.selectedTableData.blind;

		// Example: blind 1000, range 10000, slider 0.37 gives 3700. That floors to 3500 and
		// becomes a stake of 4500. With a buy-in of 3000 the cap is 2000, so the stake becomes
		// 3000.
		float value = sliderStakes.value * sliderValue;

		if (value > maxValue) 
		{
			value = maxValue;
		}

		int final = (int)Mathf.Floor (value / minSlide) * minSlide;
		final += StaticData.selectedTableData.blind;

		return final;
	}

	public void UpdateSlider()
	{
		int value = CalcuateRealValue ();

		Debug.Log ("Update Slider Value " + value);

		// Moves the slider back onto the snapped value so the handle matches the displayed stake. A
		// table whose maxBlind equals its blind has no range, so the slider stays at 0.
		sliderStakes.value = (sliderValue > 0) ? (value - StaticData.selectedTableData.blind) * 1f / sliderValue : 0;

		txtCurrent.TextColor (GlobalUtility.ChipFormatConverter (value), ExtensionMethods.ColorType.White);
	}

	public void SetSlider(long stake)
	{
		InitSliderValue ();

		// Converts a stake back to a slider position; UpdateSlider then snaps the position to a
		// valid step.
		sliderStakes.value = (sliderValue > 0) ? (stake - StaticData.selectedTableData.blind) * 1f / sliderValue : 0;

		Debug.Log ("Stake | value : " + stake + " | " + sliderStakes.value);

		UpdateSlider ();
	}

	public void UpdateTimer(int time)
	{
		txtTime.TextColor (time.ToString (), ExtensionMethods.ColorType.White);
		// The timer text turns red once the remaining time reaches StaticData.minTimeToJoin.
		if (time <= StaticData.minTimeToJoin) 
		{
			txtTime.TextColor (time.ToString (), ExtensionMethods.ColorType.Red);
		}
	}

	public void BtnUpdateStakes(int index)
	{
		InitSliderValue ();

		// Each press adds stake / range to the position. For example, a stake of 1000 over a range
		// of 10000 adds 0.1.
		sliderStakes.value = sliderStakes.value + (listStakes [index].stakeValue *1f / sliderValue);
	}

	public void BtnClear()
	{
		sliderStakes.value = 0;
	}

	public void BtnConfirm()
	{
		QQSocketManager.instance.PlaceBet (CalcuateRealValue ());
	}
}

[System.Serializable]
public class StakesSprite
{
	public Button thisButton;
	public Image thisIcon;

	public Sprite normalSprite;
	public Sprite disableSprite;

	public int stakeValue;

	/// <summary>
	/// Disabling swaps in the disabled sprite and turns off the Button component.
	/// </summary>
	public void SetButton(bool isDisable = false)
	{
		if (isDisable) 
		{
			thisIcon.sprite = disableSprite;
			thisButton.enabled = false;
		} 
		else 
		{
			thisIcon.sprite = normalSprite;
			thisButton.enabled = true;
		}
	}
}

/*
 * Shows a round emote menu around a player's avatar, made of item and emote slots set up in the
 * scene, and fills each slot from StaticData's top lists when Init runs. Slot buttons pass their
 * index to BtnItem or BtnEmot, which forward that slot's data and the target player to the
 * callback. BtnMore runs a separate callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One preset slot: its button, its icon, its price label and the emote data last written into it.
/// </summary>
[Serializable]
public class EmotRound
{
	public GameObject thisButton;
	public Image iconEmot;
	public Text txtPrice;

	public AduQEmotData emotData;
}

public class AduQInGameEmotRoundPopup : MonoBehaviour
{
	public Image profilePicture;

	public List<EmotRound> listEmot = new List<EmotRound>();
    public List<EmotRound> listItem = new List<EmotRound>();

	QQPlayerData player;
    Action<AduQEmotData, QQPlayerData> emot;
	Action more;

	public void Init(QQPlayerData data, Action<AduQEmotData, QQPlayerData> actEmot, Action actMore)
	{
		player = data;
        emot = actEmot;
		more = actMore;

		StartCoroutine(CoreAPI.instance.LoadImage(player.avatar, null, profilePicture, true));
		if(StaticData.playerId == player.id)
		{
			DisplayFavoriteCurrentPlayer();
		}
		else
		{
			DisplayFavoriteOtherPlayer();
		}
	}

	void DisplayFavoriteCurrentPlayer()
    {
		// For the local player, slot i of listItem takes listTopItem[i] and slot i of listEmot
		// takes listTopEmot[i].
		int count = listItem.Count;
		for(int i = 0; i < count; i++)
		{
			listItem[i].emotData = StaticData.listTopItem[i];
			listItem[i].txtPrice.TextColor(listItem[i].emotData.emotPrice.ToString(), ExtensionMethods.ColorType.White);
            listItem[i].iconEmot.sprite = AssetManager.instance.LoadSprite(listItem[i].emotData.emotSprite);
		}

		count = listEmot.Count;
		for(int i = 0; i < count; i++)
		{
			listEmot[i].emotData = StaticData.listTopEmot[i];
			listEmot[i].txtPrice.TextColor(listEmot[i].emotData.emotPrice.ToString(), ExtensionMethods.ColorType.White);
			listEmot[i].iconEmot.sprite = AssetManager.instance.LoadSprite(listEmot[i].emotData.emotSprite);
		}
    }

	void DisplayFavoriteOtherPlayer()
	{
		int count = listItem.Count;
		// For another player both slot lists draw from listTopItem through one running index. With
		// 2 item slots and 3 emote slots, the items take entries 0 and 1 and the emotes take
		// entries 2, 3 and 4.
		int index = 0;
		for(int i = 0; i < count; i++)
		{
			listItem[i].emotData = StaticData.listTopItem[index];
			listItem[i].txtPrice.TextColor(listItem[i].emotData.emotPrice.ToString(), ExtensionMethods.ColorType.White);
			listItem[i].iconEmot.sprite = AssetManager.instance.LoadSprite(listItem[i].emotData.emotSprite);
			index++;
		}

		count = listEmot.Count;
		for(int i = 0; i < count; i++)
		{
			listEmot[i].emotData = StaticData.listTopItem[index];
			listEmot[i].txtPrice.TextColor(listEmot[i].emotData.emotPrice.ToString(), ExtensionMethods.ColorType.White);
			listEmot[i].iconEmot.sprite = AssetManager.instance.LoadSprite(listEmot[i].emotData.emotSprite);
			index++;
		}
	}
	
	//BUTTON
	public void BtnEmot(int index)
	{
        if(emot != null)
        {
            emot(listEmot[index].emotData, player);
        }
	}

	public void BtnItem(int index)
	{
		if (emot != null)
		{
			emot(listItem[index].emotData, player);
		}
	}

	public void BtnMore()
	{
		if(more != null)
		{
			more();
		}
	}
}

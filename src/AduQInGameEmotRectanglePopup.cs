/*
 * Shows a target player's avatar and name with a grid of emote buttons built from
 * StaticData.listEmotItem. A chosen emote is passed, together with that player, to the callback
 * given to Init. The username label appears only when the target is the local player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AduQInGameEmotRectanglePopup : MonoBehaviour
{
	public GameObject prefabEmot;
	public Transform parentEmot;
	public Image profilePicture;
	public Text txtProfileID;
	public Text txtProfileName;

	QQPlayerData player;
    Action<AduQEmotData, QQPlayerData> emot;
	public List<AduQEmot> listEmot = new List<AduQEmot>();

	public void Init(QQPlayerData data, Action<AduQEmotData, QQPlayerData> actEmot)
	{
		player = data;
        emot = actEmot;

		StartCoroutine(CoreAPI.instance.LoadImage(player.avatar, null, profilePicture, true));
		if(StaticData.playerId == player.id)
		{
			txtProfileID.TextColor(StaticData.playerData.username, ExtensionMethods.ColorType.White);
			txtProfileID.enabled = true;
        }
		else
		{
			txtProfileID.enabled = false;
		}
		txtProfileName.TextColor(player.name.ToUpper(), ExtensionMethods.ColorType.White);

		CreateEmot();
	}

	void CreateEmot()
	{
		GameObject obj = null;
		// Buttons from any earlier Init are destroyed first, so reopening the popup for another
		// player does not stack duplicate buttons.
		int count = listEmot.Count;
		for(int i = 0; i < count; i++)
		{
			Destroy(listEmot[i].gameObject);
		}
		listEmot.Clear();

		count = StaticData.listEmotItem.Count;
		for(int i = 0; i < count; i++)
		{
			obj = Instantiate(prefabEmot);
			obj.transform.ResetTransform(parentEmot);
			obj.GetComponent<AduQEmot>().Init(StaticData.listEmotItem[i], BtnEmot);
            listEmot.Add(obj.GetComponent<AduQEmot>());
		}
    }
	//BUTTON
	public void BtnClose()
	{
		AduQSystem.instance.popUp.HideEmotRectangle();
	}

    public void BtnEmot(AduQEmotData eData)
    {
        if(emot != null)
        {
            // Passes the player stored by Init together with the emote picked from the grid.
            emot(eData, player);
        }
    }
}

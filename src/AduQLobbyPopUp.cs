/*
 * Provides the lobby popups for events and announcements over a shared overlay, reachable through
 * a static instance set in Start and cleared in OnDestroy. Opening the event popup rebuilds one
 * thumbnail per entry of StaticData.listEvent, or shows a no-event panel when that list is empty,
 * and then displays the first event's image and description. EventSelection swaps the displayed
 * image and text for another event's. Closing the event popup resets the lobby system's popup
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A serializable group of scene references for the event popup, plus the thumbnails created at
/// runtime.
/// </summary>
[System.Serializable]
public class PopUpEvent
{
    public GameObject eventAvailable;
	public GameObject eventNoAvailable;
	public GameObject prefabEventThumbnail;
	public Transform parentEventThumbnail;
	public Image imageEvent;
	public Text txtEventDescription;

	public List<AduQEvent> listEventThumbnail = new List<AduQEvent>();

    /// <summary>
    /// Exactly one of the two panels is active after each call.
    /// </summary>
    public void SetAvailability(bool isAvailable)
	{
		if(isAvailable)
		{
			eventAvailable.SetActive(true);
			eventNoAvailable.SetActive(false);
		}
		else
		{
			eventAvailable.SetActive(false);
			eventNoAvailable.SetActive(true);
		}
    }
}

public class AduQLobbyPopUp : MonoBehaviour
{
	public static AduQLobbyPopUp instance;

	[Header ("Overlay")]
	public Image overlay;
	[Header ("Event")]
	public GameObject eventPopUp;
	public PopUpEvent popupEvent;
	[Header ("Announcement")]
	public GameObject announcementPopUp;
	public Text txtAnnouncement;

	void Start()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	void SetOverlay(bool isActive)
	{
		overlay.gameObject.SetActive(isActive);
	}
	//EVENT
	public void ShowEventPopUp()
	{
		// The thumbnails of an earlier open are removed first, so repeated opens show each event once.
		popupEvent.listEventThumbnail.ForEach(x => Destroy(x.gameObject));
		popupEvent.listEventThumbnail.Clear();
		int count = StaticData.listEvent.Count;
		eventPopUp.SetActive(true);
		SetOverlay(true);
		if(count == 0)
		{
			popupEvent.SetAvailability(false);
		}
		else
		{
			popupEvent.SetAvailability(true);
			for(int i = 0; i < count; i++)
			{
				GameObject obj = Instantiate(popupEvent.prefabEventThumbnail);
				obj.transform.ResetTransform(popupEvent.parentEventThumbnail);
				obj.GetComponent<AduQEvent>().Init(StaticData.listEvent[i]);
				popupEvent.listEventThumbnail.Add(obj.GetComponent<AduQEvent>());
			}

			// The first event is shown by default, which depends on count being above zero in this
			// branch.
			StartCoroutine(CoreAPI.instance.LoadImage(StaticData.listEvent[0].urlImage, null, popupEvent.imageEvent, true));
			popupEvent.txtEventDescription.TextColor(StaticData.listEvent[0].descEvent, ExtensionMethods.ColorType.White);
		}		
	}

	public void HideEventPopUp()
	{
		// Only the event popup resets AduQLobbySystem.popUpFlag; hiding the announcement leaves
		// the flag unchanged.
		AduQLobbySystem.instance.popUpFlag = AduQLobbySystem.PopUpType.NotPopUp;
		eventPopUp.SetActive(false);
		SetOverlay(false);
	}

	public void EventSelection(AduQEventData data)
	{
		// The image loads in a coroutine, so the description changes before the picture may
		// arrive.
		StartCoroutine(CoreAPI.instance.LoadImage(data.urlImage, null, popupEvent.imageEvent, true));
		popupEvent.txtEventDescription.TextColor(data.descEvent, ExtensionMethods.ColorType.White);
	}
	//ANNOUNCEMENT
	public void ShowAnnouncement(string msg)
	{
		txtAnnouncement.TextColor(msg, ExtensionMethods.ColorType.White);
		announcementPopUp.SetActive(true);
		SetOverlay(true);
	}

	public void HideAnnouncement()
	{
		SetOverlay(false);
		announcementPopUp.SetActive(false);
	}
	//BUTTON==============
	public void BtnCloseEvent()
    {
		HideEventPopUp();
    }

	public void BtnAnnouncementClose()
	{
		HideAnnouncement();
	}
}

/*
 * Shows one event's thumbnail, loaded from its URL, and hands the stored event to the lobby pop-up
 * when tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQEvent : MonoBehaviour
{
    public Image imageThumbnail;

    AduQEventData eventData;

    public void Init(AduQEventData data)
    {
        eventData = data;
        StartCoroutine(CoreAPI.instance.LoadImage(data.urlThumbnail, null, imageThumbnail));
    }

    public void BtnEvent()
    {
        AduQLobbyPopUp.instance.EventSelection(eventData);
    }
}

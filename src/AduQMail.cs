/*
 * Shows one mail row with title, date and read state, and forwards read and delete presses with
 * the stored data to the mail system; the row index goes only with read.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AduQMail : MonoBehaviour
{
    public Image background;
    public Text txtTitle;
    public Text txtDateReceived;
    public GameObject unreadStatus;

    public Sprite backgroundAlreadyRead;

    AduQMailData mailData;
    int mailIndex;

    public void Init(int index, AduQMailData data)
    {
        mailData = data;
        mailIndex = index;

        // Unread mail keeps the prefab's default background and shows the unread marker; read mail
        // swaps to the read sprite and hides the marker.
        if (mailData.isAlreadyRead)
        {
            background.sprite = backgroundAlreadyRead;
            unreadStatus.SetActive(false);
        }
        else
        {
            unreadStatus.SetActive(true);
        }

        txtTitle.TextColor(data.mailTitle, ExtensionMethods.ColorType.Orange);
        txtDateReceived.TextColor(data.mailDateReceived, ExtensionMethods.ColorType.White);
    }

    /// <summary>
    /// Only changes the sprite once the mail is read; the unread marker is left as it is.
    /// </summary>
    public void UpdateBackground(AduQMailData data)
    {
        if (data.isAlreadyRead)
        {
            background.sprite = backgroundAlreadyRead;
        }
    }

    public void BtnRead()
    {
        AduQMailSystem.instance.ReadMail(mailIndex, mailData);
    }

    public void BtnDelete()
    {
        AduQMailSystem.instance.DeleteMail(mailData);
    }
}

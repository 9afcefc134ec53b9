/*
 * Shows and hides the mail screen's pop-ups (reading a mail, writing one, confirming delete-all,
 * and a fill-in-all-fields warning) and forwards the player's choices to AduQMailSystem. Each main
 * panel turns on the shared overlay with its button disabled, and each hide method resets
 * AduQMailSystem's popUpFlag to NotPopUp. The opened mail is kept in mailData so a reply can reuse
 * its title. The write warning sits on the write panel without touching the overlay, and closing
 * it puts the flag back to SendMailPopUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQMailPopUp : MonoBehaviour
{
    public GameObject overlay;
    public GameObject openMail;
    public GameObject writeMail;
    public GameObject deleteAllMail;
    public GameObject warningWriteMail;
    public GameObject btnReplyMail;

    public Text txtMailTitle;
    public Text txtMailDateReceived;
    public Text txtMailContent;

    public InputField inputFieldMailTitle;
    public InputField inputFieldMailContent;

    public Text txtWarningDeleteAllMail;
    public Text txtWarningWriteMail;

    /// <summary>
    /// Set by ShowOpenMail and read by BtnOpenReply, so a reply takes the title of the last mail
    /// opened.
    /// </summary>
    private AduQMailData mailData;
    private void UpdateOverlay(bool isActive, bool isButtonON = false)
    {
        overlay.SetActive(isActive);
        // The overlay's Button is enabled only when isButtonON is true; every call in this class
        // passes false.
        overlay.GetComponent<Button>().enabled = isButtonON;
    }

    public void ShowOpenMail(AduQMailData data)
    {
        this.mailData = data;
        this.txtMailTitle.TextColor(mailData.mailTitle, ExtensionMethods.ColorType.Orange);
        this.txtMailDateReceived.TextColor(mailData.mailDateReceived, ExtensionMethods.ColorType.White);
        this.txtMailContent.TextColor(mailData.mailContent, ExtensionMethods.ColorType.White);
        this.openMail.SetActive(true);
        this.UpdateOverlay(true, false);

        // Only inbox mail offers a reply; every other mail type hides the reply button.
        if (data.mailType == EnumData.MailType.Inbox)
        {
            btnReplyMail.SetActive(true);
        }
        else
            btnReplyMail.SetActive(false);
    }
    public void HideOpenMail()
    {
        AduQMailSystem.instance.popUpFlag = AduQMailSystem.PopUpType.NotPopUp;
        this.openMail.SetActive(false);
        this.UpdateOverlay(false, false);
    }

    public void ShowWriteMail(string title = "")
    {
        this.writeMail.SetActive(true);
        this.UpdateOverlay(true, false);
        // A new mail gets an empty title; a reply passes the opened mail's title unchanged.
        this.inputFieldMailTitle.text = title;
    }

    public void HideWriteMail()
    {
        AduQMailSystem.instance.popUpFlag = AduQMailSystem.PopUpType.NotPopUp;
        this.writeMail.SetActive(false);
        this.UpdateOverlay(false, false);
    }

    public void ShowDeleteAllMail()
    {
        this.txtWarningDeleteAllMail.TextColor("ARE YOU SURE DO YOU WANT TO DELETE ALL MESSAGE?", ExtensionMethods.ColorType.White);
        this.deleteAllMail.SetActive(true);
        this.UpdateOverlay(true, false);
    }

    public void HideDeleteAllMail()
    {
        AduQMailSystem.instance.popUpFlag = AduQMailSystem.PopUpType.NotPopUp;
        this.deleteAllMail.SetActive(false);
        this.UpdateOverlay(false, false);
    }

    public void ShowWarningWriteMail()
    {
        this.txtWarningWriteMail.TextColor("ALL FIELD MUST BE FILLED", ExtensionMethods.ColorType.White);
        this.warningWriteMail.SetActive(true);
    }

    public void HideWarningWriteMail()
    {
        AduQMailSystem.instance.popUpFlag = AduQMailSystem.PopUpType.SendMailPopUp;
        this.warningWriteMail.SetActive(false);
    }


    public void BtnOpenMailClose()
    {
        HideOpenMail();
    }

    public void BtnOpenMailDelete()
    {
        // Deletes by AduQMailSystem.instance.mailId rather than by mailData.
        AduQMailSystem.instance.DeleteMail(AduQMailSystem.instance.mailId);
    }
    public void BtnOpenReply()
    {
        string title = this.mailData.mailTitle;

        ShowWriteMail(title);
    }

    public void BtnWriteMailClose()
    {
        HideWriteMail();
    }
    public void BtnWriteMailSend()
    {
        // Both fields are checked after trimming, so whitespace-only input counts as empty; a
        // title of "  " shows the warning instead of sending.
        if ( !string.IsNullOrEmpty(inputFieldMailTitle.text.Trim()) && !string.IsNullOrEmpty(inputFieldMailContent.text.Trim()))
        {
            Debug.Log("SEND MAIL");
            string mailTitle = this.inputFieldMailTitle.text.Trim();
            string mailContent = this.inputFieldMailContent.text.Trim();

            AduQMailSystem.instance.SendMail(mailTitle, mailContent);
        }
        else
        {
            // The flag moves to the warning state while the write panel stays open underneath;
            // HideWarningWriteMail sets it back to SendMailPopUp.
            AduQMailSystem.instance.popUpFlag = AduQMailSystem.PopUpType.WarningSendMailPopUp;
            ShowWarningWriteMail();
        }
    }

    public void BtnDeleteAllMailYes()
    {
        // The delete-all confirmation passes "0" as the mail id, then closes its panel.
        AduQMailSystem.instance.DeleteMail("0");
        HideDeleteAllMail();
        Debug.Log("YES, DELETE ALL MAIL");
    }

    public void BtnDeleteAllMailNo()
    {
        HideDeleteAllMail();
    }

    public void BtnWarningWriteMailYes()
    {
        HideWarningWriteMail();
    }
}

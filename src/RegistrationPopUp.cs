/*
 * Shows the registration result pop-ups over a shared overlay: an upper-cased notification that
 * can be dismissed, and a success pop-up whose button moves on to the login scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegistrationPopUp : MonoBehaviour 
{
    [Header ("OVERLAY")]
    public GameObject overlay;

    [Header ("Pop Up Notification")]
    public GameObject notification;
    public Text txtNotification;

    [Header ("Pop Up Success")]
    public GameObject registerSuccess;

    #region Show and Hide PopUp Notification & Success

    public void ShowPopUpNotification(string message)
    {
        overlay.SetActive(true);
        notification.SetActive(true);
        txtNotification.text = message.ToUpper();
    }

    /// <summary>
    /// Also hides the shared overlay, which the success pop-up uses as well.
    /// </summary>
    public void HidePopUpNotification()
    {
        overlay.SetActive(false);
        notification.SetActive(false);
    }

    public void ShowPopUpSuccess()
    {
        overlay.SetActive(true);
        registerSuccess.SetActive(true);
    }

    #endregion

    #region Button Action

    public void BtnNotificationYes()
    {
        HidePopUpNotification();
    }

    /// <summary>
    /// The success pop-up is never hidden here; leaving the scene replaces it.
    /// </summary>
    public void BtnSuccessYes()
    {
        RegistrationFormSystem.Instance.ChangeToLoginScene();
    }

    #endregion
}

/*
 * Runs the settings pop-ups for language, logout and password change. Each pop-up shares one
 * overlay, and every call here leaves the overlay's Button disabled, so clicking the backdrop
 * closes nothing. Hiding resets the settings system's pop-up flag; logout also resets the global
 * one. Logout goes through CoreAPI and loads the login scene on success. Password changes are
 * checked locally before ChangePasswordAPI is called, and the outcome is reported in the
 * notification box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AduQSettingPopUp : MonoBehaviour 
{
    #region Language

    [Header ("Overlay")]
    public GameObject overlay;

    [Header ("Language")]
    public GameObject language;
    public GameObject prefabLanguage;
    public GameObject parentLanguage;
    public Text txtLanguageName;
    public List<GameObject> listLanguage = new List<GameObject>();

    /// <summary>
    /// isButtonON defaults to false, and each caller here passes false as well.
    /// </summary>
    private void UpdateOverlay(bool isActive, bool isButtonON = false)
    {
        overlay.SetActive(isActive);
        overlay.GetComponent<Button>().enabled = isButtonON;
    }

    /// <summary>
    /// Language pop-up only opens here; its next, previous and yes buttons just log.
    /// </summary>
    public void ShowLanguage()
    {
        language.SetActive(true);
        UpdateOverlay(true, false);
    }

    /// <summary>
    /// Resets only the settings system's flag, while HideLogout also resets the global one.
    /// </summary>
    public void HideLanguage()
    {
        AduQSettingSystem.instance.popUpFlag = AduQSettingSystem.PopUpType.NotPopUp;
        language.SetActive(false);
        UpdateOverlay(false, false);
    }

    #endregion

    #region Logout

    [Header ("Logout")]
    public GameObject logout;
    public Text txtLogoutMessage;

    public void ShowLogout()
    {
        txtLogoutMessage.TextColor("LOGOUT?", ExtensionMethods.ColorType.White);

        logout.SetActive(true);
        UpdateOverlay(true, false);
    }

    public void HideLogout()
    {
        AduQSettingSystem.instance.popUpFlag = AduQSettingSystem.PopUpType.NotPopUp;
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
        logout.SetActive(false);
        UpdateOverlay(false, false);
    }

    #endregion

    #region Password

    [Header ("PASSWORD")]
    public GameObject password;
    public InputField inputfieldOld;
    public InputField inputfieldNew;
    public InputField inputfieldConfirmNew;
    [Header("NOTIFICATION")]
    public GameObject notification;
    public Text txtNotificationMessage;

    public void ShowPassword()
    {
        UpdateOverlay(true, false);
        password.SetActive(true);
    }

    public void HidePassword()
    {
        inputfieldOld.text = string.Empty;
        inputfieldNew.text = string.Empty;
        inputfieldConfirmNew.text = string.Empty;

		password.SetActive(false);
        UpdateOverlay(false, false);
    }

	/// <summary>
	/// The message is upper-cased, so "password successfully changed" appears in capitals.
	/// </summary>
	public void ShowNotification(string message = "")
	{
		notification.SetActive (true);
		txtNotificationMessage.text = message.ToUpper ();
	}

	public void HideNotification()
	{
		notification.SetActive (false);
	}

    #endregion

    #region Button Action

    /// <summary>
    /// Closes the language pop-up and also clears and hides the password pop-up.
    /// </summary>
    public void BtnLanguageClose()
    {
        HideLanguage();
        HidePassword();
    }

    public void BtnLanguageNext()
    {
        Debug.Log("NEXT LANGUAGE");
    }

    public void BtnLanguagePrevious()
    {
        Debug.Log("PREVIOUS LANGUAGE");
    }

    public void BtnLanguageYes()
    {
        Debug.Log("YES LANGUAGE");
    }

    public void BtnLogoutYes()
    {
        LogoutToLobby ();
    }

    public void BtnLogoutNo()
    {
        HideLogout();
    }

    public void BtnPasswordClose()
    {
        HidePassword();
    }

	public void BtnNotificationYes()
	{
		HideNotification ();
	}

    /// <summary>
    /// Checks run in order: all three fields filled, new differs from old, then new equals
    /// confirmation. Example: old "abc", new "abc" gives the "must be different" message even if
    /// the confirmation matches. Only when every check passes is the request sent.
    /// </summary>
    public void BtnPasswordYes()
    {
		if (!string.IsNullOrEmpty (inputfieldOld.text) && !string.IsNullOrEmpty (inputfieldNew.text) && !string.IsNullOrEmpty (inputfieldConfirmNew.text)) 
		{
			if (string.Equals (inputfieldNew.text, inputfieldOld.text)) 
			{
				ShowNotification ("NEW PASSWORD MUST BE DIFFERENT THAN YOUR OLD PASSWORD");
			} 
			else if (!string.Equals (inputfieldNew.text, inputfieldConfirmNew.text)) 
			{
				ShowNotification ("PASSWORD CONFIRMATION MISSMATCH");
			}
			else
			{
				SendChangePasswordRequest ();
            }
        }
        else 
        {
			ShowNotification ("PLEASE FILL ALL FIELDS");
        }
    }

    public void BtnPasswordNo()
    {
        HidePassword();
    }

    #endregion

    #region Logout To Lobby

    /// <summary>
    /// Sends a request to "logout.php"; the result arrives in LogoutToLobbyCallback.
    /// </summary>
    private void LogoutToLobby()
    {
        APIRequest request = new APIRequest ();
        request.apiName = "logout.php";
        request.parser = LogoutToLobbyParser;
        request.callback = LogoutToLobbyCallback;
        StartCoroutine (CoreAPI.instance.SendRequestToServer (request));
    }

    /// <summary>
    /// On error the message is only logged and the logout pop-up stays open; on success the "Login
    /// AduQ" scene is loaded.
    /// </summary>
    public void LogoutToLobbyCallback(APIResponse response)
    {
        if (response.isError)
        {
            Debug.Log(response.errorMessage);

        }
        else
        {
			Application.LoadLevel ("Login AduQ");
        }
    }

    /// <summary>
    /// Ignores the JSON text and returns a new, empty response.
    /// </summary>
    private APIResponse LogoutToLobbyParser(string jsonText)
    {
        APIResponse response = new APIResponse ();
        return response;
    }

    #endregion

    #region Send Change Password Request

    /// <summary>
    /// Sends the raw field text; validation has already run in BtnPasswordYes.
    /// </summary>
    public void SendChangePasswordRequest()
    {
		string oldPassword = inputfieldOld.text;
		string newPassword = inputfieldNew.text;
		string newPasswordConfirmation = inputfieldConfirmNew.text;
        ChangePasswordAPI.Instance.ChangePassword(oldPassword, newPassword, newPasswordConfirmation, ChangePasswordCallback);
    }

    /// <summary>
    /// A null or empty error means success: the notification is shown, then HidePassword clears the
    /// fields. On failure the fields stay filled so the user can edit them.
    /// </summary>
    public void ChangePasswordCallback(string errorMessage)
    {
        if (string.IsNullOrEmpty(errorMessage))
        {
            ShowNotification("password successfully changed");
            HidePassword();
        }
        else
        {
            ShowNotification(errorMessage);
        }
    }

    #endregion
}

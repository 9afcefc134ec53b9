/*
 * Holds the app-wide dialogs for exit, log out, version, disconnected, reconnecting and session,
 * which all share one overlay image. Each Show method writes its message if it takes one, turns
 * the overlay on and activates its panel, and the matching Hide turns both off. The button
 * handlers quit the app, open the store page, ask GlobalSystem to retry the connection, or send a
 * logout request whose callback changes the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQGlobalPopUp : MonoBehaviour
{
	[Header ("Overlay")]
	public Image overlay;
	[Header ("Exit")]
	public GameObject exit;
	public Text txtExit;
	[Header ("Log Out")]
	public GameObject logOut;
	[Header ("Version")]
	public GameObject version;
	public Text txtVersion;
	[Header ("DISCONNECTED")]
	public GameObject disconnected;
	[Header ("RECONNECTING")]
	public GameObject reconnect;
	[Header ("SESSION")]
    public GameObject session;
    public Text txtSessionMessage;

	public void SetOverlay(bool isActive)
	{
		overlay.gameObject.SetActive(isActive);
	}
	//EXIT=======================
	public void ShowExit(string message){
		txtExit.TextColor(message, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		exit.SetActive(true);
	}

	public void HideExit(){
		exit.SetActive(false);
		SetOverlay(false);
	}
	//LOG OUT
	public void ShowLogOut(){
		SetOverlay(true);
		logOut.SetActive(true);
	}

	public void HideLogOut(){
		logOut.SetActive(false);
		SetOverlay(false);
	}

	/// <summary>
	/// Runs when the logout request answers. A null or empty error means success, so the dialog
	/// closes and the login scene loads; any error text leaves the dialog open.
	/// </summary>
	void LogOutCallback(string errorMessage)
	{
		if(string.IsNullOrEmpty(errorMessage))
		{
			HideLogOut();
			SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
		}
	}
	//VERSION====================
	public void ShowVersion(string message){
		txtVersion.TextColor(message, ExtensionMethods.ColorType.White);
		SetOverlay(true);
		version.SetActive(true);
	}

	public void HideVersion(){
		version.SetActive(false);
		SetOverlay(false);
	}
	// DISCONNECTED
	public void ShowDisconnected(){
		SetOverlay(true);
		disconnected.SetActive(true);
	}

	public void HideDisconnected(){
		SetOverlay(false);
		disconnected.SetActive(false);
	}
	// RECONNECTING
	public void ShowReconnecting(){
		SetOverlay(true);
		reconnect.SetActive(true);
	}

	public void HideReconnecting(){
		SetOverlay(false);
		reconnect.SetActive(false);
	}
	// SESSION
	public void ShowSession(string message){
		SetOverlay(true);
        // The text is assigned directly rather than through TextColor, so the label keeps the
        // color set in the scene.
        txtSessionMessage.text = message;
		session.SetActive(true);
	}

	public void HideSession(){
		SetOverlay(false);
		session.SetActive(false);
	}

	//BUTTON==========================
	public void BtnExitYes()
	{
		HideExit();
		Application.Quit();
	}

	public void BtnExitNo()
	{
		// Clears the popup flag kept by GlobalSystem, which BtnExitYes does not do because the app
		// quits.
		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
		HideExit();
	}

	public void BtnLogOutYes()
	{
		// The dialog stays open until LogOutCallback reports success.
		LogOutAPI.Instance.SendRequestToServer(LogOutCallback);
	}
	
	public void BtnLogOutNo()
	{
		HideLogOut();
	}

	public void BtnVersionYes()
	{
		Debug.Log("NEW VERSION");
        Application.OpenURL(StaticData.googlePlayUrl);
	}
	public void BtnDisconnectedRetry(){
		Debug.Log("DISCONNECTED, PLEASE RETRY");
		GlobalSystem.instance.RetryConnection();
	}
	public void BtnReconnectingExit(){
		Debug.Log("RECONNECTING EXIT");
		Application.Quit ();
	}
	public void BtnReconnectingRetry(){
		Debug.Log("RECONNECTINg RETRY");
		GlobalSystem.instance.RetryConnection();
	}
	public void BtnSessionYes(){
		Debug.Log("SESSION YES");
		HideSession();
	}
}

/*
 * Drives the login screen. It first collects and verifies an agent code where needed, then sends
 * the username and the MD5-hashed password to the server. It stores the returned player data and
 * server list, and chains further requests before leaving the scene. After a successful login the
 * chain runs the login callback, a bank info request, an optional announcement, and then a session
 * poll that repeats every two seconds until StaticData.playerData.isActive is false, when the
 * Avatar or Lobby scene loads. The Escape handler in Update reads popUpFlag and GlobalSystem's
 * popup flag to decide what to close.
 */
using System;
using System.Collections.Generic;
using CasinoMiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class AduQLoginSystem : MonoBehaviour
{

	public enum PopUpType
	{
		NotPopUp = 1,
		LoginPopUp
	}

	public static AduQLoginSystem instance;

	[Header ("AGENT CODE")]
	public GameObject agentForm;
	public InputField inputAgentCode;
	public Toggle toggleRemberCode;
	public Button btnSubmit;

	[HideInInspector]
	public InputField inputFieldUserID;

    [HideInInspector]
    public InputField inputFieldUserPassword;

	public Toggle toggleRememberMe;

	public LogoManager logoManager;

    [Header ("VERSION")]
    public Text txtVersion;

	[Header ("POP UP")]
	public AduQLoginPopUp popup;
	public   PopUpType popUpFlag;

	[Header ("UI Manager")]
	public LoginUIManager uiManager;

	[Header ("Scroll Manager")]
	public ScrollViewManipulator announcementScroll;

	public GameObject btnRegister;

	private bool isRemember;

	private string announcementMessage;

	void Start ()
	{
		instance = this;

		uiManager.Init (this);

		popUpFlag = PopUpType.NotPopUp;

		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;

		GlobalSystem.instance.SetLoggedInFlag (false);

		SetDefaultAgentCode ();

		// White-label builds show the agent form first until StaticData.isLoggedInOnce is set by a
		// successful LoginToServerCallBack. Every other case goes straight to the login form.
		if (StaticData.publishType == EnumData.PublishType.WhiteLabel && !StaticData.isLoggedInOnce) {
			ShowAgentForm (true);
			ShowLoginMenu (false);
		} else {
			ShowAgentForm (false);
			ShowLoginMenu (true);
		}

		// SetDefaultAgentCode only writes StaticData.agentCode, so the agent input field still
		// comes from saved data here, along with the username and password.
		AutoFillForms ();

		if (StaticData.isRegisterDisabled) {
			btnRegister.SetActive (false);
		}

		// LoginToServerCallBack reads isRemember, not the toggle, so the value is sampled here and
		// again in BtnRememberMe.
		isRemember = toggleRememberMe.isOn;

		ShowVersion ();

	}

	void SetDefaultAgentCode ()
	{
		// Chooses a preset agent code per publish type; any other type resets it to empty.
		switch (StaticData.publishType) {
		case EnumData.PublishType.LANVEDORGames:
			StaticData.agentCode = "agentone.example";
			break;
		case EnumData.PublishType.TelleVia:
			StaticData.agentCode = "agenttwo.example";
			break;
		default:
			StaticData.agentCode = string.Empty;
			break;
		}
	}

	public void ShowAgentForm (bool isShow)
	{
		agentForm.SetActive (isShow);
	}

	public void ChangeAgentCode ()
	{
		ShowAgentForm (true);
		ShowLoginMenu (false);
	}

	/// <summary>
	/// Empty input shows a warning and sends nothing. Otherwise the code is lower-cased (e.g. "AbC"
	/// becomes "abc"). It is saved when the remember toggle is on, or saved as empty when it is
	/// off, before the verify request goes out.
	/// </summary>
	public void SubmitAgentCode ()
	{
		string keyword = inputAgentCode.text;

		if (string.IsNullOrEmpty (keyword)) {
			popup.ShowWarning ("PLEASE FILL THE CODE", true);
		} else {

			keyword = keyword.ToLower ();

			if (toggleRemberCode.isOn) {
				DataUtility.SaveAgentCode (keyword);
			} else {
				DataUtility.SaveAgentCode (string.Empty);
			}

			VerifyAgentCode (keyword);

		}
	}

	void VerifyAgentCode (string agentKeyword)
	{
		AgentCodeAPI.Instance.VerifyKeyword (agentKeyword, VerifyAgentCallback);
	}

	/// <summary>
	/// On error the stored agent code is blanked even if the user chose to remember it. On success
	/// the response is cast to AgentCodeAPIResponse, its code and logo URL replace the defaults,
	/// and the forms swap.
	/// </summary>
	void VerifyAgentCallback (APIResponse response)
	{
		if (response.isError) {
			popup.ShowWarning (response.errorMessage, true);
			DataUtility.SaveAgentCode (string.Empty);
		} else {

			AgentCodeAPIResponse r = (AgentCodeAPIResponse)response;

			StaticData.agentCode = r.agentCode;
			StaticData.agentLogoUrl = r.agentLogoUrl;

			ShowLoginMenu (true);
			ShowAgentForm (false);

		}
	}

	void ShowVersion ()
	{
		string msg = "Versi " + StaticData.installedAppVersion;

		txtVersion.TextColor (msg, ExtensionMethods.ColorType.White);
	}

	/// <summary>
	/// Showing the form also shows the logo and the promotion popup, so every return to the form,
	/// including after a failed login, shows the promotion again.
	/// </summary>
	void ShowLoginMenu (bool isShow)
	{

		uiManager.ShowForm (isShow);

		if (isShow) {
			logoManager.ShowLogo ();
            popup.ShowPromotion ();
		} else {
			logoManager.HideLogo ();
		}
	}

	/// <summary>
	/// The authentication flag is set before the scene change, and an empty nickname sends the
	/// player to avatar setup instead of the lobby.
	/// </summary>
	void ProceedToNextScene ()
	{
		StaticData.isAuthenticated = true;

		if (string.IsNullOrEmpty (StaticData.playerData.nickName)) {
			SceneUtility.ChangeScene (Application.loadedLevelName, "Avatar AduQ");
		} else {
			SceneUtility.ChangeScene (Application.loadedLevelName, "Lobby AduQ");
		}
	}

	void AutoFillForms ()
	{

		inputFieldUserID.text = DataUtility.LoadUsername ();
		inputFieldUserPassword.text = DataUtility.LoadPassword ();

		inputAgentCode.text = DataUtility.LoadAgentCode ();

	}

	void HideWarning ()
	{
		popup.HideWarning ();
		popUpFlag = PopUpType.NotPopUp;

		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
	}

	void ShowGlobalExit ()
	{
		GlobalSystem.instance.ShowGlobalExit ("DO YOU WANT TO EXIT THE GAME?");
		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.ExitPopUp;
	}

	void HideGlobalExit ()
	{
		GlobalSystem.instance.HideGlobalExit ();
		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
	}

    public void BtnRememberMe()
    {
        isRemember = toggleRememberMe.isOn;
    }

	/// <summary>
	/// Both fields must be non-empty. The form stays hidden while the request runs and is shown
	/// again only by the error paths of LoginToServerCallBack, BankInfoCallback or
	/// ActiveStatusCallback.
	/// </summary>
	public void BtnLogin ()
	{
		if (!string.IsNullOrEmpty (inputFieldUserID.text) && !string.IsNullOrEmpty (inputFieldUserPassword.text)) {
			ShowLoginMenu (false);
			LoginToServer (inputFieldUserID.text,inputFieldUserPassword.text);
		} else {
			ShowWarning ("Please Fill Username and Password");
		}
	}

	void ShowWarning (string message)
	{
		popUpFlag = PopUpType.LoginPopUp;
		popup.ShowWarning (message, true);
	}

	public void BtnRegister ()
	{
		SceneUtility.ChangeScene (Application.loadedLevelName, "Registration");
	}

	void Update ()
	{

		// Escape closes the login warning first. Otherwise it opens or closes the global exit
		// confirmation according to GlobalSystem's flag, and does nothing for other global popup
		// types.
		if (Input.GetKeyDown (KeyCode.Escape)) {

			if (this.popUpFlag == PopUpType.LoginPopUp) {
				HideWarning ();
			} else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.NotPopUp) {
				ShowGlobalExit ();
			} else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ExitPopUp) {
				HideGlobalExit ();
			}
		}
	}

	/// <summary>
	/// Only the MD5 hash of the password is sent. LoginToServerResponseParser turns the reply text
	/// into an APILoginResponse before LoginToServerCallBack runs.
	/// </summary>
	void LoginToServer (string userId, string password)
	{

		APIRequest request = new APIRequest ();
		request.apiName = "axhLogin.php";
		request.AddData ("userId", userId);
		request.AddData ("password", GameSecurity.GetMd5Hash (password));
		request.callback = LoginToServerCallBack;
		request.parser = LoginToServerResponseParser;

		StartCoroutine (CoreAPI.instance.SendRequestToServer (request));
	}

	void LoginToServerCallBack (APIResponse response)
	{

		// A failed login clears saved data and returns to the form with the server's message.
		if (response.isError) {
			Debug.Log (response.errorMessage);
			DataUtility.ClearSaveData ();
			ShowLoginMenu (true);
			ShowWarning (response.errorMessage);
		} else {

			APILoginResponse r = (APILoginResponse)response;

			StaticData.playerData = r.playerData;
			StaticData.listServer = r.listServer;

			// SAVE DATA
			if (isRemember) {
				DataUtility.SavePlayerData ();
				DataUtility.SaveUsername (inputFieldUserID.text);
				DataUtility.SavePassword (inputFieldUserPassword.text);
			} else {
				DataUtility.ClearSaveData ();
				DataUtility.SaveUsername (string.Empty);
				DataUtility.SavePassword (string.Empty);
			}

			DataUtility.FillStaticData (r.playerData);

			// Kept so that BankInfoCallback can decide whether to show the announcement before
			// polling starts.
			announcementMessage = r.announcement;

			StaticData.isLoggedInOnce = true;

			GetBankInformartion ();
		}
	}

	APIResponse LoginToServerResponseParser (string jsonText)
	{

		Debug.Log ("Login response received");

		APILoginResponse response = new APILoginResponse ();

		// Player fields are read from the top-level object. Server entries come from the list
		// under the key "servertList", and each maps to an AduQServerData whose isActive takes the
		// "status" value.
		var dict = Json.Deserialize (jsonText) as Dictionary<string,object>;

		response.playerData.sessionId = dict.GetString ("sessionId");
		response.playerData.playerId = dict.GetString ("playerId");
		response.playerData.nickName = dict.GetString ("nickName");
		response.playerData.avatar = dict.GetString ("avatar");
		response.playerData.chip = dict.GetInt ("chip");
		response.playerData.username = dict.GetString ("username");

		List<object> lstServer = dict["servertList"] as List<object>;
		int serverCount = lstServer.Count;
		for (int i = 0; i < serverCount; i++) {

			Dictionary<string,object> dServer = lstServer[i] as Dictionary<string,object>;

			AduQServerData serverData = new AduQServerData ();
			serverData.serverID = dServer.GetInt ("serverID");
			serverData.serverName = dServer.GetString ("serverName");
			serverData.serverPrefix = dServer.GetString ("serverPrefix");
			serverData.isActive = dServer.GetBool ("status");

			response.listServer.Add (serverData);
		}

		response.announcement = dict.GetString ("announcement");

		return response;
	}

	void KeepCheckSession ()
	{
		// The first poll runs after 0.5 seconds and then every 2 seconds, until CancelInvoke in
		// ActiveStatusCallback stops it.
		InvokeRepeating ("CheckPlayerActiveStatus", 0.5f, 2.0f);
	}

	void CheckPlayerActiveStatus ()
	{
		CheckSessionAPI.Instance.SendRequestToServer (ActiveStatusCallback, false);
	}

	/// <summary>
	/// Replies without a connection are ignored and polling continues. A server error stops
	/// polling, clears saved data and shows the form. Otherwise the decision reads
	/// StaticData.playerData.isActive rather than a response field: while it is true, the waiting
	/// message is shown again on each poll; once it is false, polling stops and the next scene
	/// loads.
	/// </summary>
	void ActiveStatusCallback (APIResponse response)

	{
		if (response.isConnect) {
			if (response.isError) {

				Debug.Log ("Error checking availability");
				CancelInvoke ("CheckPlayerActiveStatus");
				DataUtility.ClearSaveData ();
				ShowLoginMenu (true);

			} else {

				if (!StaticData.playerData.isActive) {
					CancelInvoke ("CheckPlayerActiveStatus");
					ProceedToNextScene ();
				} else {
					popup.ShowWarning ("WAITING FOR PREVIOUS GAME TO COMPLETE", false);
				}
			}
		}
	}

	public void GetBankInformartion ()
	{
		BankInfoAPI.Instance.SendRequestToServer (BankInfoCallback);
	}

	/// <summary>
	/// A failure returns to the form with a warning. On success, a non-empty announcement is shown
	/// and polling waits for DoneReadAnnouncement; with no announcement, polling starts at once.
	/// </summary>
	void BankInfoCallback (bool isError)
	{
		if (isError) {
			Debug.Log ("Unable to get bank info");
			ShowLoginMenu (true);
			ShowWarning ("Unable to get bank info");
		} else {

			if (!string.IsNullOrEmpty (announcementMessage)) {
				ShowAnnouncement (announcementMessage);
			} else {
				KeepCheckSession ();
			}

		}
	}

	void ShowAnnouncement (string message)
	{
		message = GlobalUtility.ReplaceSpecialString (message);

		popup.ShowAnnouncement (message);
		announcementScroll.Init (50);
	}

	public void DoneReadAnnouncement ()
	{
		KeepCheckSession ();
	}


}

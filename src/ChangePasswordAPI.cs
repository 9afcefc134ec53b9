/*
 * Submits a password change and reports the server's error message to the caller. The parser
 * ignores the reply body and returns a bare APIResponse, so the only result the caller sees is
 * response.errorMessage passed through ChangePasswordCallback.
 */
using CasinoMiniJSON;
using System;
using UnityEngine;


public class ChangePasswordAPI : MonoBehaviour
{
	private static ChangePasswordAPI instance;

	public static ChangePasswordAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Change Password");
				instance = go.AddComponent<ChangePasswordAPI>();
			}
			return instance;
		}
	}

	public void ChangePassword(string oldPassword, string newPasswod, string cNewPassword, Action<string> callback)
	{
		this.callback = callback;

		APIRequest request = new APIRequest();
		request.apiName					= "axhChangePassword.php";
		// All three values are hashed the same way before sending, so equal plaintexts still give
		// equal hashes and no plain password goes into the form.
		request.formData.AddField("oldPassword", GameSecurity.GetMd5Hash(oldPassword));
		request.formData.AddField("newPassword", GameSecurity.GetMd5Hash(newPasswod));
		request.formData.AddField("cNewPassword", GameSecurity.GetMd5Hash(cNewPassword));
		request.parser					= new CoreAPI.APIResponseParser(ChangePasswordResponseParser);
		request.callback				= new CoreAPI.APICallback(ChangePasswordCallback);

		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse ChangePasswordResponseParser(string jsonText)
	{
		APIResponse response = new APIResponse();
		return response;
	}

	#region Callbacks

	private Action<string> callback;

	private void ChangePasswordCallback(APIResponse response)
	{
		callback(response.errorMessage);
	}
	#endregion
}

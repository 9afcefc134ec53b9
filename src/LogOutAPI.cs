/*
 * Tells the server to end the session and gives the caller only the response's errorMessage.
 * Parser discards the reply body and returns a bare APIResponse, so nothing from a successful
 * reply reaches the caller.
 */
using System;
using UnityEngine;
using CasinoMiniJSON;


public class LogOutAPI : MonoBehaviour
{
	private static LogOutAPI instance;

	public static LogOutAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Logout");
				instance = go.AddComponent<LogOutAPI>();
			}
			return instance;
		}
	}

	public void SendRequestToServer(Action<string> callback)
	{
		this.callback = callback;

		APIRequest request = new APIRequest();
		request.apiName				= "axhLogout.php";
		request.parser				= new CoreAPI.APIResponseParser(Parser);
		request.callback			= new CoreAPI.APICallback(Callback);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	#region Callbacks
	/// <summary>
	/// Overwritten on each call; the reply goes to whichever callback was stored last.
	/// </summary>
	private Action<string> callback;

	private void Callback(APIResponse response)
	{
		callback(response.errorMessage);
	}

	private APIResponse Parser(string jsonMessage)
	{
		APIResponse response = new APIResponse();
		return response;
	}
	#endregion
}

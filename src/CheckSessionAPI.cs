/*
 * Asks the server about the current session and copies the chip count, active flag and unread mail
 * count into StaticData.playerData. Both public methods post to the same endpoint and differ only
 * in the check_mail or verify_only flag. They share CheckSessionParser and VerifyCallback. Unlike
 * the other API classes here, each request captures its caller's callback in a lambda, so
 * overlapping requests keep their own callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;


public class CheckSessionAPI : MonoBehaviour
{
	private static CheckSessionAPI instance;

	public static CheckSessionAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go			= new GameObject("API Check Session");
				instance = go.AddComponent<CheckSessionAPI>();
			}


			return instance;
		}
	}

	public void SendRequestToServer(Action<APIResponse> callback, bool checkMail = false)
	{
		APIRequest request			= new APIRequest();
		// member_id is left out while no player id is set, that is while it is 0.
		if(StaticData.playerId != 0){
			request.formData.AddField("member_id", StaticData.playerId.ToString());
		}
		request.formData.AddField("check_mail", (checkMail == false) ? "0" : "1");
		request.apiName				= "axhCheckSession.php";
		request.callback			= new CoreAPI.APICallback(response => VerifyCallback(response, callback));
		request.parser				= new CoreAPI.APIResponseParser(CheckSessionParser);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse CheckSessionParser(string jsonText)
	{
		Dictionary<string, object> data = Json.Deserialize(jsonText) as Dictionary<string, object>;

		AuthenticationAPIResponse response	= new AuthenticationAPIResponse();
		// The chip count is read through GetInt, so it is limited to int range even though the
		// field is a long.
		response.chip				= GLXJSONUtility.GetInt(data, "chips");
		response.isActive			= GLXJSONUtility.GetBool(data, "isActive");
		response.unreadMails		= GLXJSONUtility.GetInt(data, "unreadMails");
		response.isConnect			= true;
		response.isError			= false;

		return response;
	}

	public void VerifySessionToServer(Action<APIResponse> callback)
	{
		APIRequest request			= new APIRequest();
		if(StaticData.playerId != 0){
			request.formData.AddField("member_id", StaticData.playerId.ToString());
		}
		request.formData.AddField("verify_only", "1");
		request.apiName				= "axhCheckSession.php";
		request.callback			= new CoreAPI.APICallback(response => VerifyCallback(response, callback));
		request.parser				= new CoreAPI.APIResponseParser(CheckSessionParser);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private void VerifyCallback(APIResponse response, Action<APIResponse> responseCallback)
	{
		// StaticData is only changed on success; the caller's callback runs in both cases with the
		// same response object.
		if (!response.isError) {
			AuthenticationAPIResponse authenticationResponse	= (AuthenticationAPIResponse) response;

			StaticData.playerData.chip			= (int) authenticationResponse.chip;
			StaticData.playerData.isActive		= authenticationResponse.isActive;
			StaticData.playerData.unreadMails	= authenticationResponse.unreadMails;
		}

		responseCallback(response);
	}
}

/*
 * Sends an agent keyword to the server and gives the parsed agent code and logo URL back to the
 * caller. VerifyKeyword stores the caller's callback and builds a request that uses this
 * component's own parser and callback. It then runs the request as a coroutine on the singleton
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;


public class AgentCodeAPI : MonoBehaviour
{
	private static AgentCodeAPI instance;

	/// <summary>
	/// Created on first access as a new GameObject, which gives StartCoroutine a MonoBehaviour to
	/// run on.
	/// </summary>
	public static AgentCodeAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Agent Code");
				instance = go.AddComponent<AgentCodeAPI>();
			}
			return instance;
		}
	}

	public void VerifyKeyword(string agentKeyword, Action<APIResponse> callback)
	{
		this.callback = callback;

		APIRequest request = new APIRequest();
		request.apiName					= "axhVerifyAgentCode.php";
		request.formData.AddField("keyword", agentKeyword);
		request.parser					= new CoreAPI.APIResponseParser(VerifyKeywordParser);
		request.callback				= new CoreAPI.APICallback(VerifyKeywordCallback);

		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse VerifyKeywordParser(string jsonMessage)
	{
		Dictionary<string, object> data = Json.Deserialize(jsonMessage) as Dictionary<string, object>;

		return new AgentCodeAPIResponse(data);
	}

	#region Callbacks
	private Action<APIResponse> callback;
	private void VerifyKeywordCallback(APIResponse response)
	{
		callback(response);
	}
	#endregion
}

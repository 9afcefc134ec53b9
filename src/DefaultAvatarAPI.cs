/*
 * Downloads the list of default avatar URLs and stores it in StaticData.listDefaultAvatar. Parser
 * collects each entry's avatarUrl in server order, and Callback publishes the list before
 * notifying the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CasinoMiniJSON;


public class DefaultAvatarAPI : MonoBehaviour
{
	private static DefaultAvatarAPI instance;

	public static DefaultAvatarAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Default Avatar");
				instance = go.AddComponent<DefaultAvatarAPI>();
			}
			return instance;
		}
	}

	public void SendRequestToServer(Action<string> callback)
	{
		this.callback				= callback;

		APIRequest request			= new APIRequest();
		request.apiName				= "axhDefaultAvatar.php";
		request.parser				= new CoreAPI.APIResponseParser(Parser);
		request.callback			= new CoreAPI.APICallback(Callback);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse Parser(string jsonText)
	{
		Dictionary<string, object> data	= Json.Deserialize(jsonText) as Dictionary<string, object>;

		List<object> avatars			= data["avatarList"] as List<object>;
		DefaultAvatarAPIResponse response	= new DefaultAvatarAPIResponse();
		for ( int i = 0; i < avatars.Count; i++ ) {
			Dictionary<string, object> b		= avatars[i] as Dictionary<string, object>;
			// An entry without avatarUrl adds an empty string, so the list keeps one item per
			// server entry.
			string avatarUrl					= GLXJSONUtility.GetString(b, "avatarUrl");
			response.listDefaultAvatar.Add(avatarUrl);
		}

		return response;
	}

	#region Callbacks
	/// <summary>
	/// Receives the error message on failure and string.Empty on success, so an empty string means
	/// the list was stored.
	/// </summary>
	private Action<string> callback;
	
	private void Callback(APIResponse response)
	{
		if (response.isError) {
			callback (response.errorMessage);
		} else {
			DefaultAvatarAPIResponse avatarResponse = (DefaultAvatarAPIResponse) response;

			// The whole list is replaced, not merged.
			StaticData.listDefaultAvatar = avatarResponse.listDefaultAvatar;

			callback(string.Empty);
		}
	}
	#endregion 
}

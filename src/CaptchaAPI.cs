/*
 * Fetches a captcha from the server. SendRequestToServer stores the caller's callback and starts
 * the CoreAPI coroutine with Parser and Callback attached. Parser builds CaptchaData from the JSON
 * reply, and Callback passes that data to the stored callback, or null when the response is an
 * error.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CaptchaAPIResponse : APIResponse
{
	public CaptchaData captchaData;
}

public class RequestCaptchaAPI : MonoBehaviour
{
	private static RequestCaptchaAPI instance;

	public static RequestCaptchaAPI Instance
	{
		get {
			if(instance == null)
			{
				GameObject obj = new GameObject("API Request Captcha");
				instance = obj.AddComponent<RequestCaptchaAPI>();
			}

			return instance;
		}
	}

	/// <summary>
	/// Holds only the most recent caller's callback, so a second request made before the first
	/// reply arrives replaces it.
	/// </summary>
	private Action<CaptchaData> callback;

	public void SendRequestToServer(Action<CaptchaData> callback)
	{
		this.callback = callback;
		APIRequest req = new APIRequest();

		req.apiName = "axhRequestCaptcha.php";
		req.parser = Parser;
		req.callback = Callback;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	private void Callback (APIResponse response)
	{
		if(response.isError)
		{
			callback.Invoke(null);
		}
		else
		{
			CaptchaAPIResponse res = (CaptchaAPIResponse)response;
			callback.Invoke(res.captchaData);
		}
	}

	private APIResponse Parser (string jsonText)
	{
		Debug.Log(jsonText);

		CaptchaAPIResponse res = new CaptchaAPIResponse();

		Dictionary<string,object> json = (Dictionary<string,object>)CasinoMiniJSON.Json.Deserialize(jsonText);
		res.captchaData = new CaptchaData(json);

		return res;
	}
}

/*
 * Asks the server for a promotion link tied to the current agent. The request sends
 * StaticData.agentCode as the keyword field, Parser reads promoUrl from the JSON reply, and
 * PromoCallback passes the caller a URL together with an error message.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PromoAPIResponse : APIResponse
{
	public string promoUrl;
}

public class PromoAPI : MonoBehaviour
{
	private static PromoAPI instance;

	public static PromoAPI Instance
	{
		get {
			if(instance == null)
			{
				GameObject obj = new GameObject("Promo API");
				instance = obj.AddComponent<PromoAPI>();
			}

			return instance;
		}
	}

	private Action<string,string> callback;

	public void SendRequestToServer(Action<string,string> callback)
	{
		this.callback = callback;

		APIRequest req = new APIRequest();
		req.apiName = "axhPromo.php";
		req.formData.AddField("keyword", StaticData.agentCode);
		req.parser = Parser;
		req.callback = PromoCallback;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	private APIResponse Parser (string jsonMessage)
	{
		Dictionary<string,object> json = (Dictionary<string,object>)CasinoMiniJSON.Json.Deserialize(jsonMessage);

		PromoAPIResponse res = new PromoAPIResponse();
		res.promoUrl	= GLXJSONUtility.GetString(json, "promoUrl");

		return res;
	}

	private void PromoCallback (APIResponse res)
	{
		if(res.isError)
		{
			// On error the URL argument is empty, and on success the message argument is empty, so
			// callers can check either one to tell the cases apart.
			callback.Invoke(string.Empty, res.errorMessage);
		}
		else
		{
			PromoAPIResponse x = (PromoAPIResponse)res;
			callback.Invoke(x.promoUrl, string.Empty);
		}
	}
}

/*
 * Loads the list of playable game zones. ResponseParser flattens the zone groups in arrData into
 * AduQGameData entries. RequestCallback stores them in StaticData.listGame and then tells the
 * caller. The bool passed to the caller is true when the request failed and false on success, so
 * callers read it as an error flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OpenGameAPI : MonoBehaviour
{
	private static OpenGameAPI instance;

	public static OpenGameAPI Instance
	{
		get {
			if(instance == null)
			{
				GameObject obj = new GameObject("API Open Game");
				instance = obj.AddComponent<OpenGameAPI>();
			}

			return instance;
		}
	}

	private Action<bool> callback;

	public void SendRequestToServer(Action<bool> callback)
	{
		this.callback = callback;

		APIRequest req = new APIRequest();
		req.apiName = "axhOpenGame.php";
		req.callback = RequestCallback;
		req.parser = ResponseParser;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	private APIResponse ResponseParser (string jsonText)
	{
		OpenGameAPIResponse res = new OpenGameAPIResponse();

		Dictionary<string,object> json = (Dictionary<string,object>)CasinoMiniJSON.Json.Deserialize(jsonText);
		List<object> arrData = (List<object>)json["arrData"];

		for(int i=0; i<arrData.Count; i++)
		{
			Dictionary<string,object> zone = (Dictionary<string,object>)arrData[i];
			EnumData.ZoneStatusType status = (EnumData.ZoneStatusType)GLXJSONUtility.GetInt(zone, "zoneStatus");

			List<object> arrDetail = (List<object>)zone["zoneDetail"];

			for(int j=0; j<arrDetail.Count; j++)
			{
				Dictionary<string,object> detail = (Dictionary<string,object>)arrDetail[j];

				AduQGameData game = new AduQGameData();
				game.gameType = (EnumData.GameVariantType)GLXJSONUtility.GetInt(detail, "variantId");
				game.zoneID = GLXJSONUtility.GetInt(detail, "zoneId");
				game.name = GLXJSONUtility.GetString(detail, "zoneName");
				game.zoneCode = GLXJSONUtility.GetString(detail, "zoneCode");
				game.isBandar = GLXJSONUtility.GetBool(detail, "isBandar");
				game.isLive = GLXJSONUtility.GetBool(detail, "isLive");

				string keyword = GLXJSONUtility.GetString(detail, "keyword");
				string statusStr = string.Empty;

				// The group's status applies to each of its entries unless the group is Active; in
				// that case each entry's own zoneStatus decides.
				game.status = status;
				if(status == EnumData.ZoneStatusType.Active) game.status = (EnumData.ZoneStatusType)GLXJSONUtility.GetInt(detail, "zoneStatus");

				// Inactive entries are dropped entirely, while every other status is kept and gets
				// an icon name.
				if(game.status != EnumData.ZoneStatusType.Inactive)
				{
					switch(game.status)
					{
					case EnumData.ZoneStatusType.ComingSoon:		statusStr = "comingsoon"; break;
					case EnumData.ZoneStatusType.Maintenance:		statusStr = "maintenance"; break;
					default:										statusStr = "active"; break;
					}
						
					// For example, keyword abc with status Maintenance gives abc_maintenance.
					// Active, or any other non-Inactive status, falls to the default and gives
					// abc_active.
					game.iconKeyword = keyword + "_" + statusStr;

					res.listGame.Add(game);
				}
			}
		}

		return res;
	}

	private void RequestCallback (APIResponse response)
	{
		// With no stored callback the response is dropped, and StaticData.listGame is left
		// unchanged as well.
		if(callback != null)
		{
			if(response.isError)
			{
				callback.Invoke(true);
			}
			else
			{
				OpenGameAPIResponse res = (OpenGameAPIResponse)response;

				StaticData.listGame = res.listGame;

				callback.Invoke(false);
			}
		}
	}
}

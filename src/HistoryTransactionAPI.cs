/*
 * Requests one page of the player's transaction history for a date and returns it with paging
 * figures. HistoryTransactionParser builds a HistoryTransactionData for each entry of the data
 * array and reads page, total and maxPage. HistoryTransactionCallback always hands the caller a
 * HistoryTransactionAPIResponse, even when the request failed.
 */
using System;
using UnityEngine;
using CasinoMiniJSON;
using System.Collections.Generic;


public class HistoryTransactionAPI : MonoBehaviour
{
	private static HistoryTransactionAPI instance;
	public static HistoryTransactionAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API History Transaction");
				instance = go.AddComponent<HistoryTransactionAPI>();
			}
			return instance;
		}
	}

	public void SendRequestToServer(string transactionDate, int page, Action<HistoryTransactionAPIResponse> callback)
	{
		this.callback = callback;
		
		APIRequest request = new APIRequest();
		request.apiName				= "axhHistoryTransaction.php";
		request.formData.AddField("transactionDate", transactionDate);
		request.formData.AddField("page", page);
		// The player id comes from StaticData.playerData, so a player must be loaded first.
		request.formData.AddField("playerId", StaticData.playerData.playerId);

		request.callback			= new CoreAPI.APICallback(HistoryTransactionCallback);
		request.parser				= new CoreAPI.APIResponseParser(HistoryTransactionParser);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	#region Callbacks
	private Action<HistoryTransactionAPIResponse> callback;
	
	private void HistoryTransactionCallback(APIResponse response)
	{	
		// On error the caller gets this fresh object with isError set, a fixed message and data
		// left null, so callers check isError before reading data.
		HistoryTransactionAPIResponse apiResponse = new HistoryTransactionAPIResponse();
		if ( response.isError ) {
			apiResponse.isError = true;
			apiResponse.errorMessage = "Unable to get History";
		} else {
			apiResponse = (HistoryTransactionAPIResponse) response;
		}
		
		callback(apiResponse);
	}
	
	private APIResponse HistoryTransactionParser(string jsonText)
	{
		HistoryTransactionAPIResponse response = new HistoryTransactionAPIResponse();
		
		//Store the Response
		Dictionary<string, object> json = Json.Deserialize(jsonText) as Dictionary<string, object>;
		List<object> transactionList = json["data"] as List<object>;
		List<HistoryTransactionData> dataList	= new List<HistoryTransactionData>();

		for ( int i = 0; i < transactionList.Count; i++ ) {
			Dictionary<string, object> data		= transactionList[i] as Dictionary<string, object>;
			HistoryTransactionData newData			= new HistoryTransactionData(data);
			dataList.Add(newData);
		}

		response.page					= GLXJSONUtility.GetInt(json, "page");
		response.total					= GLXJSONUtility.GetInt(json, "total");
		// maxPage is read as a float, unlike page and total; a missing key gives 0 for all three.
		response.maxPage				= GLXJSONUtility.GetFloat(json, "maxPage");
		response.data					= dataList;

		return response;
	}	
	#endregion
}

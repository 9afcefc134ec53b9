/*
 * Fetches the game history for the selected table and returns it to the caller as a list sorted by
 * historyId. Parser logs the raw reply, builds one HistoryData per entry, then sorts. Callback
 * passes the list on, or null when the request failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;


public class GameHistoryAPI : MonoBehaviour
{
	private static GameHistoryAPI instance;

	public static GameHistoryAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Game History");
				instance = go.AddComponent<GameHistoryAPI>();
			}
			return instance;
		}
	}

	public void SendRequestToServer(Action<List<HistoryData>> callback)
	{
		this.callback = callback;

		APIRequest request = new APIRequest();
		request.apiName		= "axhGameHistory.php";
		// StaticData.selectedTableData must be set before the call, since its tableID goes into
		// the form.
		request.formData.AddField("tableId", StaticData.selectedTableData.tableID.ToString());
		request.parser	= new CoreAPI.APIResponseParser(Parser);
		request.callback	= new CoreAPI.APICallback(Callback);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	#region Callbacks

	private Action<List<HistoryData>> callback;

	private void Callback(APIResponse response)
	{
		if ( response.isError ) {
			callback(null);
		} else {
			GameHistoryAPIResponse historyResponse = (GameHistoryAPIResponse) response;
			callback(historyResponse.listHistory);
		}
	}

	private APIResponse Parser(string jsonText)
	{
		Debug.Log("Game History " + jsonText);
		GameHistoryAPIResponse response = new GameHistoryAPIResponse();
		Dictionary<string, object> json = Json.Deserialize(jsonText) as Dictionary<string, object>;

		List<object> history = json["history"] as List<object>;
		for ( int i = 0; i < history.Count; i++ ) {
			Dictionary<string, object> b = history[i] as Dictionary<string, object>;
			HistoryData historyData = new HistoryData(b);
			response.listHistory.Add(historyData);
		}

		// Sorts ascending by historyId, so the smallest id comes first; ids 7, 3 and 5 become 3,
		// 5, 7.
		response.listHistory.Sort(delegate (HistoryData x, HistoryData y) {

			return x.historyId.CompareTo(y.historyId);
		});

		return response;
	}

	#endregion
}

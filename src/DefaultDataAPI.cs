/*
 * Loads start-up settings from the server and copies them into StaticData and SocketManager.
 * ResponseParser builds the bank list and a DefaultParamData from the same JSON object.
 * RequestCallback copies those values out, then reports to the caller with a bool error flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;


public class DefaultDataAPI : MonoBehaviour
{
	private static DefaultDataAPI instance;
	
	public static DefaultDataAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go					= new GameObject("API Default Data");
				instance						= go.AddComponent<DefaultDataAPI>();
			}
			
			return instance;
		}
	}

	public void SendRequestToServer(Action<bool> callback)
	{
		this.callback = callback;
		APIRequest request		= new APIRequest();
		request.apiName			= "axhDefaultData.php";
		request.callback		= new CoreAPI.APICallback(RequestCallback);
		request.parser			= new CoreAPI.APIResponseParser(ResponseParser);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse ResponseParser(string jsonText)
	{
		DefaultDataAPIResponse response					= new DefaultDataAPIResponse();
		Dictionary<string, object> json					= Json.Deserialize(jsonText) as Dictionary<string, object>;

		List<object> bankList							= json["bankList"] as List<object>;
		for ( int i = 0; i < bankList.Count; i++ ) {
			Dictionary<string, object> b	= bankList[i] as Dictionary<string, object>;
			BankData bankData = new BankData(b);
			response.listBank.Add(bankData);
		}

		response.defaultData							= new DefaultParamData(json);

		return response;
	}
	
	#region Callbacks
	
	private Action<bool> callback;
	
	private void RequestCallback(APIResponse response)
	{
		// Without a stored callback the reply is dropped and nothing is copied into StaticData.
		if ( callback != null ) {
			if ( response.isError ) {
				callback(true);
				
			} else {
				DefaultDataAPIResponse defaultResponse	= (DefaultDataAPIResponse) response;

				StaticData.listBank						= defaultResponse.listBank;

				DefaultParamData defaultData			= defaultResponse.defaultData;

				// The ping limit is copied whatever its value, unlike the three timings below.
				SocketManager.PingTimeLimit				= defaultData.pingTimeLimit;

				// Only positive values replace the current setting; a zero or negative
				// revealCardDelay, winChipStayTime or roundTime leaves the value already in
				// StaticData, so a reply of 0 keeps the existing value.
				if ( defaultData.revealCardDelay > 0 ) {
					StaticData.revealCardDelay			= defaultData.revealCardDelay;
				}

				if ( defaultData.winChipStayTime > 0 ) {
					StaticData.winChipStayTime			= defaultData.winChipStayTime;
				}

				if ( defaultData.roundTime > 0 ) {
					StaticData.roundTime				= defaultData.roundTime;
				}
				// These are copied unconditionally, so empty or false values from the server
				// overwrite what was there.
				StaticData.tnc							= defaultData.tnc;
				StaticData.gameHelp						= defaultData.help;
				StaticData.appVersion					= defaultData.allowedAppVersion;
				StaticData.googlePlayUrl				= defaultData.googlePlayUrl;
				StaticData.isHistoryTransactionEnabled	= defaultData.isHistoryTransactionEnabled;
				StaticData.isEmoticonEnabled			= defaultData.isEmoticonEnabled;
				StaticData.isRegisterDisabled			= defaultData.isRegisterDisabled;
				StaticData.isWDDisabled					= defaultData.isWDDisabled;
				
				// false signals success to the caller; the true above signals an error.
				callback(false);
			}
		}
	}
	
	#endregion
}

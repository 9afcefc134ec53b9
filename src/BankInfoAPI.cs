/*
 * Fetches the bank list and the two bank accounts for the current player and stores them in
 * StaticData. SendRequestToServer posts StaticData.playerId, and Parser turns the JSON reply into
 * a BankInfoAPIResponse. Callback then copies its parts into StaticData before reporting to the
 * caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;


public class BankInfoAPI : MonoBehaviour
{
	private static BankInfoAPI instance;

	public static BankInfoAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Bank Info");
				instance = go.AddComponent<BankInfoAPI>();
			}
			return instance;
		}
	}

	public void SendRequestToServer(Action<bool> callback)
	{
		this.callback = callback;

		APIRequest request = new APIRequest();
		request.apiName			= "axhBankInfo.php";
		request.formData.AddField("playerId", StaticData.playerId);
		request.callback		= new CoreAPI.APICallback(Callback);
		request.parser			= new CoreAPI.APIResponseParser(Parser);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	#region Callbacks

	/// <summary>
	/// Receives true when the request failed and false after StaticData has been updated.
	/// </summary>
	private Action<bool> callback;

	private void Callback(APIResponse response)
	{
		if ( response.isError ) {
			Debug.Log("BankInfoAPI " + response.errorMessage);
			callback(true);
		} else {
			// Relies on a non-error response being the object Parser built.
			BankInfoAPIResponse bankInfoResponse = (BankInfoAPIResponse) response;

			StaticData.listBank				= bankInfoResponse.listBank;
			StaticData.aduqBankAccount		= bankInfoResponse.aduqBankAccount;
			StaticData.playerBankAccount	= bankInfoResponse.playerBankAccount;
			
			callback(false);
		}
	}

	private APIResponse Parser(string jsonText)
	{
		BankInfoAPIResponse response = new BankInfoAPIResponse();
		Dictionary<string, object> json = Json.Deserialize(jsonText) as Dictionary<string, object>;

		// Each entry is handed to BankData as its own dictionary, in server order.
		List<object> bankList = json["bankList"] as List<object>;
		for ( int i = 0; i < bankList.Count; i++ ) {
			Dictionary<string, object> b		= bankList[i] as Dictionary<string, object>;
			BankData bankData = new BankData(b);
			response.listBank.Add(bankData);
		}

		Dictionary<string, object> playerAccount = json["playerAccount"] as Dictionary<string, object>;
		// If either account is JSON null or not an object, the as cast gives null, the matching
		// field stays null, and Callback copies that null into StaticData.
		if ( playerAccount != null ) {
			BankAccountData bData = new BankAccountData(playerAccount);
			response.playerBankAccount = bData;
		}

		Dictionary<string, object> gameAccount = json["gameAccount"] as Dictionary<string, object>;
		if ( gameAccount != null ) {
			BankAccountData gameData = new BankAccountData(gameAccount);
			response.aduqBankAccount = gameData;
		}
		
		return response;
	}
	
	#endregion
}

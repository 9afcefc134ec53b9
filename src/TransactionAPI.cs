/*
 * Lists, deposits and withdraws a player's transactions through three server requests, each sent
 * with StaticData.playerId. Each kind of request keeps its own callback field, so a list, a
 * deposit and a withdraw can be pending together, but two requests of the same kind share one
 * field. The list request sorts its rows into deposit and withdraw lists. Deposit and withdraw
 * read nothing from the reply and pass the caller only the response's errorMessage.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TransactionListAPIResponse : APIResponse
{
	public List<TransactionData> listDeposit = new List<TransactionData>();
	public List<TransactionData> listWithdraw = new List<TransactionData>();
}

public class TransactionAPI : MonoBehaviour
{
	private static TransactionAPI instance;

	public static TransactionAPI Instance
	{
		get {
			if(instance == null)
			{
				GameObject obj = new GameObject("API Transaction List");
				instance = obj.AddComponent<TransactionAPI>();
			}

			return instance;
		}
	}

	private Action<TransactionListAPIResponse> callback;
	private Action<string> depositCallback;
	private Action<string> withdrawCallback;

	public void GetTransactionList(Action<TransactionListAPIResponse> callback)
	{
		this.callback = callback;

		APIRequest req = new APIRequest();
		req.apiName = "axhTransaction.php";
		req.formData.AddField("playerId", StaticData.playerId.ToString());
		req.callback = ListCallback;
		req.parser = ListParser;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	private void ListCallback (APIResponse response)
	{
		if(response.isError)
		{
			// Callers get null on error and must test for it before reading the lists.
			callback.Invoke(null);
		}
		else
		{
			TransactionListAPIResponse res = (TransactionListAPIResponse)response;
			callback.Invoke(res);
		}
	}

	private TransactionListAPIResponse ListParser(string jsonText)
	{
		TransactionListAPIResponse res = new TransactionListAPIResponse();

		Dictionary<string,object> json = (Dictionary<string,object>)CasinoMiniJSON.Json.Deserialize(jsonText);
		List<object> arrData = (List<object>)json["arrData"];

		for(int i=0; i<arrData.Count; i++)
		{
			Dictionary<string,object> data = (Dictionary<string,object>)arrData[i];
			TransactionData trans = new TransactionData(data);

			// Only ShopType.Deposit goes to listDeposit, and every other type lands in
			// listWithdraw.
			if(trans.type == EnumData.ShopType.Deposit)
				res.listDeposit.Add(trans);
			else
				res.listWithdraw.Add(trans);
		}

		return res;
	}

	public void SendDepositRequest(TransactionData data, Action<string> callback)
	{
		this.depositCallback = callback;

		APIRequest req = new APIRequest();
		req.apiName = "axhTransactionDeposit.php";

		req.formData.AddField("playerId", StaticData.playerId.ToString());
		req.formData.AddField("amount", data.amount.ToString());
		// Formatted as a zero-padded year-month-day date with 24-hour time and seconds; withdraw
		// requests send no time at all.
		req.formData.AddField("transactionTime", data.transactionTime.ToString("yyyy-MM-dd HH:mm:ss"));

		req.callback = DepositCallback;
		req.parser = BasicParser;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	private void DepositCallback (APIResponse response)
	{
		// The caller decides success from the error message alone, since no other data from the
		// reply reaches it.
		depositCallback.Invoke(response.errorMessage);
	}

	public void SendWithdrawRequest(TransactionData data, Action<string> callback)
	{
		this.withdrawCallback = callback;

		APIRequest req = new APIRequest();
		req.apiName = "axhTransactionWithdraw.php";

		req.formData.AddField("playerId", StaticData.playerId.ToString());
		req.formData.AddField("amount", data.amount.ToString());

		req.callback = WithdrawCallback;
		req.parser = BasicParser;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	private void WithdrawCallback (APIResponse response)
	{
		withdrawCallback.Invoke(response.errorMessage);
	}

	/// <summary>
	/// Shared by deposit and withdraw; the reply body is discarded and an empty APIResponse is
	/// returned.
	/// </summary>
	private APIResponse BasicParser (string jsonText)
	{
		APIResponse res = new APIResponse();
		return res;
	}
}

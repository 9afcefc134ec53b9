/*
 * Sends player registration and bank account registration to the server. Both requests share
 * Parser, Callback and one callback field, so whichever request was started last receives the
 * reply. Callback logs the outcome and passes the caller the response's errorMessage.
 */
using System;
using UnityEngine;

public class RegistrationAPI : MonoBehaviour
{
	private static RegistrationAPI instance;

	public static RegistrationAPI Instance
	{
		get {
			if(instance == null)
			{
				GameObject obj = new GameObject("API Registration");
				instance = obj.AddComponent<RegistrationAPI>();
			}

			return instance;
		}
	}

	private Action<string> callback;

	public void SendRequestToServer(RegistrationData regData,Action<string> callback)
	{
		this.callback = callback;
		APIRequest req = new APIRequest();

		req.apiName = "axhRegister.php";
		// Replaces the request's form outright with the one built from regData, whereas
		// RegisterBankAccount adds fields to the existing form.
		req.formData = regData.GenerateRegistrationForm();
		req.parser = Parser;
		req.callback = Callback;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	public void RegisterBankAccount(string bankId, string bankName, string accountNumber, string accountHolderName, Action<string> callback)
	{
		this.callback = callback;
		APIRequest req = new APIRequest();

		req.apiName = "axhRegisterBankAccount.php";

		req.formData.AddField("bankId", bankId);
		req.formData.AddField("bankName", bankName);
		req.formData.AddField("accountHolderName", accountHolderName);
		req.formData.AddField("accountNumber", accountNumber);

		req.parser = Parser;
		req.callback = Callback;

		StartCoroutine(CoreAPI.instance.SendRequestToServer(req));
	}

	/// <summary>
	/// The reply body is not read, so callers get only errorMessage, which this parser never sets.
	/// </summary>
	private APIResponse Parser (string jsonText)
	{
		APIResponse res = new APIResponse();
		return res;
	}

	private void Callback (APIResponse response)
	{
		if(response.isError)
		{
			Debug.Log("Error " + response.errorMessage);
		}
		else
		{
			Debug.Log("Registration Success");
		}

		if(callback != null) callback(response.errorMessage);
	}
}

/*
 * Reads the player's mailbox and sends or acts on mail messages. GetListMail merges the inbox and
 * outbox arrays into one list. SendMail and MailAction share SendMailParser, SendMailCallback and
 * one callback field, and both report only the reply's error message. Each call stores its
 * callback in a field before the coroutine starts, so the callback set last receives the reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;

public class MailAPI : MonoBehaviour
{
	private static MailAPI instance;
	public static MailAPI Instance {
		get {
			if ( instance == null ) {
				GameObject go = new GameObject("API Mail");
				instance = go.AddComponent<MailAPI>();
			}
			return instance;
		}
	}

	public void GetListMail(Action<List<AduQMailData>> callback)
	{
		this.mailListCallback	= callback;

		APIRequest request			= new APIRequest();
		request.apiName				= "axhMail.php";
		request.parser				= new CoreAPI.APIResponseParser(MailListParser);
		request.callback			= new CoreAPI.APICallback(MailListCallback);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse MailListParser(string jsonText)
	{
		MailListAPIResponse response					= new MailListAPIResponse();
		Dictionary<string, object> json					= Json.Deserialize(jsonText) as Dictionary<string, object>;
		List<object> mailList							= json["mail"] as List<object>;

		// Inbox entries are added first, then outbox entries, so the merged list keeps that order;
		// mailType tells them apart.
		for ( int i = 0; i < mailList.Count; i++ ) {

			Dictionary<string, object> b	= mailList[i] as Dictionary<string, object>;
			AduQMailData mailData			= new AduQMailData(b);
			mailData.mailType			= EnumData.MailType.Inbox;

			response.listMail.Add(mailData);
		}


		List<object> outboxList							= json["outbox"] as List<object>;
		for ( int i = 0; i < outboxList.Count; i++ ) {
			
			Dictionary<string, object> b	= outboxList[i] as Dictionary<string, object>;
			AduQMailData mailData			= new AduQMailData(b);
			mailData.mailType			= EnumData.MailType.Outbox;
			// Outbox mail is always marked read, whatever the entry's own data set.
			mailData.isAlreadyRead		= true;
			
			response.listMail.Add(mailData);
		}

		return response;
	}
	
	#region Callbacks
	private Action<List<AduQMailData>> mailListCallback;
	
	private void MailListCallback(APIResponse response)
	{
		if ( response.isError ) {
			// null tells the caller the request failed; an empty list means success with no mail.
			mailListCallback(null);
		} else {
			MailListAPIResponse mailResponse		= (MailListAPIResponse) response;
			mailListCallback(mailResponse.listMail);
		}
	}
	#endregion 

	public void SendMail(string title, string content, Action<string> callback)
	{
		this.sendMailCallback					= callback;
		
		APIRequest request						= new APIRequest();
		request.apiName							= "axhMailSend.php";
		request.formData.AddField("title", title);
		request.formData.AddField("message", content);
		request.parser							= new CoreAPI.APIResponseParser(SendMailParser);
		request.callback						= new CoreAPI.APICallback(SendMailCallback);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	public void MailAction(string messageId, EnumData.MailActionType action, Action<string> callback)
	{
		// Uses the same callback field, parser and callback as SendMail; only the endpoint and
		// form fields differ.
		this.sendMailCallback					= callback;
		
		APIRequest request						= new APIRequest();
		request.apiName							= "axhMailAction.php";
		request.formData.AddField("messageId", messageId);
		// The action is sent as the enum's integer value in text, so reordering MailActionType
		// changes what the server receives.
		request.formData.AddField("actionType", ((int) action).ToString());
		request.parser							= new CoreAPI.APIResponseParser(SendMailParser);
		request.callback						= new CoreAPI.APICallback(SendMailCallback);
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	private APIResponse SendMailParser(string jsonText)
	{
		// The reply is only logged; the caller gets just the error message.
		Debug.Log(jsonText);
		APIResponse response					= new APIResponse();
		return response;
	}

	#region Callbacks
	private Action<string> sendMailCallback;
	
	private void SendMailCallback(APIResponse response)
	{
		sendMailCallback(response.errorMessage);
	}

}
#endregion 

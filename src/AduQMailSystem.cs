/*
 * Shows the player's mailbox. It fetches the mail list from MailAPI, builds one AduQMail item per
 * message in the selected box (inbox or outbox), and handles reading, sending and deleting through
 * MailAPI callbacks. After a successful send, delete or read, the whole list is fetched again and
 * the items are rebuilt. isSendingAction lets only one send, delete or read request run at a time;
 * calls made meanwhile return without doing anything. popUpFlag records the open popup so Escape
 * closes it before leaving the scene.
 */
using System.Collections.Generic;
using UnityEngine;

class MailApiResponse : APIResponse {

	public List<AduQMailData> listMail = new List<AduQMailData>();
}

[System.Serializable]
public class SpriteToggle {

    public UnityEngine.UI.Image imgSource;
    public Sprite spriteOn;
    public Sprite spriteOff;

    public void SetOn () 
    {
        imgSource.sprite = spriteOn;
    }

    public void SetOff () {
        imgSource.sprite = spriteOff;
    }
}

public class AduQMailSystem : MonoBehaviour {

	public enum PopUpType {
		NotPopUp = 1,
		OpenMailPopUp,
		DeleteAllPopUp,
		SendMailPopUp,
		WarningSendMailPopUp
	}

	public static AduQMailSystem instance;
	
	public HUDManager hud;

	public AduQMailPopUp popup;

	public GameObject mailUnavailable;
	public GameObject mailAvailable;

	public GameObject prefabMail;
	public Transform parentMail;

	public List<AduQMail> listCreatedMail = new List<AduQMail>();

	public List<AduQMailData> ListMailLocal = new List<AduQMailData>();

	public List<SpriteToggle> listSpriteToggle = new List<SpriteToggle> ();

	bool isInbox = true;
	/// <summary>
	/// Set by ReadMail(int, AduQMailData) and used by UpdateReadMail to pick an entry of
	/// listCreatedMail.
	/// </summary>
	int mailIndex;

	public PopUpType popUpFlag;

	public string mailId;

	public ScrollViewManipulator mailScrollView;

	bool isSendingAction;

	void Start() {
		instance = this;

		popUpFlag = PopUpType.NotPopUp;

		InitHUD();

		GetListMail ();

		SetInOut ();

	}

	void Update() {

		// Escape closes mail popups first, and closing the send warning goes back to the write
		// form. With no mail popup, it leaves the scene when no global popup is open, or closes a
		// global profile popup.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (popUpFlag == PopUpType.OpenMailPopUp) {
				HideOpenMail ();
			} else if (popUpFlag == PopUpType.DeleteAllPopUp) {
				HideDeleteAllMail ();
			} else if (popUpFlag == PopUpType.SendMailPopUp) {
				HideWriteMail ();
			} else if (popUpFlag == PopUpType.WarningSendMailPopUp) {
				HideWarningWriteMail ();
			} else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.NotPopUp) {
				SceneUtility.BackToPreviousScene ();
			} else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ProfilePopUp) {
				HideProfilePopUp ();
			}
		}

	}

	void OnDestroy() {
		instance = null;
	}

	public void InitHUD () {
		hud.Init();
	}

	public void UpdateHUDSignal (int signalLevel) {
		hud.UpdateSignal (signalLevel);
	}

	/// <summary>
	/// Destroys every created item but leaves ListMailLocal untouched.
	/// </summary>
	public void ClearListMail () {
		int mailCount = listCreatedMail.Count;
		for (int i = 0; i < mailCount; i++) {
			Destroy (listCreatedMail[i].gameObject);
		}
		listCreatedMail.Clear ();
	}

	public void CreateMail () {

		ClearListMail ();

		int count = ListMailLocal.Count;
		GameObject temp = null;

		EnumData.MailType mailtype = EnumData.MailType.Inbox;

		if (!isInbox) {
			mailtype = EnumData.MailType.Outbox;
		}

		// If no message matches the selected box, the empty panel is shown and no items are
		// created.
		if (ListMailLocal.Exists (x => x.mailType == mailtype)) {

			mailUnavailable.SetActive (false);
			mailAvailable.SetActive (true);

			for (int i = 0; i < count; i++) {

				if (ListMailLocal [i].mailType == mailtype) {
					temp = Instantiate (prefabMail) as GameObject;
					temp.transform.ResetTransform (parentMail);
					// i is the message's position in ListMailLocal, so with filtering it can
					// differ from the item's position in listCreatedMail. For example, with mails
					// [Outbox, Inbox] the inbox item gets 1 but sits at index 0.
					temp.GetComponent<AduQMail> ().Init (i, ListMailLocal [i]);
					listCreatedMail.Add (temp.GetComponent<AduQMail> ());
				}

			}

			mailScrollView.Init (listCreatedMail.Count);
		} else {
			mailUnavailable.SetActive (true);
			mailAvailable.SetActive (false);
		}



	}

	public void UpdateReadMail (AduQMailData data) {
		listCreatedMail[mailIndex].UpdateBackground (data);
	}

	public void DeleteMail (AduQMailData data) {
		DeleteMail(data.mailID);
	}
		
	/// <summary>
	/// Opens the popup. Only for an unread inbox message does it also send a read request, which
	/// refetches the list on success.
	/// </summary>
	public void ReadMail (int index, AduQMailData data) {
		
		popUpFlag = PopUpType.OpenMailPopUp;
		mailIndex = index;
		mailId = data.mailID;
		popup.ShowOpenMail (data);
		if (!data.isAlreadyRead && data.mailType == EnumData.MailType.Inbox) {
			ReadMail (data.mailID);
		}

	}

	public void SetInOut () {

		if (isInbox) {
			ShowInbox ();
			HideOutbox ();
		} else {
			ShowOutbox ();
			HideInbox ();
		}

	}

	public void ShowInbox () {
		listSpriteToggle [0].SetOn ();
	}

	public void HideInbox () {
		listSpriteToggle [0].SetOff ();
	}

	public void ShowOutbox () {
		listSpriteToggle [1].SetOn ();
	}

	public void HideOutbox () {
		listSpriteToggle [1].SetOff ();
	}

	public void HideOpenMail () {
		popup.HideOpenMail ();
		popUpFlag = PopUpType.NotPopUp;
	}

	public void HideDeleteAllMail () {
		popup.HideDeleteAllMail ();
		popUpFlag = PopUpType.NotPopUp;
	}

	public void HideWriteMail () {
		popup.HideWriteMail ();
		popUpFlag = PopUpType.NotPopUp;
	}

	public void HideWarningWriteMail () {
		popup.HideWarningWriteMail ();
		// The warning sits over the write form, so closing it sets the flag back to SendMailPopUp
		// rather than NotPopUp.
		popUpFlag = PopUpType.SendMailPopUp;
	}

	void HideProfilePopUp () {
		GlobalSystem.instance.HideProfilePopUp ();
		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
	}

	public void BtnSendMessage() {
		popUpFlag = PopUpType.SendMailPopUp;
		popup.ShowWriteMail (string.Empty);
	}

	public void BtnDeleteAll() {
		popUpFlag = PopUpType.DeleteAllPopUp;
		mailId = "0";
		popup.ShowDeleteAllMail ();
	}

	public void BtnInbox () {
		isInbox = true;
		SetInOut ();
		CreateMail ();
	}

	public void BtnOutbox () {
		isInbox = false;
		SetInOut ();
		CreateMail ();
	}

	/***********************************************************
	 * INVOCATION
	 **********************************************************/

	void GetListMail () {
		MailAPI.Instance.GetListMail (GetListMailCallBack);
	}

	/// <summary>
	/// A null list destroys the items but keeps ListMailLocal and both panels as they were.
	/// </summary>
	void GetListMailCallBack (List<AduQMailData> listMail) {
		if (listMail == null) {
			ClearListMail ();
		} else {
			this.ListMailLocal = listMail;
			CreateMail ();
		}
		
	}

	public void SendMail (string title, string content) {

		if (isSendingAction) {
			return;
		}

		isSendingAction = true;

		MailAPI.Instance.SendMail (title, content, SendMailCallback);
	}

	/// <summary>
	/// The guard is cleared first so that another request can follow. On success the write popup
	/// closes and the list is refetched; on error the warning opens and the flag records it.
	/// </summary>
	public void SendMailCallback (string errorMessage) {

		isSendingAction = false;

		if (string.IsNullOrEmpty (errorMessage)) {
			popup.HideWriteMail ();
			GetListMail ();
		} else {
			popUpFlag = PopUpType.WarningSendMailPopUp;
			popup.ShowWarningWriteMail ();
		}


	}

	/// <summary>
	/// Stores the id in mailId before the request. On success DeleteMailCallback closes the write
	/// and open-mail popups and refetches; on error only the guard is cleared.
	/// </summary>
	public void DeleteMail (string id) {

		if (isSendingAction) {
			return;
		}

		isSendingAction = true;

		mailId = id;
		
		MailAPI.Instance.MailAction (mailId, EnumData.MailActionType.Delete, DeleteMailCallback);
	}

	void DeleteMailCallback (string errorMessage) {

		isSendingAction = false;

		if (!string.IsNullOrEmpty (errorMessage)) {
		} else {
			popup.HideWriteMail ();
			popup.HideOpenMail ();

			GetListMail ();
		}
	}

	/// <summary>
	/// If another request is pending, the read request is simply not sent.
	/// </summary>
	public void ReadMail (string mailId) {

		if (isSendingAction) {
			return;
		}

		isSendingAction = true;

		MailAPI.Instance.MailAction (mailId, EnumData.MailActionType.Read, ReadMailCallback);
	}

	void ReadMailCallback (string errorMessage) {

		isSendingAction = false;

		if (!string.IsNullOrEmpty (errorMessage)) {
		} else {
			GetListMail ();
		}
	}

}

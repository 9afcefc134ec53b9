/*
 * Runs the avatar setup screen: the player picks a gender, steps through server-listed default
 * avatars or picks a gallery image, then submits a nickname that is checked and uploaded. isMale,
 * isDefault and avatarIdx are shared state across the button handlers and async callbacks.
 * isDefault decides whether image bytes go with the upload: gender icons set it true, while a
 * loaded default avatar or a gallery image sets it false. Start must run first so the male default
 * is shown, and OnEnable hooks the picker event that delivers gallery images.
 */
using UnityEngine;
using ImageVideoContactPicker;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using CasinoMiniJSON;

/// <summary>
/// Serializable so its fields are set in the Inspector; it pairs a button with its on and off
/// backgrounds and the icon shown in the avatar image when that gender is chosen.
/// </summary>
[System.Serializable]
public class AvatarButton {

	public Button simpleBtn;
	public Sprite imgBtnOn;
	public Sprite imgBtnOff;
	public Sprite imgIcon;

	/// <summary>
	/// SetGender calls this with opposite values on the two gender buttons, so only one looks
	/// selected.
	/// </summary>
	public void SetImage(bool statusOn) {
		if(statusOn) {
			simpleBtn.image.sprite = imgBtnOn;
		}
		else {
			simpleBtn.image.sprite = imgBtnOff;
		}
	}
}

/// <summary>
/// Filled by UploadAPIParser; UploadAPICallback casts the base response back to this type to read
/// the returned nickname and avatar.
/// </summary>
class AvatarCreationAPIResponse : APIResponse {
	public string nickName;
	public string avatar;
}

public class AduQAvatarSystem : MonoBehaviour {

	//Object Sprite
	public Sprite spriteMale;
	public Sprite spriteFemale;

	//Input
	public InputField inputFieldNickname;
	
	//Button
	public AvatarButton simpleBtnMale;
	public AvatarButton simpleBtnFemale;

	//Object Popup Error
	public AduQAvatarPopUp popup;

	//Image Avatar
	public Image imageAvatar;

	[Header("Buttons")]
	public GameObject btnEditAvatar;
	public GameObject btnArrowLeft;
	public GameObject btnArrowRight;
	public Button editAvatar;

	/// <summary>
	/// isDefault true means no image file is attached on upload; avatarIdx indexes
	/// StaticData.listDefaultAvatar, starts at 0 and is wrapped in LoadDefaultAvatar.
	/// </summary>
	bool isMale;
	bool isDefault;
	int avatarIdx;

	// Use this for initialization
	void Start () {
		isMale = true;
		isDefault = true;
		SetDefaultSprite ();
		// Both the edit button component and its object start off, so gallery browsing is
		// unavailable until they are switched back on.
		editAvatar.enabled = false;
		btnEditAvatar.SetActive (false);
	}

	void OnEnable() {
		// Subscribing here and unsubscribing in OnDisable keeps an inactive panel from getting
		// picker callbacks through the static event.
		PickerEventListener.onImageLoad += OnImageLoad;
	}

	void OnDisable() {
		PickerEventListener.onImageLoad -= OnImageLoad;
	}

	public void SetDefaultSprite() {
		if(isMale) {
			imageAvatar.sprite = spriteMale;
		}
		else {
			imageAvatar.sprite = spriteFemale;
		}
	}

	void SetGender() {
		simpleBtnMale.SetImage (isMale);
		simpleBtnFemale.SetImage (!isMale);
		if(isMale) {
			imageAvatar.sprite = simpleBtnMale.imgIcon;
		}
		else {
			imageAvatar.sprite = simpleBtnFemale.imgIcon;
		}
		isDefault = true;
	}

	//====================================
	//UPLOAD FROM DEVICE
	//====================================
	void BrowseImageFromGalery() {
		// The chosen image arrives later through OnImageLoad, not as a return value.
		AndroidPicker.BrowseImage (false, 1, 1);
	}

	/// <summary>
	/// Converts the picked texture to RGB24, halves each side (1024x768 becomes 512x384), and wraps
	/// it in a center-pivot sprite; marking isDefault false makes the upload attach it.
	/// </summary>
	void OnImageLoad(string imgPath, Texture2D tex) {
		Debug.Log ("Image Location : "+imgPath);
		Texture2D imageResize = ImageUtility.ChangeTextureFormat(tex, TextureFormat.RGB24);
		Texture2D imageCrop = ImageUtility.ScaleTexture(imageResize, imageResize.width/2, imageResize.height/2);
		Sprite spriteAvatar = Sprite.Create(imageCrop, new Rect(0.0f, 0.0f, imageCrop.width, imageCrop.height), new Vector2(0.5f, 0.5f));
		if(spriteAvatar != null) {
			imageAvatar.sprite = spriteAvatar;
			isDefault = false;
		}
	}

	/// <summary>
	/// Sends nickname and gender as "1" or "0", and attaches a JPG of the current avatar sprite
	/// only when it is not a default icon; the request is run by CoreAPI's coroutine with this
	/// class's parser and callback.
	/// </summary>
	void UploadDataToServer() {
		APIRequest request = new APIRequest();
		request.apiName = "axhCreateAvatar.php";
		request.parser = UploadAPIParser;
		request.callback = UploadAPICallback;
		request.AddData ("nickName", inputFieldNickname.text);
		request.AddData ("isMale", (isMale)? "1": "0");
		if (!isDefault) {
			Texture2D imageTexture = ImageUtility.GetTextureFromSprite (imageAvatar.sprite);
			request.formData.AddBinaryData ("fileImage", imageTexture.EncodeToJPG (), "profile_picture", "text/plain");
		}
		StartCoroutine (CoreAPI.instance.SendRequestToServer (request));
	}

	/// <summary>
	/// Reads only the top-level nickName and avatar strings from the server JSON.
	/// </summary>
	APIResponse UploadAPIParser(string jsonText) {
		AvatarCreationAPIResponse response = new AvatarCreationAPIResponse ();
		Dictionary<string, object> jsonDictionary = Json.Deserialize (jsonText) as Dictionary<string, object>;
		response.nickName = GLXJSONUtility.GetString (jsonDictionary, "nickName");
		response.avatar = GLXJSONUtility.GetString (jsonDictionary, "avatar");
		return response;
	}

	/// <summary>
	/// On error the server message is shown and the screen stays; on success the cached player
	/// data, if any, takes the returned avatar and nickname, is saved, and the lobby scene loads.
	/// </summary>
	void UploadAPICallback(APIResponse response) {
		if(response.isError) {
			Debug.Log ("ERROR UPLOADING FILE");
			popup.ShowWarning (response.errorMessage);
		}
		else {
			Debug.Log ("Success Upload");
			AvatarCreationAPIResponse afterSend = (AvatarCreationAPIResponse)response;
			if (StaticData.playerData != null) {
				StaticData.playerData.avatar = afterSend.avatar;
				StaticData.playerData.nickName = afterSend.nickName;
				DataUtility.SavePlayerData ();
			}
            Application.LoadLevel("Lobby AduQ");
		}
	}

	public void BtnEditAvatar() {
		Debug.Log ("EDIT PHOTO FROM GALLERY");
		BrowseImageFromGalery ();
	}

	public void BtnMale() {
		isMale = true;
		SetGender ();
	}

	public void BtnFemale() {
		isMale = false;
		SetGender ();
	}

	public void BtnArrowLeft() {
		// The index moves first, then the arrows lock until ReceiveLoadedDefaultAvatar re-enables
		// them, so presses cannot start overlapping loads.
		avatarIdx--;
		DisableLeftRightArrow ();
		LoadDefaultAvatar ();
	}

	public void BtnArrowRight() {
		avatarIdx++;
		DisableLeftRightArrow ();
		LoadDefaultAvatar ();
	}

	public void BtnYes() {
		string checkName = inputFieldNickname.text;
		// Length is checked before the pattern: "abc" fails length, "ab cd1" fails the ASCII
		// letters-and-digits rule, "Player1" is uploaded.
		Regex r = new Regex("^[a-zA-Z0-9]*$");
		if(checkName.Length < 5) {
			popup.ShowWarning ("NICKNAME MUST BE AT LEAST 5 CHARACTERS");
		}
		else if(!r.IsMatch(checkName)) {
			popup.ShowWarning ("NICKNAME MUST BE ALPHANUMERIC ONLY");
		}
		else {
			Debug.Log ("YES");
			UploadDataToServer ();
		}
	}

	void DisableLeftRightArrow() {
		// Locked arrows are shown at half alpha and cannot be clicked.
		Color c = Color.white;
		c.a = 0.5f;

		btnArrowLeft.GetComponent<Button> ().enabled = false;
		btnArrowRight.GetComponent<Button> ().enabled = false;
		btnArrowLeft.GetComponent<Image> ().color = c;
		btnArrowRight.GetComponent<Image> ().color = c;
	}

	void EnableLeftRightArrow() {
		Color c = Color.white;
		c.a = 1f;
		
		btnArrowLeft.GetComponent<Button> ().enabled = true;
		btnArrowRight.GetComponent<Button> ().enabled = true;
		btnArrowLeft.GetComponent<Image> ().color = c;
		btnArrowRight.GetComponent<Image> ().color = c;
	}

	void LoadDefaultAvatar() {
		int avatarCount = StaticData.listDefaultAvatar.Count;
		// One step of wrapping is enough because each press moves the index by one: with 5
		// avatars, -1 becomes 4 and 5 becomes 0.
		if(avatarIdx < 0) {
			avatarIdx += avatarCount;
		}
		if(avatarIdx >= avatarCount) {
			avatarIdx -= avatarCount;
		}
		string url = StaticData.listDefaultAvatar [avatarIdx];
		StartCoroutine (CoreAPI.instance.LoadImage (url, ReceiveLoadedDefaultAvatar, null, true));
	}

	void ReceiveLoadedDefaultAvatar (Sprite sp) {
		// A null sprite keeps the current image, but the arrows are unlocked either way.
		if(sp != null) {
			imageAvatar.sprite = sp;
			isDefault = false;
		}
		EnableLeftRightArrow ();
	}

	void Update () {
		// The Escape key opens the global exit prompt from this screen.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			GlobalSystem.instance.ShowGlobalExit("DO YOU WANT TO EXIT THE GAME?");
		}
	}

}

/*
 * Handles the lobby profile pop-up: it shows the player's avatar, username and nickname, lets a
 * new avatar be picked from the Android gallery or by cycling a list of default avatar URLs, and
 * uploads the chosen picture. The overlay belongs to AduQGlobalPopUp on the same GameObject. While
 * the profile is open, GlobalSystem's disconnected pop-up is held off. The arrow buttons are
 * locked while a default avatar loads and unlocked in its callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ImageVideoContactPicker;
using CasinoMiniJSON;

public class AduQProfilePopUp : MonoBehaviour
{
    public GameObject profile;
    public Image profilePicture;
    public Text txtProfileID;
    public Text txtProfileNickname;


    [Header("Buttons")]
    public GameObject btnEditAvatar;
    public GameObject btnArrowLeft;
    public GameObject btnArrowRight;
    public Button editAvatar;

    /// <summary>
    /// Index into StaticData.listDefaultAvatar; reset to 0 on every enable and wrapped into range
    /// by LoadDefaultAvatar.
    /// </summary>
    private int avatarIdx = 0;

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so gallery results reach only an
        // active pop-up and the static event drops its reference on disable.
        PickerEventListener.onImageLoad += OnImageLoad;

        avatarIdx = 0;
        // The edit-avatar button starts disabled and hidden each time the object is enabled.
        editAvatar.enabled = false;
        btnEditAvatar.SetActive(false);
    }

    void OnDisable()
    {
        PickerEventListener.onImageLoad -= OnImageLoad;
    }

    public void ShowProfile()
    {
        profilePicture.sprite = GlobalSystem.instance.playerProfileSprite;
        this.txtProfileID.TextColor(StaticData.playerData.username, ExtensionMethods.ColorType.Orange);
        this.txtProfileNickname.TextColor(StaticData.playerData.nickName, ExtensionMethods.ColorType.White);
        this.gameObject.GetComponent<AduQGlobalPopUp>().SetOverlay(true);
        profile.SetActive(true);

        // The disconnected pop-up is blocked while the profile is open; HideProfile allows it
        // again.
        GlobalSystem.instance.IsOkToShowDisconnectedPopUp = false;
    }

    public void HideProfile()
    {
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
        profile.SetActive(false);
        this.gameObject.GetComponent<AduQGlobalPopUp>().SetOverlay(false);
        GlobalSystem.instance.IsOkToShowDisconnectedPopUp = true;

    }

    public void BtnProfileClose()
    {
        HideProfile();
    }

    public void BtnProfileEdit()
    {
        BrowseImageFromGalery();
    }

    public void BtnProfileChange()
    {
        UploadImageToServer();
    }

    #region DefaultAvatarChange
    public void BtnArrowLeft()
    {
        avatarIdx--;
        // Arrows are locked before loading so further taps can't move avatarIdx while a load is
        // pending; ReceiveLoadedDefaultAvatar unlocks them.
        DisableLeftRightArrow();
        LoadDefaultAvatar();
    }

    public void BtnArrowRight()
    {
        avatarIdx++;
        DisableLeftRightArrow();
        LoadDefaultAvatar();
    }
    #endregion

    #region GalleryImport
    void BrowseImageFromGalery()
    {
        AndroidPicker.BrowseImage(false, 1, 1);
    }

    void OnImageLoad(string imgPath, Texture2D tex)
    {
        //display android path
        Debug.Log("Image Location : " + imgPath);

        //load android image straight to UI element
        Texture2D newTex = ImageUtility.ChangeTextureFormat(tex, TextureFormat.ARGB32);
        // Halves each side with integer division after converting to ARGB32, as in the in-game
        // pop-up.
        Texture2D scaledTex = ImageUtility.ScaleTexture(newTex, newTex.width / 2, newTex.height / 2);

        Sprite spr = Sprite.Create(scaledTex, new Rect(0, 0, scaledTex.width, scaledTex.height), new Vector2(0.5f, 0.5f));
        if (spr != null)
        {
            profilePicture.sprite = spr;
        }
    }
    #endregion

    #region SendToServer
    void DisableLeftRightArrow()
    {
        Color c = Color.white; c.a = 0.5f;
        btnArrowLeft.GetComponent<Button>().enabled = false;
        btnArrowRight.GetComponent<Button>().enabled = false;
        btnArrowLeft.GetComponent<Image>().color = c;
        btnArrowRight.GetComponent<Image>().color = c;
    }

    void EnableLeftRightArrow()
    {
        Color c = Color.white; c.a = 1f;
        btnArrowLeft.GetComponent<Button>().enabled = true;
        btnArrowRight.GetComponent<Button>().enabled = true;
        btnArrowLeft.GetComponent<Image>().color = c;
        btnArrowRight.GetComponent<Image>().color = c;
    }

    //Untuk load default avatar 
    void LoadDefaultAvatar()
    {
        // Wraps by one list length in each direction: with 5 avatars, -1 becomes 4 and 5 becomes
        // 0; single arrow steps keep the index within one length of the range.
        var TotalAvatar = StaticData.listDefaultAvatar.Count;

        if (avatarIdx < 0)
            avatarIdx += TotalAvatar;

        if (avatarIdx >= TotalAvatar)
            avatarIdx -= TotalAvatar;

        var url = StaticData.listDefaultAvatar[avatarIdx];

        // No target Image is passed, so the loaded sprite arrives through
        // ReceiveLoadedDefaultAvatar.
        StartCoroutine(CoreAPI.instance.LoadImage(url, ReceiveLoadedDefaultAvatar, null, true));
    }

    void ReceiveLoadedDefaultAvatar(Sprite sp)
    {
        // A null sprite keeps the current picture, but the arrows are re-enabled either way, so a
        // failed load doesn't leave them locked.
        if (sp != null)
        {
            profilePicture.sprite = sp;
        }

        EnableLeftRightArrow();
    }

    void UploadImageToServer()
    {
        APIRequest request = new APIRequest();
        request.apiName = "axhUpdateAvatar.php";
        request.parser = UploadImageParser;
        request.callback = UploadImageCallback;

        // Sends the sprite currently shown, whether it came from the gallery or a default avatar.
        Texture2D profileTexture = ImageUtility.GetTextureFromSprite(profilePicture.sprite);
        request.formData.AddBinaryData("fileImage", profileTexture.EncodeToJPG(), "profile_picture", "text/plain");
        StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
    }

    public void UploadImageCallback(APIResponse response)
    {
        if (response.isError)
        {
            Debug.Log(response.errorMessage);
        }
        else
        {
            // On success the shown sprite becomes the global profile sprite and the HUD is
            // re-initialised before the pop-up closes.
            GlobalSystem.instance.playerProfileSprite = profilePicture.sprite;
            HUDManager.instance.Init();
            HideProfile();
        }
    }

    private APIResponse UploadImageParser(string jsonText)
    {
        UploadProfileImageAPIResponse response = new UploadProfileImageAPIResponse();
        Dictionary<string, object> dictionary = Json.Deserialize(jsonText) as Dictionary<string, object>;

        // Only the "avatar" key of the reply is read.
        response.profileImage = GLXJSONUtility.GetString(dictionary, "avatar");

        return response;
    }

    #endregion
}

/*
 * Controls the in-game table's pop-ups: exit confirmation, running-out-of-chips prompt, normal and
 * bandar buy-in, history, settings with music and sound toggles, profile with avatar change,
 * stakes, emote menus and help. They share one overlay, whose activity, click handling and alpha
 * are set by UpdateOverlay. Hide methods mostly reset AduQSystem's popUpFlag. Pop-ups stacked on
 * another (profile over settings, rectangle emotes over round emotes) move the overlay's sibling
 * index and hand the flag back to the one beneath. Button handlers close one pop-up, then forward
 * to QQSocketManager, QQGameplaySystem or the next pop-up. A new avatar is picked through an
 * Android activity call, halved in size and uploaded as JPEG form data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using CasinoMiniJSON;

public class AduQPopUp : MonoBehaviour
{
    public GameObject overlay;

    public GameObject exitTable;
    public Text txtConfirmationExit;

    public GameObject runningOutChips;
    public Text txtConfirmationRunningOutChips;

    public AduQInGameBuyInPopup buyInNormal;
    public AduQInGameBuyInBandarPopup buyInBandar;

    [Header("HISTORY")]
    public HistoryPopUp history;

    public GameObject setting;
    public Image iconMusic;
    public Image iconSound;
    public Sprite spriteMusicNormal;
    public Sprite spriteMusicMute;
    public Sprite spriteSoundNormal;
    public Sprite spriteSoundMute;
    

    public GameObject profile;
    public Image profilePicture;
    public Text txtProfileID;
    public Text txtProfileName;

    public BandarQBetSystem stakesBandar;

    public AduQInGameEmotRoundPopup emotRound;
    public AduQInGameEmotRectanglePopup emotRectangle;

    [Header("HELP")]
    public GameObject help;
    public Text txtHelp;
    public ScrollViewManipulator helpScrollNavigator;
    public GameObject buttonUp;
    public GameObject buttonDown;

    /// <summary>
    /// Player whose emote menu is open; set in ShowEmotRound and reused when ShowEmotRectangle
    /// builds the larger menu.
    /// </summary>
    private QQPlayerData playerEmot;
    private bool isCurrentPlayer;
    /// <summary>
    /// Guards InitHelp so EventTrigger components and their handlers are added to the scroll
    /// buttons only once, not on every ShowHelp.
    /// </summary>
    private bool isHelpInit = false;
    /// <summary>
    /// isImageON sets the overlay image's alpha to 1 or 0 while keeping its RGB; every call here
    /// leaves it true, so an active overlay is made fully opaque.
    /// </summary>
    void UpdateOverlay(bool isActive, bool isButtonON = false, bool isImageON = true)
    {
        overlay.SetActive(isActive);
        overlay.GetComponent<Button>().enabled = isButtonON;
        if (isImageON == true)
        {
            overlay.GetComponent<Image>().color = new Color(overlay.GetComponent<Image>().color.r, overlay.GetComponent<Image>().color.g, overlay.GetComponent<Image>().color.b, 1);
        }
        else
        {
            overlay.GetComponent<Image>().color = new Color(overlay.GetComponent<Image>().color.r, overlay.GetComponent<Image>().color.g, overlay.GetComponent<Image>().color.b, 0);
        }
    }

    public void ShowExitTable()
    {
        txtConfirmationExit.TextColor("ARE YOU SURE YOU WANT TO EXIT TABLE?", ExtensionMethods.ColorType.White);
        exitTable.SetActive(true);
        UpdateOverlay(true);
    }

    public void HideExitTable()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        exitTable.SetActive(false);
        UpdateOverlay(false);
    }

    public void ShowRunningOutChips()
    {
        txtConfirmationRunningOutChips.TextColor("YOU ARE RUNNING OUT OF CHIPS. YOU WILL AUTOMATICALLY STAND UP IF YOUR CHIPS IS NOT ENOUGH. BUY-IN MORE CHIPS?", ExtensionMethods.ColorType.White);
        runningOutChips.SetActive(true);
        UpdateOverlay(true);
    }

    public void HideRunningOutChips()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        // Either answer to the chips prompt ends here, so QQSocketManager.isBuyIn is set to true
        // whether Yes or No was pressed.
        QQSocketManager.instance.isBuyIn = true;
        runningOutChips.SetActive(false);
        UpdateOverlay(false);
    }

    public void ShowBuyIn()
    {
        // BtnYesBuyIn and BtnNoBuyIn are handed over as the confirm and cancel callbacks; the
        // bandar variant shares the same pair.
        buyInNormal.Init("Your chips is not enough for this table Buy-In.", BtnYesBuyIn, BtnNoBuyIn);
        UpdateOverlay(true);
    }

    public void HideBuyIn()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        buyInNormal.HideSelf();
        UpdateOverlay(false);
    }

    public void ShowBuyInWarning()
    {
        buyInNormal.ShowWarning();
    }

    public void HideBuyInWarning()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        buyInNormal.HideWarning();
    }

    public void ShowBuyInBandar()
    {
        buyInBandar.Init("Your chips is not enough for this table Buy-In.", BtnYesBuyIn, BtnNoBuyIn);
        UpdateOverlay(true);
    }

    public void HideBuyInBandar()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        buyInBandar.HideSelf();
        UpdateOverlay(false);
    }

    public void ShowBuyInBandarWarning()
    {
        buyInBandar.ShowWarning();
    }

    public void HideBuyInBandarWarning()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        buyInBandar.HideWarning();
    }

    public void ShowHistory()
    {
        history.gameObject.SetActive(true);
        // History opens with the overlay off; closing it also makes the table's history summary
        // visible again.
        UpdateOverlay(false);
    }

    public void HideHistory()
    {
        UpdateOverlay(false);
        history.gameObject.SetActive(false);
        AduQSystem.instance.table.SetVisibilityHistorySummary(true);
    }

    public void ShowSetting()
    {
        if (StaticData.isBGMMute)
        {
            iconMusic.sprite = spriteMusicMute;
        }
        else
        {
            iconMusic.sprite = spriteMusicNormal;
        }

        if (StaticData.isSFXMute)
        {
            iconSound.sprite = spriteSoundMute;
        }
        else
        {
            iconSound.sprite = spriteSoundNormal;
        }

        setting.SetActive(true);
        // Settings and the round emote menu are the only pop-ups here that enable the overlay's
        // button; BtnOverlay hides both.
        UpdateOverlay(true, true);
    }

    public void HideSetting()
    {
        setting.SetActive(false);
        UpdateOverlay(false);
    }

    public void ShowProfile()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.ProfilePopUp;
        this.txtProfileID.TextColor(StaticData.playerId.ToString(), ExtensionMethods.ColorType.Orange);
        this.txtProfileName.TextColor(StaticData.playerData.nickName.ToUpper(), ExtensionMethods.ColorType.White);
        profilePicture.sprite = GlobalSystem.instance.playerProfileSprite;
        // Profile opens over settings: the overlay moves to sibling index 4 and its button is
        // disabled without calling UpdateOverlay, so the overlay stays active.
        overlay.transform.SetSiblingIndex(4);
        overlay.GetComponent<Button>().enabled = false;
        profile.SetActive(true);
    }

    public void HideProfile()
    {
        // Restores the state ShowSetting left: flag back to SettingPopUp, overlay back to first
        // sibling with its button enabled.
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.SettingPopUp;
        overlay.transform.SetAsFirstSibling();
        overlay.GetComponent<Button>().enabled = true;
        profile.SetActive(false);
    }

    public void ShowStakesBandar()
    {
        stakesBandar.Init();
        UpdateOverlay(true);
    }

    public void HideStakesBandar()
    {
        stakesBandar.HideSelf();
        UpdateOverlay(false);
    }

    public void ShowEmotRound(int indexPlayer, QQPlayerData data)
    {
        // Nothing opens when emoticons are disabled, or when the tapped seat belongs to another
        // player.
        if(!StaticData.isEmoticonEnabled)
            return;

        playerEmot = data;
        if (playerEmot.id == StaticData.playerId)
        {
            emotRound.gameObject.SetActive(true);
            // The round menu copies the seat parent's local position and rotation from
            // listParentPlayer, so it appears on that seat.
            emotRound.transform.localPosition = AduQSystem.instance.listParentPlayer[indexPlayer].localPosition;
            emotRound.transform.localEulerAngles = AduQSystem.instance.listParentPlayer[indexPlayer].localEulerAngles;
            emotRound.transform.localScale = Vector3.one;

            emotRound.Init(playerEmot, BtnEmot, BtnMore);
            UpdateOverlay(true, true);
        }
        else
        {
            return;
        }
    }

    public void HideEmotRound()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        emotRound.gameObject.SetActive(false);
        UpdateOverlay(false);
    }

    public void ShowEmotRectangle()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.EmoteRectanglePopUp;
        emotRectangle.gameObject.SetActive(true);
        emotRectangle.Init(playerEmot, BtnEmot);
        // The overlay moves to sibling index 7 while the rectangle menu is open.
        overlay.transform.SetSiblingIndex(7);
        UpdateOverlay(true);
    }

    public void HideEmotRectangle()
    {
        // The flag goes back to the round menu's state, and the overlay returns to first sibling
        // before UpdateOverlay(false) deactivates it.
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.EmoteRoundPopUp;
        emotRectangle.gameObject.SetActive(false);
        overlay.transform.SetAsFirstSibling();
        overlay.GetComponent<Button>().enabled = true;
        UpdateOverlay(false);
    }

    void InitHelp()
    {
        if (isHelpInit == false)
        {
            isHelpInit = true;
            helpScrollNavigator.Init(100);

            // Each scroll button starts moving on press and stops on release or when the pointer
            // leaves, so movement lasts only while it is held.
            EventTrigger eventTriggerUp = buttonUp.AddComponent<EventTrigger>();
            EventTriggerSetup.AddEventTrigger(eventTriggerUp, helpScrollNavigator.MoveUp, EventTriggerType.PointerDown);
            EventTriggerSetup.AddEventTrigger(eventTriggerUp, helpScrollNavigator.StopMovement, EventTriggerType.PointerUp);
            EventTriggerSetup.AddEventTrigger(eventTriggerUp, helpScrollNavigator.StopMovement, EventTriggerType.PointerExit);

            EventTrigger eventTriggerDown = buttonDown.AddComponent<EventTrigger>();
            EventTriggerSetup.AddEventTrigger(eventTriggerDown, helpScrollNavigator.MoveDown, EventTriggerType.PointerDown);
            EventTriggerSetup.AddEventTrigger(eventTriggerDown, helpScrollNavigator.StopMovement, EventTriggerType.PointerUp);
            EventTriggerSetup.AddEventTrigger(eventTriggerDown, helpScrollNavigator.StopMovement, EventTriggerType.PointerExit);
        }
    }

    public void ShowHelp()
    {
        // Help text is refilled from StaticData.gameHelp on every open; InitHelp then runs only
        // its first time.
        this.txtHelp.TextColor(StaticData.gameHelp, ExtensionMethods.ColorType.White);
        UpdateOverlay(true);
        help.SetActive(true);
        InitHelp();
    }

    public void HideHelp()
    {
        help.SetActive(false);
        UpdateOverlay(false);
    }

    public void BtnOverlay()
    {
        // Hides both overlay-button pop-ups without checking which is open; HideEmotRound runs
        // last, so the flag ends as NotPopUp.
        HideSetting();
        HideEmotRound();
    }


    public void BtnYesExit()
    {
        HideExitTable();
        // Both exit answers send RequestExit; only Yes passes true, and No also switches the lobby
        // toggle off first.
        QQSocketManager.instance.RequestExit(true);
    }

    public void BtnNoExit()
    {
        HideExitTable();
        AduQSystem.instance.SetToggleLobbyOff();
        QQSocketManager.instance.RequestExit(false);
    }

    public void BtnYesRunningOutChip()
    {
        HideRunningOutChips();
        // The selected zone's isBandar flag picks which buy-in pop-up follows.
        if (!StaticData.selectedZoneData.isBandar)
            ShowBuyIn();
        else
            ShowBuyInBandar();
    }

    public void BtnNoRunningOutChip()
    {
        HideRunningOutChips();
    }

    public void BtnNoBuyIn()
    {
        AduQSystem.instance.popUpFlag = AduQSystem.PopUpType.NotPopUp;
        UpdateOverlay(false);
    }

    public void BtnYesBuyIn(int totalBuyIn)
    {
        // An amount below the table minimum does nothing; with minBuyIn 1000, a totalBuyIn of 500
        // neither buys in nor closes the pop-up.
        if (totalBuyIn >= StaticData.selectedTableData.minBuyIn)
        {
            QQGameplaySystem.instance.buyIn(totalBuyIn);
        }
    }

    public void BtnCloseHistory()
    {
        HideHistory();
    }

    public void BtnCloseSetting()
    {
        HideSetting();
    }

    public void BtnMusic()
    {
        // The icon is read back from StaticData.isBGMMute after SetMuteBGM runs, so it follows the
        // stored state.
        SoundManagerSystem.instance.SetMuteBGM();
        if (StaticData.isBGMMute)
        {
            iconMusic.sprite = spriteMusicMute;
        }
        else
        {
            iconMusic.sprite = spriteMusicNormal;
        }

    }

    public void BtnSound()
    {
        // Same as BtnMusic, but for sound effects via StaticData.isSFXMute.
        SoundManagerSystem.instance.SetMuteSFX();
        if (StaticData.isSFXMute)
        {
            iconSound.sprite = spriteSoundMute;
        }
        else
        {
            iconSound.sprite = spriteSoundNormal;
        }
    }

    public void BtnSettingHelp()
    {
        ShowHelp();
    }

    public void BtnCloseProfile()
    {
        HideProfile();
    }

    public void BtnEditProfile()
    {
        BrowseGalery();
    }

    public void BtnChangeProfile()
    {
        UploadImageToServer();
    }

    void BtnEmot(AduQEmotData emot, QQPlayerData player)
    {
        QQSocketManager.instance.SendEmoticon(StaticData.playerId, player.id, emot.emotID, (int)emot.emotType);
        // Closes both emote menus, because the emote may have been picked from either one; the
        // round menu last, as it leaves no emote pop-up flagged.
        HideEmotRectangle();
        HideEmotRound();
    }

    void BtnMore()
    {
        // The round menu is hidden first, so its NotPopUp flag is overwritten by
        // ShowEmotRectangle's EmoteRectanglePopUp.
        HideEmotRound();
        ShowEmotRectangle();
    }

    public void BtnHelpClose()
    {
        HideHelp();
    }

    #region Gallery Android
    /// <summary>
    /// BrowseGalery gives the Android side this GameObject's name and the string "LoadImage", so
    /// renaming this method or the object breaks that link.
    /// </summary>
    public void LoadImage(string path)
    {
        StartCoroutine(LoadSprite(path));
    }


    IEnumerator LoadSprite(string path)
    {
        string fileUrl = "file:///" + path;
        WWW www = new WWW(fileUrl);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D t = www.texture;
            Texture2D newTex = ImageUtility.ChangeTextureFormat(t, TextureFormat.ARGB32);
            // Converts to ARGB32, then halves each side with integer division; 1025x768 becomes
            // 512x384.
            Texture2D scaledTex = ImageUtility.ScaleTexture(newTex, newTex.width / 2, newTex.height / 2);

            Sprite spr = Sprite.Create(scaledTex, new Rect(0, 0, scaledTex.width, scaledTex.height), new Vector2(0.5f, 0.5f));
            if (spr != null)
            {
                profilePicture.sprite = spr;
            }
        }
        else
        {
            Debug.Log("Error " + www.error);
        }
    }

    public void BrowseGalery()
    {
        Debug.Log("Open Android Galery Here");
        var androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var androidJO = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
        var args = new object[] { gameObject.name, "LoadImage" };
        androidJO.Call("OpenGallery", args);
    }
    #endregion

    #region Image Update
    void UploadImageToServer()
    {
        APIRequest request = new APIRequest();
        request.apiName = "axhUpdateAvatar.php";
        request.parser = UploadImageParser;
        request.callback = UploadImageCallback;

        // Uploads whatever sprite profilePicture shows at that moment, so a gallery pick must
        // finish loading before the change button is pressed.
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
            var data = (UploadProfileImageAPIResponse)response;

            // On success the server's avatar value goes to QQGameplaySystem, the shown sprite
            // becomes the global profile sprite, and HideProfile returns to settings.
            QQGameplaySystem.instance.SetProfileImage(data.profileImage);
            GlobalSystem.instance.playerProfileSprite = profilePicture.sprite;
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

/// <summary>
/// Reply type built by UploadImageParser in both profile pop-ups, carrying the server's "avatar"
/// string.
/// </summary>
internal class UploadProfileImageAPIResponse : APIResponse
{
    public string profileImage;
}

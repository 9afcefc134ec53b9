/*
 * Runs the settings screen. It shows the music, sound and effect toggles from StaticData flags,
 * opens and closes the language, logout and password popups, and links to the profile and
 * transaction history. Each toggle handler asks SoundManagerSystem or GlobalSystem to change the
 * setting, then redraws its sprite from the StaticData flag. popUpFlag and GlobalSystem.popUpFlag
 * together decide what Escape closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQSettingSystem : MonoBehaviour
{

    public enum PopUpType
    {
        NotPopUp = 1,
        LanguagePopUp,
        LogOutPopUp,
        PasswordPopUp
    }

    public static AduQSettingSystem instance;

    public HUDManager hud;

    public AduQSettingPopUp popup;

    public Button btnMusic;
    public Button btnSound;
    public Button btnEffect;
    public Sprite toggleON;
    public Sprite toggleOFF;

    public Button btnHistoryTransaction;

    public PopUpType popUpFlag;

    void Start()
    {
        instance = this;

        popUpFlag = PopUpType.NotPopUp;

        InitHUD();

        DefaultSetting();

        DisableTransactionHistoryButton();

    }

    /// <summary>
    /// When history is disabled, the Button component is turned off so clicks do nothing, and the
    /// image is tinted grey at 0.4 with 0.8 alpha. When it is enabled, the button keeps its
    /// inspector state.
    /// </summary>
    void DisableTransactionHistoryButton()
    {

        if (!StaticData.isHistoryTransactionEnabled)
        {

            Color disabledColor = new Color(0.4f, 0.4f, 0.4f, 0.8f);

            btnHistoryTransaction.enabled = false;
            btnHistoryTransaction.image.color = disabledColor;
        }

    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {

            // Escape closes this screen's popups first. Otherwise it leaves the scene when no
            // global popup is open, or closes the global profile popup.
            if (popUpFlag == PopUpType.LanguagePopUp)
            {
                HideLanguage();
            }
            else if (popUpFlag == PopUpType.LogOutPopUp)
            {
                HideLogout();
            }
            else if (popUpFlag == PopUpType.PasswordPopUp)
            {
                HidePopUpPassword();
            }
            else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.NotPopUp)
            {
                SceneUtility.BackToPreviousScene();
            }
            else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ProfilePopUp)
            {
                HideProfile();
            }
        }

    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// For each flag, true means muted or off and shows toggleOFF; false shows toggleON.
    /// </summary>
    void DefaultSetting()
    {
        if (StaticData.isBGMMute)
        {

            btnMusic.image.sprite = toggleOFF;

        }
        else
        {

            btnMusic.image.sprite = toggleON;


        }

        if (StaticData.isSFXMute)
        {

            btnSound.image.sprite = toggleOFF;

        }
        else
        {

            btnSound.image.sprite = toggleON;

        }

        if (StaticData.isEffectOff)
        {

            btnEffect.image.sprite = toggleOFF;
        }
        else
        {

            btnEffect.image.sprite = toggleON;

        }
    }

    public void InitHUD()
    {
        hud.Init();
    }

    public void UpdateHUDSignal(int signalLevel)
    {
        hud.UpdateSignal(signalLevel);
    }

    void ShowProfile()
    {
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.ProfilePopUp;
        GlobalSystem.instance.ShowProfilePopUp();
    }

    /// <summary>
    /// Resets both the global flag and this screen's flag.
    /// </summary>
    void HideProfile()
    {
        GlobalSystem.instance.HideProfilePopUp();
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
        popUpFlag = PopUpType.NotPopUp;
    }

    void ShowLanguage()
    {
        popUpFlag = PopUpType.LanguagePopUp;
        popup.ShowLanguage();
    }

    void HideLanguage()
    {
        popup.HideLanguage();
        popUpFlag = PopUpType.NotPopUp;
    }

    void ShowLogout()
    {
        popUpFlag = PopUpType.LogOutPopUp;
        popup.ShowLogout();
    }

    void HideLogout()
    {
        popup.HideLogout();
        popUpFlag = PopUpType.NotPopUp;
    }

    void ShowPopUpPassword()
    {
        popup.ShowPassword();

        popUpFlag = PopUpType.PasswordPopUp;
    }

    void HidePopUpPassword()
    {
        popup.HidePassword();

        popUpFlag = PopUpType.NotPopUp;
    }

    /// <summary>
    /// The flag is read after SetMuteBGM returns, so the sprite shows whatever state that call
    /// left.
    /// </summary>
    public void BtnMusic()
    {
        SoundManagerSystem.instance.SetMuteBGM();

        if (StaticData.isBGMMute)
        {

            btnMusic.image.sprite = toggleOFF;

        }
        else
        {

            btnMusic.image.sprite = toggleON;
        }

    }

    /// <summary>
    /// Same pattern as BtnMusic, reading isSFXMute after SetMuteSFX.
    /// </summary>
    public void BtnSound()
    {
        SoundManagerSystem.instance.SetMuteSFX();

        if (StaticData.isSFXMute)
        {

            btnSound.image.sprite = toggleOFF;

        }
        else
        {

            btnSound.image.sprite = toggleON;

        }
    }

    /// <summary>
    /// Same pattern, reading isEffectOff after GlobalSystem.SetEffectOff.
    /// </summary>
    public void BtnEffect()
    {
        GlobalSystem.instance.SetEffectOff();

        if (StaticData.isEffectOff)
        {

            btnEffect.image.sprite = toggleOFF;

        }
        else
        {

            btnEffect.image.sprite = toggleON;


        }
    }

    public void BtnProfile()
    {
        ShowProfile();
    }
    public void BtnLanguage()
    {
    }
    public void BtnLogout()
    {
        ShowLogout();
    }
    public void BtnPassword()
    {
        ShowPopUpPassword();

    }

    public void BtnTransaction()
    {
        // Uses the one-argument ChangeScene, given only the target scene name.
        SceneUtility.ChangeScene("Transaction History AduQ");

    }

}

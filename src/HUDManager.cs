using UnityEngine;

/// <summary>
/// The top bar of the lobby and menu screens: the player's name, chips, avatar and signal, and the
/// buttons to the profile pop-up, mail and settings.
/// </summary>
public class HUDManager : MonoBehaviour
{
    public static HUDManager instance;

    public UpperHUD upperHUD;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Init()
    {
        GlobalSystem.instance.UpdateHUD(upperHUD);
    }

    /// <summary>
    /// level is the number of bars, 0 to 5.
    /// </summary>
    public void UpdateSignal(int level)
    {
        upperHUD.imageSignalStrength.sprite = upperHUD.listSpriteSignal[level];
    }

    public void BtnProfile()
    {
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.ProfilePopUp;
        GlobalSystem.instance.ShowProfilePopUp();
    }

    public void BtnMail()
    {
        SceneUtility.ChangeScene("Mail AduQ");
    }

    public void BtnSetting()
    {
        SceneUtility.ChangeScene("Setting AduQ");
    }
}

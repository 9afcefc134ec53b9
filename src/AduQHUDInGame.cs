using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The table game's HUD: the player's chips, the round's period and signal, and the buttons and
/// toggles for stand up, the same bet, chat, history, settings, refresh and leaving the table.
/// </summary>
public class AduQHUDInGame : MonoBehaviour
{
    public Text txtChip;
    public Text txtPeriod;
    public Image imageSignal;
    public List<Sprite> listSpriteSignal = new List<Sprite>();

    public Toggle toggleStandUp;
    public Toggle toggleLobby;
    public Toggle toggleSameGame;

    public GameObject chat;
    public InputField inputFieldChat;

    public void Init(long chip)
    {
        UpdatePlayerChip(chip);
        UpdateStandUp(false);
        UpdateChat(false);
    }

    public void UpdatePlayerChip(long chip)
    {
        txtChip.TextColor(chip.ChipFormatConverter(), ExtensionMethods.ColorType.White);
    }

    public void UpdateSignal(int level)
    {
        imageSignal.sprite = listSpriteSignal[level];
    }

    public void UpdatePeriod(string period)
    {
        txtPeriod.TextColor(period, ExtensionMethods.ColorType.White);
    }

    /// <summary>
    /// Only a seated player can stand up and chat.
    /// </summary>
    public void UpdateStandUp(bool isPlayer)
    {
        toggleStandUp.gameObject.SetActive(isPlayer);
    }

    public void UpdateChat(bool isPlayer)
    {
        chat.SetActive(isPlayer);
    }

    public void SetToggleStandUpOff()
    {
        toggleStandUp.isOn = false;
    }

    public void SetToggleLobbyOn()
    {
        toggleLobby.isOn = true;
    }

    public void SetToggleLobbyOff()
    {
        toggleLobby.isOn = false;
    }

    public void SetToggleSameGame(bool isOn)
    {
        toggleSameGame.isOn = isOn;
    }

    // BUTTONS
    /// <summary>
    /// While a round runs the stand-up waits for its end; turning the toggle off cancels it.
    /// </summary>
    public void BtnStandUp()
    {
        QQSocketManager.instance.StandUp(toggleStandUp.isOn);
    }

    public void BtnLobby()
    {
        if (toggleLobby.isOn)
        {
            AduQSystem.instance.ShowExitTable();
        }
    }

    public void BtnSameGame()
    {
        QQGameplaySystem.instance.isSameBet = toggleSameGame.isOn;
    }

    public void BtnSendChat()
    {
        QQGameplaySystem.instance.SendChatToServer(inputFieldChat.text);
        inputFieldChat.text = string.Empty;
    }

    public void BtnHistory()
    {
        AduQSystem.instance.ShowPopUpHistory();
    }

    public void BtnSetting()
    {
        AduQSystem.instance.ShowSetting();
    }

    public void BtnRefresh()
    {
        QQSocketManager.instance.RequestRefresh();
    }
}

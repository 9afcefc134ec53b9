/*
 * Drives one table seat: it creates a spectator placeholder for the seat, then shows either that
 * placeholder, the local player's layout or another player's layout, chosen by comparing the
 * occupant's id with StaticData.playerId. Init must run before InitPlayerData, because every
 * refresh uses the spectator object that Init creates. Refreshes remember the previous occupant so
 * the avatar, name and chip load only when the occupant changes. Bet, dealer marker, overlay and
 * emoticon calls come from game systems and write to whichever layout belongs to the occupant.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// Holds the references for one seat layout; AduQPlayer keeps two of these, one for the local
/// player and one for everyone else.
/// </summary>
[System.Serializable]
public class AduQPlayerUI
{
    public GameObject overlay;
    public Image playerProfilePicture;
    public Image playerEmot;
    public Image playerItem;
	public Image iconGift;
	public Image iconChip;
    public Image iconGlow;
    public Text playerNickname;
    public Text playerChip;

    //Other snd Current Player Bet
    public Transform currentBetTopTransform;
    public Transform currentBetBottomTransform;
    public GameObject currentBet;
}

public class AduQPlayer : MonoBehaviour 
{
	public GameObject spectator;
	public GameObject otherPlayer;
	public GameObject currentPlayer;
    public GameObject bandar;

    public AduQPlayerUI otherPlayerUI;
    public AduQPlayerUI currentPlayerUI;

    public QQPlayerData playerData;
    /// <summary>
    /// Occupant from the previous SetPlayerData call, kept only to tell whether the seat changed
    /// hands.
    /// </summary>
    QQPlayerData oldPlayerData;

    int playerSeat;
    bool isHide;
    /// <summary>
    /// When false, SetOtherPlayer and SetCurrentPlayer skip reloading the avatar, name and chip.
    /// </summary>
    bool isNewPlayer;

    /// <summary>
    /// Created in Init; InitPlayerData and SetPlayerVisibility both use it, so Init has to run
    /// first.
    /// </summary>
    GameObject prefabPlayerSpectator;

	#region PLAYER SPECTATOR

	/// <summary>
	/// Creates the spectator copy, placing it at this seat's x and y but at the parent's z.
	/// </summary>
	public void Init(GameObject prefabSpectator, Transform parentSpectator)
	{
		//Instantiate this player spectator
		prefabPlayerSpectator = Instantiate (prefabSpectator) as GameObject;
		prefabPlayerSpectator.transform.ResetTransform (parentSpectator);
		prefabPlayerSpectator.transform.position = new Vector3 (
			gameObject.transform.position.x,
			gameObject.transform.position.y, 
			parentSpectator.position.z);
		prefabPlayerSpectator.GetComponent<PlayerSpectator> ().Init ();
	}

	#endregion

	#region PLAYER

    public void InitPlayerData(QQPlayerData data, int seat, bool hide)
    {
        playerData = data;
        playerSeat = seat;
        isHide = hide;

        // Seats are zero-based here but one-based for the spectator, so seat 0 is labelled 1.
        prefabPlayerSpectator.GetComponent<PlayerSpectator>().InitSeat(playerSeat + 1);

        // Bets are hidden on every refresh and come back only through UpdateBet or
        // EnableCurrentBet.
        DisableCurrentBet();
        SetPlayerData();
    }
	
    private void SetPlayerData()
    {
        if (playerData == null)
        {
            SetPlayerVisibility(EnumData.PlayerType.Spectator);
            bandar.SetActive(false);
        }
        else
        {
            // Example: the previous occupant had id 7 and the new data has id 7, so nothing is
            // reloaded. An id of 9, or no previous occupant, marks the occupant as new.
            if (oldPlayerData != null)
            {
                if (oldPlayerData.id == playerData.id)
                {
                    isNewPlayer = false;
                }
                else
                {
                    isNewPlayer = true;
                }
            }
            else
            {
                isNewPlayer = true;
            }

            if (StaticData.playerId == playerData.id)
            {
                SetPlayerVisibility(EnumData.PlayerType.CurrentPlayer);
            }
            else
            {
                SetPlayerVisibility(EnumData.PlayerType.OtherPlayer);
            }

            // The dealer marker shows only in a bandar zone and only for an ActiveDealer;
            // PassiveDealer and NotDealer hide it.
            if (StaticData.selectedZoneData.isBandar)
            {
                switch (playerData.dealerType)
                {
                    case EnumData.DealerType.NotDealer:
                        bandar.SetActive(false);
                        break;
                    case EnumData.DealerType.PassiveDealer:
                        bandar.SetActive(false);
                        break;
                    case EnumData.DealerType.ActiveDealer:
                        bandar.SetActive(true);
                        break;
                }
            }
            else
            {
                bandar.SetActive(false);
            }
        }

        // Stored even when null. So a player who leaves, giving null, and then returns counts as
        // new and is loaded again.
        oldPlayerData = playerData;
    }

    public void EnableCurrentBet()
    {
        otherPlayerUI.currentBet.SetActive(true);
        currentPlayerUI.currentBet.SetActive(true);
    }

    public void DisableCurrentBet()
    {
        currentPlayerUI.currentBet.SetActive(false);
        otherPlayerUI.currentBet.SetActive(false);
    }

    /// <summary>
    /// Picks the top or bottom anchor of the occupant's layout and passes it to ResetTransform. The
    /// scale is then forced back to one. An empty seat is ignored.
    /// </summary>
    public void SetCurrentBetPosition(EnumData.BetPosition position)
    {
        if (playerData != null)
        {
            if (StaticData.playerId == playerData.id)
            {
                Transform t;
                if (position == EnumData.BetPosition.TOP)
                {
                    t = currentPlayerUI.currentBetTopTransform;
                }
                else
                {
                    t = currentPlayerUI.currentBetBottomTransform;
                }

                currentPlayerUI.currentBet.transform.ResetTransform(t);
                currentPlayerUI.currentBet.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                Transform t;
                if (position == EnumData.BetPosition.TOP)
                {
                    t = otherPlayerUI.currentBetTopTransform;
                }
                else
                {
                    t = otherPlayerUI.currentBetBottomTransform;
                }

                otherPlayerUI.currentBet.transform.ResetTransform(t);
                otherPlayerUI.currentBet.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Only the exact string "0" hides both bet objects. Any other text is shown in the layout of
    /// the local player or of another player. An empty seat is ignored.
    /// </summary>
    public void UpdateBet(string betValue)
    {
        if (playerData != null)
        {
            if (betValue.Equals("0"))
            {
                otherPlayerUI.currentBet.SetActive(false);
                currentPlayerUI.currentBet.SetActive(false);
            }
            else if (StaticData.playerId == playerData.id)
            {
                currentPlayerUI.currentBet.SetActive(true);
                currentPlayerUI.currentBet.GetComponentInChildren<Text>().text = betValue;
            }
            else
            {
                otherPlayerUI.currentBet.SetActive(true);
                otherPlayerUI.currentBet.GetComponentInChildren<Text>().text = betValue;
            }
        }
    }

    /// <summary>
    /// Moves the dealer marker to a bet anchor of the occupant's layout and then offsets it along
    /// x: 8 for top and 10 for bottom on the local layout, 10 and 25 on the other layout.
    /// </summary>
    public void RepositionBandar(EnumData.BetPosition position)
    {
        if (playerData != null)
        {
            if (StaticData.playerId == playerData.id)
            {
                Transform t;
                float xPos;
                if (position == EnumData.BetPosition.TOP)
                {
                    t = currentPlayerUI.currentBetTopTransform;
                    xPos = 8.0f;
                }
                else
                {
                    t = currentPlayerUI.currentBetBottomTransform;
                    xPos = 10.0f;
                }

                bandar.transform.ResetTransform(t);
                bandar.transform.localPosition = new Vector3(xPos, 0, 0);
                bandar.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                Transform t;
                float xPos;
                if (position == EnumData.BetPosition.TOP)
                {
                    t = otherPlayerUI.currentBetTopTransform;
                    xPos = 10.0f;
                }
                else
                {
                    t = otherPlayerUI.currentBetBottomTransform;
                    xPos = 25.0f;
                }

                bandar.transform.ResetTransform(t);
                bandar.transform.localPosition = new Vector3(xPos, 0, 0);
                bandar.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Hides all four seat states first, so exactly one shows afterwards, or none when a spectator
    /// seat is hidden through isHide.
    /// </summary>
    private void SetPlayerVisibility(EnumData.PlayerType playerType)
    {
        spectator.SetActive(false);
        prefabPlayerSpectator.GetComponent<PlayerSpectator>().SetActive(false);
        otherPlayer.SetActive(false);
        currentPlayer.SetActive(false);

        switch (playerType)
        {
            case EnumData.PlayerType.Spectator:
                if (!isHide)
                {
                    prefabPlayerSpectator.GetComponent<PlayerSpectator>().SetActive(true);
                }
                break;
            case EnumData.PlayerType.OtherPlayer:
                otherPlayer.SetActive(true);
                SetOtherPlayer();
                break;
            case EnumData.PlayerType.CurrentPlayer:
                currentPlayer.SetActive(true);
                SetCurrentPlayer();
                break;
        }
    }

    /// <summary>
    /// Writes the formatted chip count into both layouts, so whichever one is shown is current.
    /// </summary>
    public void SetPlayerChip(int chip)
    {
        otherPlayerUI.playerChip.TextColor(GlobalUtility.ChipFormatConverter(chip), ExtensionMethods.ColorType.White);
        currentPlayerUI.playerChip.TextColor(GlobalUtility.ChipFormatConverter(chip), ExtensionMethods.ColorType.White);
    }

    /// <summary>
    /// Chooses the layout from the id of the data passed in, not from the stored playerData.
    /// </summary>
    public void SetOverlay(QQPlayerData data, bool isOverlay)
    {
        if (StaticData.playerId == data.id)
        {
            SetCurrentPlayerOverlay(isOverlay);
        }
        else
        {
            SetOtherPlayerOverlay(isOverlay);
        }
    }

    /// <summary>
    /// Loads the avatar straight into the target image, unlike the refresh path, which assigns the
    /// sprite through a callback.
    /// </summary>
    public void SetPlayerProfile(QQPlayerData data)
    {			
        if (StaticData.playerId == data.id)
        {
            //Load profile picture
            StartCoroutine(CoreAPI.instance.LoadImage(data.avatar, null, currentPlayerUI.playerProfilePicture));
        }
        else
        {
            //Load profile picture					
            StartCoroutine(CoreAPI.instance.LoadImage(data.avatar, null, otherPlayerUI.playerProfilePicture));
        }
    }
    #endregion

    #region OTHER PLAYER

    /// <summary>
    /// Runs on every refresh of another player's seat. Avatar, name and chip load only for a new
    /// occupant, but the emoticon and item images are always hidden again.
    /// </summary>
    private void SetOtherPlayer()
    {
        if (isNewPlayer)
        {
            //Load profile picture
            StartCoroutine(CoreAPI.instance.LoadImage(playerData.avatar, SetOtherPlayerSprite));

            //Other player nickname
            otherPlayerUI.playerNickname.TextColor(playerData.name, ExtensionMethods.ColorType.White);

            //Other player chip
            otherPlayerUI.playerChip.TextColor(GlobalUtility.ChipFormatConverter(playerData.chip), ExtensionMethods.ColorType.White);
        }

        //Set visiblity on default emoticon and item
        otherPlayerUI.playerEmot.enabled = false;
        otherPlayerUI.playerItem.enabled = false;

    }

    void SetOtherPlayerSprite(Sprite s)
    {
        otherPlayerUI.playerProfilePicture.sprite = s;
    }

    private void SetOtherPlayerOverlay(bool isOverlay)
    {
        otherPlayerUI.overlay.SetActive(isOverlay);
    }

    /// <summary>
    /// Only re-enables the image; whatever sprite it holds is set elsewhere.
    /// </summary>
    public void SetOtherPlayerEmot()
    {
        otherPlayerUI.playerEmot.enabled = true;
    }

    public void SetOtherPlayerItem()
    {
        otherPlayerUI.playerItem.enabled = true;
    }

    #endregion

    #region CURRENT PLAYER

    private void SetCurrentPlayer()
    {
        if (isNewPlayer)
        {
            //Load profile picture
            StartCoroutine(CoreAPI.instance.LoadImage(playerData.avatar, SetCurrentPlayerSprite));

            //Current player nickname
            currentPlayerUI.playerNickname.TextColor(playerData.name, ExtensionMethods.ColorType.White);

            //Current player chip
            currentPlayerUI.playerChip.TextColor(GlobalUtility.ChipFormatConverter(playerData.chip), ExtensionMethods.ColorType.White);
        }

        //Set visiblity on default emoticon and item
        currentPlayerUI.playerEmot.enabled = false;
        currentPlayerUI.playerItem.enabled = false;

    }

    void SetCurrentPlayerSprite(Sprite s)
    {
        currentPlayerUI.playerProfilePicture.sprite = s;
    }

    private void SetCurrentPlayerOverlay(bool isOverlay)
    {
        currentPlayerUI.overlay.SetActive(isOverlay);
    }

    /// <summary>
    /// Returns the emoticon image's GameObject for the caller to use, and changes no state itself.
    /// </summary>
    public GameObject SetCurrentPlayerEmot()
    {
        return currentPlayerUI.playerEmot.gameObject;
    }

    public void SetCurrentPlayerItem()
    {
        currentPlayerUI.playerItem.enabled = true;
    }

    #endregion

    #region Animation Current Player Effect

    /// <summary>
    /// Appends six fades of 0.5 s each: three fade-in and fade-out blinks over 3 s. The glow ends
    /// at alpha 0, but its object stays active.
    /// </summary>
    public void AnimateEffectGlow()
    {
        currentPlayerUI.iconGlow.gameObject.SetActive(true);

        float animSpeed = 0.5f;

        DOTween.Init();
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(currentPlayerUI.iconGlow.DOFade(1f, animSpeed))
            .Append(currentPlayerUI.iconGlow.DOFade(0f, animSpeed))
            .Append(currentPlayerUI.iconGlow.DOFade(1f, animSpeed))
            .Append(currentPlayerUI.iconGlow.DOFade(0f, animSpeed))
            .Append(currentPlayerUI.iconGlow.DOFade(1f, animSpeed))
            .Append(currentPlayerUI.iconGlow.DOFade(0f, animSpeed));
    }

    #endregion

    #region BUTTON ACTION : SEAT

    /// <summary>
    /// Converts the zero-based seat to the one-based number the system expects, so seat 2 sends 3.
    /// </summary>
    public void BtnSeat()
    {
        int selectedSeat = playerSeat + 1;
        AduQSystem.instance.SelectedSeat(selectedSeat);
    }

    #endregion

    #region Button Action : PLAYER

    /// <summary>
    /// Emoticon and round options open only while the local player is seated.
    /// </summary>
    public void BtnPlayer()
    {
        if (QQGameplaySystem.instance.isSeat)
        {
            AduQSystem.instance.ShowOptionEmotRound(playerSeat, playerData);
        }
    }

    #endregion
}

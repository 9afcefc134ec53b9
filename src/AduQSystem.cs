/*
 * Drives the card-table scene. On Start it registers the static instance, builds one player, blur
 * marker and chat bubble per anchor, picks the background from the selected zone, and initialises
 * the HUD, table and cards. Other systems then call its public methods with seat indexes, and it
 * forwards each call to the HUD, table, card, player or pop-up component, spawning effect prefabs
 * under dedicated parents. The seat layout lists are built first because they decide each seat's
 * prefab side and bet position. popUpFlag records the open pop-up so that Escape in Update can
 * close it or open the exit prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class AduQSystem : MonoBehaviour
{
    /// <summary>
    /// Values kept in popUpFlag. Update's Escape handling branches on them, and NotPopUp makes
    /// Escape open the exit prompt.
    /// </summary>
    public enum PopUpType
    {
        NotPopUp = 1,
        RunningOutChipPopUp = 2,
        BuyInPopUp = 3,
        BuyInBandarPopUp = 4,
        HistoryPopUp = 5,
        SettingPopUp = 6,
        ProfilePopUp = 7,
        EmoteRoundPopUp = 8,
        EmoteRectanglePopUp = 9,
        BuyInWarningPopUp = 10,
        BuyInBandarWarningPopUp = 11,
        ExitPopUp = 12
    }

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before this scene's Start runs and
    /// after the object is destroyed.
    /// </summary>
    public static AduQSystem instance;
    public AduQHUDInGame hud;
    public AduQTableInGame table;
    /// <summary>
    /// Guard for SetTimer: while true, further SetTimer calls are ignored until StopTimer clears
    /// it.
    /// </summary>
    [HideInInspector]
    public bool isShowTimer;
    public AduQCardInGame card;
    public MiniLoading miniLoading;
    [Header("Video Controller")]
    public VideoController videoController;

    /// <summary>
    /// Filled by CreatePlayer in seat order, so listPlayer[i] belongs to listParentPlayer[i]. Its
    /// Count is also the stride used to map card and dice slots.
    /// </summary>
    public List<AduQPlayer> listPlayer = new List<AduQPlayer>();
    public GameObject prefabPlayerLeft;
    public GameObject prefabPlayerRight;
    [Header("Player Spectator")]
    public GameObject prefabSpectator;
    public Transform parentSpectator;

    public AduQPopUp popUp;
    public PopUpType popUpFlag;

    /// <summary>
    /// Filled by CreateBlur, one marker per seat anchor, in the same order as listPlayer.
    /// </summary>
    public List<BlurCard> listBlur = new List<BlurCard>();
    public GameObject prefabBlur;
    public GameObject prefabBigWinner;
    public GameObject prefabSmallWinner;
    public GameObject prefabBettingChip;
    public GameObject prefabWinningPot;
    public GameObject prefabWinningChip;

    /// <summary>
    /// Winning-chip effects spawned by ShowWinningChip, kept so that RemoveWinningChip can destroy
    /// them together.
    /// </summary>
    [HideInInspector]
    public List<UnityEngine.GameObject> listEffectWinningChip = new List<GameObject>();

    public Transform parentEffectBlur;
    public Transform parentEffectNumber;
    public Transform parentEffectWinner;
    public Transform parentEffectEmot;
    public Transform parentEffectChip;

    /// <summary>
    /// One bubble per chat anchor; ShowChat indexes it by seat number.
    /// </summary>
    public List<AduQChat> listChat = new List<AduQChat>();
    public GameObject prefabChat;

    public Sprite cardBackDefault;

    public List<Transform> listParentPlayer = new List<Transform>();
    public List<Transform> listParentChat = new List<Transform>();

    /// <summary>
    /// Seats that use the left-side player prefab and left blur layout; filled by
    /// SetPositionRelatedVariable.
    /// </summary>
    private List<int> leftSideIndexes;
    /// <summary>
    /// Seats whose current bet is drawn above the player rather than below.
    /// </summary>
    private List<int> topBetPositionIndexes;

    public GameObject bgAduQ;
    public GameObject bgBandarQ;
    public GameObject sameGameButton;

    /// <summary>
    /// Copies of the latest ShowEffectEmot arguments. Each call overwrites them; FinishEffectEmot
    /// uses its own parameters instead.
    /// </summary>
    AduQEmotData emotData;
    int fromPosition;
    int toPosition;

    /// <summary>
    /// Mirror of the local player's chip count, seeded from StaticData in Start and afterwards
    /// changed only through UpdateHUDChip.
    /// </summary>
    long currentPlayerBalance;
    public long CurrentPlayerBalance {
        get { return currentPlayerBalance; }
    }

    void Start()
    {
        instance = this;
        // This must run before CreatePlayer and CreateBlur, because both read leftSideIndexes to
        // choose each seat's side.
        SetPositionRelatedVariable();

        popUpFlag = PopUpType.NotPopUp;

        HideMiniLoading();
        CreatePlayer();
        CreateBlur();
        CreateChat();
        SetBackground();

        // Initialised here, before ShowEffectEmot and FinishEffectEmot load prefabs and sprites
        // through it.
        AssetManager.instance.Init();

        hud.Init(StaticData.playerData.chip);

        currentPlayerBalance = StaticData.playerData.chip;

        table.Init(0);

        card.Init();
    }

    /// <summary>
    /// Builds the per-variant seat lists. SaKong: seat 1 is left, and seats 2 and 3 bet on top. QQ:
    /// seats 4 to 8 are left, and seats 3 to 5 bet on top. Any other variant: seats 0 to 7 are
    /// left, and seats 3 and 4 bet on top. An index at or beyond listParentPlayer.Count is never
    /// matched.
    /// </summary>
    void SetPositionRelatedVariable()
    {
        leftSideIndexes = new List<int>();
        topBetPositionIndexes = new List<int>();

        EnumData.GameVariantType gameVariant = StaticData.selectedZoneData.gameType;

        if (gameVariant == EnumData.GameVariantType.SaKong)
        {
            //0.left top, 1.left center, 2.right top, 3.right center
            leftSideIndexes.Add(1);

            //left bottom, right bottom
            topBetPositionIndexes.Add(2); topBetPositionIndexes.Add(3);
        }
        else if (gameVariant == EnumData.GameVariantType.QQ)
        {
            for (int i = 4; i < 9; i++)
            {
                leftSideIndexes.Add(i);
            }

            //left bottom, left center, left top
            topBetPositionIndexes.Add(3); topBetPositionIndexes.Add(4); topBetPositionIndexes.Add(5);
        }
        else
        {
            //if 0..7 should be left
            for (int i = 0; i < 8; i++)
            {
                leftSideIndexes.Add(i);
            }
            
           topBetPositionIndexes.Add(3); topBetPositionIndexes.Add(4);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Escape closes the pop-up named by popUpFlag. The Hide methods reset the flag, except
    /// HideProfile and HideOptionEmotRectangle, which step back to the settings and round-emote
    /// flags, so a second Escape closes those too. With no pop-up flagged, Escape opens the exit
    /// prompt, and the next Escape closes it.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (popUpFlag == PopUpType.RunningOutChipPopUp)
            {
                HideRunningOutChips();
            }
            else if (popUpFlag == PopUpType.BuyInPopUp)
            {
                HideBuyIn();
            }
            else if (popUpFlag == PopUpType.BuyInBandarPopUp)
            {
                HideBuyIn(true);
            }
            else if (popUpFlag == PopUpType.BuyInWarningPopUp)
            {
                HideBuyInWarning();
            }
            else if (popUpFlag == PopUpType.BuyInBandarWarningPopUp)
            {
                HideBuyInWarning(true);
            }
            else if (popUpFlag == PopUpType.HistoryPopUp)
            {
                HideHistory();
            }
            else if (popUpFlag == PopUpType.SettingPopUp)
            {
                HideSetting();
            }
            else if (popUpFlag == PopUpType.ProfilePopUp)
            {
                HideProfile();
            }
            else if (popUpFlag == PopUpType.EmoteRoundPopUp)
            {
                HideOptionEmotRound();
            }
            else if (popUpFlag == PopUpType.EmoteRectanglePopUp)
            {
                HideOptionEmotRectangle();
            }
            else if (popUpFlag == PopUpType.ExitPopUp)
            {
                HideExitTable();
            }
            else
            {
                ShowExitTable();
            }
        }
    }

    /// <summary>
    /// Chooses between the AduQ and BandarQ backgrounds; the same-game button appears only in
    /// bandar zones. Live zones also initialise the video controller.
    /// </summary>
    void SetBackground()
    {
        if(!StaticData.selectedZoneData.isBandar)
        {
            bgAduQ.SetActive(true);
            bgBandarQ.SetActive(false);
            sameGameButton.SetActive(false);
        }
        else
        {
            bgAduQ.SetActive(false);
            bgBandarQ.SetActive(true);
            sameGameButton.SetActive(true);
        }

        if (StaticData.selectedZoneData.isLive)
        {
            videoController.Init();

        }
    }

    /// <summary>
    /// Spawns one player per seat anchor, using the left prefab for seats in leftSideIndexes. Each
    /// player receives the shared spectator prefab and parent and is appended in seat order.
    /// </summary>
    void CreatePlayer()
    {
        GameObject go = null;
        int count = listParentPlayer.Count;
        for (int i = 0; i < count; i++)
        {
            if(leftSideIndexes.Contains(i))
            {
                //left player
                go = Instantiate(prefabPlayerLeft);
            }
            else
            {
                //right player
                go = Instantiate(prefabPlayerRight);
            }
            go.transform.ResetTransform(listParentPlayer[i]);
            go.GetComponent<AduQPlayer>().Init(prefabSpectator, parentSpectator);

            listPlayer.Add(go.GetComponent<AduQPlayer>());

        }
    }

    /// <summary>
    /// Places one blur marker per seat under the number-effect layer, moved to the seat anchor's
    /// local x and y while keeping its own z. Init gets a one-based seat number, so seat 0 is
    /// numbered 1, plus whether the seat is on the left side.
    /// </summary>
    void CreateBlur()
    {
        GameObject go = null;
        int count = listParentPlayer.Count;
        for(int i = 0; i < count; i++)
        {
            go = Instantiate(prefabBlur);
            go.transform.ResetTransform(parentEffectNumber);
            go.transform.localPosition = new Vector3(listParentPlayer[i].localPosition.x, listParentPlayer[i].localPosition.y, go.transform.localPosition.z);

            if(leftSideIndexes.Contains(i))
            {
                go.GetComponent<BlurCard>().Init(i + 1, true);
            }
            else
            {
                go.GetComponent<BlurCard>().Init(i + 1, false);
            }

            listBlur.Add(go.GetComponent<BlurCard>());
        }
    }

    /// <summary>
    /// Creates one chat bubble per chat anchor, hidden until ShowChat fills it.
    /// </summary>
    void CreateChat()
    {
        GameObject go = null;
        int count = listParentChat.Count;
        for(int i = 0; i < count; i++)
        {
            go = Instantiate(prefabChat);
            go.transform.ResetTransform(listParentChat[i]);
            go.GetComponent<AduQChat>().HideSelf();

            listChat.Add(go.GetComponent<AduQChat>());
        }
    }

    public void SetMiniLoading(bool isShow)
    {
        if (isShow)
        {
            ShowMiniLoading();
        }
        else
        {
            HideMiniLoading();
        }
    }

    void ShowMiniLoading()
    {
        miniLoading.gameObject.SetActive(true);
        miniLoading.StartRotate();
    }

    void HideMiniLoading()
    {
        miniLoading.gameObject.SetActive(false);
        miniLoading.StopRotate();
    }

    #region HUD

    public void UpdateHUDChip(long chip) {
        hud.UpdatePlayerChip(chip);

        //also flag CurrentPlayerBalance
        currentPlayerBalance = chip;
    }

    public void UpdateHUDSignal(int level) {
        hud.UpdateSignal(level);
    }

    public void UpdateHUDPeriod(string period) {
        hud.UpdatePeriod(period);
    }

    public void UpdateHUDStandUp(bool isPlayer) {
        hud.UpdateStandUp(isPlayer);
    }

    public void UpdateHUDChat(bool isPlayer) {
        hud.UpdateChat(isPlayer);
    }

    public void SetToggleStandUpOff() {
        hud.SetToggleStandUpOff();
    }

    public void SetToggleLobbyOff() {
        hud.SetToggleLobbyOff();
    }

    #endregion HUD

    #region Table

    public void UpdateTablePot(int pot) {
        table.UpdatePot(pot);
    }

    /// <summary>
    /// Only the first call after StopTimer reaches the table. For example, SetTimer(10) followed by
    /// SetTimer(8) shows 10 and drops 8.
    /// </summary>
    public void SetTimer(int t) {
        if (!isShowTimer) {
            isShowTimer = true;
            table.UpdateTimer(t);
        }
    }

    /// <summary>
    /// Clears the guard so that the next SetTimer call is shown again.
    /// </summary>
    public void StopTimer() {
        isShowTimer = false;
        table.StopTimer();
    }

    public void ShowWaitingBandar(bool isWaiting) {
        table.ShowWaitingBandar(isWaiting);
    }

    public void ShowWaitingBet(bool isWaiting) {
        table.ShowWaitingBet(isWaiting);
    }

    public void ShowWaitingResult(bool isWaiting) {
        table.ShowWaitingResult(isWaiting);
    }

    public void ShowConfirmBet(bool isShow, long bet = 0) {
        table.ShowBet(isShow, bet);
    }

    /// <summary>
    /// Hides the bandar wait, the bet wait and the bet confirmation (with bet 0). The
    /// waiting-result indicator is left as it is.
    /// </summary>
    public void HideAllWaiting() {
        ShowWaitingBandar(false);
        ShowWaitingBet(false);
        ShowConfirmBet(false);
    }

    public void AddHistorySummary(HistoryData data)
    {
        table.AddHistorySummary(data);
    }

    /// <summary>
    /// Clears both history views: the summary strip on the table and the detail list in the history
    /// pop-up.
    /// </summary>
    public void ClearHistory()
    {
        table.ClearHistorySummary();
        popUp.history.ClearHistoryDetail();
    }

    public void AddHistorySummary(int winnerSeatIndex, bool isBandarMultipleWin = false) {
        table.AddHistorySummary(winnerSeatIndex, isBandarMultipleWin);
    }

    public void AddHistoryDetail(HistoryData data) {
        popUp.history.AddHistoryDetail(data);
    }

    public void ShowVoid(bool isShow = false) {
        table.ShowVoid(isShow);
    }

    #endregion Table

    #region Player

    public void SelectedSeat(int seatNumber) {
        QQSocketManager.instance.ChooseSeat(seatNumber);
    }

    /// <summary>
    /// Initialises the seat's player view first. In bandar zones it then moves the bandar marker,
    /// and last it sets where the seat's current bet is drawn. A null data argument is passed
    /// straight to InitPlayerData.
    /// </summary>
    public void SetPlayer(int index, QQPlayerData data = null, bool isHide = false) {
        //base on the index, activate the players
        listPlayer[index].InitPlayerData(data, index, isHide);

        if (StaticData.selectedZoneData.isBandar)
        {
            SetBandarPosition(index);
        }

        //set current bet position
        SetPlayerCurrentBetPosition(index);
    }

    public void SetChip(int index, int chip) {
        listPlayer[index].SetPlayerChip(chip);
    }

    public void SetPlayerOverlay(int index, QQPlayerData data, bool isOverlay) {
        listPlayer[index].SetOverlay(data, isOverlay);
    }

    public void SetPlayerProfile(int index, QQPlayerData data) {
        listPlayer[index].SetPlayerProfile(data);
    }

    public void HideAllCurrentBet()
    {
        for(int i = 0; i < listPlayer.Count; i++)
        {
            listPlayer[i].DisableCurrentBet();
        }
    }

    /// <summary>
    /// Seats listed in topBetPositionIndexes draw their bet above the player, and all others draw
    /// it below. In a QQ zone, for example, seat 4 is Top and seat 6 is Bottom.
    /// </summary>
    public void SetPlayerCurrentBetPosition(int index)
    {
        if (topBetPositionIndexes.Contains(index))
        {
            listPlayer[index].SetCurrentBetPosition(EnumData.BetPosition.Top);
        }
        else
        {
            listPlayer[index].SetCurrentBetPosition(EnumData.BetPosition.Bottom);
        }
    }

    /// <summary>
    /// The 3-to-5 range applies to every game variant, unlike the bet position lists, which vary by
    /// variant.
    /// </summary>
    public void SetBandarPosition(int index)
    {
        //if index is 3, 4, 5 then it should on TOP
        if(index > 2 && index < (5+1))
        {
            listPlayer[index].RepositionBandar(EnumData.BetPosition.Top);
        }
        else
        {
            listPlayer[index].RepositionBandar(EnumData.BetPosition.Bottom);
        }
    }

    public void UpdatePlayerCurrentBet(int index, string betValue)
    {
        listPlayer[index].UpdateBet(betValue);
    }

    /// <summary>
    /// Runs the same loop as HideAllCurrentBet.
    /// </summary>
    public void DisableAllPlayerCurrentBet()
    {
        for (int i = 0; i < listPlayer.Count; i++)
        {
            listPlayer[i].DisableCurrentBet();
        }
    }

    public void ShowBandarBet() {
        popUp.ShowStakesBandar();
    }

    public void HideBandarBet() {
        popUp.HideStakesBandar();
    }

    public void SetSliderBetValue(int value) {
        popUp.stakesBandar.SetSlider(value);
    }

    public void SetTimerValue(int time) {
        popUp.stakesBandar.UpdateTimer(time);
    }

    #endregion Player

    #region Card Player

    /// <summary>
    /// Card slots are stored card-major: all first cards, then all second cards, so slot =
    /// cardIndex * playerCount + seat. With 6 seats, card 1 of seat 2 is slot 1*6+2 = 8. isAnim
    /// picks the animated or the immediate setter.
    /// </summary>
    public void SetCard(int index, int cardIndex, Sprite sp, bool isAnim) {
        int playerCount = listPlayer.Count;
        int finalIndex = (cardIndex * playerCount) + index;

        if (isAnim) {
            SetCardWithAnim(finalIndex, sp);
        }
        else {
            SetCardWithoutAnim(finalIndex, sp);
        }
    }

    void SetCardWithAnim(int index, Sprite sp) {
        card.SetCardWithAnim(index, sp);
    }

    void SetCardWithoutAnim(int index, Sprite sp) {
        card.SetCardWithoutAnim(index, sp);
    }

    /// <summary>
    /// Uses the same slot mapping as SetCard. In Dice zones the slot shows a die face instead of a
    /// card image.
    /// </summary>
    public void SetCardImage(int playerIndex, int cardIndex, Sprite sp) {
        int playerCount = listPlayer.Count;
        int finalIndex = (cardIndex * playerCount) + playerIndex;

        if (StaticData.selectedZoneData.gameType == EnumData.GameVariantType.Dice) {
            card.SetDiceImage(finalIndex, sp);
        }
        else {
            card.SetCardImage(finalIndex, sp);
        }
    }

    /// <summary>
    /// index is passed straight to the card component, not mapped through the slot formula.
    /// </summary>
    public void SetCardStrength(int index, int strength, EnumData.HistoryDetailDisplayType displayType = EnumData.HistoryDetailDisplayType.Point) {
        card.SetCardStrength(index, strength, displayType);
    }

    /// <summary>
    /// Resets the card faces and then their strength labels.
    /// </summary>
    public void SetResetCard() {
        card.ResetAllCard();
        card.ResetAllCardStrength();
    }

    /// <summary>
    /// Dice share the card slot layout: die d of seat s is slot d * playerCount + s.
    /// </summary>
    public void SetDiceRolling(int playerIndex, int diceIndex) {
        int playerCount = listPlayer.Count;
        int finalIndex = (diceIndex * playerCount) + playerIndex;
        card.SetDiceRolling(finalIndex);
    }

    public void SetBlurCard(int index, bool isShowBlur = false) {
        listBlur[index].SetBlur(isShowBlur);
    }

    /// <summary>
    /// Spawns a chip at the seat anchor that animates to the pot. When the animation ends,
    /// FinishAnimBettingChip notifies the gameplay system, once for each chip spawned.
    /// </summary>
    public void ShowBettingChip(int index)
    {
        GameObject go = Instantiate(prefabBettingChip);
        go.transform.ResetTransform(parentEffectChip);
        go.transform.localPosition = listParentPlayer[index].transform.localPosition;
        go.GetComponent<AnimBettingChip>().Init(table.pot.transform.localPosition, FinishAnimBettingChip);
    }

    public void AnimateGlowEffect(int index)
    {
        listPlayer[index].AnimateEffectGlow();
    }

    public void FinishAnimBettingChip()
    {
        QQGameplaySystem.instance.AnimationBetting();
    }

    #endregion Card Player

    #region Winning/Result

    /// <summary>
    /// No effect is shown for an active dealer. Otherwise the local player, matched by playerId,
    /// gets the large effect and the win sound, while any other winner gets the small effect at
    /// their seat anchor. Both effects call FinishAnimWin when they end, and FinishAnimWin does
    /// nothing.
    /// </summary>
    public void ShowPlayerWin(int index, QQWinnerData data, EnumData.DealerType dealerType) {
        GameObject go = null;
        if (StaticData.playerId == data.playerId) {
            if(dealerType != EnumData.DealerType.ActiveDealer)
            {
                //show big effect
                go = Instantiate(prefabBigWinner);
                go.transform.ResetTransform(parentEffectWinner);
                SoundManagerSystem.instance.PlaySFX(EnumData.SFXType.Win);

                go.GetComponent<EffectSelfDestroy>().Init(FinishAnimWin);
            }
        }
        else {
            if(dealerType != EnumData.DealerType.ActiveDealer)
            {
                //show small effect
                go = Instantiate(prefabSmallWinner);
                // SetParent keeps the world transform by default, so position, rotation and scale
                // are then set explicitly in local space to match the seat anchor.
                go.transform.SetParent(parentEffectWinner);
                go.transform.localPosition = listParentPlayer[index].localPosition;
                go.transform.localEulerAngles = listParentPlayer[index].localEulerAngles;
                go.transform.localScale = Vector3.one;

                go.GetComponent<EffectSelfDestroy>().Init(FinishAnimWin);
            }
        }
    }

    public void FinishAnimWin()
    {
    }

    public void HidePlayerWin() {

    }

    /// <summary>
    /// Spawns the pot effect on the chip layer with the chip count. Unlike winning chips, it is not
    /// tracked in a list.
    /// </summary>
    public void ShowWinningPot(int chipInPot)
    {
        GameObject go = Instantiate(prefabWinningPot);
        go.transform.ResetTransform(parentEffectChip);

        go.GetComponent<AnimWinningPot>().Init(chipInPot);
    }

    /// <summary>
    /// Each chip is added to listEffectWinningChip so that RemoveWinningChip can destroy it later.
    /// In bandar zones the chip starts at the seat anchor's x and y. The animation gets the seat
    /// position as its target, the amount won and no finish callback.
    /// </summary>
    public void ShowWinningChip(int index,  int chipWin)
    {
        GameObject go = Instantiate(prefabWinningChip);
        listEffectWinningChip.Add(go);
        go.transform.ResetTransform(parentEffectChip);
        if (StaticData.selectedZoneData.isBandar)
        {
            go.transform.localPosition = new Vector3(listParentPlayer[index].localPosition.x,
                listParentPlayer[index].localPosition.y, go.transform.localPosition.z);
        }

        go.GetComponent<AnimWinningChip>().Init(listParentPlayer[index].localPosition, chipWin, null);

    }

    public void FinishAnimWinningChip()
    {

    }

    /// <summary>
    /// The count is read once before the loop. Destroy is deferred until after the current update,
    /// so the list entries stay valid while looping, and Clear then drops the references.
    /// </summary>
    public void RemoveWinningChip()
    {
        for(int i = listEffectWinningChip.Count, j = 0; j < i; j++)
        {
            Destroy(listEffectWinningChip[j]);
        }

        listEffectWinningChip.Clear();
    }

    #endregion Winning/Result

    #region Emot

    /// <summary>
    /// Loads the emote prefab through AssetManager and spawns it on the emote layer. Plain emotes
    /// are placed in world space at the sender avatar's emote anchor. Every other type starts at
    /// the sender's seat anchor and flies toward the target seat through AnimEffectEmot.
    /// </summary>
    public void ShowEffectEmot(int indexFrom, int indexTo, AduQEmotData emot) {
        // A gift's flight carries its own target seat and emote back to FinishEffectEmot.
        toPosition = indexTo;
        emotData = emot;
        GameObject prefab = AssetManager.instance.LoadPrefab(emotData.emotPrefab);
        GameObject go = Instantiate(prefab);
        go.transform.ResetTransform(parentEffectEmot);

        //depends on the emot type
        if (emotData.emotType == EnumData.EmotType.Emot) {
            //show on each player avatar default 
            Vector3 pos = listPlayer[indexFrom].SetCurrentPlayerEmot().transform.position;
            Quaternion rot = listPlayer[indexFrom].SetCurrentPlayerEmot().transform.rotation;
            go.transform.position = pos;
            go.transform.rotation = rot;
        }
        else {
            //show flying effect
            go.transform.localPosition = listParentPlayer[indexFrom].transform.localPosition;

            go.GetComponent<AnimEffectEmot>().Init(listParentPlayer[toPosition].localPosition, toPosition, emotData);
        }
    }

    /// <summary>
    /// The parameters shadow the toPosition and emotData fields, so the values carried by the
    /// finishing effect are used even if a later ShowEffectEmot has overwritten the fields. The
    /// gift sprite goes on the target seat's item image: currentPlayerUI when that seat is the
    /// local player, otherPlayerUI otherwise.
    /// </summary>
    public void FinishEffectEmot(int toPosition, AduQEmotData emotData) {
        //only on gift
        if (emotData.emotType == EnumData.EmotType.Gift) {
            if (StaticData.playerId == listPlayer[toPosition].playerData.id) {
                //show the player item
                listPlayer[toPosition].currentPlayerUI.playerItem.sprite = AssetManager.instance.LoadSprite(emotData.emotSprite);
                listPlayer[toPosition].currentPlayerUI.playerItem.enabled = true;
            }
            else {
                listPlayer[toPosition].otherPlayerUI.playerItem.sprite = AssetManager.instance.LoadSprite(emotData.emotSprite);
                listPlayer[toPosition].otherPlayerUI.playerItem.enabled = true;
            }
        }
    }

    /// <summary>
    /// Hides the item image on both UI variants, because either one may hold a gift sprite.
    /// </summary>
    public void HideEffectEmot(int indexPlayer)  {
        listPlayer[indexPlayer].currentPlayerUI.playerItem.enabled = false;
        listPlayer[indexPlayer].otherPlayerUI.playerItem.enabled = false;
    }

    #endregion Emot

    #region PopUp

    /// <summary>
    /// seatNumber indexes listChat directly, so the chat anchors must follow seat order.
    /// </summary>
    public void ShowChat(int seatNumber, string msg, float delay) {
        listChat[seatNumber].Init(msg, delay);
    }

    /// <summary>
    /// Also switches the HUD lobby toggle on; HideExitTable switches it off again.
    /// </summary>
    public void ShowExitTable() {
        popUpFlag = PopUpType.ExitPopUp;
        hud.SetToggleLobbyOn();
        popUp.ShowExitTable();
    }

    public void HideExitTable() {
        popUpFlag = PopUpType.NotPopUp;
        hud.SetToggleLobbyOff();
        popUp.HideExitTable();
    }

    public void ShowRunningOutChips() {
        popUpFlag = PopUpType.RunningOutChipPopUp;
        popUp.ShowRunningOutChips();
    }

    public void HideRunningOutChips() {
        popUpFlag = PopUpType.NotPopUp;
        popUp.HideRunningOutChips();
    }

    /// <summary>
    /// isBandar selects the bandar buy-in pop-up and its own flag, so that Escape later calls
    /// HideBuyIn(true) for it.
    /// </summary>
    public void ShowBuyIn(bool isBandar = false) {
        if (isBandar) {
            Debug.Log("Show bandar buyin popup");
            popUpFlag = PopUpType.BuyInBandarPopUp;
            popUp.ShowBuyInBandar();
        }
        else {
            popUpFlag = PopUpType.BuyInPopUp;
            popUp.ShowBuyIn();
        }
    }

    public void HideBuyIn(bool isBandar = false) {
        if (isBandar) {
            popUpFlag = PopUpType.NotPopUp;
            popUp.HideBuyInBandar();
        }
        else {
            popUpFlag = PopUpType.NotPopUp;
            popUp.HideBuyIn();
        }
    }

    /// <summary>
    /// The flags mirror the buy-in pair, so Escape routes to HideBuyInWarning with the matching
    /// isBandar value.
    /// </summary>
    public void ShowBuyInWarning(bool isBandar = false) {
        if (isBandar) {
            popUpFlag = PopUpType.BuyInBandarWarningPopUp;
            popUp.ShowBuyInBandarWarning();
        }
        else {
            popUpFlag = PopUpType.BuyInWarningPopUp;
            popUp.ShowBuyInWarning();
        }
    }

    public void HideBuyInWarning(bool isBandar = false) {
        if (isBandar) {
            popUpFlag = PopUpType.NotPopUp;
            popUp.HideBuyInBandarWarning();
        }
        else {
            popUpFlag = PopUpType.NotPopUp;
            popUp.HideBuyInWarning();
        }
    }

    public void ShowSetting() {
        popUpFlag = PopUpType.SettingPopUp;
        popUp.ShowSetting();
    }

    public void HideSetting() {
        popUpFlag = PopUpType.NotPopUp;
        popUp.HideSetting();
    }

    /// <summary>
    /// Sets the flag to SettingPopUp rather than NotPopUp, so the next Escape runs HideSetting.
    /// </summary>
    public void HideProfile() {
        popUp.HideProfile();
        popUpFlag = PopUpType.SettingPopUp;
    }

    /// <summary>
    /// The table's history summary is hidden while the pop-up is open and shown again by
    /// HideHistory.
    /// </summary>
    public void ShowPopUpHistory()
    {
        popUpFlag = PopUpType.HistoryPopUp;
        table.SetVisibilityHistorySummary(false);
        popUp.ShowHistory();
    }

    public void HideHistory() {
        popUpFlag = PopUpType.NotPopUp;
        table.SetVisibilityHistorySummary(true);
        popUp.HideHistory();
    }

    public void ShowOptionEmotRound(int seatNumber, QQPlayerData data) {
        popUpFlag = PopUpType.EmoteRoundPopUp;
        popUp.ShowEmotRound(seatNumber, data);
    }

    public void HideOptionEmotRound() {
        popUpFlag = PopUpType.NotPopUp;
        popUp.HideEmotRound();
    }

    public void ShowOptionEmotRectangle() {
    }

    /// <summary>
    /// Returns the flag to EmoteRoundPopUp, so the next Escape closes the round emote options.
    /// </summary>
    public void HideOptionEmotRectangle() {
        popUp.HideEmotRectangle();
        popUpFlag = PopUpType.EmoteRoundPopUp;
    }

    /// <summary>
    /// Help does not set popUpFlag, so Escape while help is open acts on whichever pop-up was
    /// flagged before.
    /// </summary>
    public void ShowPopUpHelp() {
        popUp.ShowHelp();
    }

    public void HidePopUpHelp() {
        popUp.HideHelp();
    }

    #endregion PopUp
}

/*
 * Connects a card or dice table scene to the game server over Socket.IO and turns each server
 * event into calls on QQGameplaySystem and AduQSystem. Init registers one handler per event name
 * and OnDestroy removes the same set. Outgoing requests go through SendDataViaSocket, which stamps
 * each payload with the encrypted player, session, game, token, table and media fields. Replies
 * are usually AES-decrypted, parsed into QQGameData and QQGameStateData, and pushed to the
 * gameplay layer. Fields such as isGameRunning, isGoingToStandUp and isGoingToExit carry intent
 * across rounds, so a stand-up or exit asked for mid-round is sent only when the round ends or is
 * voided.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CasinoMiniJSON;
using UnityEngine.UI;
using UnitySocketIO.Events;
using UnityEngine.SceneManagement;

public class QQSocketManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the scene wakes and after it is
    /// torn down.
    /// </summary>
    public static QQSocketManager instance;

    /// <summary>
    /// Cleared in SeatSuccess; while it stays false, the restart handlers may show the
    /// running-out-of-chips prompt.
    /// </summary>
    [HideInInspector]
    public bool isBuyIn = false;

    private QQGameplaySystem qqGameplay;

    private SocketManager socketManager;

    /// <summary>
    /// Taken from server replies and sent with every request by AddBasicData. SocketClosed empties
    /// it, which lets SocketConnected tell a reconnect that must rejoin.
    /// </summary>
    private string gameId = string.Empty;
    private string gamePeriod = string.Empty;
    private string token = string.Empty;
    /// <summary>
    /// Seconds RequestRestartGame waits before it calls RestartGame; GetWaitTime puts back 3
    /// whenever the server sends 0.
    /// </summary>
    private int waitTime = 3;
    private int betTime = 15;
    /// <summary>
    /// Seat picked in ChooseSeat and sent by RequestSeat; SeatSuccess subtracts one from it to get
    /// the glow-effect index.
    /// </summary>
    private int chosenSeatPosition = 0;
    /// <summary>
    /// True while a round is in progress. When it is true, StandUp only records the request and
    /// StandUpSuccess defers removing the player.
    /// </summary>
    private bool isGameRunning = false;
    private bool isBlurCard = false;
    private bool isGoingToStandUp = false;
    private bool isGoingToExit = false;

    /// <summary>
    /// Stays false until a join or refresh reply arrives, so card reveals that come in before the
    /// table state is known are dropped.
    /// </summary>
    private bool isOkToRevealCard = false;

    /// <summary>
    /// Set when a bet is sent and cleared by either bet reply, so a player can have only one bet
    /// request waiting at a time.
    /// </summary>
    private bool isBlockBet = false;
    /// <summary>
    /// Latest roster from the seat, open, restart, calculate and stand-up replies;
    /// RequestRestartGame removes departed players from it before it decides whether to restart.
    /// </summary>
    private QQGameData newGameData = null;

    private int minBuyIn = 0;
    /// <summary>
    /// Multiplier on the table blind below which the low-chip prompt shows. SeatSuccess replaces it
    /// with the player or dealer warning ratio.
    /// </summary>
    private int buyInLimitMultiplier = 5;

    /// <summary>
    /// Ids of players whose stand-up succeeded during a running round; RequestRestartGame removes
    /// them from the table and then clears the list.
    /// </summary>
    private List<int> playersLeft = new List<int>();
    /// <summary>
    /// Highest reveal order already drawn. ResetRevealCounter sets it to -1 so the first card, with
    /// order 0, still passes.
    /// </summary>
    private int revealCardCounter = 0;

    private bool isSessionExpired = false;

    /// <summary>
    /// Overwritten by every GetGameData and GetGameStateData call, so UpdateCurrentGameDataAndState
    /// always pushes the most recently parsed snapshot.
    /// </summary>
    private QQGameData currentGameData;
    private QQGameStateData currentGameStateData;

    public string GameId
    {
        get { return gameId; }
    }

    public string GamePeriod
    {
        get { return gamePeriod; }
    }

    public bool IsGameRunning
    {
        get { return isGameRunning; }
    }

    public bool IsBlurCard
    {
        set { isBlurCard = value; }
        get { return isBlurCard; }
    }

    /// <summary>
    /// Registers the singleton before other components' Start methods can read it, and makes sure a
    /// selected table exists.
    /// </summary>
    void Awake()
    {
        instance = this;
        Application.runInBackground = true;

        // With no table chosen, a table record with fixed values is stored so later reads of
        // minBuyIn, blind and tableID find an object.
        if (StaticData.selectedTableData == null)
        {
            AduQTableData tableData = new AduQTableData();
            tableData.tableID = 1;
            tableData.blind = 1000;
            tableData.minBuyIn = 10000;
            tableData.tableName = "Table 1";
            tableData.dealerRatio = 20;
            tableData.dealerBuyIn = 200000;
            StaticData.selectedTableData = tableData;
        }

        qqGameplay = gameObject.GetComponent<QQGameplaySystem>();

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            ExternalListener.Instance.Init();
        }
    }

    /// <summary>
    /// SocketManager.instance is read here, not in Awake, so it must exist by Start; Init does
    /// nothing if it is null.
    /// </summary>
    private void Start()
    {
        socketManager = SocketManager.instance;

        Init();

        isGameRunning = false;
        isOkToRevealCard = false;
        isBlurCard = false;
        isBlockBet = false;

        // Read after Init, so it holds the selected table's minimum by the time RequestSeat clamps
        // a buy-in against it.
        minBuyIn = StaticData.selectedTableData.minBuyIn;

        AduQSystem.instance.StopTimer();
    }

    /// <summary>
    /// Binds every server event to its handler and then joins the game. Call it only once per
    /// SocketManager, because OnDestroy removes each handler just once.
    /// </summary>
    public void Init()
    {
        if (socketManager != null)
        {
            //QQ events
            socketManager.RegisterEvent("qq join game success", JoinGameSuccess);
            socketManager.RegisterEvent("qq join game fail", JoinGameFail);
            socketManager.RegisterEvent("qq seat success", SeatSuccess);
            socketManager.RegisterEvent("qq seat fail", SeatFail);
            socketManager.RegisterEvent("qq add buyin success", BuyInAdditionSuccess);
            socketManager.RegisterEvent("qq add buyin fail", BuyInAdditionFail);
            socketManager.RegisterEvent("qq standup success", StandUpSuccess);
            socketManager.RegisterEvent("qq standup fail", StandUpFail);
            socketManager.RegisterEvent("qq open game", OpenAduqGame);
            socketManager.RegisterEvent("qq close game", CloseGame);
            socketManager.RegisterEvent("qq void game", GameVoid);
            socketManager.RegisterEvent("qq history success", UpdateGameHistory);
            socketManager.RegisterEvent("qq restart success", RestartSuccess);
            socketManager.RegisterEvent("qq restart fail", RestartFail);
            socketManager.RegisterEvent("qq restart bandar success", RestartBandarBetSuccess);
            socketManager.RegisterEvent("qq restart bandar fail", RestartBandarBetFail);
            socketManager.RegisterEvent("qq place bet success", PlaceBetSuccess);
            socketManager.RegisterEvent("qq place bet fail", PlaceBetFail);
            socketManager.RegisterEvent("qq calculate bandar success", CalculateBandarBetSuccess);
            socketManager.RegisterEvent("qq calculate bandar fail", CalculateBandarBetFail);
            // The reveal event name is shared between variants. Dice zones parse two die faces and
            // other zones parse one card, so only one of the two handlers is bound.
            if(StaticData.selectedZoneData.gameType == EnumData.GameVariantType.Dice)
            {
                socketManager.RegisterEvent("qq reveal card success", RevealDiceSuccess);
            }
            else
            {
                socketManager.RegisterEvent("qq reveal card success", RevealCardSuccess);
            }
            socketManager.RegisterEvent("qq reveal card ended", RevealCardEnded);
            socketManager.RegisterEvent("qq bet counter", BetTimeUpdate);
            socketManager.RegisterEvent("qq bet close", BetTimeEnded);
            socketManager.RegisterEvent("qq send emoticon success", SendEmoticonSuccess);
            socketManager.RegisterEvent("qq send chat success", SendChatSuccess);
            socketManager.RegisterEvent("qq refresh", RefreshGame);
            // The connection open and close events drive rejoining: SocketClosed forgets the game
            // id, and SocketConnected joins again when it finds that id empty.
            socketManager.RegisterEvent("open", SocketConnected);
            socketManager.RegisterEvent("close", SocketClosed);

            JoinGame();
        }

        Application.runInBackground = true;
    }

    /// <summary>
    /// Removes exactly the handlers Init added, including the same variant-specific reveal handler,
    /// which is chosen by the same game-type test.
    /// </summary>
    void OnDestroy()
    {
        instance = null;

        if (socketManager != null)
        {
            socketManager.UnregisterEvent("qq join game success", JoinGameSuccess);
            socketManager.UnregisterEvent("qq join game fail", JoinGameFail);
            socketManager.UnregisterEvent("qq seat success", SeatSuccess);
            socketManager.UnregisterEvent("qq seat fail", SeatFail);
            socketManager.UnregisterEvent("qq add buyin success", BuyInAdditionSuccess);
            socketManager.UnregisterEvent("qq add buyin fail", BuyInAdditionFail);
            socketManager.UnregisterEvent("qq standup success", StandUpSuccess);
            socketManager.UnregisterEvent("qq standup fail", StandUpFail);
            socketManager.UnregisterEvent("qq restart success", RestartSuccess);
            socketManager.UnregisterEvent("qq restart fail", RestartFail);
            socketManager.UnregisterEvent("qq open game", OpenAduqGame);
            socketManager.UnregisterEvent("qq close game", CloseGame);
            socketManager.UnregisterEvent("qq void game", GameVoid);
            socketManager.UnregisterEvent("qq history success", UpdateGameHistory);
            socketManager.UnregisterEvent("qq restart bandar success", RestartBandarBetSuccess);
            socketManager.UnregisterEvent("qq restart bandar fail", RestartBandarBetFail);
            socketManager.UnregisterEvent("qq place bet success", PlaceBetSuccess);
            socketManager.UnregisterEvent("qq place bet fail", PlaceBetFail);
            socketManager.UnregisterEvent("qq calculate bandar success", CalculateBandarBetSuccess);
            socketManager.UnregisterEvent("qq calculate bandar fail", CalculateBandarBetFail);
            if (StaticData.selectedZoneData.gameType == EnumData.GameVariantType.Dice)
            {
                socketManager.UnregisterEvent("qq reveal card success", RevealDiceSuccess);
            }
            else
            {
                socketManager.UnregisterEvent("qq reveal card success", RevealCardSuccess);
            }
            socketManager.UnregisterEvent("qq reveal card ended", RevealCardEnded);
            socketManager.UnregisterEvent("qq bet counter", BetTimeUpdate);
            socketManager.UnregisterEvent("qq bet close", BetTimeEnded);
            socketManager.UnregisterEvent("qq send emoticon success", SendEmoticonSuccess);
            socketManager.UnregisterEvent("qq send chat success", SendChatSuccess);
            socketManager.UnregisterEvent("qq refresh", RefreshGame);
            socketManager.UnregisterEvent("open", SocketConnected);
            socketManager.UnregisterEvent("close", SocketClosed);
        }

        GlobalSystem.instance.RemoveSocketConnection();
    }

    /// <summary>
    /// Writes the identity fields into the caller's dictionary, overwriting any keys with the same
    /// names. Each value is converted to a string and AES-encrypted.
    /// </summary>
    private void AddBasicData(Dictionary<string, string> data)
    {
        data["playerId"] = AES.Encrypt(StaticData.playerId.ToString());
        data["sessionId"] = AES.Encrypt(StaticData.sessionId);
        data["gameId"] = AES.Encrypt(gameId);
        data["token"] = AES.Encrypt(token);
        data["tableId"] = AES.Encrypt(StaticData.selectedTableData.tableID.ToString());
        data["media"] = AES.Encrypt(NetworkUtility.GetMedia());
    }

    /// <summary>
    /// Changes the passed dictionary in place by adding the basic fields before it is wrapped in a
    /// JSONObject and emitted.
    /// </summary>
    private void SendDataViaSocket(string eventName, Dictionary<string, string> data)
    {
        AddBasicData(data);
        socketManager.EmitEvent(eventName, new JSONObject(data));
    }

    #region Socket Protocol
    private void GetToken(Dictionary<string, object> jsonData)
    {
        token = GLXJSONUtility.GetString(jsonData, "token");
    }

    private string GetGameId(Dictionary<string, object> jsonData, string gameIdTag)
    {
        return GLXJSONUtility.GetString(jsonData, gameIdTag);
    }

    /// <summary>
    /// Keeps the previous id when the reply has no id or an empty one under the given tag, so
    /// partial replies don't erase the current game.
    /// </summary>
    private void SaveGameId(Dictionary<string, object> jsonData, string gameIdTag = "gameId")
    {
        string tempId = GetGameId(jsonData, gameIdTag);
        if (!string.IsNullOrEmpty(tempId))
        {
            gameId = tempId;
        }
    }

    /// <summary>
    /// Returns true whatever the payload holds, so the early returns guarded by it in the handlers
    /// never run.
    /// </summary>
    private bool isValidGameId(Dictionary<string, object> jsonData, string gameIdTag = "gameId")
    {
        return true;
    }
    /// <summary>
    /// A reply of 0 for waitTime falls back to 3 seconds, so the restart delay is never zero.
    /// </summary>
    private void GetWaitTime(Dictionary<string, object> jsonData)
    {
        waitTime = GLXJSONUtility.GetInt(jsonData, "waitTime");
        if(waitTime == 0)
        {
            waitTime = 3;
        }
    }

    /// <summary>
    /// A reply of 0 for betTime falls back to 15 seconds before it is passed to RestartBandarGame.
    /// </summary>
    private void GetBetTime(Dictionary<string, object> jsonData)
    {
        betTime = GLXJSONUtility.GetInt(jsonData, "betTime");
        if (betTime == 0)
        {
            betTime = 15;
        }
    }

    private void GetGamePeriod(Dictionary<string, object> jsonData)
    {
        gamePeriod = GLXJSONUtility.GetString(jsonData, "gamePeriod");
    }

    /// <summary>
    /// Builds the roster from gameDetail. It keeps only seated entries (seatNumber above 0), drops
    /// a repeated player id after its first entry, and sorts by seat. For example, seats 3, 0, 1
    /// and a second entry for seat 3's id give seats 1, 3.
    /// </summary>
    private QQGameData GetGameData(Dictionary<string, object> jsonData)
    {
        QQGameData gameData = new QQGameData();
        gameData.status = (EnumData.GameStatusType)GLXJSONUtility.GetInt(jsonData, "gameStatus");
        gameData.tableState = (EnumData.TableState)GLXJSONUtility.GetInt(jsonData, "tableState");
        gameData.blind = GLXJSONUtility.GetInt(jsonData, "blind");

        List<QQPlayerData> listPlayer = new List<QQPlayerData>();
        // The indexer throws if gameDetail is absent, so every payload passed in must carry that
        // list.
        List<object> listPlayerData = jsonData["gameDetail"] as List<object>;
        for (int i = 0; i < listPlayerData.Count; i++)
        {
            Dictionary<string, object> playerData = listPlayerData[i] as Dictionary<string, object>;
            QQPlayerData qqPlayerData = new QQPlayerData(playerData);
            if (qqPlayerData.seatNumber > 0 && listPlayer.Find(x => x.id == qqPlayerData.id) == null)
            {
                listPlayer.Add(qqPlayerData);
            }
        }

        listPlayer.Sort((x, y) => x.seatNumber - y.seatNumber);
        gameData.listPlayer = listPlayer;
        currentGameData = gameData;
        return gameData;
    }

    /// <summary>
    /// Reads arrPlayer, winner, pot and gameFee. Each arrPlayer entry nests its data under player,
    /// and card ids are kept as strings.
    /// </summary>
    private QQGameStateData GetGameStateData(Dictionary<string, object> jsonData)
    {
        QQGameStateData gameState = new QQGameStateData();
        List<object> listPlayerHand = jsonData["arrPlayer"] as List<object>;
        for (int i = 0; i < listPlayerHand.Count; i++)
        {
            Dictionary<string, object> playerHandData = listPlayerHand[i] as Dictionary<string, object>;
            Dictionary<string, object> playerData = playerHandData["player"] as Dictionary<string, object>;
            QQPlayerHandData handData = new QQPlayerHandData();
            handData.playerId = GLXJSONUtility.GetInt(playerData, "playerId");
            handData.point = GLXJSONUtility.GetInt(playerData, "point");
            handData.position = GLXJSONUtility.GetInt(playerData, "seatPosition");
            handData.displayType = (EnumData.HistoryDetailDisplayType)GLXJSONUtility.GetInt(playerData, "displayType");

            List<object> listCardId = playerData["card"] as List<object>;
            for (int j = 0; j < listCardId.Count; j++)
            {
                handData.listCardId.Add(listCardId[j].ToString());
            }
            gameState.listPlayerHand.Add(handData);
        }
        // Hands are ordered by seatPosition, which matches the seat order GetGameData gives the
        // roster.
        gameState.listPlayerHand.Sort((x, y) => x.position - y.position);

        // Pot and fee come as floats and are floored, so a pot of 1234.9 is stored as 1234.
        gameState.totalPot = Mathf.FloorToInt(GLXJSONUtility.GetFloat(jsonData, "pot"));
        gameState.gameFee = Mathf.FloorToInt(GLXJSONUtility.GetFloat(jsonData, "gameFee"));

        List<object> listWinner = jsonData["winner"] as List<object>;
        for (int i = 0; i < listWinner.Count; i++)
        {
            Dictionary<string, object> winner = listWinner[i] as Dictionary<string, object>;
            QQWinnerData winnerData = new QQWinnerData();
            winnerData.playerId = GLXJSONUtility.GetInt(winner, "winnerId");
            winnerData.winValue = Mathf.FloorToInt(GLXJSONUtility.GetFloat(winner, "pot"));
            winnerData.rawWinValue = Mathf.FloorToInt(GLXJSONUtility.GetFloat(winner, "rawPot"));
            gameState.listWinner.Add(winnerData);
        }
        currentGameStateData = gameState;
        return gameState;
    }

    /// <summary>
    /// Parses raw JSON text, not a decrypted reply, and returns entries sorted by ascending
    /// historyId.
    /// </summary>
    private List<HistoryData> GetHistoryData(string jsonText)
    {
        List<HistoryData> listHistory = new List<HistoryData>();
        Dictionary<string, object> jsonData = Json.Deserialize(jsonText) as Dictionary<string, object>;
        List<object> listHistoryData = jsonData["history"] as List<object>;
        for (int i = 0; i < listHistoryData.Count; i++)
        {
            Dictionary<string, object> historyData = listHistoryData[i] as Dictionary<string, object>;
            HistoryData data = new HistoryData(historyData);
            listHistory.Add(data);
        }

        listHistory.Sort((x,y) => x.historyId.CompareTo(y.historyId));
        return listHistory;
    }

    /// <summary>
    /// Pushes whatever GetGameData and GetGameStateData parsed last. RevealCardEnded and
    /// BetTimeEnded also refresh that cache.
    /// </summary>
    public void UpdateCurrentGameDataAndState()
    {
        qqGameplay.UpdateTableState(currentGameData, currentGameStateData);
    }

    /// <summary>
    /// Undoes a settled round's payout for display. It applies only when there are winners and the
    /// status is Active. Each winner loses their winValue, and each player with a hand gets one
    /// blind back. For example, chip 5000, win 2000 and blind 1000 give 4000.
    /// </summary>
    private void RevertPlayerChip(QQGameData gameData, QQGameStateData gameState)
    {
        if(gameState.listWinner != null && gameState.listWinner.Count > 0 && gameData.status == EnumData.GameStatusType.Active)
        {
            int blind = StaticData.selectedTableData.blind;
            for(int i = 0; i < gameData.listPlayer.Count; i++)
            {
                int id = gameData.listPlayer[i].id;
                int chip = gameData.listPlayer[i].chip;
                QQWinnerData playerWinnerData = gameState.listWinner.Find(x => x.playerId == id);
                if(playerWinnerData != null)
                {
                    chip -= playerWinnerData.winValue;
                }

                QQPlayerHandData playerHandData = gameState.listPlayerHand.Find(x => x.playerId == id);
                if(playerHandData != null)
                {
                    chip += blind;
                }
                gameData.listPlayer[i].chip = chip;
            }
        }
    }

    /// <summary>
    /// Rejoins only when no game id is held, which is the case after SocketClosed or before the
    /// first join.
    /// </summary>
    private void SocketConnected(SocketIOEvent e)
    {
        if (string.IsNullOrEmpty(gameId))
        {
            JoinGame();
        }
    }

    private void SocketClosed(SocketIOEvent e)
    {
        gameId = string.Empty;
    }

    /// <summary>
    /// Cancels a restart scheduled by RequestRestartGame and stops the HUD countdown.
    /// </summary>
    private void StopGameTimer()
    {
        CancelInvoke("RestartGame");
        AduQSystem.instance.StopTimer();
    }

    /// <summary>
    /// Polled by InvokeRepeating from JoinGame. Once connected, it stops its own polling and calls
    /// JoinGame again.
    /// </summary>
    private void CheckSocketStatus()
    {
        if(socketManager.IsConnected == true)
        {
            CancelInvoke("CheckSocketStatus");
            JoinGame();
        }
    }

    /// <summary>
    /// When the socket is down, it starts a connection and polls every 0.5 s instead of emitting.
    /// The join request is sent from the retry once the socket is up.
    /// </summary>
    public void JoinGame()
    {
        if (!socketManager.IsConnected)
        {
            socketManager.ConnectSocket();
            InvokeRepeating("CheckSocketStatus", 0.5f, 0.5f);
            return;
        }

        // The overlay and loading indicator stay up until JoinGameSuccess or RefreshGame hides
        // them.
        GlobalSystem.instance.ShowPopUpOverlay();
        GlobalSystem.instance.ShowMiniLoading();

        Dictionary<string, string> data = new Dictionary<string, string>();
        SendDataViaSocket("qq join game", data);
    }

    /// <summary>
    /// The token and game id are stored before anything else, because every later request sends
    /// them through AddBasicData.
    /// </summary>
    private void JoinGameSuccess(SocketIOEvent e)
    {
        isOkToRevealCard = true;

        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        GetToken(jsonData);
        SaveGameId(jsonData, "gameId");
        GetWaitTime(jsonData);
        GetGamePeriod(jsonData);
        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        qqGameplay.ProcessGameData(gameData);
        AduQSystem.instance.UpdateTablePot(gameData.pot);

        ResetRevealCounter();

        RegisterSession();
        AduQSystem.instance.StopTimer();
        AduQSystem.instance.UpdateHUDPeriod(gamePeriod);

        GlobalSystem.instance.HideMiniLoading();
        GlobalSystem.instance.HidePopUpOverlay();

        qqGameplay.UpdateTableState(gameData, gameState);
        // A round counts as running when the table state is at least Wait and below Play in the
        // enum's order.
        if (gameData.tableState >= EnumData.TableState.Wait && gameData.tableState < EnumData.TableState.Play)
        {
            isGameRunning = true;
        }
        else
        {
            isGameRunning = false;
        }

        // Checks the session every 5 seconds from now on. CheckSessionCallback stops this on a
        // session error.
        InvokeRepeating("CheckSession", 5f, 5f);
    }

    /// <summary>
    /// On a failed join, the session is registered, an exit is sent and JoinGame retries after 1.5
    /// s.
    /// </summary>
    private void JoinGameFail(SocketIOEvent e)
    {
        RegisterSession();
        EmergancyExit();
    }

    private void ResetRevealCounter()
    {
        revealCardCounter = -1;
    }

    /// <summary>
    /// Draws one revealed card, skipping any whose reveal order is not above the last one drawn.
    /// Spread style orders by card then seat, and otherwise by seat then card. With 4 players, card
    /// 1 at seat 2 gives 1*4+2=6. With 2 cards per hand, seat 2 card 1 gives 2*2+1=5.
    /// </summary>
    public void RevealCardSuccess(SocketIOEvent e)
    {
        if(isOkToRevealCard == false)
        {
            return;
        }

        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if(isValidGameId(jsonData) == false)
        {
            return;
        }

        isBlurCard = true;
        int cardId = GLXJSONUtility.GetInt(jsonData, "cardId");
        int cardIndex = GLXJSONUtility.GetInt(jsonData, "cardIndex");
        int seatPos = GLXJSONUtility.GetInt(jsonData, "seatPosition");

        int revealCounter = 0;
        if(StaticData.revealCardSytle == EnumData.RevealCardStyle.SpreadPlayer)
        {
            revealCounter = cardIndex * AduQSystem.instance.listPlayer.Count + seatPos;
        }
        else
        {
            revealCounter = seatPos * StaticData.cardCount + cardIndex;
        }

        if(revealCounter <= revealCardCounter)
        {
            return;
        }

        revealCardCounter = revealCounter;


        qqGameplay.SetCardImage(seatPos, cardIndex, cardId);
    }

    /// <summary>
    /// The dice variant applies no order check or reveal gate. Each reply sets both die faces for
    /// the seat directly.
    /// </summary>
    public void RevealDiceSuccess(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        isBlurCard = true;
        int cardId1 = GLXJSONUtility.GetInt(jsonData, "cardId1");
        int cardId2 = GLXJSONUtility.GetInt(jsonData, "cardId2");
        int seatPos = GLXJSONUtility.GetInt(jsonData, "seatPosition");

        qqGameplay.SetDiceImage(seatPos, cardId1, cardId2);
    }

    /// <summary>
    /// Parses only for the side effect: GetGameData and GetGameStateData refresh the cached
    /// snapshot used by UpdateCurrentGameDataAndState.
    /// </summary>
    private void RevealCardEnded(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);
    }

    /// <summary>
    /// Compares the player's current balance, not table chips, with the table minimum; equal counts
    /// as allowed.
    /// </summary>
    private bool IsAllowedToBuyIn()
    {
        if (AduQSystem.instance.CurrentPlayerBalance >= StaticData.selectedTableData.minBuyIn)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The payload is parsed without AES.Decrypt. In bandar zones, each tick also drives the
    /// betting session with the remaining time.
    /// </summary>
    private void BetTimeUpdate(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(e.data.ToString()) as Dictionary<string, object>;
        if (isValidGameId(jsonData) == false)
        {
            return;
        }

        int counter = GLXJSONUtility.GetInt(jsonData, "timeCounter");

        AduQSystem.instance.SetTimer(counter);

        // bet activated
        if (StaticData.selectedZoneData.isBandar)
        {
            QQGameplaySystem.instance.ActivateBetSession(counter);
        }
    }

    /// <summary>
    /// At bet close, the table is redrawn from the attached game data and state.
    /// </summary>
    private void BetTimeEnded(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        qqGameplay.UpdateTableState(gameData, gameState);
    }

    /// <summary>
    /// All four ids are sent as encrypted strings; the gift appears only when the server echoes it
    /// back through SendEmoticonSuccess.
    /// </summary>
    public void SendEmoticon(int fromPlayerId, int toPlayerId, int emoticonId, int emoticonType)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        data["fromPlayerId"] = AES.Encrypt(fromPlayerId.ToString());
        data["toPlayerId"] = AES.Encrypt(toPlayerId.ToString());
        data["emoticonId"] = AES.Encrypt(emoticonId.ToString());
        data["emoticonType"] = AES.Encrypt(emoticonType.ToString());
        SendDataViaSocket("qq send emoticon", data);
    }

    public void SendEmoticonSuccess(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if (isValidGameId(jsonData) == false)
        {
            return;
        }
        int fromPlayerId = GLXJSONUtility.GetInt(jsonData, "fromPlayerId");
        int toPlayerId = GLXJSONUtility.GetInt(jsonData, "toPlayerId");
        int emoticonId = GLXJSONUtility.GetInt(jsonData, "emoticonId");
        int emoticonType = GLXJSONUtility.GetInt(jsonData, "emoticonType");

        QQGameplaySystem.instance.SendEmoticonGift(fromPlayerId, toPlayerId, emoticonId, emoticonType);
    }

    /// <summary>
    /// Messages that are empty or only whitespace are not sent. A null message throws on Trim.
    /// </summary>
    public void SendChat(int playerIndex, string chatMessage)
    {
        if (!(string.IsNullOrEmpty(chatMessage.Trim())))
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            data["playerIndex"] = AES.Encrypt(playerIndex.ToString());
            data["chatMessage"] = AES.Encrypt(chatMessage);
            SendDataViaSocket("qq send chat", data);
        }
    }

    public void SendChatSuccess(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if (isValidGameId(jsonData) == false)
        {
            return;
        }
        int playerIndex = GLXJSONUtility.GetInt(jsonData, "playerIndex");
        string chatMessage = GLXJSONUtility.GetString(jsonData, "chatMessage");

        AduQSystem.instance.ShowChat(playerIndex, chatMessage, StaticData.chatDelay);
    }

    /// <summary>
    /// Only records the seat and opens the buy-in panel. Nothing is sent until RequestSeat, and
    /// nothing opens if the player's chips are below the table minimum.
    /// </summary>
    public void ChooseSeat(int seatNumber)
    {
        chosenSeatPosition = seatNumber;

        // The buy-in panel opens when the chips reach the table minimum.
        if (StaticData.playerData.chip >= StaticData.selectedTableData.minBuyIn)
        {
            if(StaticData.selectedZoneData.isBandar == false)
            {
                AduQSystem.instance.ShowBuyIn(false);
            }
            else
            {
                AduQSystem.instance.ShowBuyIn(true);
            }
        }
    }

    /// <summary>
    /// Raises the buy-in to the table minimum. For example, the default 0 becomes 10000 with the
    /// default table. Bandar zones use a separate seat event.
    /// </summary>
    public void RequestSeat(int buyIn = 0)
    {
        if (buyIn < minBuyIn)
        {
            buyIn = minBuyIn;
        }

        if (StaticData.selectedZoneData.isBandar == false)
        {
            AduQSystem.instance.HideBuyIn(false);
        }
        else
        {
            AduQSystem.instance.HideBuyIn(true);
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data["position"] = AES.Encrypt(chosenSeatPosition.ToString());
        data["buyIn"] = AES.Encrypt(buyIn.ToString());

        // SendDataViaSocket adds the same basic fields again, so this call changes nothing in what
        // is sent.
        AddBasicData(data);
        if (StaticData.selectedZoneData.isBandar == false)
        {
            SendDataViaSocket("qq seat", data);
        }
        else
        {
            SendDataViaSocket("qq seat bandar", data);
        }
    }

    /// <summary>
    /// After the seat is confirmed, the roster is stored for the next restart and the low-chip
    /// multiplier is chosen by whether this player is a dealer.
    /// </summary>
    private void SeatSuccess(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        QQGameData gameData = GetGameData(jsonData);

        qqGameplay.ProcessGameData(gameData);
        AduQSystem.instance.AnimateGlowEffect(chosenSeatPosition - 1);
        newGameData = gameData;


        QQGameStateData gameState = GetGameStateData(jsonData);
        qqGameplay.UpdateTableState(gameData, gameState);

        isBuyIn = false;
        QQPlayerData playerData = gameData.listPlayer.Find(x => x.id == StaticData.playerId);
        if(playerData != null)
        {
            if(playerData.dealerType == EnumData.DealerType.NotDealer)
            {
                buyInLimitMultiplier = StaticData.playerChipRatioWarning;
            }
            else
            {
                buyInLimitMultiplier = StaticData.dealerChipRatioWarning;
            }
        }
    }

    private void SeatFail(SocketIOEvent e)
    {
    }

    /// <summary>
    /// Sends the amount unchanged, with no clamp to the table minimum. Only the success reply
    /// updates the displayed buy-in and chips.
    /// </summary>
    public void AddBuyIn(int buyin)
    {
        if (StaticData.selectedZoneData.isBandar == false)
        {
            AduQSystem.instance.HideBuyIn(false);
        }
        else
        {
            AduQSystem.instance.HideBuyIn(true);
        }
        Dictionary<string, string> data = new Dictionary<string, string>();

        data["buyin"] = AES.Encrypt(buyin.ToString());

        AddBasicData(data);
        SendDataViaSocket("qq add buyin", data);
    }

    private void BuyInAdditionSuccess(SocketIOEvent e)
    {
        qqGameplay.UpdatePlayBuyInAndTotalChip();
    }

    private void BuyInAdditionFail(SocketIOEvent e)
    {

    }

    /// <summary>
    /// Starts a new round from an unencrypted payload. Chips and cards are cleared, the betting
    /// preparation starts, and then the new roster and game id are stored.
    /// </summary>
    private void OpenAduqGame(SocketIOEvent e)
    {
        isGameRunning = true;
        isBlurCard = false;

        AduQSystem.instance.RemoveWinningChip();
        AduQSystem.instance.SetResetCard();

        Dictionary<string, object> jsonData = Json.Deserialize(e.data.ToString()) as Dictionary<string, object>;

        int bettingTime = GLXJSONUtility.GetInt(jsonData, "betTime");
        StaticData.minTimeToJoin = GLXJSONUtility.GetInt(jsonData, "minBetTimeToJoin");
        qqGameplay.PrepareAduQGame(bettingTime);

        AduQSystem.instance.RemoveWinningChip();

        QQGameData gameData = GetGameData(jsonData);
        newGameData = gameData;


        QQGameStateData gameState = GetGameStateData(jsonData);

        qqGameplay.ProcessGameData(newGameData);
        SaveGameId(jsonData);
        GetGamePeriod(jsonData);
        qqGameplay.UpdateTableState(gameData, gameState);
    }

    /// <summary>
    /// A server-side close forces the exit path, which skips stand-up and results.
    /// </summary>
    private void CloseGame(SocketIOEvent e)
    {
        isGoingToExit = true;
        isGoingToStandUp = true;
        isGameRunning = false;
        isBlurCard = false;
        ExitTableNoResult();
    }

    /// <summary>
    /// Resets cards and bets, removes blur from every player slot, and redraws chips from the void
    /// payload. isGameRunning is cleared first so a pending stand-up goes out at once.
    /// </summary>
    public void GameVoid(SocketIOEvent e)
    {
        Debug.Log("Void game " + e.data);

        isGameRunning = false;
        AduQSystem.instance.SetResetCard();
        AduQSystem.instance.HideAllCurrentBet();

        for(int i = 0; i < AduQSystem.instance.listParentPlayer.Count; i++)
        {
            AduQSystem.instance.SetBlurCard(i, false);
        }

        Dictionary<string, object> jsonData = Json.Deserialize(e.data.ToString()) as Dictionary<string, object>;
        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        float voidNotifTime = GLXJSONUtility.GetFloat(jsonData, "voidNotificationStayTime");

        qqGameplay.ProcessGameData(gameData);

        qqGameplay.RedisplayPlayerChip();
        qqGameplay.ShowVoidGameNotification(voidNotifTime);

        // Stand-up takes priority. When exit is also pending, StandUpSuccess calls ExitTable after
        // the player is off the seat.
        if (isGoingToStandUp)
        {
            StandUp(true);
        }
        else if (isGoingToExit)
        {
            ExitTable();
        }

        qqGameplay.UpdateTableState(gameData, gameState);
    }

    /// <summary>
    /// History arrives unencrypted, and GetHistoryData parses the raw text.
    /// </summary>
    public void UpdateGameHistory(SocketIOEvent e)
    {
        List<HistoryData> listHistory = GetHistoryData(e.data.ToString());

        qqGameplay.UpdateHistoryList(listHistory);
    }

    public void RequestRefresh()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddBasicData(data);
        SendDataViaSocket("qq refresh", data);
    }

    /// <summary>
    /// Follows the same steps as JoinGameSuccess, except that it doesn't start another
    /// session-check repeat.
    /// </summary>
    private void RefreshGame(SocketIOEvent e)
    {
        isOkToRevealCard = true;

        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        GetToken(jsonData);
        SaveGameId(jsonData);
        GetWaitTime(jsonData);
        GetGamePeriod(jsonData);
        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        qqGameplay.ProcessGameData(gameData);
        AduQSystem.instance.UpdateTablePot(gameData.pot);

        ResetRevealCounter();

        RegisterSession();
        AduQSystem.instance.StopTimer();
        AduQSystem.instance.UpdateHUDPeriod(gamePeriod);

        GlobalSystem.instance.HideMiniLoading();
        GlobalSystem.instance.HidePopUpOverlay();

        qqGameplay.UpdateTableState(gameData, gameState);
        if (gameData.tableState >= EnumData.TableState.Wait && gameData.tableState < EnumData.TableState.Play)
        {
            isGameRunning = true;
        }
        else
        {
            isGameRunning = false;
        }
    }

    /// <summary>
    /// Called at round end. It checks the session and then sends any stand-up that was deferred
    /// while the round ran.
    /// </summary>
    public void PrepareToRestartGame()
    {
        CheckSession();

        if (isGoingToStandUp == true)
        {
            SendStandUpRequest();
        }
    }

    /// <summary>
    /// Removes players who left mid-round from the seats and from newGameData, then restarts after
    /// waitTime seconds only if two or more players remain and, in bandar zones, one of them is a
    /// dealer.
    /// </summary>
    public void RequestRestartGame()
    {
        AduQSystem.instance.HidePlayerWin();
        AduQSystem.instance.UpdateTablePot(0);

        for (int i = 0; i < playersLeft.Count; i++)
        {
            qqGameplay.PlayerStandUp(playersLeft[i]);

            // playersLeft[i] is read inside the lambda, which runs within FindIndex before i
            // changes.
            int iTemp = newGameData.listPlayer.FindIndex(x => x.id == playersLeft[i]);
            if(iTemp >= 0)
            {
                newGameData.listPlayer.RemoveAt(iTemp);
            }
        }
        playersLeft.Clear();

        isGameRunning = false;

        if(newGameData != null && newGameData.listPlayer.Count >= 2)
        {
            bool isRestart = false;
            if (StaticData.selectedZoneData.isBandar == false)
            {
                isRestart = true;
            }
            else
            {
                QQPlayerData bandar = newGameData.listPlayer.Find(x => x.dealerType != EnumData.DealerType.NotDealer);
                if(bandar != null)
                {
                    isRestart = true;
                }
            }

            if(isRestart == true)
            {
                qqGameplay.ProcessGameData(newGameData);
                
                Invoke("RestartGame", waitTime);
                AduQSystem.instance.StopTimer();
                return;
            }
        }
        AduQSystem.instance.StopTimer();
        
    }

    /// <summary>
    /// Live zones send no restart request here, but the win display and emoticon effects are still
    /// cleared.
    /// </summary>
    public void RestartGame()
    {
        isGameRunning = false;

        AduQSystem.instance.HidePlayerWin();

        CancelInvoke("RestartGame");

        Dictionary<string, string> data = new Dictionary<string, string>();
        AddBasicData(data);

        bool canRestart = !(StaticData.selectedZoneData.isLive);

        if (canRestart)
        {
            if (StaticData.selectedZoneData.isBandar == false)
            {
                SendDataViaSocket("qq restart", data);
            }
            else
            {
                SendDataViaSocket("qq restart bandar bet", data);
            }
        }

        for(int i = 0; i < AduQSystem.instance.listPlayer.Count; i++)
        {
            AduQSystem.instance.HideEffectEmot(i);
        }
    }

    /// <summary>
    /// The running-out prompt needs all of these: no buy-in in progress, a balance at least the
    /// table minimum, and chips at or below blind times the multiplier. For example, blind 1000 and
    /// multiplier 5 trigger at 5000 chips or fewer.
    /// </summary>
    private void RestartSuccess(SocketIOEvent e)
    {
        ResetRevealCounter();
        isGameRunning = true;
        isBlurCard = true;

        AduQSystem.instance.HidePlayerWin();

        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if (isValidGameId(jsonData, "oldGameId") == false)
        {
            return;
        }

        AduQSystem.instance.RemoveWinningChip();

        CancelInvoke("RestartGame");
        GetToken(jsonData);
        SaveGameId(jsonData);
        GetWaitTime(jsonData);
        GetGamePeriod(jsonData);

        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        newGameData = gameData;

        qqGameplay.ProcessGameData(newGameData);
        qqGameplay.UpdateGameState(gameState);
        qqGameplay.UpdateTableState(gameData, gameState);

        QQPlayerData playerData = gameData.listPlayer.Find(x => x.id == StaticData.playerId);
        if(playerData != null)
        {
            AduQSystem.instance.ShowConfirmBet(false, playerData.blind);

            if (isBuyIn == false && IsAllowedToBuyIn() == true && playerData.chip <= StaticData.selectedTableData.blind * buyInLimitMultiplier)
            {
                AduQSystem.instance.ShowRunningOutChips();
            }
        }

        qqGameplay.EndAduQPreparation();

        AduQSystem.instance.StopTimer();
        AduQSystem.instance.UpdateHUDPeriod(gamePeriod);
    }

    private void RestartFail(SocketIOEvent e)
    {
        Debug.Log("Restart Fail " + e.data);
    }

    /// <summary>
    /// Restarts a bandar round. The previous roster is kept as oldGameData so RestartBandarGame can
    /// compare it with the new one, using the betTime read from this reply.
    /// </summary>
    public void RestartBandarBetSuccess(SocketIOEvent e)
    {
        ResetRevealCounter();

        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if (isValidGameId(jsonData, "oldGameId") == false)
        {
            return;
        }
        isGameRunning = true;
        isBlurCard = false;

        CancelInvoke("RestartGame");

        AduQSystem.instance.RemoveWinningChip();
        AduQSystem.instance.SetResetCard();

        QQGameplaySystem.instance.CancelCalculate();
        QQGameplaySystem.instance.StopBetTimer();
        AduQSystem.instance.StopTimer();
        AduQSystem.instance.HideAllWaiting();

        GetToken(jsonData);
        SaveGameId(jsonData);
        GetWaitTime(jsonData);
        GetBetTime(jsonData);
        GetGamePeriod(jsonData);
        StaticData.minTimeToJoin = GLXJSONUtility.GetInt(jsonData, "minBetTimeToJoin");

        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        QQGameData oldGameData = newGameData;

        newGameData = gameData;

        qqGameplay.ProcessGameData(newGameData);
        qqGameplay.RestartBandarGame(oldGameData, newGameData, betTime);
        qqGameplay.UpdateTableState(gameData, gameState);

        QQPlayerData playerData = gameData.listPlayer.Find(x => x.id == StaticData.playerId);
        if (playerData != null && isBuyIn == false && IsAllowedToBuyIn() == true && playerData.chip <= StaticData.selectedTableData.blind * buyInLimitMultiplier)
        {
            AduQSystem.instance.ShowRunningOutChips();
        }
    }

    public void RestartBandarBetFail(SocketIOEvent e)
    {
        Debug.Log("Restart bet fail " + e.data);
    }

    /// <summary>
    /// Blocks repeat bets until PlaceBetSuccess or PlaceBetFail clears isBlockBet. If neither reply
    /// arrives, betting stays blocked.
    /// </summary>
    public void PlaceBet(int blind)
    {
        if(isBlockBet)
        {
            return;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data["blind"] = AES.Encrypt(blind.ToString());

        SendDataViaSocket("qq place bet", data);
        isBlockBet = true;
    }

    public void PlaceBetSuccess(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if (isValidGameId(jsonData) == false)
        {
            return;
        }
        isBlockBet = false;
        int playerId = GLXJSONUtility.GetInt(jsonData, "playerId");
        QQGameplaySystem.instance.UpdatePlayerBet(playerId, GLXJSONUtility.GetInt(jsonData, "blind"));
    }

    public void PlaceBetFail(SocketIOEvent e)
    {
        Debug.Log("Bet fail " + e.data);
        isBlockBet = false;
    }

    public void CalculateBandarBet()
    {
        QQGameplaySystem.instance.StopBetTimer();
    }

    /// <summary>
    /// Cancels any pending CalculateBandarBet invocation before the reply is parsed, so the bet
    /// timer isn't stopped a second time.
    /// </summary>
    public void CalculateBandarBetSuccess(SocketIOEvent e)
    {
        CancelInvoke("CalculateBandarBet");
        qqGameplay.CancelCalculate();

        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        if (isValidGameId(jsonData) == false)
        {
            return;
        }

        isBlurCard = true;
        isGameRunning = true;
        GetToken(jsonData);
        GetGamePeriod(jsonData);
        QQGameData gameData = GetGameData(jsonData);

        newGameData = gameData;
        qqGameplay.ProcessGameData(newGameData);

        QQGameStateData gameState = GetGameStateData(jsonData);
        qqGameplay.UpdateGameState(gameState);

        QQGameplaySystem.instance.UpdateDefaultBet(gameData);
        QQGameplaySystem.instance.StopBetTimer();
        AduQSystem.instance.StopTimer();
        AduQSystem.instance.HideAllWaiting();
        AduQSystem.instance.UpdateHUDPeriod(gamePeriod);
        qqGameplay.UpdateTableState(gameData, gameState);
    }

    public void CalculateBandarBetFail(SocketIOEvent e)
    {
        Debug.Log("Calculate fail " + e.data);
    }

    /// <summary>
    /// While a round runs, it only records the request. PrepareToRestartGame or GameVoid sends it
    /// later. Passing false cancels a deferred stand-up.
    /// </summary>
    public void StandUp(bool isStandUp)
    {
        isGoingToStandUp = isStandUp;

        if (isGameRunning == false && isGoingToStandUp == true)
        {
            SendStandUpRequest();
        }
    }

    private void SendStandUpRequest()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddBasicData(data);
        SendDataViaSocket("qq standup", data);
    }

    /// <summary>
    /// A player leaving while the round is idle is removed from the table at once. During a round,
    /// the id stays in playersLeft until RequestRestartGame handles it.
    /// </summary>
    private void StandUpSuccess(SocketIOEvent e)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(AES.Decrypt(e.data.ToString())) as Dictionary<string, object>;
        int playerId = GLXJSONUtility.GetInt(jsonData, "playerLeft");
        QQGameData gameData = GetGameData(jsonData);
        QQGameStateData gameState = GetGameStateData(jsonData);

        newGameData = gameData;

        if (!isGameRunning)
        {
            qqGameplay.PlayerStandUp(playerId);
            qqGameplay.UpdateTableState(gameData, gameState);
        }

        if (playerId == StaticData.playerId)
        {
            isGoingToStandUp = false;
            AduQSystem.instance.SetToggleStandUpOff();
            AduQSystem.instance.HideRunningOutChips();
            AduQSystem.instance.HideBuyIn(StaticData.selectedZoneData.isBandar);
            // An exit that waited behind the stand-up continues here; qqGameplay.isSeat must be
            // false by now, or ExitTable asks to stand up again.
            if (isGoingToExit)
            {
                ExitTable();
            }
        }

        playersLeft.Add(playerId);

        if(newGameData != null)
        {
            int count = 0;
            for (int i = 0; i < playersLeft.Count; i++)
            {
                int iTemp = newGameData.listPlayer.FindIndex(x => x.id == playersLeft[i]);
                if (iTemp >= 0)
                {
                    count++;
                }
            }

            // The id added above is removed again when the round is idle, because that player was
            // already removed from the table.
            if (isGameRunning == false)
            {
                playersLeft.RemoveAt(playersLeft.Count - 1);
            }
        }
    }

    /// <summary>
    /// A failed stand-up still lets a requested exit go ahead.
    /// </summary>
    private void StandUpFail(SocketIOEvent e)
    {
        if (isGoingToExit)
        {
            ExitTable();
        }
    }

    /// <summary>
    /// Clearing isSeat makes ExitTable send the exit request directly and skip standing up.
    /// </summary>
    public void ExitTableNoResult()
    {
        isGoingToExit = true;
        isGoingToStandUp = true;
        isGameRunning = false;
        qqGameplay.isSeat = false;
        ExitTable();
    }

    /// <summary>
    /// A seated player stands up first, and StandUpSuccess then completes the exit. An unseated
    /// player leaves at once.
    /// </summary>
    public void RequestExit(bool isExit)
    {
        isGoingToExit = isExit;

        if (qqGameplay.isSeat == false && isGoingToExit)
        {
            ExitTable();
        }
        else if (qqGameplay.isSeat == true && isGoingToExit)
        {
            StandUp(true);
        }
    }

    /// <summary>
    /// Sends an exit and then tries to join again after 1.5 s, without leaving the scene.
    /// </summary>
    private void EmergancyExit()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        SendDataViaSocket("qq exit table", data);
        Invoke("JoinGame", 1.5f);
    }

    /// <summary>
    /// The lobby scene loads 1 s after the exit request is sent.
    /// </summary>
    private void ExitTable()
    {
        if (qqGameplay.isSeat)
        {
            StandUp(true);
        }
        else
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            SendDataViaSocket("qq exit table", data);
            Invoke("ExitToLobby", 1f);
        }
    }

    private void ExitToLobby()
    {
        if (isSessionExpired)
        {
            SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
        }
        else
        {
            SceneUtility.ChangeScene(Application.loadedLevelName, "Table Selection AduQ");
        }
        SceneUtility.ClearAllScene();
    }

    private void RegisterSession()
    {
        SocketManager.instance.RegisterSession();
    }

    private void CheckSession()
    {
        CheckSessionAPI.Instance.SendRequestToServer(CheckSessionCallback, false);
    }

    /// <summary>
    /// Only an error from a reachable server ends the session check and goes back to the login
    /// scene. Connection failures are ignored.
    /// </summary>
    private void CheckSessionCallback(APIResponse response)
    {
        if (response.isConnect && response.isError)
        {
            CancelInvoke("CheckSession");
            GlobalSystem.instance.ShowPopUpSession(response.errorMessage);
            SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
        }
    }

    #endregion
}

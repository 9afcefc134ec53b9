/*
 * A single persistent GlobalSystem instance holds app-wide services: Awake loads or clears saved
 * player data, builds CoreAPI and AssetManager, reads sound and effect settings, and survives
 * scene changes. It owns the socket connection, building a controller and manager from a
 * "host:port" string and tearing both down together. Most other methods show or hide panels on one
 * shared popup object. Losing the server only sets isDisconnected; the next FixedUpdate shows the
 * disconnected popup, drops the socket and leaves the current scene. RetryConnection then works
 * through ConnectToBackend and BackendConnected, and resuming the app while logged in re-verifies
 * the session.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnitySocketIO;

public class GlobalSystem : MonoBehaviour
{
    public enum PopUpType
    {
        NotPopUp = 1,
        ExitPopUp,
        ProfilePopUp
    }

    /// <summary>
    /// Assigned by the first Awake only, and only after coreAPI and assetManager exist; later
    /// copies destroy themselves, so this stays null until that point.
    /// </summary>
    public static GlobalSystem instance;

    [HideInInspector]
    public SocketIOController socket;
    public AduQGlobalPopUp popup;
    [HideInInspector]
    public CoreAPI coreAPI;
    [HideInInspector]
    public SocketManager socketManager;
    [HideInInspector]
    public AssetManager assetManager;

    public MiniLoading miniLoading;
    public Sprite playerProfileSprite;
    /// <summary>
    /// Reset to NotPopUp in Awake and ChangeConnectState.
    /// </summary>
    public PopUpType popUpFlag;
    public AduQProfilePopUp profilePopUp;
    public BankAccountPopUp bankAccountPopUp;
    public Text txtGameServer;
    /// <summary>
    /// Set by DisconnectedFromServer and polled by FixedUpdate. Together with
    /// isShowDisconnectedPopUp it makes the disconnect handling run once per disconnection, until
    /// ChangeConnectState clears both.
    /// </summary>
    public bool isDisconnected;
    public bool isShowDisconnectedPopUp;
    public List<Sprite> listSpriteSignal = new List<Sprite>();

    /// <summary>
    /// When false, Awake wipes saved data instead of loading it, so every launch starts without a
    /// stored session.
    /// </summary>
    public bool isLoadSessionId = true;

    private bool isLoggedIn;
    private bool isOkToShowDisconnectedPopUp = true;

    public bool IsOkToShowDisconnectedPopUp
    {
        get { return isOkToShowDisconnectedPopUp; }
        set { isOkToShowDisconnectedPopUp = value; }
    }
    /// <summary>
    /// Only one callback is kept: each SetReconnectCallback call replaces the previous one. It runs
    /// after every successful BackendConnected and is skipped when null.
    /// </summary>
    private Action reconnectCallback;

    public void SetReconnectCallback(Action onReconnected)
    {
        reconnectCallback = onReconnected;
    }

    public bool IsLoggedIn
    {
        get { return isLoggedIn; }
    }

    public void SetLoggedInFlag(bool isLoggedIn)
    {
        this.isLoggedIn = isLoggedIn;
    }

    void Awake()
    {
        // The first instance configures everything. A second one, for example from reloading a
        // scene that contains this object, destroys itself, leaving the original's state
        // untouched.
        if (instance == null)
        {
            // Set Environment Variable
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Set before any player data or settings are loaded below.
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            }

            // Create Local Data
            ImageUtility.CreateLocalImageDirectory();
            if (isLoadSessionId)
            {
                DataUtility.LoadPlayerData();
            }
            else
            {
                DataUtility.ClearSaveData();
            }

            // Platform Settings
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Socket objects are parented to this transform, so they survive scene loads along
            // with it.
            DontDestroyOnLoad(gameObject);
            coreAPI = new CoreAPI();
            assetManager = new AssetManager();
            assetManager.Init();

            instance = this;

            // Setting Game
            StaticData.isBGMMute = DataUtility.LoadSettingBGM();
            StaticData.isSFXMute = DataUtility.LoadSettingSFX();
            StaticData.isEffectOff = DataUtility.LoadSettingEffect();

            // GLobal
            popUpFlag = PopUpType.NotPopUp;
            isLoggedIn = false;

            HideMiniLoading();

            // Compares the enum's underlying values: environments declared before Staging show
            // their name on screen, while Staging and later ones show nothing.
            if (NetworkConfig.runEnvironment < NetworkConfig.RunEnvironment.Staging)
            {
                txtGameServer.text = NetworkConfig.runEnvironment.ToString();
            }
            else
            {
                txtGameServer.text = string.Empty;
            }
            
            Application.runInBackground = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        Debug.Log("Is paused " + isPaused);
        // Only resuming (isPaused false) while logged in triggers a session check; going into the
        // background does nothing.
        if (isPaused == false && isLoggedIn)
        {
            //reconnect
            VerifySession();
        }
    }

    void FixedUpdate()
    {
        // Runs the disconnect handling on the frame loop rather than inside
        // DisconnectedFromServer. It happens once, because isShowDisconnectedPopUp is set true
        // here and cleared only by ChangeConnectState.
        if (isDisconnected && !isShowDisconnectedPopUp)
        {
            HideProfilePopUp();
            HideGlobalExit();
            HideGlobalVersion();
            HideMiniLoading();
            isShowDisconnectedPopUp = true;
            ShowPopUpDisconnected();
            // The socket is destroyed here, so a fresh CreateNewSocketConnection is needed
            // afterwards.
            RemoveSocketConnection();

            if (SceneUtility.isIgnoredScene() == false)
            {
                // Moves from the current scene to the table selection scene unless SceneUtility
                // reports the current scene as ignored.
                SceneUtility.ChangeScene(Application.loadedLevelName, "Table Selection AduQ");
                SceneUtility.ClearAllScene();
            }
        }
    }

    /// <summary>
    /// Expects exactly "host:port": for "host:3000" the host part is "host" and the port is 3000. A
    /// value without a colon throws IndexOutOfRangeException, and a non-numeric port throws
    /// FormatException. A URL with a scheme splits at the scheme's colon first.
    /// </summary>
    public void CreateNewSocketConnection(string url)
    {
        // Create Socket IO Controller
        GameObject socketIOController = new GameObject("Socket IO Controller");
        socket = socketIOController.AddComponent<SocketIOController>();

        UnitySocketIO.SocketIO.SocketIOSettings settings = new UnitySocketIO.SocketIO.SocketIOSettings();

        string[] urlValues = url.Split(':');

        settings.url = urlValues[0];
        settings.port = int.Parse(urlValues[1]);
        settings.reconnectTime = 500;
        settings.timeToDropAck = 250;
        settings.pingTimeout = 5;
        settings.pingInterval = 10;
        socket.settings = settings;

        socket.Init(settings);
        socketIOController.transform.SetParent(transform);

        // Create Socket Manager
        GameObject smObject = new GameObject("Socket Manager");
        socketManager = smObject.AddComponent<SocketManager>();
        // The manager is given the controller built above, so the controller must exist first.
        socketManager.Init(socket);
        smObject.transform.SetParent(transform);
    }

    /// <summary>
    /// Closes the socket before destroying its object and null-checks each piece, so calling this
    /// twice, or before any connection exists, is harmless.
    /// </summary>
    public void RemoveSocketConnection()
    {
        if (socketManager != null)
        {
            socketManager.CloseSocket();
            Destroy(socketManager.gameObject);
        }

        if (socket != null)
        {
            Destroy(socket.gameObject);
        }

        socket = null;
        socketManager = null;
    }

    #region MINI LOADING
    /// <summary>
    /// Stops any running rotation before starting again, so repeated calls don't layer rotations.
    /// </summary>
    public void ShowMiniLoading()
    {
        miniLoading.gameObject.SetActive(true);
        miniLoading.StopRotate();
        miniLoading.StartRotate();
    }

    public void HideMiniLoading()
    {
        miniLoading.gameObject.SetActive(false);
        miniLoading.StopRotate();
    }
    #endregion

    public void ShowPopUpOverlay()
    {
        popup.gameObject.SetActive(true);
        popup.SetOverlay(true);
    }

    public void HidePopUpOverlay()
    {
        popup.gameObject.SetActive(false);
        popup.SetOverlay(false);
    }

    public void ShowGlobalLogOut()
    {
        popup.gameObject.SetActive(true);
        popup.ShowLogOut();
    }

    public void HideGlobalLogOut()
    {
        // Hide methods that deactivate the shared popup object also hide every other panel on it,
        // while HideGlobalVersion, HidePopUpDisconnected, HidePopUpReconnecting and
        // HidePopUpSession leave the object active.
        popup.HideLogOut();
        popup.gameObject.SetActive(false);
    }

    public void ShowGlobalExit (string message)
    {
        popup.gameObject.SetActive(true);
        popup.ShowExit(message);
    }

    public void HideGlobalExit()
    {
        popup.HideExit();
        popup.gameObject.SetActive(false);
    }

    public void ShowGlobalVersion(string message = "")
    {
        popup.gameObject.SetActive(true);
        popup.ShowVersion(message);
    }

    public void HideGlobalVersion()
    {
        popup.HideVersion();
    }

    public void ShowProfilePopUp()
    {
        popup.gameObject.SetActive(true);
        profilePopUp.ShowProfile();
    }

    public void HideProfilePopUp()
    {
        profilePopUp.HideProfile();
        popup.gameObject.SetActive(false);
    }

    public void ShowPopUpDisconnected()
    {
        popup.gameObject.SetActive(true);
        this.popup.ShowDisconnected();
    }

    public void HidePopUpDisconnected()
    {
        this.popup.HideDisconnected();
    }

    public void ShowPopUpReconnecting()
    {
        popup.gameObject.SetActive(true);
        this.popup.ShowReconnecting();
    }

    public void HidePopUpReconnecting()
    {
        this.popup.HideReconnecting();
    }

    public void ShowPopUpSession(string message = "YOUR SESSION HAS EXPIRED. PLEASE LOGIN AGAIN")
    {
        popup.gameObject.SetActive(true);
        this.popup.ShowSession(message);
    }

    public void HidePopUpSession()
    {
        popup.HideSession();
    }

    /// <summary>
    /// Clearing both disconnect flags re-arms FixedUpdate for the next disconnection; it also
    /// deactivates the whole popup object, including any panel still showing.
    /// </summary>
    void ChangeConnectState()
    {
        isShowDisconnectedPopUp = false;
        isDisconnected = false;
        popUpFlag = PopUpType.NotPopUp;
        popup.gameObject.SetActive(false);
    }

    public void ShowBankAccoutnPopUp()
    {
        bankAccountPopUp.ShowPopUp();
    }

    /// <summary>
    /// Toggles the setting rather than forcing it off, then saves the new value.
    /// </summary>
    public void SetEffectOff()
    {
        StaticData.isEffectOff = !StaticData.isEffectOff;
        DataUtility.SaveSettingEffect(StaticData.isEffectOff);
    }

    /// <summary>
    /// Does nothing until playerData exists. Without a cached sprite it starts a download whose
    /// result UpdateSprite caches; each call before that download finishes starts another one.
    /// </summary>
    public void UpdateHUD(UpperHUD hud)
    {
        if (StaticData.playerData != null)
        {
            hud.txtProfileName.TextColor(StaticData.playerData.nickName, ExtensionMethods.ColorType.White);
            hud.txtTotalChip.TextColor(GlobalUtility.ChipFormatConverter(StaticData.playerData.chip), ExtensionMethods.ColorType.White);

            if (playerProfileSprite != null)
            {
                hud.imageProfilePicture.sprite = playerProfileSprite;
            }
            else
            {
                StartCoroutine(coreAPI.LoadImage(StaticData.playerData.avatar, UpdateSprite, hud.imageProfilePicture, true));
            }
        }
    }

    void UpdateSprite(Sprite s)
    {
        playerProfileSprite = s;
    }

    public void DisconnectedFromServer()
    {
        Debug.Log("Disconnected from server");
        // Uses SocketManager.instance, not the socketManager field. Only the first report of a
        // disconnection closes the socket; FixedUpdate does the rest.
        if(!isDisconnected)
        {
            SocketManager.instance.CloseSocket();

            isDisconnected = true;
        }
    }

    /// <summary>
    /// Puts the overlay and spinner up, then schedules the reconnecting popup for 10 seconds later;
    /// BackendConnected cancels it on success. Invoke and CancelInvoke find methods by name string,
    /// so renaming ShowPopUpReconnecting or CheckIsSocketConnected silently stops these from
    /// working.
    /// </summary>
    public void RetryConnection()
    {
        HidePopUpDisconnected();
        HidePopUpReconnecting();
        ShowMiniLoading();
        ShowPopUpOverlay();
        CancelInvoke("ShowPopUpReconnecting");
        Invoke("ShowPopUpReconnecting", 10f);
        CancelInvoke("CheckIsSocketConnected");
        ConnectToBackend();
    }

    /// <summary>
    /// A logged-in player needs the server to confirm the session. Otherwise a hand-built success
    /// response is passed straight on, so logged-out retries always succeed.
    /// </summary>
    private void ConnectToBackend()
    {
        if (isLoggedIn)
        {
            CheckSessionAPI.Instance.SendRequestToServer(BackendConnected, false);
        }
        else
        {
            APIResponse res = new APIResponse();
            res.isConnect = true;
            res.isError = false;
            res.errorMessage = string.Empty;
            BackendConnected(res);
        }
    }

    private void BackendConnected(APIResponse response)
    {
        // On failure it only logs: the overlay and spinner stay up, and the scheduled reconnecting
        // popup still appears.
        if (response.isConnect == false)
        {
            Debug.Log("ERROR when trying to connect to backend");
        }
        else
        {
            Debug.Log("Connection to backend success");
            isDisconnected = false;
            HidePopUpDisconnected();
            HidePopUpReconnecting();
            HideMiniLoading();
            // Runs after the individual hides and deactivates the whole popup object, then the
            // pending reconnecting popup is cancelled before the callback fires.
            ChangeConnectState();
            CancelInvoke("ShowPopUpReconnecting");

            if (reconnectCallback != null)
            {
                reconnectCallback();
            }
        }
    }

    void CheckIsSocketConnected()
    {
        // Moves on to ConnectToBackend as soon as the socket reports connected, or at once when
        // there is no socket manager, cancelling its own scheduled calls either way.
        if (socketManager != null)
        {
            if (socketManager.IsConnected)
            {
                CancelInvoke("CheckIsSocketConnected");
                ConnectToBackend();
            }
        }
        else
        {
            CancelInvoke("CheckIsSocketConnected");
            ConnectToBackend();
        }

    }

    void VerifySession()
    {
        ShowPopUpOverlay(); //block button clicks
        ShowMiniLoading();
        CheckSessionAPI.Instance.VerifySessionToServer(VerifySessionCallback);
    }

    private void VerifySessionCallback(APIResponse response)
    {
        if (response.isError)
        {
            // No connection means the check is sent again straight away, keeping the overlay and
            // spinner up until a reply arrives that did connect.
            if (response.isConnect == false)
            {
                VerifySession();
            }
            else
            {
                // Reached when the server answered with an error: the server's message is shown in
                // the session popup, and the app goes back to the login scene.
                HidePopUpOverlay();
                HideMiniLoading();
                ShowPopUpSession(response.errorMessage);
                SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
            }
        }
        else {
            HidePopUpOverlay();
            HideMiniLoading();
        }
    }
}

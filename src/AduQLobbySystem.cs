/*
 * Runs the lobby scene: Start builds one game item per entry in StaticData.listGame, requests the
 * event list and hides the deposit and withdraw buttons when StaticData.isWDDisabled is set.
 * Choosing a game stores its zone in StaticData and loads table selection, while the deposit and
 * withdraw buttons set StaticData.shopType before opening the bank account popup. Escape closes
 * whichever popup is open, or asks to exit, keeping this class's popUpFlag and GlobalSystem's flag
 * in step. The event list is fetched through CoreAPI, parsed into EventApiResponse and stored in
 * StaticData.listEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CasinoMiniJSON;
using UnitySocketIO;
using UnitySocketIO.Events;

public class AduQLobbySystem : MonoBehaviour {
    /// <summary>
    /// Local popup state, checked before GlobalSystem's flag when Escape is pressed.
    /// </summary>
    public enum PopUpType {
        NotPopUp = 1,
        EventPopUp,
    }
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null while no lobby is loaded.
    /// </summary>
    public static AduQLobbySystem instance;

    public GameObject prefabAduQGame;
    public Transform parentAduQGame;
    public HUDManager hud;
    public Text txtPlayerOnline;
    public AduQLobbyPopUp popup;
    public PopUpType popUpFlag;
    public GameObject btnDeposit;
    public GameObject btnWithdraw;

    public ScrollViewManipulator scrollNavigator;

    public List<AduQGame> listGame = new List<AduQGame>();

    void Start() {
        instance = this;

        this.popUpFlag = PopUpType.NotPopUp;

        this.InitHUD();
        this.CreateGameSelection();
        this.GetListEvent();

        //Extension
        SceneUtility.ClearAllScene();

        GlobalSystem.instance.SetLoggedInFlag(true);
        
        if (StaticData.isWDDisabled) {
            this.btnDeposit.SetActive(false);
            this.btnWithdraw.SetActive(false);
        }
    }

    void OnDestroy() {
        instance = null;
    }

    void Update() {
        // If Escape is pressed.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // The event popup is closed first; the global popups react only while GlobalSystem is
            // not disconnected.
            if (this.popUpFlag == PopUpType.EventPopUp) {
                this.HideEventPopUp();
            }
            else if (!GlobalSystem.instance.isDisconnected) {
                // Escape with nothing open asks to exit; a second Escape closes that question.
                if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.NotPopUp) {
                    this.ShowGlobalExit();
                }
                else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ExitPopUp) {
                    this.HideGlobalExit();
                }
                else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ProfilePopUp) {
                    this.HideProfilePopUp();
                }
            }
        }
    }

    // HUD MENU
    public void InitHUD() {
        this.hud.Init();
    }

    public void UpdateHUDSignal(int signalLevel) {
        this.hud.UpdateSignal(signalLevel);
    }

    public void SetPlayerOnline(int totalPlayer) {
        string text = string.Empty;
        Debug.Log("Total Player Online " + totalPlayer);
        // Zero and one both use the singular; 5 shows "5 PLAYERS ONLINE".
        if (totalPlayer > 1) {
            text = "PLAYERS ONLINE";
        }
        else {
            text = "PLAYER ONLINE";
        }

        this.txtPlayerOnline.TextColor(totalPlayer.ToString() + " " + text, ExtensionMethods.ColorType.White);
    }

    // GAME LIST
    private void CreateGameSelection() {
        int len = StaticData.listGame.Count;
        GameObject game = null;
        for (int i = 0; i < len; i++) {
            AduQGameData data = StaticData.listGame[i];
            // The icon is looked up by zone code and written into the shared data object before
            // the item is built.
            data.iconGame = LobbyGameIconManager.Instance.GetGameIcon(data.zoneCode);
            game = Instantiate(this.prefabAduQGame) as GameObject;
            game.transform.ResetTransform(this.parentAduQGame);
            game.GetComponent<AduQGame>().Init(data);
            listGame.Add(game.GetComponent<AduQGame>());
        }
        // Runs InitScrollNavigator by name 0.05 s later, after all items have been added.
        this.Invoke("InitScrollNavigator", 0.05f);
    }

    private void InitScrollNavigator() {
        // Integer division: 7 games give 3, 8 give 4.
        this.scrollNavigator.Init(this.listGame.Count / 2);
    }

    public void GameSelection(AduQGameData data) {
        // Records the lobby as the scene to return to, then the chosen zone's id as a string and
        // its full data.
        StaticData.lastScene = "Lobby AduQ";
        StaticData.zoneId = data.zoneID.ToString();
        StaticData.selectedZoneData = data;

        SceneUtility.ChangeScene(Application.loadedLevelName, "Table Selection AduQ");
    }

    public void GetOnlinePlayerCount() {
        Dictionary<string, string> sendData = new Dictionary<string, string>();
    }

    public void GetOnlinePlayerCountSuccess(SocketIOEvent e) {
        Dictionary<string, object> response = Json.Deserialize(e.data.ToString()) as Dictionary<string, object>;

        // CountOnlinePlayer is read from the parsed event data as an int and shown through
        // SetPlayerOnline.
        int totalOnlinePlayer = GLXJSONUtility.GetInt(response, "CountOnlinePlayer");
        this.SetPlayerOnline(totalOnlinePlayer);
    }

    // POP UP HANDLER
    public void HideEventPopUp() {
        popup.HideEventPopUp();
        this.popUpFlag = PopUpType.NotPopUp;
        // Both flags are reset so the next Escape is handled as having no popup open.
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
    }

    public void ShowGlobalExit() {
        GlobalSystem.instance.ShowGlobalExit("DO YOU WANT TO EXIT THE GAME?");
        // Setting ExitPopUp lets the next Escape close this question through HideGlobalExit.
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.ExitPopUp;
    }

    public void HideGlobalExit() {
        GlobalSystem.instance.HideGlobalExit();
        this.popUpFlag = PopUpType.NotPopUp;
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
    }

    private void HideProfilePopUp() {
        GlobalSystem.instance.HideProfilePopUp();
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
    }

    public void ShowPopupAnnouncement(string msg) {
        this.popup.ShowAnnouncement(msg);
    }

    public void HidePopupAnnouncement() {
        this.popup.HideAnnouncement();
    }

    // BUTTONS
    public void BtnEvent() {
        this.popup.ShowEventPopUp();
        this.popUpFlag = PopUpType.EventPopUp;
    }

    public void BtnDeposit() {
        // The deposit screen's Start reads shopType to decide which tab opens.
        StaticData.shopType = EnumData.ShopType.Deposit;
        GlobalSystem.instance.ShowBankAccoutnPopUp();
    }

    public void BtnWithdraw() {
        StaticData.shopType = EnumData.ShopType.Withdraw;
        GlobalSystem.instance.ShowBankAccoutnPopUp();
    }

    public void BtnGameLeft() {
        this.scrollNavigator.MoveLeft();
    }

    public void BtnGameRight() {
        this.scrollNavigator.MoveRight();
    }

    public void StopScrolling() {
        this.scrollNavigator.StopMovement();
    }

    // EVENT API
    private void GetListEvent() {
        APIRequest apiRequest = new APIRequest();
        apiRequest.apiName = "event.php";
        apiRequest.callback = this.GetListEventCallBack;
        apiRequest.parser = this.GetListEventResponseParser;
        StartCoroutine(CoreAPI.instance.SendRequestToServer(apiRequest));
    }

    private void GetListEventCallBack(APIResponse response) {
        if (response.isError) {    // If any error
            Debug.Log(response.errorMessage);
        }
        else {  // Success return data
            // The cast relies on GetListEventResponseParser, which always builds an
            // EventApiResponse.
            EventApiResponse eventResponse = (EventApiResponse)response;

            // The new list replaces any earlier one; on error StaticData.listEvent is left as it
            // was.
            StaticData.listEvent = eventResponse.listEvent;
        }
    }

    private APIResponse GetListEventResponseParser(string jsonText) {
        EventApiResponse res = new EventApiResponse();

        Dictionary<string, object> response = Json.Deserialize(jsonText) as Dictionary<string, object>;
        // The JSON must hold an "eventList" array; each element becomes one AduQEventData, kept in
        // the same order.
        List<object> eventList = response["eventList"] as List<object>;

        int len = eventList.Count;
        for (int i = 0; i < len; i++) {
            Dictionary<string, object> data = eventList[i] as Dictionary<string, object>;

            AduQEventData eventData = new AduQEventData();
            eventData.eventID = GLXJSONUtility.GetInt(data, "eventId");
            eventData.urlThumbnail = GLXJSONUtility.GetString(data, "eventThumb");
            eventData.urlImage = GLXJSONUtility.GetString(data, "eventImage");
            eventData.urlEvent = GLXJSONUtility.GetString(data, "eventUrl");
            eventData.descEvent = GLXJSONUtility.GetString(data, "eventDesc");

            res.listEvent.Add(eventData);
        }

        return res;
    }
}

/// <summary>
/// Carries the parsed events; the list starts empty, so a reply with no events gives an empty list.
/// </summary>
class EventApiResponse : APIResponse {
    public List<AduQEventData> listEvent = new List<AduQEventData>();
}

/*
 * Drives the loading screen: three start-up requests run one after another, and each success moves
 * the bar toward its share of the width. Start fills initialAPIs, ProcessInitialAPI runs the entry
 * at apiIdx, and every callback goes through ProcessAPIComplete, which advances the index on
 * success or retries the same entry on failure. FixedUpdate reads the bar's position as a
 * percentage each step; once it reaches 100 the installed version is compared with the server's,
 * and either an update notice is shown or the login scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using CasinoMiniJSON;
using UnitySocketIO;
using UnitySocketIO.Events;

public class AduQLoadingSystem : MonoBehaviour {
    public LoadingUIManager uiManager;
    [HideInInspector]
    public Transform loadingBar;
    [HideInInspector]
    public Text txtPercentage;
    public GameObject tryToConnectPopUp;

    private RectTransform rectLoadingBar;
    private float currentX;
    private float nextX;
    private float width;
    /// <summary>
    /// Run in list order; apiIdx points to the next one and only moves forward after a success.
    /// </summary>
    private List<Action> initialAPIs;
    private int apiIdx;
    /// <summary>
    /// Failures in a row for the current request; any success resets it to 0.
    /// </summary>
    private int trial;
    private bool isShowReconnect;
    /// <summary>
    /// Turned on at the end of Start and off once the bar reads 100, so the end check runs just
    /// once.
    /// </summary>
    private bool isOkToCheckBar;

    // DEFINE ANIMATION VARIABLE
    private float speedMoveToDestination = 3f;

    void Start() {
        this.uiManager.Init(this);
        this.SetDefaultAgentCode();

        this.initialAPIs = new List<Action>();
        this.initialAPIs.Add(this.GetDefaultData);
        this.initialAPIs.Add(this.GetGameZones);
        this.initialAPIs.Add(this.GetDefaultAvatar);
        this.ProcessInitialAPI();

        DOTween.Init();
        this.rectLoadingBar = this.loadingBar as RectTransform;
        this.currentX = this.rectLoadingBar.anchoredPosition.x;
        this.width = this.rectLoadingBar.rect.width;
        this.isOkToCheckBar = true;
    }

    private void SetDefaultAgentCode() {
        // Each of the two named publish types gets its own agent code; any other type gets an
        // empty one.
        switch (StaticData.publishType) {
            case EnumData.PublishType.DraviVex:
                StaticData.agentCode = "agent-one.example";
                break;
            case EnumData.PublishType.TelleVia:
                StaticData.agentCode = "agent-two.example";
                break;
            default:
                StaticData.agentCode = string.Empty;
                break;
        }
    }

    private void FixedUpdate() {
        if (this.isOkToCheckBar) {
            this.CheckCurrentPercentage();
        }
    }

    public void UpdateLoadingBar(float nextPercentage) {
        this.CalculateLoadingBar(nextPercentage);
        this.PlayAnim();
    }

    private void CalculateLoadingBar(float nextPercentage) {
        // The target is measured from the starting x, not the current one, so nextPercentage is
        // the total: with a width of 600, 50 gives currentX + 300.
        float offsetX = this.width * (nextPercentage / 100);
        this.nextX = this.currentX + offsetX;
    }

    private void CheckCurrentPercentage() {
        float x = this.rectLoadingBar.anchoredPosition.x;

        float percentage;
        // x at -width reads 0 and x at 0 reads 100; with a width of 600, x = -150 reads 75.
        percentage = 100f + ((x / width) * 100f);

        int roundedPercentage = Mathf.RoundToInt(percentage);
        string text = roundedPercentage.ToString() + "/100";
        this.txtPercentage.TextColor(text, ExtensionMethods.ColorType.White);

        // At 100 the check runs once: the update notice or the scene change.
        if (roundedPercentage >= 100) {
            this.isOkToCheckBar = false;
            Debug.Log("Server Version " + StaticData.appVersion);
            // The versions are compared part by part, as numbers: "1.9" is older than "1.10".
            if (new Version(StaticData.installedAppVersion).CompareTo(new Version(StaticData.appVersion)) < 0) {
                GlobalSystem.instance.ShowGlobalVersion("NEW VERSION AVAILABLE, PLEASE UPDATE YOUR APPS");
            }
            else {
                SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
            }
        }
    }

    private void PlayAnim() {
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendCallback(this.MovePlayerToDestination);
    }

    private void MovePlayerToDestination() {
        this.loadingBar.DOLocalMoveX(this.nextX, this.speedMoveToDestination);
    }

    private void ShowTryToConnect() {
        this.tryToConnectPopUp.SetActive(true);
    }

    private void HideTryToConnect() {
        this.tryToConnectPopUp.SetActive(false);
    }

    public void BtnExitGame() {
        Application.Quit();
    }

    // API HANDLING

    private void ProcessInitialAPI() {
        // Past the last entry nothing runs, so the chain stops after the third success.
        if (this.apiIdx < this.initialAPIs.Count) {
            this.initialAPIs[this.apiIdx].Invoke();
        }
    }

    private void ProcessAPIComplete(bool isError) {
        if (isError) {
            this.trial++;
        }
        else {
            this.trial = 0;
            this.apiIdx++;
            // With three requests the bar targets 33.3, then 66.7, then 100 percent.
            this.UpdateLoadingBar(this.apiIdx * 100f / this.initialAPIs.Count);

            this.isShowReconnect = false;
            GlobalSystem.instance.HidePopUpReconnecting();
            GlobalSystem.instance.HidePopUpDisconnected();
            this.HideTryToConnect();
        }

        // The first two failures retry at once; from the third on, the try-to-connect popup is
        // shown once and the same request is retried every 3 seconds until it succeeds.
        if (this.trial >= 3) {
            if (!this.isShowReconnect) {
                GlobalSystem.instance.HidePopUpDisconnected();
                GlobalSystem.instance.HidePopUpReconnecting();

                this.ShowTryToConnect();
                this.isShowReconnect = true;
            }
            // Invoke looks the method up by its name, so renaming ProcessInitialAPI breaks this
            // retry.
            this.Invoke("ProcessInitialAPI", 3f);
        }
        else {
            this.ProcessInitialAPI();
        }
    }

    private void GetDefaultData() {
        DefaultDataAPI.Instance.SendRequestToServer(this.DefaultDataCallback);
    }

    private void DefaultDataCallback(bool isError) {
        this.ProcessAPIComplete(isError);
    }

    private void GetGameZones() {
        OpenGameAPI.Instance.SendRequestToServer(this.OpenGameCallback);
    }

    private void OpenGameCallback(bool isError) {
        this.ProcessAPIComplete(isError);
    }

    private void GetDefaultAvatar() {
        DefaultAvatarAPI.Instance.SendRequestToServer(this.GetDefaultAvatarCallback);
    }

    private void GetDefaultAvatarCallback(string errorMessage) {
        bool isError = true;
        // A null or empty error message counts as success.
        if (string.IsNullOrEmpty(errorMessage)) {
            isError = false;
        }

        this.ProcessAPIComplete(isError);
    }

    //  END OF API HANDLING
}

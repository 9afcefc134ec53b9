/*
 * Runs the deposit and withdraw screen: Start picks the tab from StaticData.shopType, shows the
 * cached balance and bank accounts, and asks the server for transaction history and bank info,
 * whose callbacks redraw the history rows and account texts. BtnYes checks the open tab's fields
 * and hands off to SendDepositRequestToServer or SendWithdrawRequestToServer, which parse the
 * amount and call TransactionAPI. While a request is out, isSendingRequest blocks further submits;
 * the deposit and withdraw callbacks clear it, show the result and, on success, fetch the history
 * again. A successful withdraw also refreshes the chip balance through CheckSessionAPI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CasinoMiniJSON;
using UnitySocketIO;
using UnitySocketIO.Events;

public class AduQDepositWithdrawSystem : MonoBehaviour {
    [Header("Default")]
    public HUDManager hud;
    public AduQDepositWithdrawPopUp popup;
    public Text txtAccount;
    public Button btnDeposit;
    public Button btnWithdraw;
    public Sprite spDepositNormal;
    public Sprite spDepositSelected;
    public Sprite spWithdrawNormal;
    public Sprite spWithdrawSelected;

    [Header("Deposit")]
    public GameObject deposit;
    public Text txtTransferAccount;
    public InputField inputFieldDay;
    public InputField inputFieldMonth;
    public InputField inputFieldYear;
    public InputField inputFieldDepositAmount;

    [Header("Withdraw")]
    public GameObject withdraw;
    public Text txtBalance;
    public InputField inputFieldWithdrawAmount;

    [Header("HISTORY")]
    public GameObject prefabDepositWithdrawHistory;
    public Transform parentDepositHistory;
    public Transform parentWithdrawHistory;

    /// <summary>
    /// Set when a deposit or withdraw request is sent and cleared in its callback, so BtnYes
    /// ignores taps in between.
    /// </summary>
    private bool isSendingRequest;
    /// <summary>
    /// Raw server entries; each refresh of the history replaces these with the lists from the
    /// latest response.
    /// </summary>
    private List<TransactionData> listDepositData = new List<TransactionData>();
    private List<TransactionData> listWithdrawData = new List<TransactionData>();

    /// <summary>
    /// Row components made by CreateHistory, kept so ClearTransactionList can destroy them before
    /// the next rebuild.
    /// </summary>
    private List<DepositWithdrawHistory> listDepositHistory = new List<DepositWithdrawHistory>();
    private List<DepositWithdrawHistory> listWithdrawHistory = new List<DepositWithdrawHistory>();

    void Start() {
        this.hud.Init();

        // The history request goes out before the UI is set up; its rows are built whenever
        // TransactionListCallback arrives.
        this.GetMemberTransaction();

        // Only the Deposit and Withdraw values open a tab; any other shopType leaves both panels
        // as the scene has them.
        switch (StaticData.shopType) {
            case EnumData.ShopType.Deposit:
                this.ShowDeposit();
                break;
            case EnumData.ShopType.Withdraw:
                this.ShowWithdraw();
                break;
        }

        this.txtBalance.TextColor(GlobalUtility.ChipFormatConverter(StaticData.playerData.chip), ExtensionMethods.ColorType.LightGrey);
        // The accounts already held in StaticData are shown at once; GetBankInfo at the end of
        // Start redraws them once that request reports success.
        this.SetUserAccount(StaticData.playerBankAccount);
        this.SetTransferAccount(StaticData.aduqBankAccount);

        this.inputFieldDepositAmount.contentType = InputField.ContentType.Standard;
        this.inputFieldDepositAmount.keyboardType = TouchScreenKeyboardType.NumberPad;
        // Returning '\0' from onValidateInput makes the InputField drop the typed character, so
        // only digits and '.' get into the amount fields.
        this.inputFieldDepositAmount.onValidateInput += delegate (string input, int charIndex, char addedChar)
        {
            return ValidateCharacter(addedChar);
        };

        this.inputFieldWithdrawAmount.contentType = InputField.ContentType.Standard;
        this.inputFieldWithdrawAmount.keyboardType = TouchScreenKeyboardType.NumberPad;
        this.inputFieldWithdrawAmount.onValidateInput += delegate (string input, int charIndex, char addedChar) {
            return ValidateCharacter(addedChar);
        };

        this.GetBankInfo();
    }

    void Update() {
        // If Escape is pressed.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // With no popup open, Escape leaves the scene; with the profile popup open it closes
            // that popup; any other popup state ignores it.
            if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.NotPopUp) {
                SceneUtility.BackToPreviousScene();
            }
            else if (GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ProfilePopUp) {
                this.HideProfilePopUp();
            }
        }
    }

    private void SetUserAccount(BankAccountData data) {
        // For a bank named B, holder H and number N the text reads "B - H - N", in blue.
        string displayText = data.bankName + " - " + data.accountHolderName + " - " + data.accountNumber;
        this.txtAccount.TextColor(displayText, ExtensionMethods.ColorType.Blue);
    }

    private void SetTransferAccount(BankAccountData data) {
        // The same parts in another order: "B - N" on one line and the holder H below it, in
        // orange.
        string displayText = data.bankName + " - " + data.accountNumber + "\n" + data.accountHolderName;
        this.txtTransferAccount.TextColor(displayText, ExtensionMethods.ColorType.Orange);
    }

    /// <summary>
    /// Checks one typed character: '5' and '.' come back unchanged, while 'a' or ',' comes back as
    /// '\0', which the amount fields' validators use to reject it.
    /// </summary>
    private char ValidateCharacter(char charToValidate) {
        string stringTest = string.Empty + charToValidate;
        Regex regex = new Regex("^[0-9.]*$");
        if (!regex.IsMatch(stringTest)) {
            charToValidate = '\0';
        }

        return charToValidate;
    }

    private void ShowDeposit() {
        // Hiding the other tab first keeps only one panel active and only one button showing its
        // selected sprite.
        this.HideWithdraw();

        this.deposit.SetActive(true);
        this.btnDeposit.GetComponent<Image>().sprite = this.spDepositSelected;
        // BtnYes reads shopType to know which form to submit, so each Show method must set it.
        StaticData.shopType = EnumData.ShopType.Deposit;

        // Today's date fills both text and placeholder; Day and Month are zero-padded, so the 5th
        // of March gives "05" and "03", while Year stays four digits.
        this.inputFieldDay.placeholder.GetComponent<Text>().text = DateTime.Now.Day.ToString("00");
        this.inputFieldMonth.placeholder.GetComponent<Text>().text = DateTime.Now.Month.ToString("00");
        this.inputFieldYear.placeholder.GetComponent<Text>().text = DateTime.Now.Year.ToString();

        this.inputFieldDay.text = DateTime.Now.Day.ToString("00");
        this.inputFieldMonth.text = DateTime.Now.Month.ToString("00");
        this.inputFieldYear.text = DateTime.Now.Year.ToString();
    }

    private void HideDeposit() {
        this.deposit.SetActive(false);
        this.btnDeposit.GetComponent<Image>().sprite = this.spDepositNormal;
    }

    private void ShowWithdraw() {
        this.HideDeposit();

        this.withdraw.SetActive(true);
        this.btnWithdraw.GetComponent<Image>().sprite = this.spWithdrawSelected;
        StaticData.shopType = EnumData.ShopType.Withdraw;
    }

    private void HideWithdraw() {
        this.withdraw.SetActive(false);
        this.btnWithdraw.GetComponent<Image>().sprite = this.spWithdrawNormal;
    }

    /// <summary>
    /// Rewrites the typed amount in chip format, read without its '.' separators; an emptied field
    /// reads as 0.
    /// </summary>
    public void SetDeposit() {
        this.inputFieldDepositAmount.placeholder.GetComponent<Text>().text = GlobalUtility.ChipFormatConverter(int.Parse("0" + this.inputFieldDepositAmount.text.Replace(".", string.Empty)));
        this.inputFieldDepositAmount.text = GlobalUtility.ChipFormatConverter(int.Parse("0" + this.inputFieldDepositAmount.text.Replace(".", string.Empty)));
    }

    /// <summary>
    /// Same rewrite as SetDeposit for the withdraw field. The "0" prefix lets an empty field parse
    /// as 0, and removing '.' first lets an already formatted value be read again, so "1.500"
    /// becomes "01500" and reads as 1500.
    /// </summary>
    public void SetWithdraw() {
        this.inputFieldWithdrawAmount.placeholder.GetComponent<Text>().text = GlobalUtility.ChipFormatConverter(int.Parse("0" + this.inputFieldWithdrawAmount.text.Replace(".", string.Empty)));
        this.inputFieldWithdrawAmount.text = GlobalUtility.ChipFormatConverter(int.Parse("0" + this.inputFieldWithdrawAmount.text.Replace(".", string.Empty)));
    }

    private void CreateHistory() {
        // Old rows are destroyed first, so each call after a refreshed transaction list shows only
        // the new data instead of adding to the old rows.
        this.ClearTransactionList();
        GameObject historyBar = null;

        int len = this.listDepositData.Count;
        for (int i = 0; i < len; i++) {
            // One prefab instance per deposit entry, placed under the deposit parent and filled by
            // Init; its component is kept for the next clear.
            historyBar = Instantiate(this.prefabDepositWithdrawHistory) as GameObject;
            historyBar.transform.ResetTransform(this.parentDepositHistory);
            historyBar.GetComponent<DepositWithdrawHistory>().Init(this.listDepositData[i]);
            this.listDepositHistory.Add(historyBar.GetComponent<DepositWithdrawHistory>());
        }

        // Withdraw entries go the same way under their own parent.
        len = this.listWithdrawData.Count;
        for (int i = 0; i < len; i++) {
            historyBar = Instantiate(this.prefabDepositWithdrawHistory) as GameObject;
            historyBar.transform.ResetTransform(this.parentWithdrawHistory);
            historyBar.GetComponent<DepositWithdrawHistory>().Init(this.listWithdrawData[i]);
            this.listWithdrawHistory.Add(historyBar.GetComponent<DepositWithdrawHistory>());
        }
    }

    private void ClearTransactionList() {
        int len = this.listDepositHistory.Count;
        // Destroy removes the objects at the end of the frame; the lists are cleared right away so
        // they no longer hold the rows being removed.
        for (int i = 0; i < len; i++) {
            Destroy(this.listDepositHistory[i].gameObject);
        }
        this.listDepositHistory.Clear();

        len = this.listWithdrawHistory.Count;
        for (int i = 0; i < len; i++) {
            Destroy(this.listWithdrawHistory[i].gameObject);
        }
        this.listWithdrawHistory.Clear();
    }

    public void ShowPopupTerms(string msg = "THIS IS TERMS & CONDITION MENU") {
        this.popup.ShowTerms(msg);
    }

    public void HidePopupTerms() {
        this.popup.HideTerms();
    }

    public void ShowPopupNotification(string msg = "YOU HAVE SUCCESSFULL") {
        // Every message is upper-cased, so "Please Fill All Field" shows as "PLEASE FILL ALL
        // FIELD".
        this.popup.ShowNotification(msg.ToUpper());
    }

    public void HidePopupNotification() {
        this.popup.HideNotification();
    }

    private void HideProfilePopUp() {
        GlobalSystem.instance.HideProfilePopUp();
        // Resetting the global flag makes the next Escape act as if no popup were open, which
        // leaves the scene.
        GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
    }

    // Button
    public void BtnDeposit() {
        this.ShowDeposit();
    }

    public void BtnWithdraw() {
        this.ShowWithdraw();
    }

    public void BtnClose() {
        SceneUtility.BackToPreviousScene();
    }

    public void BtnTerms() {
        // Shows the terms text held in StaticData.tnc rather than the method's default message.
        this.ShowPopupTerms(StaticData.tnc);
    }

    public void BtnYes() {
        // A tap while a request is out does nothing; the flag is cleared by DepositCallback or
        // WithdrawCallback.
        if (this.isSendingRequest) { return; }

        switch (StaticData.shopType) {
            case EnumData.ShopType.Deposit:
                // All four deposit fields must be non-empty before any of them is parsed.
                if (!string.IsNullOrEmpty(this.inputFieldDay.text)
                    && !string.IsNullOrEmpty(this.inputFieldMonth.text)
                    && !string.IsNullOrEmpty(this.inputFieldYear.text)
                    && !string.IsNullOrEmpty(this.inputFieldDepositAmount.text)) {

                    int day = int.Parse(this.inputFieldDay.text);
                    int month = int.Parse(this.inputFieldMonth.text);
                    int year = int.Parse(this.inputFieldYear.text);
                    // Only rough ranges are checked here, so 31 February passes.
                    // SendDepositRequestToServer builds the DateTime inside a try and tells the
                    // user of a date that has no day.
                    if (day > 0 && day < 32 
                        && month > 0 && month < 13 
                        && year > 1970 && year <= DateTime.Now.Year) {

                        // Reached for day 1 to 31, month 1 to 12 and a year from 1971 up to the
                        // current one.
                        Debug.Log("DEPOSIT " + this.inputFieldDepositAmount.text);
                        this.SendDepositRequestToServer();
                    }
                    else { this.ShowPopupNotification("Please Fill A Valid Date"); }
                }
                else {
                    this.ShowPopupNotification("Please Fill All Field");
                }
                break;
            case EnumData.ShopType.Withdraw:
                // Only emptiness is checked here; the amount is parsed and required to be above 0
                // in SendWithdrawRequestToServer.
                if (!string.IsNullOrEmpty(this.inputFieldWithdrawAmount.text)) {

                    Debug.Log("WITHDRAW " + this.inputFieldWithdrawAmount.text);
                    this.SendWithdrawRequestToServer();
                }
                else {
                    this.ShowPopupNotification("Please Fill Withdraw Nominal");
                }
                break;
        }
    }

    private void GetMemberTransaction() {
        // The callback rebuilds the history rows, so this is called again after each successful
        // request.
        TransactionAPI.Instance.GetTransactionList(this.TransactionListCallback);
    }

    private void TransactionListCallback(TransactionListAPIResponse response) {
        // A null response leaves the current lists and rows untouched.
        if (response != null) {
            // The lists are replaced, not merged, with the server's deposit and withdraw entries.
            this.listDepositData = response.listDeposit;
            this.listWithdrawData = response.listWithdraw;
            this.CreateHistory();
        }
        else { Debug.Log("Error response"); }
    }

    private void GetBankInfo() {
        BankInfoAPI.Instance.SendRequestToServer(this.BankInfoCallback);
    }

    private void BankInfoCallback(bool isError) {
        if (!isError) {
            // Redraws the accounts from StaticData, which Start already showed before this request
            // finished; on error the earlier texts stay.
            this.SetUserAccount(StaticData.playerBankAccount);
            this.SetTransferAccount(StaticData.aduqBankAccount);
        }
        else {
            Debug.Log("Error Get Bank Data");
        }
    }

    private void SendDepositRequestToServer() {
        // Guard for direct calls; BtnYes has already checked that the field is non-empty.
        if (this.inputFieldDepositAmount.text.Length <= 0) {
            this.ShowPopupNotification("Please Fill Deposit Nominal");
            return;
        }

        TransactionData depositData = new TransactionData();

        int day = int.Parse(this.inputFieldDay.text);
        int month = int.Parse(this.inputFieldMonth.text);
        int year = int.Parse(this.inputFieldYear.text);

        try {
            // For day 31 in month 4 this constructor throws, and the catch below reports an
            // invalid date without sending anything.
            DateTime depositTime = new DateTime(year, month, day);

            depositData.type = EnumData.ShopType.Deposit;
            depositData.transactionTime = depositTime;
            // The '.' separators are removed before parsing, so "1.500.000" is sent as 1500000. A
            // value above int.MaxValue reads as 0 and is refused below.
            int.TryParse(this.inputFieldDepositAmount.text.Replace(".", string.Empty), out depositData.amount);

            if (depositData.amount > 0) {
                TransactionAPI.Instance.SendDepositRequest(depositData, this.DepositCallback);
                // Set only when a request was actually sent, so a refused amount leaves submits
                // open.
                this.isSendingRequest = true;
            }
            else { this.ShowPopupNotification("Please Fill Deposit Nominal"); }
        }
        catch (Exception e) {
            Debug.Log("Deposit error " + e.Message);
            this.ShowPopupNotification("Please Fill A Valid Date");
        }
    }

    private void DepositCallback(string errorMessage) {
        this.isSendingRequest = false;
        // An empty message means success; any text is shown to the user as the error.
        if (errorMessage.Length > 0) {
            Debug.Log("Error deposit");
            this.ShowPopupNotification(errorMessage);
        }
        else {
            Debug.Log("Deposit Success");
            this.ShowPopupNotification("Deposit Request Sent");
            // The amount is reset to "0" and the history fetched again so the new request appears
            // in the list.
            this.inputFieldDepositAmount.text = "0";
            this.GetMemberTransaction();
        }
    }

    private void SendWithdrawRequestToServer() {
        if (this.inputFieldWithdrawAmount.text.Length <= 0) {
            this.ShowPopupNotification("Please Fill Withdraw Nominal");
            return;
        }

        TransactionData withdrawData = new TransactionData();
        withdrawData.type = EnumData.ShopType.Withdraw;
        // A withdraw carries the current time, unlike a deposit, whose date comes from the form
        // fields.
        withdrawData.transactionTime = DateTime.Now;
        int.TryParse(this.inputFieldWithdrawAmount.text.Replace(".", string.Empty), out withdrawData.amount);

        if (withdrawData.amount > 0) {
            // The flag is set before the call so a second tap is blocked as soon as the request
            // starts.
            this.isSendingRequest = true;
            TransactionAPI.Instance.SendWithdrawRequest(withdrawData, this.WithdrawCallback);
        }
        else { this.ShowPopupNotification("Please Fill Withdraw Nominal"); }
    }

    private void WithdrawCallback(string errorMessage) {
        this.isSendingRequest = false;
        if (errorMessage.Length > 0) {
            Debug.Log("Error Withdraw Request");
            this.ShowPopupNotification(errorMessage);
        }
        else {
            Debug.Log("Withdraw Success");
            this.ShowPopupNotification("Withdraw Request Sent");
            this.inputFieldWithdrawAmount.text = "0";
            this.GetMemberTransaction();
            // Only a withdraw refreshes the chip balance here; a deposit success leaves the shown
            // balance as it was.
            this.UpdatePlayerBalance();
        }
    }

    private void UpdatePlayerBalance() {
        CheckSessionAPI.Instance.SendRequestToServer(this.UpdateBalanceCallback, false);
    }

    private void UpdateBalanceCallback(APIResponse response) {
        // On error the old balance stays; on success the HUD and balance text are redrawn from
        // StaticData.playerData.chip.
        if (!response.isError) {
            this.hud.Init();
            this.txtBalance.TextColor(GlobalUtility.ChipFormatConverter(StaticData.playerData.chip), ExtensionMethods.ColorType.LightGrey);
        }
    }
}

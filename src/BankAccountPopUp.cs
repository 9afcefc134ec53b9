/*
 * Shows the saved bank account from StaticData.playerBankAccount, or a registration form when none
 * is saved. The form picks a bank by cycling bankIdx over StaticData.listBank and sends it, with
 * the typed fields, to RegistrationAPI. On success the bank info is fetched again and ShowPopUp
 * rebuilds the popup. Errors and empty fields appear in a notification panel that the player
 * dismisses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opened by the deposit and withdraw buttons: shows the player's bank account and goes on to the
/// deposit/withdraw screen, or first registers an account when the player has none.
/// </summary>
public class BankAccountPopUp : MonoBehaviour
{
    public GameObject popUp;

    [Header("Account")]
    public GameObject account;
    public Text txtAccount;

    [Header("Register")]
    public GameObject register;
    public Text txtBankName;
    public InputField inputFieldAccountNumber;
    public InputField inputFieldAccountHolderName;

    [Header("Notification")]
    public GameObject notification;
    public Text txtNotification;

    /// <summary>
    /// The index into StaticData.listBank of the bank shown in the form; it is reset to 0 each time
    /// the form opens.
    /// </summary>
    int bankIdx;

    public void ShowPopUp()
    {
        BankAccountData data = StaticData.playerBankAccount;
        bool hasAccount = data != null;

        popUp.SetActive(true);
        account.SetActive(hasAccount);
        register.SetActive(!hasAccount);

        if (hasAccount)
        {
            txtAccount.TextColor(data.bankName + " - " + data.accountHolderName + " - " + data.accountNumber, ExtensionMethods.ColorType.White);
        }
        else
        {
            bankIdx = 0;
            ShowBank();
        }
    }

    public void HidePopUp()
    {
        // The notification is hidden too, so a stale message does not appear when the popup
        // reopens.
        notification.SetActive(false);
        popUp.SetActive(false);
    }

    void ShowBank()
    {
        // With no banks loaded, the name is left unchanged instead of indexing into an empty list.
        if (StaticData.listBank.Count > 0)
        {
            txtBankName.TextColor(StaticData.listBank[bankIdx].bankName, ExtensionMethods.ColorType.White);
        }
    }

    void ShowNotification(string message)
    {
        txtNotification.TextColor(message, ExtensionMethods.ColorType.White);
        notification.SetActive(true);
    }

    void RegisterCallback(string errorMessage)
    {
        // A null or empty message means success: bank info is requested again, and its callback
        // redraws the popup whatever the result.
        if (string.IsNullOrEmpty(errorMessage))
        {
            BankInfoAPI.Instance.SendRequestToServer(BankInfoCallback);
        }
        else
        {
            ShowNotification(errorMessage);
        }
    }

    void BankInfoCallback(bool isError)
    {
        ShowPopUp();
    }

    // BUTTONS
    public void BtnNextBank()
    {
        int count = StaticData.listBank.Count;
        if (count > 0)
        {
            // The index wraps around: with 3 banks, index 2 goes back to 0.
            bankIdx = (bankIdx + 1) % count;
            ShowBank();
        }
    }

    public void BtnRegister()
    {
        // An empty bank list is treated like an empty field, so bankIdx is only used when at least
        // one bank exists.
        if (StaticData.listBank.Count == 0 || string.IsNullOrEmpty(inputFieldAccountNumber.text) || string.IsNullOrEmpty(inputFieldAccountHolderName.text))
        {
            ShowNotification("PLEASE FILL ALL FIELDS");
        }
        else
        {
            BankData bank = StaticData.listBank[bankIdx];
            RegistrationAPI.Instance.RegisterBankAccount(bank.bankId, bank.bankName, inputFieldAccountNumber.text, inputFieldAccountHolderName.text, RegisterCallback);
        }
    }

    /// <summary>
    /// The deposit/withdraw screen opens on the tab StaticData.shopType names.
    /// </summary>
    public void BtnContinue()
    {
        HidePopUp();
        SceneUtility.ChangeScene("Deposit Withdraw AduQ");
    }

    public void BtnClose()
    {
        HidePopUp();
    }

    public void BtnNotificationYes()
    {
        notification.SetActive(false);
    }
}

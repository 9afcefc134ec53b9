using System.Collections.Generic;

/// <summary>
/// A bank account; an empty account number means the player has none yet.
/// </summary>
public class BankAccountData
{
    public string bankName = string.Empty;
    public string accountNumber = string.Empty;
    public string accountHolderName = string.Empty;

    public BankAccountData()
    {
    }

    public BankAccountData(Dictionary<string, object> rawData)
    {
        bankName = GLXJSONUtility.GetString(rawData, "bankName");
        accountNumber = GLXJSONUtility.GetString(rawData, "accountNumber");
        accountHolderName = GLXJSONUtility.GetString(rawData, "accountHolderName");
    }
}

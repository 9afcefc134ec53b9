/*
 * A bank account built from a parsed JSON dictionary through the keys bankName, accountNumber and
 * accountHolderName.
 */
using System.Collections.Generic;

public class BankAccountData
{
    public string bankName;
    public string accountNumber;
    public string accountHolderName;

    public BankAccountData(Dictionary<string, object> rawData)
    {
        bankName = GLXJSONUtility.GetString(rawData, "bankName");
        accountNumber = GLXJSONUtility.GetString(rawData, "accountNumber");
        accountHolderName = GLXJSONUtility.GetString(rawData, "accountHolderName");
    }
}

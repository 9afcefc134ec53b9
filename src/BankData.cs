/*
 * One bank a player can choose when registering an account, read from the bankId and bankName
 * keys.
 */
using System.Collections.Generic;

public class BankData
{
    public string bankId;
    public string bankName;

    public BankData(Dictionary<string, object> rawData)
    {
        bankId = GLXJSONUtility.GetString(rawData, "bankId");
        bankName = GLXJSONUtility.GetString(rawData, "bankName");
    }
}

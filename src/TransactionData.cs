using System;
using System.Collections.Generic;

/// <summary>
/// A deposit or withdraw request and, once listed by the server, its progress.
/// </summary>
public class TransactionData
{
    public EnumData.ShopType type;
    public DateTime transactionTime;
    public int amount;
    public string transDate = string.Empty;
    public string transTotal = string.Empty;
    public string progress = string.Empty;

    public TransactionData()
    {
    }

    public TransactionData(Dictionary<string, object> rawData)
    {
        type = (EnumData.ShopType)GLXJSONUtility.GetInt(rawData, "type");
        transactionTime = GLXJSONUtility.GetDateTime(rawData, "transactionTime");
        amount = GLXJSONUtility.GetInt(rawData, "amount");
        transDate = transactionTime.ToString("dd/MM/yyyy HH:mm");
        transTotal = amount.ChipFormatConverter();
        progress = GLXJSONUtility.GetString(rawData, "status");
    }
}

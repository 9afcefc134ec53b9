/*
 * Reads one chip transaction from a parsed JSON dictionary by key, keeping every field as text
 * except the three chip amounts.
 */
using System.Collections.Generic;

/// <summary>
/// One change of the player's chips: the balance before and after, and the game round or
/// transaction that made it.
/// </summary>
public class HistoryTransactionData
{
    /// <summary>
    /// The time is kept as the raw string and is not parsed into a date.
    /// </summary>
    public string transactionTime;
    public string category;
    public string gameCode;
    public long before;
    public long change;
    public long after;
    public string reference;
    public string period;
    public string tableCode;
    public string seatPosition;
    public string card;

    public HistoryTransactionData(Dictionary<string, object> rawData)
    {
        transactionTime = GLXJSONUtility.GetString(rawData, "transactionTime");
        category = GLXJSONUtility.GetString(rawData, "category");
        gameCode = GLXJSONUtility.GetString(rawData, "gameCode");
        // The amounts are read as long, so balances beyond int range fit. seatPosition and card
        // stay strings here, unlike the int seat numbers in the other data classes.
        before = GLXJSONUtility.GetLong(rawData, "before");
        change = GLXJSONUtility.GetLong(rawData, "change");
        after = GLXJSONUtility.GetLong(rawData, "after");
        reference = GLXJSONUtility.GetString(rawData, "reference");
        period = GLXJSONUtility.GetString(rawData, "period");
        tableCode = GLXJSONUtility.GetString(rawData, "tableCode");
        seatPosition = GLXJSONUtility.GetString(rawData, "seatPosition");
        card = GLXJSONUtility.GetString(rawData, "card");
    }
}

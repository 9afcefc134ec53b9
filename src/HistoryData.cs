using System.Collections.Generic;

/// <summary>
/// One round of a table: every seat's cards, point and chips won or lost.
/// </summary>
public class HistoryData
{
    public int historyId;
    public string historyRound;
    public string message;
    public List<HistoryDetailData> listHistoryDetailData = new List<HistoryDetailData>();

    public HistoryData(Dictionary<string, object> rawData)
    {
        historyId = GLXJSONUtility.GetInt(rawData, "historyId");
        historyRound = GLXJSONUtility.GetString(rawData, "round");
        message = GLXJSONUtility.GetString(rawData, "message");

        List<object> listDetail = rawData["detail"] as List<object>;
        for (int i = 0; i < listDetail.Count; i++)
        {
            listHistoryDetailData.Add(new HistoryDetailData(listDetail[i] as Dictionary<string, object>));
        }
    }
}

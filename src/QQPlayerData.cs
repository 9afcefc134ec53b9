using System.Collections.Generic;

/// <summary>
/// A seated player at a table: chip is the buy-in on the table, totalChip the player's balance,
/// blind the bet of the round.
/// </summary>
public class QQPlayerData
{
    public int id;
    public string name;
    public string avatar;
    public int chip;
    public long totalChip;
    public int blind;
    public int seatNumber;
    public EnumData.DealerType dealerType;
    public EnumData.GameStatusType playerStatus;

    public QQPlayerData(Dictionary<string, object> rawData)
    {
        id = GLXJSONUtility.GetInt(rawData, "playerId");
        name = GLXJSONUtility.GetString(rawData, "nickName");
        avatar = GLXJSONUtility.GetString(rawData, "avatar");
        chip = GLXJSONUtility.GetInt(rawData, "chip");
        totalChip = GLXJSONUtility.GetLong(rawData, "totalChip");
        blind = GLXJSONUtility.GetInt(rawData, "blind");
        seatNumber = GLXJSONUtility.GetInt(rawData, "seatPosition");
        dealerType = (EnumData.DealerType)GLXJSONUtility.GetInt(rawData, "dealerType");
        playerStatus = (EnumData.GameStatusType)GLXJSONUtility.GetInt(rawData, "playerStatus");
    }
}

/*
 * Builds one seat's history entry from a parsed JSON dictionary. The numeric displayType is cast
 * to the enum, and each card id in the "card" list is turned into a sprite through
 * CardSpriteUtility.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One seat in a round's history; an empty nickname is an empty seat.
/// </summary>
public class HistoryDetailData
{
    public int seatPosition;
    public string playerNickname;
    public int playerChip;
    public int cardStrength;
    public bool isDealer;
    public EnumData.HistoryDetailDisplayType displayType;
    public List<Sprite> spriteCards = new List<Sprite>();

    public HistoryDetailData(Dictionary<string, object> rawData)
    {
        seatPosition = GLXJSONUtility.GetInt(rawData, "seatPosition");
        playerNickname = GLXJSONUtility.GetString(rawData, "nickName");
        playerChip = GLXJSONUtility.GetInt(rawData, "chip");
        cardStrength = GLXJSONUtility.GetInt(rawData, "point");
        isDealer = GLXJSONUtility.GetBool(rawData, "isDealer");
        displayType = (EnumData.HistoryDetailDisplayType)GLXJSONUtility.GetInt(rawData, "displayType");

        List<object> listCard = rawData["card"] as List<object>;
        for (int i = 0; i < listCard.Count; i++)
        {
            // Card ids are passed on as text through ToString, so numeric and string ids are
            // treated alike, and the sprites keep the list's order.
            spriteCards.Add(CardSpriteUtility.Instance.LoadCardSprite(listCard[i].ToString()));
        }
    }
}

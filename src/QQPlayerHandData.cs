using System.Collections.Generic;

/// <summary>
/// The cards (or dice) dealt to one seat; playerId is 0 for an empty seat.
/// </summary>
public class QQPlayerHandData
{
    public int playerId;
    public int position;
    public int point;
    public EnumData.HistoryDetailDisplayType displayType;
    public List<string> listCardId = new List<string>();
}

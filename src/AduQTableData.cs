/*
 * A table's stakes, seat and spectator counts, dealer terms, state, stream links and socket
 * address, plus the players currently listed at it.
 */
using System.Collections.Generic;

public class AduQTableData
{
    public int tableID;
    public string tableName = string.Empty;
    public int minBuyIn;
    public int blind;
    public int maxBlind;
    public int totalPlayer;
    public int currentPlayer;
    public int totalSpectator;
    public int dealerCount;
    public int dealerRatio;
    public int dealerBuyIn;
    public EnumData.TableState tableState;
    public string streamUrl = string.Empty;
    public string streamSwf = string.Empty;
    /// <summary>
    /// The table's socket server as "host:port".
    /// </summary>
    public string socketUrl = string.Empty;
    /// <summary>
    /// Initialised to an empty list.
    /// </summary>
    public List<AduQTablePlayerData> listCurrentPlayer = new List<AduQTablePlayerData>();
}

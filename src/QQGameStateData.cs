using System.Collections.Generic;

/// <summary>
/// The cards of a round: a hand for every seat, sorted by seat, and the winners.
/// </summary>
public class QQGameStateData
{
    public int totalPot;
    public int gameFee;
    public List<QQPlayerHandData> listPlayerHand = new List<QQPlayerHandData>();
    public List<QQWinnerData> listWinner = new List<QQWinnerData>();
}

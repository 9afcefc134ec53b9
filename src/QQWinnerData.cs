/// <summary>
/// A winner of a round: winValue is what the player gets back, rawWinValue before the fee.
/// </summary>
public class QQWinnerData
{
    public int playerId;
    public int winValue;
    public int rawWinValue;
}

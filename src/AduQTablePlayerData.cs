/// <summary>
/// A player at a table: id, seat, name, chips, picture link and availability.
/// </summary>
public class AduQTablePlayerData
{
    public int playerID;
    public int playerSeatPosition;
    public string playerName = string.Empty;
    public int playerChip;
    public string urlPlayerProfilePicture = string.Empty;
    public bool isAvailable;
}

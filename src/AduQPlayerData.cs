/// <summary>
/// A player's session id, identity, nickname, avatar, chips, active flag and unread mail count.
/// </summary>
public class AduQPlayerData
{
    public string sessionId = string.Empty;
    public string playerId = string.Empty;
    public string username = string.Empty;
    public string nickName = string.Empty;
    public string avatar = string.Empty;
    public int chip;
    public bool isActive;
    public int unreadMails;
}

/// <summary>
/// A server entry: its id, name, prefix and whether it is active.
/// </summary>
public class AduQServerData
{
    public int serverID;
    public string serverName = string.Empty;
    public string serverPrefix = string.Empty;
    public bool isActive;
}

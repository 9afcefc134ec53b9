using UnityEngine;

/// <summary>
/// One zone of a game: its variant, whether it is a bandar (dealer) or live zone, and its status.
/// </summary>
public class AduQGameData
{
    public int zoneID;
    public string name = string.Empty;
    public string zoneCode = string.Empty;
    public EnumData.GameVariantType gameType;
    public EnumData.ZoneStatusType status;
    public bool isBandar;
    public bool isLive;
    public string iconKeyword = string.Empty;
    public Sprite iconGame;
}

/// <summary>
/// An emoticon or a gift that a seated player can send.
/// </summary>
public class AduQEmotData
{
    public int emotID;
    public string emotName = string.Empty;
    public string emotPrefab = string.Empty;
    public string emotSprite = string.Empty;
    public int emotPrice;
    public int showTime;
    public EnumData.EmotType emotType;
}

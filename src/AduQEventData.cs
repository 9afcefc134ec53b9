/// <summary>
/// An event's id, its thumbnail, image and event links, and its description.
/// </summary>
public class AduQEventData
{
    public int eventID;
    public string urlThumbnail = string.Empty;
    public string urlImage = string.Empty;
    public string urlEvent = string.Empty;
    public string descEvent = string.Empty;
}

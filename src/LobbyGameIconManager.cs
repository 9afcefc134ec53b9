/*
 * A lazily created single instance that finds a zone's lobby icon by passing the zone code as the
 * sprite name to AssetManager.
 */
using UnityEngine;

/// <summary>
/// The lobby's game icons by zone code.
/// </summary>
public class LobbyGameIconManager
{
    static LobbyGameIconManager instance;

    public static LobbyGameIconManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LobbyGameIconManager();
            }
            return instance;
        }
    }

    public Sprite GetGameIcon(string zoneCode)
    {
        return AssetManager.instance.LoadSprite(zoneCode);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's game icons by zone code, each made once and named after its code.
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

    Dictionary<string, Sprite> dictIcon = new Dictionary<string, Sprite>();

    public Sprite GetGameIcon(string zoneCode)
    {
        Sprite sprite;
        if (!dictIcon.TryGetValue(zoneCode, out sprite))
        {
            sprite = Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
            sprite.name = zoneCode;
            dictIcon[zoneCode] = sprite;
        }
        return sprite;
    }
}

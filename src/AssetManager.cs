using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the art by keyword: every emoticon and gift plays the one emoticon effect prefab, and
/// a sprite is made once per keyword, named after it.
/// </summary>
public class AssetManager
{
    public static AssetManager instance;

    GameObject prefabEmotEffect;
    Dictionary<string, Sprite> dictSprite = new Dictionary<string, Sprite>();

    public void Init()
    {
        instance = this;
        prefabEmotEffect = Resources.Load<GameObject>("Prefab/Emot Effect");
    }

    public GameObject LoadPrefab(string keyword)
    {
        return prefabEmotEffect;
    }

    public Sprite LoadSprite(string keyword)
    {
        Sprite sprite;
        if (!dictSprite.TryGetValue(keyword, out sprite))
        {
            sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            sprite.name = keyword;
            dictSprite[keyword] = sprite;
        }
        return sprite;
    }
}

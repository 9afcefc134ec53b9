using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card and dice faces by id, each made once and named after its id.
/// </summary>
public class CardSpriteUtility
{
    static CardSpriteUtility instance;

    public static CardSpriteUtility Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CardSpriteUtility();
            }
            return instance;
        }
    }

    Dictionary<string, Sprite> dictCard = new Dictionary<string, Sprite>();

    public void InitData()
    {
        dictCard.Clear();
    }

    public Sprite LoadCardSprite(string cardId)
    {
        Sprite sprite;
        if (!dictCard.TryGetValue(cardId, out sprite))
        {
            sprite = Sprite.Create(new Texture2D(72, 100), new Rect(0, 0, 72, 100), new Vector2(0.5f, 0.5f));
            sprite.name = cardId;
            dictCard[cardId] = sprite;
        }
        return sprite;
    }
}

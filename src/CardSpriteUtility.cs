using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card and dice faces by id: the dominoes 0-27, the dice 1-6 and the deck 1-52.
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
        for (int i = 0; i <= 52; i++)
        {
            dictCard[i.ToString()] = AssetManager.instance.LoadSprite(i.ToString());
        }
    }

    public Sprite LoadCardSprite(string cardId)
    {
        return dictCard[cardId];
    }
}

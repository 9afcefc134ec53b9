using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Plays the tiles of a sprite sheet in a loop, from startTile on, while enabled.
/// </summary>
public class SingleSpritesheetAnimation : MonoBehaviour
{
    public Image image;
    public List<Sprite> listTile = new List<Sprite>();
    public int startTile;
    public float framesPerSecond = 30f;

    float startTime;

    void OnEnable()
    {
        startTime = Time.time;
    }

    void Update()
    {
        if (listTile.Count > 0)
        {
            int tile = startTile + (int)((Time.time - startTime) * framesPerSecond);
            image.sprite = listTile[tile % listTile.Count];
        }
    }
}

/*
 * Texture helpers built around the picture cache folder under the persistent data path: the
 * folder's path and its creation, copying a texture into another format, nearest-neighbour
 * resizing, and getting a sprite's texture.
 */
using System.IO;
using UnityEngine;

public static class ImageUtility
{
    /// <summary>
    /// Where downloaded pictures are kept.
    /// </summary>
    public static string localImageDirectory
    {
        get { return Path.Combine(Application.persistentDataPath, "Images"); }
    }

    public static void CreateLocalImageDirectory()
    {
        // Directory.CreateDirectory does nothing when the folder already exists, so calling this
        // again is harmless.
        Directory.CreateDirectory(localImageDirectory);
    }

    public static Texture2D ChangeTextureFormat(Texture2D texture, TextureFormat format)
    {
        Texture2D result = new Texture2D(texture.width, texture.height, format, false);
        result.SetPixels(texture.GetPixels());
        result.Apply();
        return result;
    }

    /// <summary>
    /// Nearest-neighbour scaling to width x height.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int width, int height)
    {
        Color[] sourcePixels = source.GetPixels();
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Each target pixel takes the source pixel at the scaled position, using integer
                // division. When shrinking 100 pixels wide to 50, target x 10 reads source x
                // 10*100/50 = 20.
                pixels[y * width + x] = sourcePixels[(y * source.height / height) * source.width + x * source.width / width];
            }
        }

        Texture2D result = new Texture2D(width, height, source.format, false);
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }

    public static Texture2D GetTextureFromSprite(Sprite sprite)
    {
        return sprite.texture;
    }
}

/*
 * Extension methods for UI text, transforms and JSON dictionaries. TextColor sets a label's text
 * together with a colour picked from ColorType, and ResetTransform reparents an object into a
 * neutral local pose. The dictionary getters pass straight to GLXJSONUtility, so parsed JSON can
 * be read as dict.GetString(key).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    public enum ColorType
    {
        White,
        Orange,
        Red,
        DarkGrey,
        LightGrey,
        Green,
        Magenta,
        Blue
    }

    static Color GetColor(ColorType type)
    {
        // White, and any value without a case, fall through to Color.white. Components are 0 to 1
        // floats, so Orange is full red with 60% green.
        switch (type)
        {
            case ColorType.Orange: return new Color(1f, 0.6f, 0f);
            case ColorType.Red: return new Color(1f, 0f, 0f);
            case ColorType.DarkGrey: return new Color(0.3f, 0.3f, 0.3f);
            case ColorType.LightGrey: return new Color(0.75f, 0.75f, 0.75f);
            case ColorType.Green: return new Color(0f, 0.8f, 0f);
            case ColorType.Magenta: return new Color(1f, 0f, 1f);
            case ColorType.Blue: return new Color(0f, 0.5f, 1f);
            default: return Color.white;
        }
    }

    public static void TextColor(this Text text, string message, ColorType type)
    {
        text.text = message;
        text.color = GetColor(type);
    }

    /// <summary>
    /// Puts the object under parent at its origin, unrotated and at scale one.
    /// </summary>
    public static void ResetTransform(this Transform transform, Transform parent)
    {
        // Passing false keeps the local values instead of the world position, and the next three
        // lines then set those local values outright.
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public static string GetString(this Dictionary<string, object> dict, string key)
    {
        return GLXJSONUtility.GetString(dict, key);
    }

    public static int GetInt(this Dictionary<string, object> dict, string key)
    {
        return GLXJSONUtility.GetInt(dict, key);
    }

    public static bool GetBool(this Dictionary<string, object> dict, string key)
    {
        return GLXJSONUtility.GetBool(dict, key);
    }
}

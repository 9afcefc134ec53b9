/*
 * Shows one numbered card on either its left or its right side, with the other side hidden. A
 * separate blur overlay can be switched on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurCard : MonoBehaviour
{
    [Header ("LEFT")]
    public GameObject left;
    public GameObject blurLeft;
    public Text txtLeft;

    [Header ("RIGHT")]
    public GameObject right;
    public GameObject blurRight;
    public Text txtRight;

    /// <summary>
    /// Both labels get the index, but only the chosen side is shown, and its blur starts hidden.
    /// </summary>
    public void Init(int index, bool isLeft = false)
    {
        txtLeft.TextColor(index.ToString(), ExtensionMethods.ColorType.White);
        txtRight.TextColor(index.ToString(), ExtensionMethods.ColorType.White);

        if (isLeft)
        {
            left.SetActive(true);
            right.SetActive(false);
            blurLeft.SetActive(false);
        }
        else
        {
            left.SetActive(false);
            right.SetActive(true);
            blurRight.SetActive(false);
        }
    }

    /// <summary>
    /// Sets both blur objects together, whichever side Init chose.
    /// </summary>
    public void SetBlur(bool isShow = false)
    {
        blurLeft.SetActive(isShow);
        blurRight.SetActive(isShow);
    }
}

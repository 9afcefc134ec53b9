/*
 * Shows one emoticon choice with its icon and price, and passes its data back to whoever supplied
 * the callback when the button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AduQEmot : MonoBehaviour
{
    public Image iconEmot;
    public Text txtEmotPrice;

    Action<AduQEmotData> actEmot;

    AduQEmotData emot;

    public void Init(AduQEmotData data, Action<AduQEmotData> aEmot)
    {
        emot = data;
        actEmot = aEmot;

        iconEmot.sprite = AssetManager.instance.LoadSprite(emot.emotSprite);
        txtEmotPrice.TextColor(emot.emotPrice.ToString(), ExtensionMethods.ColorType.White);
    }

    public void BtnEmot()
    {
        // Does nothing when Init was given no callback or has not run.
        if (actEmot != null)
        {
            actEmot(emot);
        }
    }
}

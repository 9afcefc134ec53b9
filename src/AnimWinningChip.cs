using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The chips a seat won (green) or lost (red), moving to the seat; it stays until the round ends.
/// </summary>
public class AnimWinningChip : MonoBehaviour
{
    public Text txtChip;
    public float flyTime = 0.5f;

    public void Init(Vector3 target, int chipWin, Action callback)
    {
        if (chipWin >= 0)
        {
            txtChip.TextColor("+" + chipWin.ChipFormatConverter(), ExtensionMethods.ColorType.Green);
        }
        else
        {
            txtChip.TextColor(chipWin.ChipFormatConverter(), ExtensionMethods.ColorType.Red);
        }

        transform.DOLocalMove(target, flyTime).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
}

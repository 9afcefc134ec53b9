using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game fee taken from the pot, shown for a moment over the pot.
/// </summary>
public class AnimWinningPot : MonoBehaviour
{
    public Text txtChip;
    public float showTime = 2f;

    public void Init(int chipInPot)
    {
        txtChip.TextColor(chipInPot.ChipFormatConverter(), ExtensionMethods.ColorType.Orange);
        Invoke("DestroySelf", showTime);
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}

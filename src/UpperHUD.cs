/*
 * Groups the top HUD's picture, signal icon, name and chip texts; serializable so they nest in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class UpperHUD {
    public Image imageProfilePicture;
    public Image imageSignalStrength;
    public Text txtProfileName;
    public Text txtTotalChip;

    public List<Sprite> listSpriteSignal = new List<Sprite>();    // Sprite0 = No Signal; Sprite5 = 5 bars signal
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen's bar and percentage, handed to the loading system.
/// </summary>
public class LoadingUIManager : MonoBehaviour
{
    public RectTransform loadingBar;
    public Text txtPercentage;

    public void Init(AduQLoadingSystem loadingSystem)
    {
        loadingSystem.loadingBar = loadingBar;
        loadingSystem.txtPercentage = txtPercentage;
    }
}

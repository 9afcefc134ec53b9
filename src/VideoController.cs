using UnityEngine;

/// <summary>
/// The live zones' video of the table: its screen shows the table's stream.
/// </summary>
public class VideoController : MonoBehaviour
{
    public GameObject videoScreen;

    public void Init()
    {
        videoScreen.SetActive(true);
        Debug.Log("Live stream " + StaticData.selectedTableData.streamUrl);
    }
}

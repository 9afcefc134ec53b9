/*
 * Shows one server's name and hands the stored server data to the server system when tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQServer : MonoBehaviour
{
    public Text txtServerName;

    AduQServerData serverData;

    public void Init(AduQServerData data)
    {
        serverData = data;
        txtServerName.TextColor(data.serverName, ExtensionMethods.ColorType.Orange);
    }

    public void BtnServer()
    {
        AduQServerSystem.instance.ServerSelection(serverData);
    }
}

/*
 * Fills the server selection list with one AduQServer item per entry in StaticData.listServer. It
 * keeps the up and down scroll arrows in line with the scroll position, and choosing a server logs
 * its ID and loads the lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AduQServerSystem : MonoBehaviour
{

    public static AduQServerSystem instance;

    public GameObject prefabAduQServer;

    public Transform parentAduQServer;

    [HideInInspector]
    public List<AduQServer> listServer = new List<AduQServer>();

    public ScrollRect scroll;
    public Image arrowUp;
    public Image arrowDown;

    void Start()
    {
        instance = this;
        CreateListServer();
    }

    void OnDestroy()
    {
        instance = null;
    }

    void CreateListServer()
    {

        int listServerCount = StaticData.listServer.Count;
        for (int i = 0; i < listServerCount; i++)
        {

            AduQServerData server = StaticData.listServer[i];

            GameObject temp = Instantiate(prefabAduQServer) as GameObject;
            temp.transform.ResetTransform(parentAduQServer);
            temp.GetComponent<AduQServer>().Init(server);
            listServer.Add(temp.GetComponent<AduQServer>());
        }

        // With no servers, both arrows are hidden and SetArrow is not called.
        if (listServer.Count == 0)
        {
            arrowUp.enabled = false;
            arrowDown.enabled = false;
        }
        else
        {
            scroll.verticalNormalizedPosition = 1f;
            SetArrow();
        }
    }

    /// <summary>
    /// The comparisons are exact. At the top (1) only the down arrow shows, at the bottom (0) only
    /// the up arrow, and anywhere else both, so a value such as 0.999 counts as in between.
    /// </summary>
    public void SetArrow()
    {
        if (scroll.verticalNormalizedPosition == 1f)
        {
            arrowUp.enabled = false;
            arrowDown.enabled = true;
        }
        else if (scroll.verticalNormalizedPosition == 0f)
        {
            arrowUp.enabled = true;
            arrowDown.enabled = false;
        }
        else
        {
            arrowUp.enabled = true;
            arrowDown.enabled = true;
        }
    }

    public void ServerSelection(AduQServerData data)
    {
        Debug.Log("SERVER " + data.serverID);

        // Loads the same lobby scene whichever server was chosen.
        Application.LoadLevel("Lobby AduQ");
    }

    public void BtnBack()
    {
        Debug.Log("Back to previous scene");
    }

}

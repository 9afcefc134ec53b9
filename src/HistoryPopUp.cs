/*
 * Keeps a capped list of history rows, adding each new row at the top of the parent and destroying
 * the oldest when the cap is passed. Closing the pop-up asks the table to show its history summary
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class HistoryPopUp :MonoBehaviour
{
    public GameObject prefabHistoryDetail;
    public Transform parentHistoryDetail;

    List<HistoryDetail> listHistoryDetail = new List<HistoryDetail>();
    /// <summary>
    /// The check runs before adding. At 15 rows nothing is removed and a 16th is added; at 16 the
    /// oldest goes first. So the list holds at most 16 rows.
    /// </summary>
    int historyDetailLimit =15;

    /// <summary>
    /// Destroys the objects as well as emptying the list, so no rows are left under the parent.
    /// </summary>
    public void ClearHistoryDetail()
    {
        while (listHistoryDetail.Count > 0)
        {
            Destroy(listHistoryDetail[0].gameObject);
            listHistoryDetail.RemoveAt(0);
        }
    }

    public void AddHistoryDetail(HistoryData data)
    {
        int x = listHistoryDetail.Count;

        if (x > historyDetailLimit)
        {
            Destroy(listHistoryDetail[0].gameObject);
            listHistoryDetail.RemoveAt(0);
        }

        GameObject g = Instantiate(prefabHistoryDetail) as GameObject;
        g.transform.ResetTransform(parentHistoryDetail);
        // The newest row appears first on screen, while index 0 of the list stays the oldest,
        // which is the one trimmed.
        g.transform.SetAsFirstSibling();

        g.GetComponent<HistoryDetail>().Init(data);
        listHistoryDetail.Add(g.GetComponent<HistoryDetail>());
    }

    public void BtnHidePopupHistory()
    {
        gameObject.SetActive(false);

        AduQSystem.instance.table.SetVisibilityHistorySummary(true);
    }
}

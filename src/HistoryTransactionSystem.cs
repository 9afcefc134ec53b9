/*
 * Shows the player's transaction history for today and the six days before it. Start builds one
 * button per date, then selects today's. Choosing a date clears the listed rows, resets to page 1
 * and requests that date, while LoadMoreHistory asks for the next page of the same date. Both
 * requests share currentDate and currentPage and end in one callback, which appends rows and shows
 * the "more" button while pages remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HistoryTransactionSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until this object has started.
    /// </summary>
    public static HistoryTransactionSystem Instance;

    public HUDManager hud;
    public GameObject btnMoreHistory;
    public GameObject prefabHistoryTransaction;
    public GameObject prefabHistoryDate;
    public Text txtHistoryMessage;
    public ScrollViewManipulator scrollViewNavigator;
    public Transform containerHistoryTransaction;
    public Transform containerHistoryDate;

    /// <summary>
    /// Index 0 is today and index 6 is six days ago, filled in that order by CreateHistoryDate.
    /// </summary>
    private List<HistoryTransactionDatePrefab> listDate;
    private List<HistoryTransaction> listTransaction = new List<HistoryTransaction>();

    /// <summary>
    /// Page numbers start at 1 and are reset to 1 whenever a new date is requested.
    /// </summary>
    private int currentPage = 1;
    private string currentDate = string.Empty;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        CreateHistoryDate();
        hud.Init();

        // Needs CreateHistoryDate to have run first; index 0 is today's button.
        listDate[0].SelectElement();
    }

    // Update is called once per frame
    void Update()
    {
        // Unity reports the Android back button as Escape, so that button also goes back a scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneUtility.BackToPreviousScene();
        }
    }

    void CreateHistoryDate()
    {
        DateTime today = DateTime.Today;
        listDate = new List<HistoryTransactionDatePrefab>();

        // For i = 3 the date is three days before today, formatted as yyyy-MM-dd; that text is
        // both the object name and the value passed to Init. The flag is true on odd indexes,
        // alternating the rows.
        for (int i = 0; i < 7; i++)
        {
            DateTime temp = today.AddDays(-i);
            string tempDate = temp.ToString("yyyy-MM-dd");

            GameObject prefab = Instantiate(prefabHistoryDate);
            prefab.name = "Date " + tempDate;
            prefab.transform.SetParent(containerHistoryDate);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // after parenting.
            prefab.transform.localScale = Vector3.one;

            HistoryTransactionDatePrefab hdPrefab = prefab.GetComponent<HistoryTransactionDatePrefab>();
            hdPrefab.Init(tempDate, (i % 2 == 0) ? false : true);
            listDate.Add(hdPrefab);
        }
    }

    public void ResetDateBackground()
    {
        for (int i = 0; i < listDate.Count; i++)
        {
            listDate[i].ResetBackground();
        }
    }

    public void SelectDate(string date)
    {
        RequestHistoryTransaction(date);
    }

    private void SetHistoryMessage(bool isActive, string message)
    {
        txtHistoryMessage.gameObject.SetActive(isActive);
        txtHistoryMessage.text = message;
    }

    private void RequestHistoryTransaction(string date)
    {
        // Old rows are destroyed and the page is reset before the request, so every row listed
        // afterwards belongs to the new date.
        SetHistoryMessage(true, "Loading Transaction History... Please Wait");
        btnMoreHistory.SetActive(false);

        for (int i = 0; i < listTransaction.Count; i++)
        {
            Destroy(listTransaction[i].gameObject);
        }

        listTransaction.Clear();
        scrollViewNavigator.Init(20);

        currentPage = 1;
        currentDate = date;
        // A request still waiting for an earlier date is stopped, so its rows never join this list.
        HistoryTransactionAPI.Instance.StopAllCoroutines();
        //http request
        HistoryTransactionAPI.Instance.SendRequestToServer(date, currentPage, HistoryTransactionCallback);
    }

    public void LoadMoreHistory()
    {
        // The button is hidden before the request, so it can't be pressed again until the callback
        // decides more pages remain; the page number is advanced first, so the request asks for
        // the next page.
        btnMoreHistory.SetActive(false);
        currentPage++;
        HistoryTransactionAPI.Instance.SendRequestToServer(currentDate, currentPage, HistoryTransactionCallback);
    }

    void HistoryTransactionCallback(HistoryTransactionAPIResponse res)
    {
        if (res.isError)
        {
            SetHistoryMessage(true, "No Transaction History");
        }
        else
        {
            List<HistoryTransactionData> data = res.data;
            // Also reached for an empty later page, where the message appears beneath rows already
            // listed.
            if (data.Count == 0)
            {
                SetHistoryMessage(true, "No Transaction History");
            }
            else
            {
                SetHistoryMessage(false, string.Empty);
                CreateHistoryTransaction(data);

                // Rounds the page count up: with maxPage 2.5 and currentPage 2, CeilToInt gives 3,
                // so the button shows. It is moved to the end of its parent's children, placing it
                // after the new rows.
                int maxPage = Mathf.CeilToInt(res.maxPage);
                if (currentPage < maxPage)
                {
                    btnMoreHistory.SetActive(true);
                    btnMoreHistory.transform.SetAsLastSibling();
                }
            }
        }
    }

    /// <summary>
    /// The row stripe restarts for each page, because i counts within this batch only. Each row is
    /// recorded in listTransaction, so the next date selection destroys it.
    /// </summary>
    void CreateHistoryTransaction(List<HistoryTransactionData> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject prefab = Instantiate(prefabHistoryTransaction);
            HistoryTransaction ft = prefab.GetComponent<HistoryTransaction>();
            ft.Init(data[i], (i % 2 == 0) ? false : true);
            prefab.transform.SetParent(containerHistoryTransaction);
            prefab.transform.localScale = Vector3.one;
            listTransaction.Add(ft);
        }
    }
}

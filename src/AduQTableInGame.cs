/*
 * Drives the table's status widgets and a capped strip of past-round results. Init writes the pot
 * and hides the timer, the waiting labels, the bet confirmation and the void notice. The timer
 * counts down through Unity's Invoke calls on CountDown, with timeLeft as the shared state, and
 * each UpdateTimer restarts it. Both AddHistorySummary overloads turn a round's outcome into a
 * summary type and a winner number, and AddSummary instantiates the entry, dropping the oldest
 * once the limit is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The table of a game scene: the pot, the bet timer, the waiting labels, the confirmed bet, the
/// void notice and the history summary of the last rounds.
/// </summary>
public class AduQTableInGame : MonoBehaviour
{
    public GameObject pot;
    public Text txtPot;
    public GameObject timer;
    public Text txtTimer;
    public GameObject waitingBandar;
    public GameObject waitingBet;
    public GameObject waitingResult;
    public GameObject confirmBet;
    public Text txtConfirmBet;
    public GameObject voidGame;

    [Header("History Summary")]
    public GameObject historySummary;
    public GameObject prefabHistorySummary;
    public Transform parentHistorySummary;

    List<HistorySummary> listHistorySummary = new List<HistorySummary>();
    /// <summary>
    /// The most entries kept at once; adding a 21st removes the first.
    /// </summary>
    int historySummaryLimit = 20;
    int timeLeft;

    public void Init(int chipInPot)
    {
        UpdatePot(chipInPot);
        StopTimer();
        ShowWaitingBandar(false);
        ShowWaitingBet(false);
        ShowWaitingResult(false);
        ShowBet(false, 0);
        ShowVoid(false);
    }

    public void UpdatePot(int chipInPot)
    {
        txtPot.TextColor(chipInPot.ChipFormatConverter(), ExtensionMethods.ColorType.White);
    }

    /// <summary>
    /// Counts down from time, a second at a time, and hides at zero.
    /// </summary>
    public void UpdateTimer(int time)
    {
        timeLeft = time;
        timer.SetActive(true);
        ShowTime();
        // Cancelling any running countdown first keeps repeated calls from stacking two repeating
        // invokes that would tick twice a second.
        CancelInvoke("CountDown");
        // The first tick comes one second after the start value is shown: from 3, the text reads
        // 3, 2, 1, and the timer hides on reaching 0, which is never displayed.
        InvokeRepeating("CountDown", 1f, 1f);
    }

    void CountDown()
    {
        timeLeft--;
        if (timeLeft <= 0)
        {
            StopTimer();
        }
        else
        {
            ShowTime();
        }
    }

    void ShowTime()
    {
        // The number turns red once the seconds left are at or below StaticData.minTimeToJoin, and
        // stays white before that.
        txtTimer.TextColor(timeLeft.ToString(), timeLeft <= StaticData.minTimeToJoin ? ExtensionMethods.ColorType.Red : ExtensionMethods.ColorType.White);
    }

    public void StopTimer()
    {
        CancelInvoke("CountDown");
        timer.SetActive(false);
    }

    public void ShowWaitingBandar(bool isWaiting)
    {
        waitingBandar.SetActive(isWaiting);
    }

    public void ShowWaitingBet(bool isWaiting)
    {
        waitingBet.SetActive(isWaiting);
    }

    public void ShowWaitingResult(bool isWaiting)
    {
        waitingResult.SetActive(isWaiting);
    }

    public void ShowBet(bool isShow, long bet)
    {
        confirmBet.SetActive(isShow);
        txtConfirmBet.TextColor(bet.ChipFormatConverter(), ExtensionMethods.ColorType.White);
    }

    public void ShowVoid(bool isShow)
    {
        voidGame.SetActive(isShow);
    }

    /// <summary>
    /// The round's winners are the seats that won chips: none, the dealer alone, one player (shown
    /// by seat number) or several.
    /// </summary>
    public void AddHistorySummary(HistoryData data)
    {
        // A winner is any seat whose detail shows more than zero chips; zero or a negative amount
        // counts as no win.
        List<HistoryDetailData> winners = data.listHistoryDetailData.FindAll(x => x.playerChip > 0);
        if (winners.Count == 0)
        {
            AddSummary(EnumData.HistorySummaryType.NoWinner, 0);
        }
        else if (winners.Count > 1)
        {
            AddSummary(EnumData.HistorySummaryType.MultiplePlayerWin, 0);
        }
        else if (winners[0].isDealer)
        {
            AddSummary(EnumData.HistorySummaryType.DealerWin, winners[0].seatPosition);
        }
        else
        {
            AddSummary(EnumData.HistorySummaryType.OnePlayerWin, winners[0].seatPosition);
        }
    }

    public void AddHistorySummary(int winnerSeatIndex, bool isBandarMultipleWin)
    {
        // isBandarMultipleWin takes precedence over the seat index. A negative index means no
        // winner; otherwise the zero-based index is shown one higher, so index 2 shows seat 3.
        if (isBandarMultipleWin)
        {
            AddSummary(EnumData.HistorySummaryType.MultiplePlayerWin, 0);
        }
        else if (winnerSeatIndex < 0)
        {
            AddSummary(EnumData.HistorySummaryType.NoWinner, 0);
        }
        else
        {
            AddSummary(EnumData.HistorySummaryType.OnePlayerWin, winnerSeatIndex + 1);
        }
    }

    void AddSummary(EnumData.HistorySummaryType type, int winner)
    {
        // The oldest entry is first in the list; its object is destroyed before it is removed, so
        // the strip never holds more than historySummaryLimit entries.
        if (listHistorySummary.Count >= historySummaryLimit)
        {
            Destroy(listHistorySummary[0].gameObject);
            listHistorySummary.RemoveAt(0);
        }

        GameObject go = Instantiate(prefabHistorySummary);
        go.transform.ResetTransform(parentHistorySummary);
        go.GetComponent<HistorySummary>().SetHistory(type, winner);
        listHistorySummary.Add(go.GetComponent<HistorySummary>());
    }

    public void ClearHistorySummary()
    {
        // Every entry's object is destroyed before the list is emptied, so the next AddSummary
        // starts a fresh strip.
        for (int i = 0; i < listHistorySummary.Count; i++)
        {
            Destroy(listHistorySummary[i].gameObject);
        }
        listHistorySummary.Clear();
    }

    public void SetVisibilityHistorySummary(bool isVisible)
    {
        historySummary.SetActive(isVisible);
    }
}

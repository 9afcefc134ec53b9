/*
 * Serializable pairing of a sort button with its three sprites and its current sort state,
 * switched together by id.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SortTableButton
{
    public Button defaultButton;
    public Sprite buttonOff;
    public Sprite buttonAscending;
    public Sprite buttonDescending;
    public SortStatus status;

    /// <summary>
    /// Ids 0, 1 and 2 select Off, Ascending and Descending, setting sprite and status together. Any
    /// other id logs an error and leaves both unchanged.
    /// </summary>
    public void ChangeSpriteAndStatus(int id)
    {
        if(id == 0)
        {
            defaultButton.GetComponent<Image>().sprite = buttonOff;
            status = SortStatus.Off;
        }
        else if( id == 1)
        {
            defaultButton.GetComponent<Image>().sprite = buttonAscending;
            status = SortStatus.Ascending;
        }
        else if(id == 2)
        {
            defaultButton.GetComponent<Image>().sprite = buttonDescending;
            status = SortStatus.Descending;
        }
        else
        {
            Debug.LogError("Error ID SortTableButton");
        }
    }
}

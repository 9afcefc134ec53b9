/*
 * Builds, for every seat, one card slot and one dice slot per card position, plus one strength
 * label, all under parentCard. The setters then show or hide these slots by index. Init must run
 * before any setter, because the lists stay empty until it does. Card and dice slots are created
 * in pairs, so both lists share one index and one length, which ResetAllCard relies on. Cards fade
 * in with DOTween, and dice roll or show a face through DicePrefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The cards (or dice) and the hand strength of every seat. Slots are laid out card by card across
/// the seats: slot cardIndex * seatCount + seatIndex.
/// </summary>
public class AduQCardInGame : MonoBehaviour
{
    public GameObject prefabCard;
    public GameObject prefabDice;
    public GameObject prefabCardStrength;
    public Transform parentCard;
    public Vector3 cardSpacing = new Vector3(30f, 0f, 0f);
    public int maxCardCount = 3;
    public float dealTime = 0.3f;

    List<Image> listCard = new List<Image>();
    List<DicePrefab> listDice = new List<DicePrefab>();
    /// <summary>
    /// Holds one label per seat, so it is indexed by seat rather than by card slot.
    /// </summary>
    List<Text> listCardStrength = new List<Text>();

    public void Init()
    {
        List<Transform> listSeat = AduQSystem.instance.listParentPlayer;
        for (int c = 0; c < maxCardCount; c++)
        {
            for (int s = 0; s < listSeat.Count; s++)
            {
                // Card c of a seat sits c spacings away from the seat's position: with the default
                // spacing, the third card (c = 2) is 60 units to the right.
                Vector3 position = listSeat[s].localPosition + cardSpacing * c;
                // Because cards are the outer loop, the slot index is c * seatCount + s: with 4
                // seats, seat 1's third card lands in slot 2 * 4 + 1 = 9.
                listCard.Add(CreateSlot(prefabCard, "Card " + s + "." + c, position).GetComponent<Image>());
                listDice.Add(CreateSlot(prefabDice, "Dice " + s + "." + c, position).GetComponent<DicePrefab>());
            }
        }

        for (int s = 0; s < listSeat.Count; s++)
        {
            listCardStrength.Add(CreateSlot(prefabCardStrength, "Strength " + s, listSeat[s].localPosition).GetComponent<Text>());
        }

        // Every slot starts hidden until a round deals into it.
        ResetAllCard();
        ResetAllCardStrength();
    }

    GameObject CreateSlot(GameObject prefab, string slotName, Vector3 position)
    {
        GameObject go = Instantiate(prefab);
        go.name = slotName;
        go.transform.ResetTransform(parentCard);
        go.transform.localPosition = position;
        return go;
    }

    public void SetCardWithAnim(int index, Sprite sp)
    {
        SetCardWithoutAnim(index, sp);
        Image card = listCard[index];
        // Alpha is set to 0 while the colour channels are kept, so the fade runs from invisible to
        // fully opaque over dealTime.
        card.color = new Color(card.color.r, card.color.g, card.color.b, 0f);
        card.DOFade(1f, dealTime);
    }

    public void SetCardWithoutAnim(int index, Sprite sp)
    {
        listCard[index].gameObject.SetActive(true);
        listCard[index].sprite = sp;
    }

    public void SetCardImage(int index, Sprite sp)
    {
        SetCardWithoutAnim(index, sp);
    }

    public void SetDiceRolling(int index)
    {
        listDice[index].gameObject.SetActive(true);
        listDice[index].AnimateDice();
    }

    public void SetDiceImage(int index, Sprite sp)
    {
        listDice[index].gameObject.SetActive(true);
        listDice[index].SetImage(sp);
    }

    /// <summary>
    /// Shows the hand's point, or the name of a special hand.
    /// </summary>
    public void SetCardStrength(int index, int strength, EnumData.HistoryDetailDisplayType displayType)
    {
        Text txtStrength = listCardStrength[index];
        txtStrength.gameObject.SetActive(true);
        if (displayType == EnumData.HistoryDetailDisplayType.Point)
        {
            // A Point hand shows its number in white, and any other display type shows its enum
            // name in orange.
            txtStrength.TextColor(strength.ToString(), ExtensionMethods.ColorType.White);
        }
        else
        {
            txtStrength.TextColor(displayType.ToString(), ExtensionMethods.ColorType.Orange);
        }
    }

    public void ResetAllCard()
    {
        for (int i = 0; i < listCard.Count; i++)
        {
            listCard[i].gameObject.SetActive(false);
            // Each card and dice pair is reset together, and the card list's count bounds both
            // lists.
            listDice[i].HideDice();
            listDice[i].gameObject.SetActive(false);
        }
    }

    public void ResetAllCardStrength()
    {
        for (int i = 0; i < listCardStrength.Count; i++)
        {
            listCardStrength[i].gameObject.SetActive(false);
        }
    }
}

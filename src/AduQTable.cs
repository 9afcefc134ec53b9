/*
 * Fills one row of the table list. The background stripes odd rows grey, and the selected row gets
 * a highlight. A maintenance table hides its join button. The zone's bandar flag decides between
 * two layouts: the normal layout shows stakes and minimum buy-in, and the bandar layout shows
 * dealer buy-in plus minimum and maximum stakes. In both, the player count turns red when the
 * table is full. Selecting a row first resets the list through AduQTableSystem, so only one row
 * stays highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQTable : MonoBehaviour
{
    [Header ("Default")]
    public Image imgBackground;
    public Text txtTableID;
    public Sprite spBGNormal;
    public Sprite spBGGray;
    public Sprite spBGSelected;
	public GameObject joinButton;
	public GameObject txtMaintenance;

    [Header ("Normal")]
    public GameObject normal;
    public Text txtNormalStakes;
    public Text txtNormalMinBuyIn;
    public Text txtNormalPlayers;

    [Header ("Bandar")]
    public GameObject bandar;
    public Text txtBandarPlayers;
    public Text txtBandarBuyIn;
    public Text txtBandarMinStakes;
    public Text txtBandarMaxStakes;

    AduQTableData tableData;
    /// <summary>
    /// Chooses the grey stripe; SetBackground and HideSelected both return the row to this base
    /// sprite.
    /// </summary>
    bool isOddNumber;

    public void Init(AduQTableData data, bool isOdd = false)
    {
        tableData = data;
        isOddNumber = isOdd;
        SetBackground();

		txtTableID.TextColor (tableData.tableName.ToString (), ExtensionMethods.ColorType.White);
        // Example: 3 seated of 5 gives "3 / 5".
        string playerProp = tableData.currentPlayer + " / " + tableData.totalPlayer;

		if (data.tableState == EnumData.TableState.Maintenance) 
		{
			txtMaintenance.SetActive (true);
			joinButton.SetActive (false);
		} 
		else 
		{
			txtMaintenance.SetActive (false);
			joinButton.SetActive (true);
		}

        if (!StaticData.selectedZoneData.isBandar)
        {
            normal.SetActive(true);
            bandar.SetActive(false);

            // Full means currentPlayer equals totalPlayer, so "5 / 5" is red and "4 / 5" white.
            if (tableData.currentPlayer == tableData.totalPlayer)
            {
                txtNormalPlayers.TextColor(playerProp, ExtensionMethods.ColorType.Red);
            }
            else
            {
                txtNormalPlayers.TextColor(playerProp, ExtensionMethods.ColorType.White);
            }

            txtNormalStakes.TextColor(GlobalUtility.ChipFormatConverter(tableData.blind), ExtensionMethods.ColorType.White);
            txtNormalMinBuyIn.TextColor(GlobalUtility.ChipFormatConverter(tableData.minBuyIn), ExtensionMethods.ColorType.White);
        }
        else
        {
            normal.SetActive(false);
            bandar.SetActive(true);

            if (tableData.currentPlayer == tableData.totalPlayer)
            {
                txtBandarPlayers.TextColor(playerProp, ExtensionMethods.ColorType.Red);
            }
            else
            {
                txtBandarPlayers.TextColor(playerProp, ExtensionMethods.ColorType.White);
            }

            // In bandar zones, blind is shown as the minimum stake and maxBlind as the maximum.
            txtBandarBuyIn.TextColor(GlobalUtility.ChipFormatConverter(tableData.dealerBuyIn), ExtensionMethods.ColorType.White);
            txtBandarMinStakes.TextColor(GlobalUtility.ChipFormatConverter(tableData.blind), ExtensionMethods.ColorType.White);
            txtBandarMaxStakes.TextColor(GlobalUtility.ChipFormatConverter(tableData.maxBlind), ExtensionMethods.ColorType.White);
        }
    }

    void SetBackground()
    {
        if (isOddNumber)
        {
            imgBackground.sprite = spBGGray;
        }
        else
        {
            imgBackground.sprite = spBGNormal;
        }
    }

    public void HideSelected()
    {
        SetBackground();
    }

    /// <summary>
    /// ResetSelectedTable runs before the highlight is set, so the reset cannot clear this row's
    /// new selected sprite.
    /// </summary>
    public void BtnSelectTable()
    {
        AduQTableSystem.instance.ResetSelectedTable();
        imgBackground.sprite = spBGSelected;
        AduQTableSystem.instance.TableSelection(tableData);
    }

    public void BtnJoin()
    {
        AduQTableSystem.instance.JoinTable(tableData);
    }
}

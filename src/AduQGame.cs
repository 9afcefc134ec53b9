/*
 * Shows one game's icon and hands its data to the lobby system when tapped; the button works only
 * when the game's status is Active.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQGame : MonoBehaviour
{
    public Image imageGame;

    AduQGameData gameData;

    public void Init(AduQGameData data)
    {
        gameData = data;
        imageGame.sprite = gameData.iconGame;

        // Any status other than Active disables the Button component, so BtnGame cannot be
        // triggered from the UI.
        if (data.status == EnumData.ZoneStatusType.Active)
        {
            gameObject.GetComponent<Button>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Button>().enabled = false;
        }
    }

    public void BtnGame()
    {
        AduQLobbySystem.instance.GameSelection(gameData);
    }
}

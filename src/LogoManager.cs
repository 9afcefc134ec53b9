/*
 * Shows the single logo that matches StaticData.publishType; the white-label image shows a
 * transparent sprite while the agent logo loads into it from its URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoManager : MonoBehaviour {
	
	public GameObject imgLANVEDOR;
	public GameObject imgAduLive;
	public Image imgWhiteLabel;

	public Sprite spriteTransparant;

	public void ShowLogo () {
		// All logos are hidden first, so a previous logo never stays visible and an unmatched type
		// shows none.
		imgLANVEDOR.SetActive(false);
		imgAduLive.SetActive(false);
		imgWhiteLabel.gameObject.SetActive(false);

		switch(StaticData.publishType) {
			case EnumData.PublishType.LANVEDORGames:
				imgLANVEDOR.SetActive(true);
				break;
			case EnumData.PublishType.AduLive:
				imgAduLive.SetActive(true);
				break;
			case EnumData.PublishType.WhiteLabel:
				imgWhiteLabel.gameObject.SetActive(true);
				imgWhiteLabel.sprite = spriteTransparant;
				StartCoroutine(CoreAPI.instance.LoadImage(StaticData.agentLogoUrl, null, imgWhiteLabel, false));
				break;
		}
	}

	public void HideLogo() {
		imgLANVEDOR.SetActive(false);
		imgAduLive.SetActive(false);
		imgWhiteLabel.gameObject.SetActive(false);
	}
}

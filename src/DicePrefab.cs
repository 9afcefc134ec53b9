/*
 * Shows a dice either as a fixed face sprite or as a spritesheet roll animation; each method
 * switches off the other mode, and HideDice hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class DicePrefab : MonoBehaviour {

	public Image diceImage;
	public SingleSpritesheetAnimation diceAnimationObject;

	public void SetImage(Sprite s) {
		diceAnimationObject.gameObject.SetActive(false);
		diceImage.enabled = true;
		diceImage.sprite = s;
	}

	public void AnimateDice() {
		// Integer Random.Range excludes its upper bound, so the animation starts on a tile from 0
		// to 47.
		int randomTile = UnityEngine.Random.Range(0, 48);
		diceAnimationObject.gameObject.SetActive(true);
		diceAnimationObject.startTile = randomTile;
		diceAnimationObject.enabled = true;
		diceImage.enabled = false;
	}
	public void HideDice() {
		diceImage.enabled = false;
		diceAnimationObject.gameObject.SetActive(false);
	}
}

/*
 * Lazily created singleton that holds the icon sprites for special hand types in game history and
 * maps a display type to its icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameHistoryIconManager : MonoBehaviour {

	private static GameHistoryIconManager instance;
	public Sprite doubleSix;
	public Sprite tripleAce;
	public Sprite tripleKong;

	/// <summary>
	/// The first read instantiates the prefab from Resources at the origin and marks it
	/// DontDestroyOnLoad, so later scenes reuse the same instance.
	/// </summary>
	public static GameHistoryIconManager Instance {
		get {
			if(instance == null) {
				GameObject go = Instantiate(Resources.Load("Prefab/Game History Detail Icon Manager")) as GameObject;
				go.transform.position = Vector3.zero;
				GameObject.DontDestroyOnLoad(go);
				instance = go.GetComponent<GameHistoryIconManager>();
			}
			return instance;
		}
	}

	//=================================
	// TOOLS
	//=================================
	public Sprite GetSpriteFromDisplayType(EnumData.HistoryDetailDisplayType type) {
		switch(type) {
			case EnumData.HistoryDetailDisplayType.Double6:
				return doubleSix;
			case EnumData.HistoryDetailDisplayType.TripleAce:
				return tripleAce;
			case EnumData.HistoryDetailDisplayType.TripleKong:
				return tripleKong;
		}
		return null;
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;
using CasinoMiniJSON;

public class NetworkUtility {
	public NetworkUtility () {
			
	}

	public static int GetPlatformId() {
		int id;
		#if UNITY_EDITOR
		id = (int)EnumData.PlatformID.Windows32;
		#elif UNITY_ANDROID
		id = (int)EnumData.PlatformID.Android;
		#else
		id = (int)EnumData.PlatformID.Windows32;
		#endif
		return id;
	}
	public static string GetMedia() {
		string op;
		#if UNITY_EDITOR
		op="exe";
		#elif UNITY_ANDROID
		op="android";
		#else
		op="exe";
		#endif
		return op;
	}
}

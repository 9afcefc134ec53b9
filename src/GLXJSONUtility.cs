/*
 * Static helpers that read typed values out of a decoded JSON dictionary. Each getter treats a
 * null dictionary, a missing key, a null value or a value with empty text as absent, and returns a
 * default. Otherwise it works from the value's ToString text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using CasinoMiniJSON;


public class GLXJSONUtility
{
	public GLXJSONUtility ()
	{

	}

	public static string GetString(Dictionary<string, object> value, string key)
	{
		if ( value == null || !value.ContainsKey(key) || value[key] == null
		    || string.IsNullOrEmpty(value[key].ToString()) ) {
			return string.Empty;
		}
		return value[key].ToString();
	}

	public static float GetFloat(Dictionary<string, object> value, string key)
	{
		if ( value == null || !value.ContainsKey(key) || value[key] == null
		    || string.IsNullOrEmpty(value[key].ToString()) ) {
			return 0;
		}
		// Text that is not a number makes the Parse calls here and below throw FormatException;
		// only GetDateTime catches its parse error.
		return float.Parse(value[key].ToString());
	}

	public static int GetInt(Dictionary<string, object> value, string key)
	{
		if ( value == null || !value.ContainsKey(key) || value[key] == null
		    || string.IsNullOrEmpty(value[key].ToString()) ) {
			return 0;
		}
		return int.Parse(value[key].ToString());
	}

	public static long GetLong(Dictionary<string, object> value, string key)
	{
		if ( value == null || !value.ContainsKey(key) || value[key] == null
		    || string.IsNullOrEmpty(value[key].ToString()) ) {
			return 0;
		}
		return long.Parse(value[key].ToString());
	}

	public static bool GetBool(Dictionary<string, object> value, string key)
	{
		if ( value == null || !value.ContainsKey(key) || value[key] == null
		    || string.IsNullOrEmpty(value[key].ToString()) ) {
		return false;
		}
		// Only the integer 1 counts as true: "0" or "2" give false, and text such as "true" makes
		// int.Parse throw.
		if ( int.Parse(value[key].ToString()) == 1){
			return true;
		}
		return false;
	}

	public static DateTime GetDateTime(Dictionary<string, object> value, string key, string format = "yyyy-MM-dd HH:mm:ss")
	{
		string stringValue = GetString(value, key);
		
		// Falls back to the current local time when the key is absent or the text does not match
		// format; the parse error is only logged.
		DateTime timeValue = DateTime.Now;
		
		if ( !string.IsNullOrEmpty(stringValue) ) {
			try {
				timeValue = DateTime.ParseExact(stringValue, format, CultureInfo.InvariantCulture);
			} catch ( Exception e ) {
				Debug.Log(e.ToString());
			}
		}
		return timeValue;
	}
}

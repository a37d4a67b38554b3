/*
 * Stores booleans in PlayerPrefs as the integers 1 and 0.
 */
using UnityEngine;

public class PlayerPrefsX {

	public static void SetBool(string name, bool booleanValue){
		PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
	}
	
	public static bool GetBool(string name){
		// Only 1 reads as true; a missing key gives 0 and so false, and the overload returns its
		// default for missing keys instead.
		return PlayerPrefs.GetInt(name) == 1 ? true : false;
	}
	public static bool GetBool(string name, bool defaultValue){
		if(PlayerPrefs.HasKey(name)){
			return GetBool(name);
		}
		return defaultValue;
	}
	
}

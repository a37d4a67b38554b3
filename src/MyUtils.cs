using UnityEngine;

/* Usage: call static functions by using MyUtils.FunctionName */

public static class MyUtils {
	public static void Testing(string printti) {
		Debug.Log("MyUtils.Testing says: " + printti);
	}

	/**
		Convert an integer to its character value, based on ASCII

		123 -> "{"
	*/
	public static string intToAscii(int acode) {
		return System.Convert.ToChar(acode).ToString();
	}

	/**
		Useful for displaying elapsed time between two actions, 
		for example stopping the clock in a time trial game.

		This function takes the time in seconds and displays in a 00:00.00 format.
		This is usually done in stopwatch UIs, but this function can be
		used in a game as well.
		
		@arvo The time in seconds.
		@return Time in format of 00:00.00
	*/
	public static string floatToTimecodeString(float arvo) { // param 91.5323f
		string txt = string.Empty; // "00:00.00" -> what we are going to return
		// Works in hundredths: 91.5323 becomes 9153, whose last two digits are the fraction.
		int iArvo = (int)Mathf.Round(arvo * 100.0f); // 9153
		string sArvo = string.Empty; // "9153"
		sArvo = iArvo.ToString("F0"); 
		// Pads to at least two digits so the Substring calls below never get a negative length.
		if (sArvo.Length <= 1) { sArvo = "0" + sArvo; }

		string minuutit;
		string sekunnit = sArvo.Substring(0, sArvo.Length-2);
		int seki = 0;
		if (int.TryParse(sekunnit,out seki)) { // 91
			seki = int.Parse(sekunnit); // 91
		}
		// Integer division, so the Floor has no effect: 91 seconds gives 1 minute.
		int mint = (int)Mathf.Floor((seki / 60)); // 1
		seki = seki % 60; // 31
		sekunnit = string.Empty+seki; // "31"
		if (seki < 10) { sekunnit = "0"+seki; }
		minuutit = string.Empty + mint; // "1"
		if (mint < 10) { minuutit = "0" + mint; } // "01"
		// The last two digits are hundredths, giving "01:31.53" for 91.5323.
		string sadasosat = sArvo.Substring(sArvo.Length - 2);
		txt = minuutit + ":" + sekunnit + "." + sadasosat;

		return txt;
	}

	public static string strCleanUp(string input) {
		// Inserts a space before each capital that is not at a word start: "EngineBoost" becomes
		// "Engine Boost".
		return System.Text.RegularExpressions.Regex.Replace(input, @"(\B[A-Z])", " $1");
	}

	/// <summary>
	/// Fisher-Yates shuffle in place; the passed array is modified and also returned.
	/// </summary>
	public static GameObject[] shuffledGameObjects(GameObject[] obut) {
		for (int t = 0; t < obut.Length; t++) {
			GameObject tmp = obut[t];
			int r = Random.Range(t, obut.Length);
			obut[t] = obut[r];
			obut[r] = tmp;
		}
		return obut;
	}
}

/*
 * Shows a PlayerPrefs value in this object's TextMesh between prefix and suffix, reading it as an
 * int, a float or a string according to myPrefType. A missing key shows 0, 0 or an empty string.
 * The text is set once at start, and every frame as well when doUpdate is set.
 */
using UnityEngine;

public class PlayerPrefTextString : MonoBehaviour
{
	public PrefType myPrefType;
	TextMesh myText;
	public bool doUpdate;
	public string playerPref = "Experience";
	public string prefix = string.Empty;
	public string suffix = string.Empty;


	// Use this for initialization
	void Start ()
	{
		// Without a TextMesh the error is logged and the first UpdateText is skipped.
		if (GetComponent<TextMesh> () != null) {
			myText = GetComponent<TextMesh> ();
		} else {
			Debug.Log ("error");
			return;
		}
		UpdateText ();
	}
	// Update is called once per frame
	void Update ()
	{
		if (!doUpdate) {
			return;
		}
		UpdateText ();
	}

	void UpdateText ()
	{
		string simple = string.Empty;
		switch (myPrefType) {
		  
		case PrefType.integer:
			int iv = 0;
			if (PlayerPrefs.HasKey (playerPref)) {
				iv = PlayerPrefs.GetInt (playerPref);
			}
			// Integers go through formattedThousands, while floats and strings are appended as
			// they are.
			simple = formattedThousands (iv);
			break;
		case PrefType.floatingPoint:
			float fv = 0f;
			if (PlayerPrefs.HasKey (playerPref)) {
				fv = PlayerPrefs.GetFloat (playerPref);
			}
			simple += fv;
			break;
		case PrefType.textString:
			string sv = string.Empty;
			if (PlayerPrefs.HasKey (playerPref) && PlayerPrefs.GetString (playerPref) != null) {
				sv = PlayerPrefs.GetString (playerPref);
			}
			simple += sv;
			break;
		default:
			break;
		}

		myText.text = prefix + simple + suffix;


	}

	public string formattedThousands (int luku)
	{
		float sadat = 0;
		// Values below 1000, including every negative value, are printed in full.
		if (luku < 1000) {
			return string.Empty + luku;
		} else {

			// Example: 12345 becomes 12.345 and prints as "12.345k"; 1500 prints as "1.5k".
			sadat = luku / 1e3f;
			sadat = Mathf.Round (sadat * 1e3f) / 1e3f;

			return sadat + "k";
		}
	}

	public enum PrefType
	{
		integer,
		floatingPoint,
		textString
	}
}

/*
 * Sets text on one or two TextMeshes, either at once or letter by letter. The animated path stores
 * the string in lause, and the Kirjaimet coroutine appends one character per wait, adding " --"
 * and stopping if the game ends.
 */
using UnityEngine;
using System.Collections;

public class SetMyText : MonoBehaviour {
	bool ignore;
	public TextMesh teksti;
	public TextMesh subTeksti;
	string lause;
	bool startTag;
	bool endTag;

	private void Kirjoita(string uusiteksti) {
		Animoi(uusiteksti);
	}

	private void Simppeli(string uusiteksti) {
		teksti.text = uusiteksti;
	}

	public void Simppeli(string otsake, string uusiteksti) {
		if (teksti != null) {
			teksti.text = otsake;
		}
		if (subTeksti != null) {
			subTeksti.text = uusiteksti;
		}
	}

	// Animated
	private void Animoi(string uusiteksti) {
		lause = uusiteksti;
		teksti.text = string.Empty;
		StartCoroutine(Kirjaimet());
	}

	IEnumerator Kirjaimet() {
		char[] kirjaimet = lause.ToCharArray();
		startTag = false;
		endTag = false;
		string tagi = string.Empty;
		for (int i = 0; i < kirjaimet.Length; i++) { // Loop the array of characters
			if (GameManager.Instance.isGameOver()) {
				teksti.text += " --";
				break;
			}
			// Characters from '<' through '>' gather in tagi and are appended together, so a
			// rich-text tag such as "<b>" never shows half-typed.
			if (kirjaimet[i].ToString() == "<") { startTag = true; }
			else if (kirjaimet[i].ToString() == ">") { 
				if (! endTag) { endTag = true; } else { endTag = false; }
				startTag = false; 
			}
			if (! startTag && ! endTag) {
				teksti.text += kirjaimet[i];
				// The wait is shorter than a frame, so roughly one character appears per frame.
				yield return new WaitForSeconds (0.0005f);
			} else {
				tagi += kirjaimet[i];
			}
			if (endTag) {
				teksti.text += tagi;
				tagi = string.Empty;
				endTag = false;
			}
		}
	}
}

/*
 * On awake, labels the button CONTINUE when GameManager reports the tutorial done, and NEW GAME
 * otherwise.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour
{
	string teksti = "NEW GAME";
	public TextMesh myText;

	void Awake ()
	{
		if (GameManager.Instance != null) {
			if (GameManager.Instance.isTutorialDone ()) {
				teksti = "CONTINUE";
			}
		}
		if (myText) {
			myText.text = teksti;
		}
	}
}

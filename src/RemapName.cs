/*
 * At start, fills this object's TextMesh with the upper-case name of a GamepadManager binding,
 * chosen by actionID and bindingID and wrapped in prefix and suffix.
 */
using UnityEngine;

#pragma warning disable 618

public class RemapName: MonoBehaviour {

	private TextMesh myText;

	public int actionID = 0;
	public int bindingID = 0;
	public string prefix = string.Empty;
	public string suffix = string.Empty;

	[SerializeField] private string[] debug = {"Turbo", "Handbrake", "Use Item", "Nudge", "Steer Left", "Steer Right", "Accelerate", "Brake/Reverse" };



	// Use this for initialization
	void Start () {

		if (myText == null) {
			if (GetComponent<TextMesh> () != null) {
				myText = GetComponent<TextMesh> ();
			}
			else
				return;
		}

		if (GamepadManager.Instance == null || myText == null)
			return;
			
		string tempString = prefix + GamepadManager.Instance.getBindingName (actionID, bindingID) + suffix;

		// Short labels get a minimum size; with an empty prefix and suffix, a one-letter binding
		// has length 1, so its size rises to 0.12 unless it is already larger.
		if (tempString.Length <= 6 && myText.characterSize < 0.12f)
			myText.characterSize = 0.12f;

		tempString = tempString.ToUpper ();

		myText.text = tempString;
	}
}

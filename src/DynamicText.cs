/*
 * Each frame, rewrites the text mesh from the chosen property, then uppercases it. Volume values
 * are wrapped in the prefix and suffix, and the bank and specs strings are used as they come.
 */
using UnityEngine;

public class DynamicText : MonoBehaviour {
	
	public enum Property{music, sfx, money, carSpecs, ambient};
	public Property myProperty;
	
	public TextMesh myTextMesh;
	
	public string prefix = "MUSIC: ";
	public string suffix = "%";
	
	void Update() {
		
		if(myTextMesh == null)
			return;
		
		switch (myProperty) {
		case Property.music:
			myTextMesh.text = prefix + SoundManager.Instance.getMusicVolume() + suffix;
			break;
		case Property.sfx:
			myTextMesh.text = prefix + SoundManager.Instance.getSFXVolume() + suffix;
			break;
		case Property.money:
			myTextMesh.text = GameManager.Instance.strBank();
			break;
		case Property.carSpecs:
			myTextMesh.text = GameManager.Instance.strSpecs();
			break;
		case Property.ambient:
			myTextMesh.text = prefix + SoundManager.Instance.getAmbientVolume() + suffix;
			break;
		// Other values leave the previous text, which is still uppercased below.
		default: 
			break;
		}
		
		myTextMesh.text = myTextMesh.text.ToUpper();
	}
}

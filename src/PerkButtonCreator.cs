/*
 * Builds a vertical column of perk slot buttons at start, one per deck slot reported by
 * UpgradeManager. The template instanssi serves as slot 0. Each clone gets the same parent and
 * scale, is placed yPadding further down in world space and receives its slot ID. It is then
 * linked to the previous button as its upper neighbour. Finally the template is moved back and
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerkButtonCreator : MonoBehaviour
{
	public GameObject instanssi;
	List<ButtonScriptCS> buttonList = new List<ButtonScriptCS> ();
	float yPadding = 0.275f;

	// Use this for initialization
	void Start ()
	{
		int maara = UpgradeManager.Instance.getDeckCount ();
		Vector3 origPos = instanssi.transform.position;
		buttonList.Add (instanssi.GetComponent<ButtonScriptCS> ());
		for (int i = 1; i < maara; i++) {
			GameObject g = Instantiate (instanssi, instanssi.transform.position, instanssi.transform.rotation);
			g.transform.parent = instanssi.transform.parent;
			g.transform.localScale = instanssi.transform.localScale;
			// The template is used as a moving cursor, so clone i ends up i × 0.275 below the
			// start; for example, slot 3 sits 0.825 lower.
			instanssi.transform.Translate (-Vector3.up * yPadding, Space.World);
			g.transform.position = instanssi.transform.position;
			g.GetComponent<TextDeckSlotData> ().SetSlotID (i);
			buttonList.Add (g.GetComponent<ButtonScriptCS> ());
			int j = i - 1;
			if (j >= 0) {
				buttonList [i].SetUpperButton (buttonList [j]);
				buttonList [j].SetLowerButton (g.GetComponent<ButtonScriptCS> ());
			}
			// The newest clone always has its lower link cleared here. The next iteration then
			// points it at the following clone, so only the last button keeps null.
			buttonList [buttonList.Count - 1].SetLowerButton (null);
			g.GetComponent<ButtonScriptCS> ().UnSelect ();
			g.name = "perkSlot (" + i + ")";
		}
		// The template is restored to its start position after serving as the cursor.
		instanssi.transform.position = origPos;
		instanssi.GetComponent<ButtonScriptCS> ().MuteSelect ();
	}
    
	// Update is called once per frame
	void Update ()
	{
	
	}
}

/*
 * Flashes all child renderers between yellow and red while the linked money spawnpoint is in use,
 * and restores their original materials and colors otherwise. Start records each renderer's
 * material and color in arrays, in the same order that Reset later walks. The lit flag makes
 * HighlightMe swap in the highlight material only on its first frame.
 */
using UnityEngine;

public class Highlight : MonoBehaviour {
    public Material highlightmat;
	public float duration = 1f;
    private Color lerpedColor = Color.yellow;
	private Material[] origMats;
	private Color[] origCols;
	int i;
	Component[] children;
	private int montako;
	bool lit;
	public MoneySpawnpoint mySpawn;

	// Use this for initialization
	void Start () {
		children = GetComponentsInChildren<Renderer>();
		i = children.Length;
		montako = i;
		// array next
		origMats = new Material[montako];
		origCols = new Color[montako];
		i = 0;
		// children
		foreach(Renderer child in children) {
			// array
			var rend = child.GetComponent<Renderer>();
			if(rend == null) {
				// Skipping without advancing i keeps the stored entries aligned with the renderers
				// that Reset restores.
				continue;
			}
			// store material
			origMats[i] = rend.material;
			if(rend.material.HasProperty("_Color")) {
				origCols[i] = rend.material.color;
			}
			// next
			i++;
		}
    }

    // Update is called once per frame
    void Update () {
		if(mySpawn.inUse()) {
			HighlightMe();
		}
		else {
			Reset();
		}
    }
	
	private void HighlightMe() {
		// loopIndex runs 0 to 1 and back over 2 × duration. With duration 1 at time 1.3 it is 0.7,
		// so the color is 70% of the way to red.
		float loopIndex = Mathf.PingPong(Time.time, duration) / duration;
		lerpedColor = Color.Lerp(Color.yellow, Color.red, loopIndex);

		foreach(Renderer child in children) {
			var rend = child.GetComponent<Renderer>();
			if(rend == null) {
				continue;
			}
			// The highlight material is assigned once; its instance is then recolored every frame.
			if(!lit) {
				rend.material = highlightmat;
			}
			rend.material.color = lerpedColor;
		}
		lit = true;
	}
	
	private void Reset() {
    	i = 0;
    	lit = false;
    	foreach(Renderer child in children) {
    		var rend = child.GetComponent<Renderer>();
    		if(rend == null) {
    			continue;
    		}
    		rend.material = origMats[i];
    		if(rend.material.HasProperty("_Color")) {
    			rend.material.color = origCols[i];
    		}
    		i++;
    	}
	}
}

/*
 * Moves the assigned renderer to the TopLayer sorting layer at start.
 */
using UnityEngine;

public class ArrangeToFront : MonoBehaviour {
	public Renderer rendi;
	private string layerName = "TopLayer";

	void Start () {
		if(rendi != null){
			rendi.sortingLayerName = layerName;
		}
	}
}

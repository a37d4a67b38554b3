/*
 * With probability repaintProbability, tints every listed renderer's material with one colour from
 * paints; otherwise the renderers are left untouched.
 */
using UnityEngine;

public class RandomColor : MonoBehaviour {

	public Color[] paints;

	private int randomi;

	public Renderer[] meshes;

	public float repaintProbability = 0.35f;

	// Use this for initialization
	void Start () {

		//mahd väri
		if (Random.value > repaintProbability)
			return;

		// A single index is drawn, so all meshes share the same colour.
		randomi = Random.Range(0, paints.Length);

		for (int i = 0; i < meshes.Length; i++) {
			meshes[i].material.color = paints [randomi];
		}



	}
	

}

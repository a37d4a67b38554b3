/*
 * Shows the first mesh in carMesh. Each press of Y advances to the next mesh, wrapping to the
 * first, and repaints every renderer under the mesh object with one random texture from
 * GameManager.
 */
using UnityEngine;

public class RandomCarMesh : MonoBehaviour {

	public MeshFilter myMesh;

	public Mesh[] carMesh;

	private int meshIndex;

	private Renderer[] carParts;

	Texture2D myPaint;


	// Use this for initialization
	void Start () {
		meshIndex = 0;

		myMesh.mesh = carMesh [meshIndex];

	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown ("y")) {
		ChangeMesh ();

		}
	}

	void ChangeMesh() {

		meshIndex++;

		if (meshIndex >= carMesh.Length) {
			meshIndex = 0;
		}

		myMesh.mesh = carMesh [meshIndex];
		// The renderers are collected here on each change, before Repaint reads them.
		carParts = myMesh.gameObject.GetComponentsInChildren<Renderer>();

		Repaint ();
	}

	void Repaint() {
		myPaint = GameManager.Instance.getRandomTexture();

		for (int i = 0; i < carParts.Length; i++) {
			carParts [i].material.mainTexture = myPaint;
		}

	}

}

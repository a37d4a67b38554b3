/*
 * Shows one randomly chosen car object at start, and each press of Y moves to the next one,
 * wrapping around. A change first repaints the chosen car's renderers with one random GameManager
 * texture, then activates only that car.
 */
using UnityEngine;

public class RandomCarObject : MonoBehaviour {


	public GameObject[] carObject;

	private int carIndex;

	private Renderer[] carParts;

	Texture2D myPaint;


	// Use this for initialization
	void Start () {
		carIndex = Random.Range(0, carObject.Length);


		ShowCar (carIndex);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown ("y")) {
			ChangeObject ();

		}
	}

	void ChangeObject() {

		carIndex++;

		if (carIndex >= carObject.Length) {
			carIndex = 0;
		}

		// Passing true includes inactive renderers, because the chosen car stays hidden until
		// ShowCar runs.
		carParts = carObject[carIndex].GetComponentsInChildren<Renderer>(true);

		Repaint ();


		ShowCar (carIndex);


	}

	void ShowCar(int id) {

		foreach(GameObject item in carObject) {
			item.SetActive(false);
				}

		carObject[id].SetActive (true);

	}

	void Repaint() {
		myPaint = GameManager.Instance.getRandomTexture();

		for (int i = 0; i < carParts.Length; i++) {
			carParts [i].material.mainTexture = myPaint;
		}

	}

}

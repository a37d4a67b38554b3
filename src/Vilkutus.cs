/*
 * Makes the renderer pulse: it grows from 0.1 toward scaling, then snaps back and grows again,
 * until the game is over and it is hidden.
 */
using UnityEngine;

public class Vilkutus : MonoBehaviour {

	Renderer rendi;
	public float scaling = 12.0f;
	public float smoothTime = 0.08f;
	
	Vector3 velocity = Vector3.zero;

	void Start () {
		rendi = GetComponent<Renderer>();
	}

	void Update () {
		if (GameManager.Instance.isGameOver()){
			rendi.enabled = false;
			return;
		}

		// velocity is passed by reference, so SmoothDamp keeps the damping speed between frames.
		transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one * scaling, ref velocity, smoothTime);
	
		// Vector3 equality in Unity is approximate, so this triggers once SmoothDamp gets very
		// close to the target size.
		if (transform.localScale == Vector3.one * scaling){
			Loop();
		}
	}

	void Loop(){
		rendi.enabled = false;
		transform.localScale = Vector3.one * 0.1f;
		rendi.enabled = true;
	}

}

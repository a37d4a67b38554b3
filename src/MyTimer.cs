/*
 * Keeps one countdown that survives scene loads. addTime adds seconds, Update drains it by frame
 * time, and getTime reads what is left.
 */
using UnityEngine;

public class MyTimer : MonoBehaviour {
	private float myTime;
	public static MyTimer Instance = null;


	public void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Debug.Log("<color=#ff8800>Removing extra MyTimer</color>");
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
	}

	public void Update() {
		if (myTime > 0.0f) {
			myTime -= Time.deltaTime;
		} else {
			// A value that overshot below zero on the last frame is snapped back to zero here, one
			// frame later.
			myTime = 0.0f;
		}
	}

	public void addTime(float value) {
		myTime += value;
	}

	public float getTime() {
		return myTime;
	}
}

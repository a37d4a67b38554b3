/*
 * Keeps a renderer hidden until a chase first starts, then shows it and, through the isDone latch,
 * never checks again.
 */
using UnityEngine;

public class Hider : MonoBehaviour {

	public Renderer rendi;
    private bool isDone;

    private void Start() {
		isDone = false;
    }
	
	// Update is called once per frame
	private void Update () {
        if(!rendi || isDone) {
            return;
        }

        if(!GameManager.Instance.getChaseStatus()) {
            rendi.enabled = false;
        }
		else {
            rendi.enabled = true;
			isDone = true;
		}
	}
}

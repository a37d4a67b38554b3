/*
 * Hides the assigned renderer while the game is paused and shows it again afterwards.
 */
using UnityEngine;

public class HideWhilePaused : MonoBehaviour {

    public Renderer rendi;

	void Update () {
        if(rendi != null && GameManager.Instance != null) {
            rendi.enabled = !GameManager.Instance.getPauseStatus();
        }
	}
}

using UnityEngine;

// Kills the player once they fall below this object's height
public class KillPlayerBelowThis : MonoBehaviour {

	void Start() {
        // The first check runs after 4 seconds, then once per second.
        InvokeRepeating("KillCheck", 4f, 1f);
    }
	
    private void KillCheck() {
        if(GameManager.Instance == null || GameManager.Instance.isGameOver()) {
            return;
        }

        // Only the height is compared, so the plane acts as an infinite kill floor.
        if(GameManager.Instance.getPlayerCurrentPos().y < transform.position.y) {
			MyDebug.Log("Kill player because below destroyer plane");
            GameManager.Instance.KillPlayer();
        }
    }
}

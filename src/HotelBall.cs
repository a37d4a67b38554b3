/*
 * Adds up how far the rigidbody moves while awake and reports this level's special task as done
 * once, when the total passes 100 units.
 */
using UnityEngine;

public class HotelBall : MonoBehaviour {

    public Rigidbody rb;
	public float traveledDistance;
    private bool done;
    private int taskID;

    private void Start() {
        done = false;
        traveledDistance = 0f;
    }

    private void Update() {
		if(!rb || rb.IsSleeping()) {
			return;
		}
		
        traveledDistance += rb.velocity.magnitude * Time.deltaTime;
        if(traveledDistance > 100f && !done) {
            done = true;
            GameManager.Instance.SpecialTaskDone(MySceneLoader.loadedLevelName(),taskID);
        }
    }

}

/*
 * Marks this level's special task 1 as done when the player enters the trigger and the game is
 * still not over 2 seconds later. Entering sets triggered and an end time. Update waits for that
 * time, then clears triggered and completes the task. The public time fields show these timestamps
 * in the inspector.
 */
using UnityEngine;

public class JumpOverRiver : MonoBehaviour {

    public bool triggered;
    public bool done;

    private int taskID = 1;
    private float delay = 2f;

    public float debugTime;
    public float triggerTime;
    public float endTime;

    private void Update() {
        debugTime = Time.time;
        if(done || triggered == false || GameManager.Instance == null) {
            return;
        }

        MyDebug.Log("updateloop: JumpOverRiver");
        if(Time.time > endTime) {
            triggered = false;
            MyDebug.Log("reset trigger: JumpOverRiver");
            // mark task complete
            if(!GameManager.Instance.isGameOver()) {
                Debug.Log("mark task done: JumpOverRiver");
                GameManager.Instance.SpecialTaskDone(MySceneLoader.loadedLevelName(), taskID);
                done = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(GameManager.Instance.isGameOver() || triggered || done) {
            return;
        }

        if(other.transform.root.gameObject.tag == "Player" || other.gameObject.tag == "Player") {
            triggered = true;
            triggerTime = Time.time;
            endTime = triggerTime + delay;
            Debug.Log("JumpOverRiver triggered " + triggered + " done? " + done + " gamemanager:" + GameManager.Instance);
        }
    }
}

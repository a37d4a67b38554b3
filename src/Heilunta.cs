using UnityEngine;

// Wobble rotation that eases back to the starting rotation
public class Heilunta : MonoBehaviour {

    private float timer;
    private bool active;
    private Quaternion startRot;

    private int angle = 20;
    private float speed = 4f;

	// Use this for initialization
	void Start () {
        startRot = transform.rotation;
    }

	// Update is called once per frame
	void Update () {
	    if(active == false) {
            return;
        }

        if(Time.time > timer) {
            Reset();
        }

        // Each frame the rotation eases back toward the start; when the timer runs out it snaps
        // back exactly.
        transform.rotation = Quaternion.Lerp(transform.rotation,startRot,Time.deltaTime*speed);
	}

    /// <summary>
    /// This tilts the object by 20 degrees on Z and X with random signs, then wobbles back for the
    /// given number of seconds.
    /// </summary>
    public void Aktivoi(float duration) {
        int suunta = 1;
        int suunta2 = -1;
        // choose random direction
        if(Random.value < 0.5f) {
            suunta = -1;
        }
        if(Random.value < 0.5f) {
            suunta2 = 1;
        }
        transform.Rotate(suunta2*Vector3.forward*angle);
        transform.Rotate(suunta2*Vector3.right*angle*suunta);

        active = true;
        timer = Time.time + duration;
    }

    private void Reset() {
        transform.rotation = startRot;
        active = false;
    }
}

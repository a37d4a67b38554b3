/*
 * Moves a train forward at a constant speed and sends it back to its start position every 45 s, or
 * as soon as it enters a trigger on a layer in mask. On each reset it picks a new number of active
 * cars and a slightly changed speed.
 */
using UnityEngine;

public class TrainControl : MonoBehaviour {

	Rigidbody rb;
	public int speed = 10;
	int initSpeed = 10;
	Vector3 startPos = Vector3.zero;
	public LayerMask mask = -1;
	public AudioSource myAudio;

	float resetDuration = 45.0f;
	float resetAtTime = 10.0f;
	public GameObject[] vaunut;

	void Start () {
		initSpeed = speed;
		rb = GetComponent<Rigidbody>();
		startPos = transform.position;

		resetAtTime = Time.time + resetDuration;

		RandomTrainLength();
	}
	
	void RandomTrainLength(){

		foreach (GameObject obj in vaunut){
			obj.SetActive(false);
		}
		// The integer Random.Range excludes its upper bound, so 1 to vaunut.Length-1 cars are
		// shown; five cars gives 1 to 4.
		int rand = Random.Range(1, vaunut.Length);
		for (int i = 0; i < rand; i++){
			if(i < vaunut.Length){
				vaunut[i].SetActive(true);
			}
		}
	}
	void Update () {
	
		if (Time.time > resetAtTime){
			ResetPos();
		}
	}

	void FixedUpdate(){
		
		// Velocity is set directly on every physics step, so the train ignores drag and pushes.
		rb.velocity = transform.forward*speed;
		
	}

	void OnTriggerEnter(Collider other){

		if (((1 << other.gameObject.layer) & mask) != 0){
			Debug.Log("train hit "+ other.gameObject.name);
			ResetPos();
		}

	}

	void ResetPos(){

		resetAtTime = Time.time + resetDuration;

		transform.position = startPos;
		RandomTrainLength();


		// Adds -1 to 2, so a start speed of 10 becomes 9 to 12; this is always based on initSpeed,
		// so the offsets don't add up over resets.
		speed = initSpeed + Random.Range(-1, 3);
		if (myAudio != null){
			myAudio.Play();
		}
	}
}

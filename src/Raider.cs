/*
 * Sets a random run-animation speed and plays the idle clip. GetHim stores the player as target
 * only once, marks the raider as moving and emits a particle burst.
 */
using UnityEngine;

public class Raider : MonoBehaviour {

	public Animation anim;
	public string idleAnim = "driver_idle"; 
	public string runAnim = "driver_run"; 

	private Transform target;
	private bool moving = false;

	public ParticleSystem particles;

	// Use this for initialization
	void Start () {

		anim[runAnim].speed = Random.Range (1.0f, 1.99f);
		anim.Play (idleAnim);
		
	}
	
	// Update is called once per frame
	void Update () {

	
	}


	public void GetHim(GameObject player) {

		if (moving == true)
			return;

		if (!target)
			target = player.transform;

		moving = true;

		// The integer Random.Range excludes its maximum, so this emits exactly one particle.
		if (particles)
			particles.Emit (Random.Range (1, 2));
	}
}

/*
 * Makes an object explode after enough hits, or after a player or enemy collides with it. Such a
 * collision marks it broken and lights the warning, and Update then counts down warningTime. Hits
 * lower hp. Either path starts the Explode coroutine, which waits a random delay, spawns the
 * explosion and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Explodable : MonoBehaviour {
	
	public GameObject warningPrefab;
	private GameObject warning;
	public GameObject explosionPrefab;
	
	public int hp = 3;
	private bool ignitionDone = false;

	public float warningTime = 2.3f;
	public bool broken = false;
	public bool exploded = false;
	private float delay = 1.5f;
	
	// Use this for initialization
	void Start () {
		// The delay ends up between 0.05 and 1.5 s, which staggers nearby explosions.
		delay -= Random.Range(0.0f, 1.45f);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!broken || exploded)
			return;
		
		warningTime -= Time.deltaTime;
			
		if(warningTime <= 0)
			StartCoroutine("Explode");
	}
	
	void GotHit(int damage) {
		
		MyDebug.Log(gameObject.name + " got hit by " + damage);
		
		if(exploded)
			return;
		
		hp -= damage;
		Ignition ();

		if(hp <= 0 && !exploded)
			StartCoroutine("Explode");
	}
	
	IEnumerator Explode () {
		// Setting exploded at once keeps Update and GotHit from starting the coroutine again
		// during the wait.
		exploded = true;
		yield return new WaitForSeconds(delay);
		
		if(explosionPrefab)
			Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		
		gameObject.SetActive(false);
	}
	
	void Ignition () {
		if(ignitionDone)
			return;
		
		if(warningPrefab) {
			ignitionDone = true;
			warning = Instantiate(warningPrefab, transform.position, Quaternion.identity);
			warning.transform.parent = transform;
		}
	}
	
	void OnCollisionEnter (Collision collision) {
		
		if(broken)
			return;
		
		if(collision.transform.root.gameObject.tag != "Player" && collision.transform.root.gameObject.tag != "Enemy")
			return;
		
		broken = true;
		Ignition();
	}
}

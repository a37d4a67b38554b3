/*
 * Drives a pooled crawling explosive: each enable resets its state, applies a launch impulse and
 * starts a fuse. While a downward raycast finds ground, it turns gravity off, snaps to the surface
 * and drives forward at a speed that ramps toward maxSpeed. Off the ground it falls under gravity.
 * Explode runs once per activation, from the fuse, from a step that is too high, or from nearby
 * colliders once armed, and then deactivates the object so OnEnable can reset it.
 */
using UnityEngine;

public class LazyBoy : MonoBehaviour {
	public GameObject myRoot;
	public GameObject explosionPrefab;
	public int pooledExplo=4;
	public LayerMask mask = ~0;
	public LayerMask collisionMask = ~0;
	public ParticleSystem particleChild;
	public bool manageParticle =true;
	public Rigidbody rb;
	public float force = 100;
	public float upDir;
	float birthTime;
	public float triggerDelay;
	public float delay = 3.8f;
	public float yOffset = 1;
	float readyTime;
	bool isDone;
	float minMagnitude=2f;
	bool homing;
	Vector3 homingPos = Vector3.zero;
	public bool doDebug;
	float speed = 10;
	float crawlingSpeed = 7;
	float maxSpeed = 21;
	bool imReady;
	Quaternion wantedRot=Quaternion.identity;
	float maxStep = 1f;
	// Where the particle child sits and how fast it emits, restored after an explosion detached it.
	ParticleChildPlacement particlePlacement;
	void Awake(){
		if (particleChild) {
			particlePlacement = new ParticleChildPlacement(particleChild);
		}
	}
	void OnEnable(){
		birthTime = Time.time;
		readyTime = birthTime + triggerDelay;
		imReady = false;
		isDone = false;
		speed = crawlingSpeed;
		if (force != 0) {
			// The impulse goes along forward, tilted by upDir; with upDir 0.5 and force 100 on a
			// level heading, it is 100 forward plus 50 up.
			Vector3 dir = transform.forward+Vector3.up*upDir;
			rb.AddForce(dir*force, ForceMode.Impulse);
		}
		InvestigateGround();
		if (particleChild) {
			particlePlacement.Restore();
		}
		// TriggerReady is scheduled only here, so without a managed particle child the object
		// never arms, and only the fuse or a step can explode it.
		if (particleChild && manageParticle) {
			particleChild.Stop();
			Invoke("TriggerReady", triggerDelay);
		}
		Invoke("Explode", delay);
	}
	public void setHoming(Vector3 targetPos){
		homing = true;
		homingPos = targetPos;
		transform.rotation = Quaternion.LookRotation(transform.forward+Vector3.up);
		rb.isKinematic = true;
		rb.isKinematic = false;
	}
	void Update(){
		// Eases speed toward maxSpeed at rate 0.5 per second; from 7 at 60 fps, the first frame
		// gives about 7.12.
		speed=Mathf.Lerp(speed,maxSpeed,Time.deltaTime*0.5f);
		if (!rb.useGravity) { 
			rb.velocity = transform.forward*speed;
		}
		InvestigateGround ();
		transform.rotation = Quaternion.Lerp (transform.rotation, wantedRot, Time.deltaTime*8);
		if (imReady) {
			InvestigateSurroundings(3.5f);
		}
	}
	void InvestigateGround(){
		RaycastHit hit; 
		Vector3 pos = transform.position + Vector3.up * 10;
		// The ray starts 10 units above and reaches 90 below, so any masked surface in that span,
		// including one overhead, counts as ground.
		if (Physics.Raycast(pos, -Vector3.up, out hit, 100, mask)) {
			rb.useGravity=false;
			// A hit less than maxStep (1) above the current height is climbed; a higher one, such
			// as a wall, explodes it.
			if (hit.point.y-transform.position.y<maxStep) { 
				transform.position = hit.point+Vector3.up*yOffset;
				wantedRot = Quaternion.FromToRotation(transform.up,hit.normal)*transform.rotation;
			} else {
				Explode ();
			}
		}
		else {
			rb.useGravity=true;
			speed = crawlingSpeed;
		}
	}
	void TriggerReady(){
		imReady = true;
		particleChild.Play();
	}
	void Explode(){
		if (isDone) {
			return;
		}
		isDone = true;
		if (particleChild != null) {
			// Unparented so its particles remain after the object is deactivated below.
			particleChild.transform.parent = null;
			particleChild.SetEmissionRate (0);
			particleChild.Stop ();
		}
		if (BulletPooler.current != null) {
			GameObject damageObject = BulletPooler.current.getPDamage (pooledExplo);
			if (damageObject != null) {
				damageObject.transform.position = transform.position;
				damageObject.transform.rotation = Quaternion.identity;
				damageObject.SetActive(true);
			} else {
				MyDebug.Log("error getting damage obj from pool");
			}
		} else if(explosionPrefab!=null){ 
			Instantiate (explosionPrefab, transform.position, Quaternion.identity);
		}
		if (myRoot != null) {
			myRoot.SetActive (false);
		} else {
			gameObject.SetActive (false);
		}
	}
	void InvestigateSurroundings(float radius){
		Collider[] colliders = Physics.OverlapSphere (transform.position, radius,collisionMask);
		foreach (Collider c in colliders) {
			if (isDone || Time.time<=readyTime) {
				break;
			}
			// Cancels the pending fuse before exploding.
			CancelInvoke ();
			Explode ();
		}
	}
}

/*
 * Runs a grenade. On enable it is pushed by its rigidbody unless homing, and Explode is scheduled
 * after delay seconds or a random fuse. After triggerDelay its particles play, and a hit on a
 * layer in mask explodes it early. When homing, set by targetHelicopter or the public setters,
 * Update turns it toward a fixed point or a moving target and drives it at travelSpeed. Explode
 * spawns a pooled damage object or the prefab, detaches the particle child and disables the root;
 * isDone lets it run only once per activation.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{
	public GameObject myRoot;
    public GameObject explosionPrefab;
    public ParticleSystem particleChild;
    public Rigidbody rb;
    public float upDir;
    public bool randomizeDelay;
    float birthTime;
    public float triggerDelay;
    float readyTime;
    bool isDone;
    public int pooledExplo = 4;
    public bool targetHelicopter;

    bool homing;
    bool follow;
    Transform target;

    public LayerMask mask = ~0;
    public LayerMask collisionMask = ~0;

    public bool manageParticle =  true;
    
    public float force = 100f;
    public float delay = 3.8f;
    float minMagnitude = 2f;

	public bool doDebug;

    public int travelSpeed = 35;
    public float rotSpeed = 2f;
    Vector3 homingPos = Vector3.zero;
    // Where the particle child sits and how fast it emits, restored after an explosion detached it.
    ParticleChildPlacement particlePlacement;

    void Awake()
    {
        if (particleChild)
        {
            particlePlacement = new ParticleChildPlacement(particleChild);
        }
    }

    void OnEnable()
    {
        birthTime = Time.time;
        readyTime = birthTime + triggerDelay;
        isDone = false;
        float fuse = delay;
        if (randomizeDelay)
        {
	        float min = delay / 2f;
	        float max = delay;
	        // Example: delay 3.8 gives a fuse between 1.9 and 3.8 seconds.
	        fuse = Random.Range(min, max);
        }
        
        // A homing grenade skips the launch push because Update sets its velocity directly.
        if(force != 0f && !homing)
        {
	        Vector3 fDir = transform.forward + (Vector3.up * upDir);
            rb.AddForce(fDir * force, ForceMode.VelocityChange);
        }
        
        if (particleChild)
        {
	        particlePlacement.Restore();
        }
        if (particleChild && manageParticle)
        {
	        particleChild.Stop();
            // TriggerReady is scheduled only when particles are managed. Otherwise the child's own
            // state is left alone.
            Invoke("TriggerReady", triggerDelay);
        }

        // Needs GameManager.Instance. Homing is set after the push above, so a grenade that starts
        // homing here has still been launched first.
        if (targetHelicopter && GameManager.Instance.getHelicopter() != null)
        {
	        setHomingAndFollow(GameManager.Instance.getHelicopter());
        }
        
        Invoke("Explode", fuse);
    }

    public void setHoming(Vector3 targetPos)
    {
	    homing = true;
	    homingPos = targetPos;

	    // Tilts toward forward plus up, which is 45 degrees upward when forward is level.
	    transform.rotation = Quaternion.LookRotation(transform.forward + Vector3.up);
	    
	    // Toggling isKinematic drops the current velocity before homing takes over.
	    rb.isKinematic = true;
        rb.isKinematic = false;
    }
    
    public void setHomingAndFollow(Transform followTarget)
    {
	    // Once a follow target is set and still alive, later calls cannot replace it.
	    if (follow && target != null)return;
	    homing = true;
	    target = followTarget;
	    homingPos = target.position;
	    Vector3 dir = homingPos - transform.position;
	    transform.rotation = Quaternion.LookRotation(dir);
	    rb.isKinematic = true;
        rb.isKinematic = false;
        follow = true;
    }

    void Update()
    {
	    if (!homing)return;

	    if (follow && target != null)
	    {
		    homingPos = target.position;
	    }
	    
	    Vector3 dir = homingPos - transform.position;
	    Quaternion goalRot = Quaternion.LookRotation(dir);
	    // Turns a deltaTime*rotSpeed fraction of the remaining angle each frame. With rotSpeed 2
	    // at 60 fps, that is about 3%.
	    transform.rotation = Quaternion.Slerp(transform.rotation, goalRot, Time.deltaTime * rotSpeed);
	    
	    // Velocity is overwritten every frame, so gravity and impacts do not build up while
	    // homing.
	    rb.velocity = transform.forward * travelSpeed;
    }

    void TriggerReady()
    {
        particleChild.Play();
    }

    void Explode()
    {
        if (isDone)return;
        isDone = true;
        if (particleChild != null)
        {
	        // Detached so emitted particles outlive the disabled root. OnEnable restores the
	        // child's placement.
	        particleChild.transform.parent = null;
            particleChild.SetEmissionRate(0);
            particleChild.Stop();
        }
        if(BulletPooler.current != null)
        {
			// The prefab fallback is used only when no pooler exists. A null result from the pool
			// only logs.
			GameObject myObj = BulletPooler.current.getPDamage(pooledExplo);
			if (myObj != null)
			{
				myObj.transform.position = transform.position;
				myObj.transform.rotation = Quaternion.identity;
				myObj.SetActive(true);
			}
			else
			{
				MyDebug.Log("error getting damage obj from pool");
			}
        }
        else if (explosionPrefab != null)
        {
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }    

		if(myRoot != null)
		{
			myRoot.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (isDone || Time.time < readyTime)return;
		int layerBit = 1 << collision.gameObject.layer;
		if ((layerBit & mask.value) != 0)
		{
			if(doDebug)MyDebug.Log(gameObject.name + " COLLIDED with " + collision.gameObject.name);
			// Cancels the scheduled Explode and any pending TriggerReady before exploding now.
			CancelInvoke();
			Explode();
		}

	}
	
	void OnTriggerEnter(Collider other)
	{
		if (isDone || Time.time < readyTime)return;
		int layerBit = 1 << other.gameObject.layer;
		if ((layerBit & mask.value) != 0)
		{
			if(doDebug)MyDebug.Log(gameObject.name + " TRIGGER HIT with " + other.gameObject.name);
			// Same early detonation for trigger colliders: pending invokes are cancelled first.
			CancelInvoke();
			Explode();
		}
	}
}

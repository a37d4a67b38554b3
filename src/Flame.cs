/*
 * Runs a launched flame projectile. On enable it resets its local pose, can shift itself up by
 * yFix, clears leftover velocity and pushes its rigidbody forward and upward. Each frame it grows
 * toward endScale and pulses its colour between flameFrom and flameTo. After triggerDelay it plays
 * its particle child and reacts to hits: a hit on a layer in mask spawns fire at the bottom of the
 * struck collider, parents it there and disables the root. If nothing is hit within delay seconds,
 * it spawns explosionPrefab and disables itself instead.
 */
using UnityEngine;

public class Flame : MonoBehaviour
{
	public GameObject myRoot;
    public GameObject explosionPrefab;
    public GameObject firePrefab;
    public ParticleSystem particleChild;
    public Rigidbody rb;
    public float upDir;
    public float yFix;
    
    float birthTime;
    public float triggerDelay;
    float readyTime;
    bool isDone;
    
    public bool doDebug;

    public LayerMask mask = ~0;
    public LayerMask collisionMask = ~0;

    public bool manageParticle =  true;
    
    public float force = 100f;
    public float delay = 3.8f;
    float minMagnitude = 2f;
    
    public Renderer myRend;
    public Color flameFrom = Color.red;
    public Color flameTo = Color.yellow;
    Color lerpedColor = Color.white;
    float colorTime;
    public float endScale = 1.5f;
    public float scalingSpeed = 5f;
    bool triggered;
    bool removed;
    // Where the particle child sits and how fast it emits, restored after a removal detached it.
    ParticleChildPlacement particlePlacement;

    void Awake()
    {
        if (particleChild)
        {
            // Taken in Awake, before any removal has detached the child, so the recorded placement
            // is the authored one that OnEnable restores.
            particlePlacement = new ParticleChildPlacement(particleChild);
        }
    }

    void OnEnable()
    {
	    // A reused instance comes back with the pose and grown scale it was disabled with, so
	    // these are reset here and Scale grows from 1 again.
	    transform.localPosition = Vector3.zero;
	    transform.localRotation = Quaternion.identity;
	    transform.localScale = Vector3.one;
	    
        isDone = false;
        removed = false;
        triggered = false;
        birthTime = Time.time;
        // Collisions and triggers before readyTime are ignored, so the flame cannot ignite on
        // whatever it spawned inside.
        readyTime = birthTime + triggerDelay;
        
        if(yFix != 0f)
        {
	        // Translate without a Space argument moves in the object's own space. After the reset
	        // above, that is along the parent's up axis.
	        transform.Translate(Vector3.up* yFix);
        }
        // Clears velocity kept from a previous activation, so the launch below starts from rest.
        ZeroVelocity();
        if(force != 0f)
        {
	        // Example: forward (0,0,1), upDir 0.5 and force 100 give a velocity change of
	        // (0,50,100). VelocityChange ignores mass.
	        Vector3 fDir = transform.forward + (Vector3.up * upDir);
            rb.AddForce(fDir * force, ForceMode.VelocityChange);
        }
        
        if (particleChild)
        {
	        particlePlacement.Restore();
        }
        if (particleChild && manageParticle)
        {
	        // The particles stay stopped until TriggerReady plays them once triggerDelay has
	        // passed.
	        particleChild.Stop();
        }
    }

    void Update()
	{
		Scale();
		colorTime = Time.time - birthTime;
		lerpedColor = Color.Lerp(flameFrom, flameTo,
			Mathf.PingPong(colorTime*2f, 1f));
		// Reading Renderer.material gives this renderer its own material instance, so the colour
		// change does not affect other flames that share the asset.
		if(myRend)myRend.material.color = lerpedColor;
		if (!triggered && Time.time > birthTime + triggerDelay)
		{
			TriggerReady();
		}
		
		// This is the timeout path. The removed flag keeps RemoveWithSmoke to a single call even
		// if the object stays active.
		if (!removed && Time.time > birthTime+delay)
		{
			RemoveWithSmoke();
		}
	}

	void TriggerReady()
	{
		triggered = true;
		if (particleChild) particleChild.Play();
	}

	void Scale()
	{
		Vector3 desScale = Vector3.one * endScale;
		// MoveTowards limits each step to deltaTime*scalingSpeed of straight-line distance. From
		// scale 1 to 1.5 on all axes (about 0.87 units) at speed 5, growth takes about 0.17 s.
		transform.localScale = Vector3.MoveTowards(transform.localScale, desScale,Time.deltaTime * scalingSpeed);
	}

	void Ignite(Transform parent, Vector3 pos)
	{
		// isDone lets only the first qualifying hit ignite. Both the hit handlers and the removals
		// set it.
		if (isDone)return;
		isDone = true;
		
		// The prefab fallback is used only when no pooler exists. If the pool returns null, no
		// fire is spawned and only a log is written.
		if(BulletPooler.current != null)
		{
			GameObject myObj = BulletPooler.current.getPDamage(8);
			if (myObj != null)
			{
				myObj.transform.position = pos;
				myObj.transform.rotation = Quaternion.identity;
				// The fire is parented to the object that was hit, so it moves with that object.
				myObj.transform.parent = parent;
				myObj.SetActive(true);
			}
			else
			{
				MyDebug.Log("error getting damage obj from pool");
			}
		}
		else if (firePrefab != null)
		{
			GameObject newFire = Instantiate(firePrefab, pos,
				                     Quaternion.identity);
			newFire.transform.parent = parent;
		}
		
		Remove();
	}

    void RemoveWithSmoke()
    {
		removed = true;
		isDone = true;
		
        if (particleChild)
        {
	        // Detaching the child lets particles already emitted finish after the root is
	        // disabled. Zero emission and Stop prevent new ones, and the next OnEnable puts the
	        // child back.
	        particleChild.transform.parent = null;
            particleChild.SetEmissionRate(0);
            particleChild.Stop();
        }

        if (explosionPrefab)
        {
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }
	    
		if(myRoot != null)
		{
			// When myRoot is set, the whole hierarchy above the flame is hidden, not just this
			// object.
			myRoot.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

    void Remove()
    {
		isDone = true;
		
		if (particleChild)
		{
			particleChild.transform.parent = null;
			particleChild.SetEmissionRate(0);
			particleChild.Stop();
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
		// Layer mask test. For example, layer 9 gives bit 512, which matches only if bit 9 is set
		// in mask.
		int layerBit = 1 << collision.gameObject.layer;
		if ((layerBit & mask.value) != 0)
		{
			if(doDebug)MyDebug.Log(gameObject.name + " COLLIDED with " + collision.gameObject.name);
            // The ignition point is the bottom centre of the hit collider's world bounds: the
            // centre lowered by half the height.
            Ignite(collision.transform, collision.collider.bounds.center - Vector3.up * collision.collider.bounds.extents.y);
		}

	}
	
	void OnTriggerEnter(Collider other)
	{
		if (isDone || Time.time < readyTime)return;
		int layerBit = 1 << other.gameObject.layer;
		if ((layerBit & mask.value) != 0)
		{
			if(doDebug)MyDebug.Log(gameObject.name + " TRIGGER HIT with " + other.gameObject.name);
            // Same bottom-centre point as the collision path, but taken from the trigger
            // collider's bounds.
            Ignite(other.transform, other.bounds.center - Vector3.up * other.bounds.extents.y);
		}
	}

	void OnDisable()
    {
		// Clears velocity so a pooled copy does not keep moving when it is enabled again.
		ZeroVelocity();
    }

    void ZeroVelocity()
    {
        if (rb != null)
        {
            // Turning isKinematic on and then off drops the body's current linear and angular
            // velocity.
            rb.isKinematic = true;
            rb.isKinematic = false;
        }
    }
}

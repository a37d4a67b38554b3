/*
 * While enabled, spawns pooled flames or fires once per cycle for a limited lifespan, then
 * deactivates itself. OnEnable resets the timers, Update calls Hurt each cycle before the death
 * time, and it calls Remove once after it. Hurt does nothing unless ExplosionPooler.current
 * exists. On the first cycle, or when not spreading, it places one flame at this position. On
 * later spreading cycles it attaches fire to nearby colliders.
 */
using UnityEngine;

public class DelayHurt : MonoBehaviour {

	private int doneCycles = 0;
	
	private float startTime = 0;
	private float deathTime = 0;
	private float nextCycle = 0;
	
	public float cycle = 0.49f;
	public float lifespan = 3.2f;
	
	public bool spreading = false;
	private bool removed = false;
	
	public LayerMask mask = -1;
	
	// Use this for initialization
	void OnEnable () {
		doneCycles = 0;
		removed = false;
		startTime = Time.time;
		deathTime = startTime + lifespan;
		// With the defaults and an enable at t=10, hurts begin after 10.49 and stop at 13.2, about
		// six cycles in all.
		nextCycle = startTime + cycle;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > nextCycle && Time.time < deathTime) {
			Hurt();
			nextCycle = Time.time + cycle;
		}
		
		if(!removed && Time.time > deathTime)
			Remove();
	}
	
	void Hurt() {
		
		if(ExplosionPooler.current != null)  {
	
			if(spreading && doneCycles > 0)
				SpreadFire(5.0f);
			else
				HurtSingle(transform.position);
			
			doneCycles++;
		}
	}
	
	void HurtSingle(Vector3 pos) {
		
		GameObject myDmg = ExplosionPooler.current.getFlame(0);
		if(myDmg) {
			myDmg.transform.position = pos;
			myDmg.SetActive(true);
		}
	}

	void SpreadFire(float radius) {
		
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius, mask);
		if(hitColliders.Length < 1)
			return;
		
		int i = 0;
		int dmgCount = 3;
		// Only the first three colliders from the overlap are used, and an entry that is this
		// object is skipped but still counts toward the three.
		if(hitColliders.Length < dmgCount)
			dmgCount = hitColliders.Length;
		
		while (i < dmgCount) {
			
			if(hitColliders[i].gameObject != gameObject) {
				GameObject hitFire = ExplosionPooler.current.getFire(0);
				if(hitFire) {
					// Fire is placed at the top centre of the hit collider's bounds and parented
					// so it moves with that object.
					hitFire.transform.position = hitColliders[i].bounds.center + Vector3.up * hitColliders[i].bounds.extents.y;
					hitFire.transform.parent = hitColliders[i].transform;
					hitFire.SetActive(true);
				}
			
			}
			
            i++;
		}
	}
	
void HurtPlenty(float radius) {
		
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius, mask);
		Debug.Log("spread fire to " + hitColliders.Length);
		
		if(hitColliders.Length < 1) {
			HurtSingle(transform.position);
			return;
		}
		
		int i = 0;
		int dmgCount = 3;
		if(hitColliders.Length < dmgCount)
			dmgCount = hitColliders.Length;
		
		while (i < dmgCount) {
			if(hitColliders[i].gameObject != gameObject)
				HurtSingle(hitColliders[i].transform.position);
			
	            i++;
		}
	}
	
	void Remove() {
		
		// The parent is cleared before deactivating, so this object no longer follows any
		// transform it was attached to.
		removed = true;
		transform.parent = null;
		gameObject.SetActive(false);
	}
}

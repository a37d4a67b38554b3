using UnityEngine;

/// <summary>
/// Knocks back and damages objects on the mask that come within its radius, at most once per
/// hitDelay seconds.
/// </summary>
public class DamageDealer : MonoBehaviour {

	public LayerMask mask = -1;
	
	private float radius = 0.4f;
	private int rotPower = 3000;
	private float upForce = 0.6f;
	private int pushPower = 20000;
	
	private float lastHit = 1;
	
	private float hitDelay = 3;
	
	private int damage = 1;

	private int activateAfterWave = 15;

	// Update is called once per frame
	void Update () {

		// nykymuodossa aiheuttaa pelkkää aggroa ja disorientation, poistetaan kunnes
		// sille joku edes vähän parempi funktio
		if(GameManager.Instance.currentWave < activateAfterWave)
			return;

		// Ensure that we don't do this everyframe	
		if(Time.time < lastHit) return; 
		
		Collider[] colliders = Physics.OverlapSphere (transform.position, radius);
		
		for (int i = 0; i < colliders.Length; i++) 
		{
			// Checks the root object so that a hit on a child collider counts for the whole car.
			GameObject item = colliders[i].transform.root.gameObject;
			// True only when the root's layer bit is set in mask.
			if((1 << item.layer) == (mask.value & (1 << item.layer)))
			{
				// One hit blocks further hits for hitDelay seconds, e.g. until Time.time + 3.
				lastHit = Time.time + hitDelay;
				
				if(item.GetComponent<CarControl>())
					item.GetComponent<CarControl>().Unground();
					
				if(item.GetComponent<Hitpoints>())
					item.GetComponent<Hitpoints>().GotShot(damage);

				
			}		
		}
	}
}

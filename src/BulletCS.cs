using UnityEngine;

/// <summary>
/// A pooled bullet. It flies along its forward axis and checks the path it covered each frame with
/// a ray, so a fast bullet cannot pass through a thin target. The first check starts at the origin
/// set by the shooter, which may lie behind the spawn point. On a hit the damage goes through the
/// target's Osuma as a shot, or to an Explodable's GotHit, and the bullet switches itself off.
/// </summary>
public class BulletCS : MonoBehaviour
{
	public float speed = 150f;
	public float lifespan = 1.2f;
	public int damage = 1;
	public bool flammable;
	public LayerMask mask = -1;
	Vector3 lastPos;
	bool originSet;
	float deathTime;

	// Shooters call this before or after SetActive(true), so OnEnable keeps an origin set before it.
	public void SetOrigin(Vector3 origin)
	{
		lastPos = origin;
		originSet = true;
	}

	void OnEnable()
	{
		if(!originSet)
		{
			lastPos = transform.position;
		}
		deathTime = Time.time + lifespan;
	}

	void OnDisable()
	{
		originSet = false;
	}

	void Update()
	{
		transform.position += transform.forward * speed * Time.deltaTime;
		Vector3 path = transform.position - lastPos;
		RaycastHit hit;
		if(path != Vector3.zero && Physics.Raycast(lastPos, path, out hit, path.magnitude, mask, QueryTriggerInteraction.Ignore))
		{
			Hit(hit);
			return;
		}
		lastPos = transform.position;
		if(Time.time > deathTime)
		{
			gameObject.SetActive(false);
		}
	}

	void Hit(RaycastHit hit)
	{
		Osuma osuma = hit.collider.GetComponentInParent<Osuma>();
		Explodable barrel = hit.collider.GetComponentInParent<Explodable>();
		if(osuma != null)
		{
			osuma.Hit(damage, true, flammable);
		}
		else if(barrel != null)
		{
			barrel.SendMessage("GotHit", damage);
		}
		if(ExplosionPooler.current != null)
		{
			GameObject sparkle = ExplosionPooler.current.getSparkle(0);
			if(sparkle != null)
			{
				sparkle.transform.position = hit.point;
				sparkle.SetActive(true);
			}
		}
		gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// A pedestrian. It stands until Alert, then runs away from the player's car until it is
/// safeDistance away (a WalkerCop runs at it instead). Shots and hits take its hp; at zero it leaves its ragdoll and is gone.
/// </summary>
public class Walker : MonoBehaviour
{
	public int hp = 1;
	public float runSpeed = 6f;
	public float turnSpeed = 6f;
	public float safeDistance = 40f;
	public string idleAnim = "driver_idle";
	public string runAnim = "driver_run";
	public Animation anim;
	public GameObject ragdoll;
	protected bool alerted;
	protected bool dead;

	// Called by Poser when it hands over, as well as by the engine.
	public void Start()
	{
		if(anim == null)
		{
			anim = GetComponent<Animation>();
		}
		Play(alerted ? runAnim : idleAnim);
	}

	public void Alert()
	{
		if(dead || alerted)
		{
			return;
		}
		alerted = true;
		Play(runAnim);
	}

	// A cop runs at the player, a civilian away.
	protected virtual bool Chaser()
	{
		return false;
	}

	protected void Update()
	{
		if(!alerted || dead || GameManager.Instance == null || GameManager.Instance.getPlayerTransform() == null)
		{
			return;
		}
		Vector3 away = transform.position - GameManager.Instance.getPlayerTransform().position;
		away.y = 0f;
		if(Chaser())
		{
			away = -away;
		}
		bool goOn = Chaser() ? away.magnitude > 3f : away.magnitude < safeDistance;
		if(!goOn)
		{
			// A civilian far enough calms down; a cop at the car waits there.
			if(!Chaser())
			{
				alerted = false;
				Play(idleAnim);
			}
			return;
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(away), Time.deltaTime * turnSpeed);
		transform.position += transform.forward * runSpeed * Time.deltaTime;
	}

	public void GotShot(int damage)
	{
		GotHit(damage);
	}

	public void GotHit(int damage)
	{
		if(dead)
		{
			return;
		}
		hp -= damage;
		if(hp > 0)
		{
			Alert();
			return;
		}
		dead = true;
		if(ragdoll != null)
		{
			Instantiate(ragdoll, transform.position, transform.rotation);
		}
		gameObject.SetActive(false);
	}

	void Play(string clip)
	{
		if(anim != null && !string.IsNullOrEmpty(clip))
		{
			anim.Play(clip);
		}
	}
}

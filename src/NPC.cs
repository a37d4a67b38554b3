using UnityEngine;

/// <summary>
/// The driver of a police or raider car. It sleeps until Alert, then drives its own CarControl at
/// the player: it steers toward the player's car at full throttle, and backs off with the wheels
/// turned the other way when it has been stuck for a while.
/// </summary>
public class NPC : MonoBehaviour
{
	public bool sleeping = true;
	public float steerSharpness = 2f;
	public float stuckTime = 1.5f;
	public float reverseTime = 1.2f;
	CarControl car;
	float stuckFor;
	float reverseUntil;

	void Start()
	{
		car = GetComponent<CarControl>();
	}

	public void Alert()
	{
		sleeping = false;
	}

	void FixedUpdate()
	{
		if(car == null)
		{
			return;
		}
		Transform target = null;
		if(!sleeping && GameManager.Instance != null && !GameManager.Instance.isGameOver())
		{
			target = GameManager.Instance.getPlayerTransform();
		}
		if(target == null)
		{
			car.accel = 0f;
			car.brake = 0f;
			car.tmpSteer = 0f;
			return;
		}
		// Angle to the player in the car's own frame: right is positive, behind is full lock.
		Vector3 local = transform.InverseTransformPoint(target.position);
		float steer = Mathf.Clamp(Mathf.Atan2(local.x, local.z) * steerSharpness, -1f, 1f);
		if(Time.time < reverseUntil)
		{
			// CarControl mirrors the steering in reverse, so the opposite wheel turns the nose
			// toward the player.
			car.accel = 0f;
			car.brake = 1f;
			car.tmpSteer = -steer;
			return;
		}
		stuckFor = (car.velMag < 1f) ? stuckFor + Time.deltaTime : 0f;
		if(stuckFor > stuckTime)
		{
			stuckFor = 0f;
			reverseUntil = Time.time + reverseTime;
		}
		car.accel = 1f;
		car.brake = 0f;
		car.tmpSteer = steer;
	}
}

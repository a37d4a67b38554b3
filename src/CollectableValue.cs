/*
 * Acts as a pickup that waits a warm-up period after each enable before it is tagged "Score",
 * moved to layer 8 and made collectable. Touching an object on layer 16 then pays its value
 * through the game manager and deactivates it.
 */
using UnityEngine;

public class CollectableValue : MonoBehaviour
{
	public int value = 4;
	float activationTime = 0f;
	bool activated = false;
	bool magnetized = false;
	float warmupTime = .7f;

	// Use this for initialization
	void Start()
	{
		// Start runs after the first OnEnable, so this random 0–0.4 s stagger lengthens only the
		// first warm-up.
		activationTime += Random.Range(0f, .4f);
	}

	void OnEnable()
	{
		activated = false;
		gameObject.layer = 0; // Default
		gameObject.tag = "Untagged";
		activationTime = warmupTime + Time.time; // charge
	}

	public void SetValue(int arvo)
	{
		value = arvo;
	}

	// Update is called once per frame
	void Update()
	{
		if (!activated) // not ready yet
		{
			if (Time.time > activationTime) // activation time
			{
				Activate();
			}
		}
	}

	void Activate()
	{
		if (activated) { return; }
		activated = true;
		gameObject.tag = "Score";
		gameObject.layer = 8;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!activated) { return; }

		if (collision.gameObject.layer == 16) // Player
		{
			Collect();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!activated) { return; }

		if (other.gameObject.layer == 16) // Player
		{
			Collect();
		}
	}

	void Magnetize(Transform goal)
	{
	}

	void Collect()
	{
		GameManager.Instance.RewardPlayer(value);
		gameObject.SetActive(false);
	}
}

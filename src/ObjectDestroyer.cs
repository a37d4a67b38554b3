/*
 * Deactivates its object lifespan seconds after each enable, and disabling it first cancels the
 * pending call.
 */
using UnityEngine;

public class ObjectDestroyer : MonoBehaviour
{
	public bool randomize;
	public float lifespan = 2f;
	float baseLifespan;
	bool baseStored;
	// Use this for initialization
	void OnEnable()
	{
		if (randomize)
		{
			// Keeping the first value stops repeated draws from shrinking it, so 2 always gives
			// 1–2 s.
			if (!baseStored)
			{
				baseLifespan = lifespan;
				baseStored = true;
			}
			lifespan = Random.Range(baseLifespan / 2, baseLifespan);
		}
		Invoke("Destroy", lifespan);

	}

	void Destroy()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		CancelInvoke();
	}

}

/*
 * Every 2.5 seconds, after a first 2.5-second wait, spawns an active copy of enemy at this
 * spawner's rotation, heightOffset above it. It spawns only while the game is running, a chase is
 * on, the enemy cap allows it (or ignoreMaxCount is set) and playerNear is true. playerNear
 * follows layer-16 colliders entering and leaving the trigger.
 */
using UnityEngine;

public class SimpleCopSpawner : MonoBehaviour 
{
	public GameObject enemy;
	public CurrentVisibility myVisibility;
	public float heightOffset = 0.3f;
	int limit = 30;
	float delay = 2.5f;
	bool independentLimit;
	public bool ignoreMaxCount;
	public bool ignoreProximity;
	[SerializeField]bool playerNear;

	// INIT
	void Start () 
	{
		if(!ignoreProximity)
			playerNear = false;
		
		if(!myVisibility)
		{
			if(GetComponent<CurrentVisibility>() != null)
			{
				myVisibility = GetComponent<CurrentVisibility>();
			}
		}
		
		InvokeRepeating("StartSpawning", delay, delay);
	}

	void StartSpawning()
	{
		if(ignoreProximity)
		{
			// With ignoreProximity, playerNear means off-screen: it is true each tick unless the
			// visibility component reports visible.
			playerNear = true;
			// VISIBILITY TESTING
			if(myVisibility != null && myVisibility.isVisible)
			{
				playerNear = false;
			}
		}
		
		if( !GameManager.Instance.isGameOver()
			&&  GameManager.Instance.getChaseStatus()
			&& (ignoreMaxCount || !GameManager.Instance.maxEnemyCountReached())
			&&  playerNear
			&&  enemy != null
			)
		{
			GameObject go = Instantiate(enemy);
			go.transform.position = transform.position + Vector3.up * heightOffset;
			go.transform.rotation = transform.rotation;
			go.SetActive(true);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(ignoreProximity)return;
		if(other.gameObject.layer == 16)
		{
			playerNear = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(ignoreProximity)return;
		if(other.gameObject.layer == 16)
		{
			playerNear = false;
		}
	}
}

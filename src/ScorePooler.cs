/*
 * Keeps a reusable pool of collectable objects cloned from one prefab, with a parallel list of
 * their CollectableValue components so a value can be set without a component lookup on each
 * request. Awake publishes the instance through the static field and builds pooledAmount inactive
 * clones, so it must run before either getter is called. Both getters hand out the first inactive
 * object, reset its Rigidbody and give it a random rotation. When willGrow is set and nothing is
 * free, they append a new clone.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScorePooler : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the instance whose Awake ran last is the one callers reach.
	/// </summary>
	public static ScorePooler current;
	public GameObject pooledObject;
	public CollectableValue money;
	public int pooledAmount;
	List<GameObject> pooledObjects;
	/// <summary>
	/// Index-aligned with pooledObjects: every add to one list is paired with an add to the other,
	/// so moneyScripts[i] belongs to pooledObjects[i].
	/// </summary>
	List<CollectableValue> moneyScripts;
	public bool willGrow = true;

	void Awake()
	{
		current = this;
		// When a CollectableValue is assigned, its GameObject replaces pooledObject as the prefab
		// to clone.
		if(money != null)
		{
			pooledObject = money.gameObject;
		}

		//populate the list
		pooledObjects = new List<GameObject>();
		moneyScripts = new List<CollectableValue>();
		for(int i =0; i < pooledAmount; i++)
		{
			GameObject obj = Instantiate(pooledObject);
			obj.SetActive(false);
			pooledObjects.Add(obj);
			moneyScripts.Add(obj.GetComponent<CollectableValue>());
		}
	}
	

	public GameObject GetPooledObject()
	{
		for(int i = 0; i < pooledObjects.Count; i++)
		{
			// An object counts as free only while inactive, so it returns to the pool once it is
			// deactivated.
			if(!pooledObjects[i].activeInHierarchy)
			{
				if(pooledObjects[i].GetComponent<Rigidbody>())
				{
					//reset the rb stuff
					Rigidbody rb = pooledObjects[i].GetComponent<Rigidbody>();
					// Switching kinematic on then off is the reset applied before reuse, and the
					// body ends up non-kinematic.
					rb.isKinematic = true;
					rb.isKinematic =false;
					pooledObjects[i].transform.rotation = UnityEngine.Random.rotation;
				}
				return(pooledObjects[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = Instantiate(pooledObject);
			pooledObjects.Add(obj);
			moneyScripts.Add(obj.GetComponent<CollectableValue>());
			return(obj);
		}

		return null;
	}
	

	/// <summary>
	/// Same search as GetPooledObject, but it also stamps arvo onto the returned object's
	/// CollectableValue, and with no free object and willGrow false it returns null without setting
	/// any value.
	/// </summary>
	public GameObject GetMoney(int arvo)
	{
		for(int i = 0; i < pooledObjects.Count; i++)
		{
			if(!pooledObjects[i].activeInHierarchy)
			{
				if(pooledObjects[i].GetComponent<Rigidbody>())
				{
					//reset the rb stuff
					Rigidbody rb = pooledObjects[i].GetComponent<Rigidbody>();
					rb.isKinematic = true;
					rb.isKinematic =false;
					pooledObjects[i].transform.rotation = UnityEngine.Random.rotation;
				}
				// Index i is valid here because both lists grow together.
				moneyScripts[i].SetValue(arvo);
				return(pooledObjects[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = Instantiate(pooledObject);
			pooledObjects.Add(obj);
			CollectableValue script = obj.GetComponent<CollectableValue>();
			moneyScripts.Add(script);
			// The value is set only when the new clone carries a CollectableValue.
			if(script != null)
			{
				script.SetValue(arvo);
			}
			return(obj);
		}

		return null;
	}
}

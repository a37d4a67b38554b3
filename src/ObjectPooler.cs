/*
 * Keeps prebuilt inactive copies of one prefab and hands out the first inactive one, creating more
 * when willGrow is set. Callers activate what they receive.
 */
using System.Collections.Generic;
using UnityEngine;


public class ObjectPooler : MonoBehaviour
{
	public static ObjectPooler current;


	public GameObject pooledObject;
	public int pooledAmount;
	List<GameObject> pooledObjects;
	public bool willGrow = true;

	void Awake()
	{
		// The last pooler to awaken becomes the static instance that callers use.
		current = this;
	}

	void Start()
	{
		pooledObjects = new List<GameObject>();
		for (int i = 0; i < pooledAmount; i++)
		{
			GameObject obj = Instantiate(pooledObject);
			obj.SetActive(false);
			pooledObjects.Add(obj);
		}
	}

	public GameObject GetPooledObject()
	{
		for (int i = 0; i < pooledObjects.Count; i++)
		{
			if (!pooledObjects[i].activeInHierarchy)
			{
				if (pooledObjects[i].GetComponent<Rigidbody>()) // reset body
				{
					Rigidbody bod = pooledObjects[i].GetComponent<Rigidbody>();
					bod.isKinematic = true;
					bod.isKinematic = false;
				}
				return pooledObjects[i];
			}
		}

		if (willGrow)
		{
			GameObject obj = Instantiate(pooledObject);
			pooledObjects.Add(obj);
			return obj;
		}
		// Returns null when every object is active and growth is off, so callers skip that shot or
		// spawn.
		return null;
	}
}

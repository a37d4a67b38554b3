using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Floating damage texts (ShowText): tiny ones over the player, hp ones over the others. Made in
/// Awake, handed out inactive; null when every one is showing.
/// </summary>
public class GUIPooler : MonoBehaviour
{
	public static GUIPooler current;
	public GameObject tiny;
	public GameObject hpNPC;
	public int pooledAmount = 20;
	List<GameObject> pooledTiny;
	List<GameObject> pooledHpNPC;

	void Awake()
	{
		current = this;
		pooledTiny = Populate(tiny);
		pooledHpNPC = Populate(hpNPC);
	}

	List<GameObject> Populate(GameObject prefab)
	{
		List<GameObject> pool = new List<GameObject>();
		for(int i = 0; prefab != null && i < pooledAmount; i++)
		{
			GameObject obj = Instantiate(prefab);
			obj.SetActive(false);
			pool.Add(obj);
		}
		return pool;
	}

	GameObject GetFree(List<GameObject> pool)
	{
		foreach(GameObject obj in pool)
		{
			if(obj != null && !obj.activeInHierarchy)
			{
				return obj;
			}
		}
		return null;
	}

	public GameObject GetTiny()
	{
		return GetFree(pooledTiny);
	}

	public GameObject GetHpNPC()
	{
		return GetFree(pooledHpNPC);
	}
}

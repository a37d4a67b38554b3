using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player projectiles: one pool per weapon (weaponBullets, by gunType), per car gun (carBullets) and
/// per damage area (playerDamage, the blasts of Laser, Flame, Grenade and LazyBoy). Objects are
/// made in Awake and handed out inactive; a getter returns null when none of its kind is free.
/// </summary>
public class BulletPooler : MonoBehaviour
{
	public static BulletPooler current;
	public GameObject[] weaponBullets;
	public GameObject[] carBullets;
	public GameObject[] playerDamage;
	public GameObject heliKiller;
	public int pooledAmount = 20;
	List<GameObject>[] pooledBullets;
	List<GameObject>[] pooledCarBullets;
	List<GameObject>[] pooledDamage;

	void Awake()
	{
		current = this;
		pooledBullets = Populate(weaponBullets, pooledAmount);
		pooledCarBullets = Populate(carBullets, pooledAmount);
		pooledDamage = Populate(playerDamage, pooledAmount);
	}

	// One pool per prefab; ExplosionPooler's pools are made and handed out the same way.
	public static List<GameObject>[] Populate(GameObject[] prefabs, int pooledAmount)
	{
		List<GameObject>[] pools = new List<GameObject>[prefabs == null ? 0 : prefabs.Length];
		for(int p = 0; p < pools.Length; p++)
		{
			pools[p] = new List<GameObject>();
			for(int i = 0; prefabs[p] != null && i < pooledAmount; i++)
			{
				GameObject obj = Instantiate(prefabs[p]);
				obj.SetActive(false);
				pools[p].Add(obj);
			}
		}
		return pools;
	}

	public static GameObject GetFree(List<GameObject>[] pools, int index)
	{
		if(pools == null || index < 0 || index >= pools.Length)
		{
			return null;
		}
		foreach(GameObject obj in pools[index])
		{
			// A blast left parented under a switched-off object counts as free; it is taken back
			// to the root and switched off so the caller's SetActive starts it again.
			if(obj != null && !obj.activeInHierarchy)
			{
				obj.transform.parent = null;
				obj.SetActive(false);
				return obj;
			}
		}
		return null;
	}

	public GameObject getBullet(int gunType)
	{
		return GetFree(pooledBullets, gunType);
	}

	public GameObject getCarBullet(int type)
	{
		return GetFree(pooledCarBullets, type);
	}

	public GameObject getPDamage(int type)
	{
		return GetFree(pooledDamage, type);
	}

	/// <summary>
	/// The anti-helicopter missile is a prefab that the caller instantiates.
	/// </summary>
	public GameObject getHeliKiller()
	{
		return heliKiller;
	}
}

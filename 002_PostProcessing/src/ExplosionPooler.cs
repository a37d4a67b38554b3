using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Explosions, flashes, fires and debris, one pool per kind and size (the array index is the size
/// or variant a caller asks for). Objects are made in Awake and handed out inactive; a getter
/// returns null when none is free or the size has no prefab. The vehicle smoke and fire are
/// prefabs that Hitpoints instantiates itself.
/// </summary>
public class ExplosionPooler : MonoBehaviour
{
	public static ExplosionPooler current;
	public GameObject[] fiery, dusty, flash, fire, flame, sparkle, electroShock;
	public GameObject[] vehicleDebris, policeDebris, woodDebris, glassDebris, concreteDebris, stoneDebris;
	public GameObject vehicleSmoke, vehicleFire;
	public int pooledAmount = 10;
	List<GameObject>[] pFiery, pDusty, pFlash, pFire, pFlame, pSparkle, pElectroShock;
	List<GameObject>[] pVehicle, pPolice, pWood, pGlass, pConcrete, pStone;

	void Awake()
	{
		current = this;
		pFiery = Populate(fiery);
		pDusty = Populate(dusty);
		pFlash = Populate(flash);
		pFire = Populate(fire);
		pFlame = Populate(flame);
		pSparkle = Populate(sparkle);
		pElectroShock = Populate(electroShock);
		pVehicle = Populate(vehicleDebris);
		pPolice = Populate(policeDebris);
		pWood = Populate(woodDebris);
		pGlass = Populate(glassDebris);
		pConcrete = Populate(concreteDebris);
		pStone = Populate(stoneDebris);
	}

	List<GameObject>[] Populate(GameObject[] prefabs)
	{
		List<GameObject>[] pools = new List<GameObject>[prefabs == null ? 0 : prefabs.Length];
		for(int p = 0; p < pools.Length; p++)
		{
			pools[p] = new List<GameObject>();
			for(int i = 0; prefabs[p] != null && i < pooledAmount; i++)
			{
				GameObject obj = (GameObject)Instantiate(prefabs[p]);
				obj.SetActive(false);
				pools[p].Add(obj);
			}
		}
		return pools;
	}

	GameObject GetFree(List<GameObject>[] pools, int index)
	{
		if(pools == null || index < 0 || index >= pools.Length)
		{
			return null;
		}
		foreach(GameObject obj in pools[index])
		{
			if(obj != null && !obj.activeInHierarchy)
			{
				obj.transform.parent = null;
				obj.SetActive(false);
				return obj;
			}
		}
		return null;
	}

	public GameObject getFiery(int size) { return GetFree(pFiery, size); }
	public GameObject getDusty(int size) { return GetFree(pDusty, size); }
	public GameObject getFlash(int size) { return GetFree(pFlash, size); }
	public GameObject getFire(int size) { return GetFree(pFire, size); }
	public GameObject getFlame(int size) { return GetFree(pFlame, size); }
	public GameObject getSparkle(int size) { return GetFree(pSparkle, size); }
	public GameObject getElectroShock(int size) { return GetFree(pElectroShock, size); }
	public GameObject getVehicleDebris(int size) { return GetFree(pVehicle, size); }
	public GameObject getPoliceDebris(int size) { return GetFree(pPolice, size); }
	public GameObject getWoodDebris(int size) { return GetFree(pWood, size); }
	public GameObject getGlassDebris(int size) { return GetFree(pGlass, size); }
	public GameObject getConcreteDebris(int size) { return GetFree(pConcrete, size); }
	public GameObject getStoneDebris(int size) { return GetFree(pStone, size); }
	public GameObject getVehicleSmoke() { return vehicleSmoke; }
	public GameObject getVehicleFire() { return vehicleFire; }
}

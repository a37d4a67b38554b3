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
		pFiery = BulletPooler.Populate(fiery, pooledAmount);
		pDusty = BulletPooler.Populate(dusty, pooledAmount);
		pFlash = BulletPooler.Populate(flash, pooledAmount);
		pFire = BulletPooler.Populate(fire, pooledAmount);
		pFlame = BulletPooler.Populate(flame, pooledAmount);
		pSparkle = BulletPooler.Populate(sparkle, pooledAmount);
		pElectroShock = BulletPooler.Populate(electroShock, pooledAmount);
		pVehicle = BulletPooler.Populate(vehicleDebris, pooledAmount);
		pPolice = BulletPooler.Populate(policeDebris, pooledAmount);
		pWood = BulletPooler.Populate(woodDebris, pooledAmount);
		pGlass = BulletPooler.Populate(glassDebris, pooledAmount);
		pConcrete = BulletPooler.Populate(concreteDebris, pooledAmount);
		pStone = BulletPooler.Populate(stoneDebris, pooledAmount);
	}

	public GameObject getFiery(int size) { return BulletPooler.GetFree(pFiery, size); }
	public GameObject getDusty(int size) { return BulletPooler.GetFree(pDusty, size); }
	public GameObject getFlash(int size) { return BulletPooler.GetFree(pFlash, size); }
	public GameObject getFire(int size) { return BulletPooler.GetFree(pFire, size); }
	public GameObject getFlame(int size) { return BulletPooler.GetFree(pFlame, size); }
	public GameObject getSparkle(int size) { return BulletPooler.GetFree(pSparkle, size); }
	public GameObject getElectroShock(int size) { return BulletPooler.GetFree(pElectroShock, size); }
	public GameObject getVehicleDebris(int size) { return BulletPooler.GetFree(pVehicle, size); }
	public GameObject getPoliceDebris(int size) { return BulletPooler.GetFree(pPolice, size); }
	public GameObject getWoodDebris(int size) { return BulletPooler.GetFree(pWood, size); }
	public GameObject getGlassDebris(int size) { return BulletPooler.GetFree(pGlass, size); }
	public GameObject getConcreteDebris(int size) { return BulletPooler.GetFree(pConcrete, size); }
	public GameObject getStoneDebris(int size) { return BulletPooler.GetFree(pStone, size); }
	public GameObject getVehicleSmoke() { return vehicleSmoke; }
	public GameObject getVehicleFire() { return vehicleFire; }
}

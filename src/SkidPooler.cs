/*
 * Pools skid effect objects: skid mark mesh objects built in code with skidMat, plus inactive
 * clones of the sand, gravel, snow and tire smoke prefabs. Awake only publishes the instance,
 * while the lists are filled in Start. A getter called before Start finds a null list: gravel and
 * snow then return null, and the others would throw. Each getter returns the first inactive object
 * of its kind. Because willGrow is private and starts false, a full pool yields null rather than a
 * new object, so callers must handle a null result.
 */
using UnityEngine;
using System.Collections.Generic;


public class SkidPooler : MonoBehaviour
{
	public static SkidPooler current;
	bool willGrow = false;
	public Material skidMat;
	List<GameObject> pooledSkidmark;

	public GameObject sand;
	List<GameObject> pooledSand;

	public GameObject gravel;
	List<GameObject> pooledGravel;

	public GameObject snow;
	List<GameObject> pooledSnow;

	public GameObject tireSmoke;
	List<GameObject> pooledTireSmoke;

	/// <summary>
	/// One count is shared by all five pools, so Start creates 140 × 5 = 700 objects in a single
	/// frame.
	/// </summary>
	int pooledAmount = 140;

	void Awake()
	{
		current = this;
	}

	void Start () {
		//populate the list
		pooledSkidmark = new List<GameObject>();
		pooledSand = new List<GameObject>();
		pooledGravel = new List<GameObject>();
		pooledSnow = new List<GameObject>();
		pooledTireSmoke = new List<GameObject>();

		for(int i =0; i < pooledAmount; i++)
		{
			// Skid mark objects get an empty MeshFilter, so whoever takes one supplies its mesh,
			// and shadow casting is turned off.
			GameObject obj = new GameObject("skidmark_" + i);
			obj.AddComponent<MeshFilter>();
			Renderer ren =obj.AddComponent<MeshRenderer>();
			ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			ren.material = skidMat;
			obj.AddComponent<ObjectDestroyer>();
			// Every pooled object starts inactive, which is what marks it free to the getters.
			obj.SetActive(false);
			pooledSkidmark.Add(obj);

			GameObject objSand = Instantiate(sand);
			objSand.name = "skidSand_" +i;
			objSand.SetActive(false);
			pooledSand.Add(objSand);

			GameObject objGravel = Instantiate(gravel);
			objGravel.name = "skidGravel_" +i;
			objGravel.SetActive(false);
			pooledGravel.Add(objGravel);

			GameObject objSnow = Instantiate(snow);
			objSnow.name = "skidSnow_" +i;
			objSnow.SetActive(false);
			pooledSnow.Add(objSnow);

			GameObject objTireSmoke = Instantiate(tireSmoke);
			objTireSmoke.name = "skidTireSmoke_" +i;
			objTireSmoke.SetActive(false);
			pooledTireSmoke.Add(objTireSmoke);
		}	
	}

	public GameObject GetPooledObject()
	{
		for(int i =0; i < pooledSkidmark.Count; i++)
		{
			// The scan runs from index 0, so low indices are reused first, and a full pool costs
			// 140 checks per call.
			if(!pooledSkidmark[i].activeInHierarchy)
			{
				return(pooledSkidmark[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = new GameObject("skidmark_instantiated");
			obj.AddComponent<MeshFilter>();
			Renderer ren =obj.AddComponent<MeshRenderer>();
			ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			ren.material = skidMat;

			pooledSkidmark.Add(obj);
			return(obj);
		}
		return null;
	}

	public GameObject GetPooledSand()
	{
		for(int i =0; i < pooledSand.Count; i++)
		{
			if(!pooledSand[i].activeInHierarchy)
			{
				return(pooledSand[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = Instantiate(sand);
			// Grown objects share one fixed name rather than an indexed one.
			obj.name = "skidSand_instanced_" ;
			obj.SetActive(false);
			pooledSand.Add(obj);
			return(obj);
		}
		return null;
	}

	public GameObject GetPooledGravel()
	{
		// Returns null early when the list is missing or empty, so a call before Start does not
		// throw.
		if(pooledGravel == null || pooledGravel.Count <1)
		{
			return null;
		}

		for(int i =0; i < pooledGravel.Count; i++)
		{
			if(!pooledGravel[i].activeInHierarchy)
			{
				return(pooledGravel[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = Instantiate(gravel);
			obj.name = "skidGravel_instanced_" ;
			obj.SetActive(false);
			pooledGravel.Add(obj);
			return(obj);
		}
		return null;
	}

	public GameObject GetPooledSnow()
	{
		if(pooledSnow == null || pooledSnow.Count <1)
		{
			return null;
		}

		for(int i =0; i < pooledSnow.Count; i++)
		{
			if(!pooledSnow[i].activeInHierarchy)
			{
				return(pooledSnow[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = Instantiate(snow);
			obj.name = "skidSnow_instanced_" ;
			obj.SetActive(false);
			pooledSnow.Add(obj);
			return(obj);
		}
		return null;
	}

	/// <summary>
	/// Follows the sand pattern: the list has no null guard, and the first inactive clone is
	/// returned.
	/// </summary>
	public GameObject GetPooledTireSmoke()
	{
		for(int i =0; i < pooledTireSmoke.Count; i++)
		{
			if(!pooledTireSmoke[i].activeInHierarchy)
			{
				return(pooledTireSmoke[i]);
			}
		} //if no inactive are found, make a new one more.

		if(willGrow)
		{
			GameObject obj = Instantiate(tireSmoke);
			obj.name = "skidTireSmoke_instanced_" ;
			obj.SetActive(false);
			pooledTireSmoke.Add(obj);
			return(obj);
		}
		return null;
	}
}

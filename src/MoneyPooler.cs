using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The robbers that a MoneyBag calls out. Made in Awake, because a bag asks for them in its own
/// OnEnable; handed out inactive. MoneyBag uses what it gets without a null test, so the pool grows
/// when every robber is out.
/// </summary>
public class MoneyPooler : MonoBehaviour
{
	public static MoneyPooler current;
	public GameObject robber;
	public int pooledAmount = 20;
	public bool willGrow = true;
	List<GameObject> pooledRobbers;

	void Awake()
	{
		current = this;
		pooledRobbers = new List<GameObject>();
		for(int i = 0; i < pooledAmount; i++)
		{
			GameObject obj = Instantiate(robber);
			obj.SetActive(false);
			pooledRobbers.Add(obj);
		}
	}

	public GameObject getRobber()
	{
		for(int i = 0; i < pooledRobbers.Count; i++)
		{
			if(pooledRobbers[i] != null && !pooledRobbers[i].activeInHierarchy)
			{
				return pooledRobbers[i];
			}
		}
		if(willGrow)
		{
			GameObject obj = Instantiate(robber);
			obj.SetActive(false);
			pooledRobbers.Add(obj);
			return obj;
		}
		return null;
	}
}

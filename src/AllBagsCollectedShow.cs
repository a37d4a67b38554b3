/*
 * Hides the target, then every 1.5 seconds asks GameManager whether all bags are collected; once
 * they are, it shows the target and removes this component.
 */
using UnityEngine;

public class AllBagsCollectedShow : MonoBehaviour {
	public GameObject target;

	void Awake () {
		target.SetActive(false);
	}
	
	void Start () {
		InvokeRepeating ("MyUpdate", 1.5f, 1.5f);
	}

	private void MyUpdate () {
		if(!target)return;
		if(GameManager.Instance.AllBagsCollected()){
			target.SetActive(true);
			Destroy(this);
		}
	}
}

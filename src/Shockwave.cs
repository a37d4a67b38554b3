using UnityEngine;
using System.Collections.Generic;

public class Shockwave : MonoBehaviour 
{
	public bool fpSkilled;

	public LayerMask mask = -1; // Everything
	
	void Start () 
	{
		Vector3 spawnPos = transform.position;
		int blastRadius = 15;
		int blastPower = 20;
		int torquePower = -25000;
		float yBoost = 0.90f;
		
		if(fpSkilled && UpgradeManager.Instance!=null)
		{
			blastRadius += UpgradeManager.Instance.getCVFirepower();
		}
		
		// This overlap ignores the mask; filtering happens per root object below.
		Collider[] colliders = Physics.OverlapSphere(spawnPos, blastRadius);
		List<GameObject> blasted = new List<GameObject>();
		for(int i = 0; i < colliders.Length; i++)
		{
			// Colliders are resolved to their root, and each root is hit once however many of its
			// colliders are in range.
			GameObject go = colliders[i].transform.root.gameObject;
			if(blasted.Contains(go)) continue;
			blasted.Add(go);
			
			// IF the gameobject being picked matches the layermask, proceed: 
			// 1 << go.layer -> 1 shifted numbers of times into the named GameObject layer
			// bitwise & the layermasks -> Create a mask itn this case -1, Everything
			// & bitwise comparison -> beginning from left, will return either 0 or 1,
			// Then cutting off unneeded data from right to left, on left side we
			// have x many numbers, where the matching digits are marked with 1
			if((1 << go.layer & mask) != 0)
			{
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if(rb != null)
				{
					// Toggling kinematic on and off clears the body's current motion before the
					// blast is applied.
					rb.isKinematic = true;
					rb.isKinematic = false;
					// The direction gets an upward bias; a body at the same height gets a
					// direction of (x, 0.9, z) before force.
					Vector3 blastForceDir = (go.transform.position - transform.position);
					blastForceDir.Normalize();
					blastForceDir += Vector3.up * yBoost;
					
					go.SendMessage("Unground", SendMessageOptions.DontRequireReceiver);
					go.SendMessage("TerminalVelocity", SendMessageOptions.DontRequireReceiver);
					rb.AddTorque(go.transform.right * torquePower, ForceMode.Impulse);
					
					// Every affected body gets the same firepower bonus on top of blastPower.
					int power = blastPower;
					if(fpSkilled && UpgradeManager.Instance!=null)
					{
						power += UpgradeManager.Instance.getCVFirepower();
					}
					
					// VelocityChange ignores mass, so heavy and light vehicles get the same speed
					// change.
					rb.AddForce(blastForceDir * power, ForceMode.VelocityChange);
				}
			}
		}
	}
}

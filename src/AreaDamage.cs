/*
 * When an object on the mask layers enters the trigger, sends GotShot with damage to that object's
 * root, then deactivates itself, so it hits at most once per activation.
 */
using UnityEngine;

public class AreaDamage : MonoBehaviour {
	public LayerMask mask = -1;

	public int damage = 1;

	void Start () {
	
	}

	void OnTriggerEnter ( Collider other ){
		if (((1 << other.gameObject.layer) & mask) != 0){
			MyDebug.Log("area damage hit: "+other.gameObject.name);
			other.transform.root.gameObject.SendMessage("GotShot", damage, SendMessageOptions.DontRequireReceiver);
			gameObject.SetActive(false);
		}
	}
}

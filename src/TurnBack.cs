/*
 * While a layer 16 collider stays in this trigger, it either raises a warning or turns that
 * collider's root toward this trigger's forward direction and flags it as prohibited.
 */
using UnityEngine;

public class TurnBack : MonoBehaviour {

	float moveSpeed = 20.0f;
	float rotSpeed = 4.0f;
	public bool warningOnly = true;

	void OnTriggerStay(Collider other){
	
		if (other.gameObject.layer == 16){

			MyDebug.Log("Player did reach the edge");

			if(warningOnly){
				GameManager.Instance.setWarning(true, 0.6f);
			} else {
				// Called on every physics step while inside, so each call lerps the root a
				// fraction deltaTime*rotSpeed further toward the target direction.
				Rotate(other.transform.root, transform.forward);
				GameManager.Instance.setProhibited(true, 0.3f);
			}

		}
	}

	void Rotate(Transform other, Vector3 wantedDir){
		
		Quaternion rot = Quaternion.LookRotation (wantedDir);
		
		other.rotation = Quaternion.Lerp (other.rotation, rot, Time.deltaTime * rotSpeed);
		
	}

	void Move(Transform other, Vector3 wantedDir){

		other.Translate(wantedDir*Time.deltaTime*moveSpeed, Space.World);

	}
}

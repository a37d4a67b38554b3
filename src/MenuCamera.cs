/*
 * Keeps the camera in front of target. The wanted position is cameraDistance along target's
 * forward, a height up, and angle along the camera's right; the camera eases toward it while
 * turning to look at the target.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour {
	public Transform target;

	public float cameraDistance = 6;
	public float cameraHeight = 3;
	float movingHeight=4;
	float tmpHeight=4;
	float angle = 2;
	float moveSpeed = 1.85f;
	float rotSpeed=2;
	Vector3 wantedPos;
	Quaternion wantedRot;

	void Start(){
		if (target==null) {
			MyDebug.Log("TARGET MISSING FROM MENUCAMERA");
		}
		movingHeight=cameraHeight;
		wantedPos=target.position + target.forward*cameraDistance+Vector3.up*cameraHeight+transform.right*angle;
		transform.localPosition = wantedPos;
		wantedRot=Quaternion.LookRotation(target.position-transform.position);
		transform.rotation = wantedRot;
	}

	void LateUpdate () {
		// Skips the first 0.6 seconds of game time, holding the position set in Start.
		if (Time.time<0.6f) {
			return;
		}
		// Beyond 10 units the height eases to tmpHeight (4) instead of cameraHeight.
		if (Vector3.Distance(target.position,transform.position)>10) {
			movingHeight=Mathf.Lerp(movingHeight,tmpHeight,Time.deltaTime*10);
		} else {
			movingHeight=Mathf.Lerp(movingHeight,cameraHeight,Time.deltaTime*10);
		}

		wantedPos=target.position + target.forward*cameraDistance+Vector3.up*movingHeight+transform.right*angle;
		wantedRot=Quaternion.LookRotation(target.position-transform.position);
		transform.localPosition = Vector3.Lerp(transform.localPosition,wantedPos, Time.deltaTime * moveSpeed);
		transform.rotation = Quaternion.Lerp(transform.rotation, wantedRot,Time.deltaTime * rotSpeed);
	}
}

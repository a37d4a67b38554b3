/*
 * Each LateUpdate turns the object to face target; with zeroY the height difference is dropped, so
 * it only turns around the vertical axis.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {
	public Transform target;
	public float yOffset;
	private Quaternion initialRotation;
	public bool zeroY=true;

	void Start() {
		initialRotation = transform.localRotation;
	}  


	void LateUpdate() {
		Vector3 ukkeli =target.position-transform.position;
		if (zeroY) {
			ukkeli.y=0;
		}
		transform.rotation=Quaternion.LookRotation(ukkeli);
	} 
}

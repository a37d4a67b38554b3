/*
 * Each frame, draws a two-point line from this object along its forward axis while the chosen
 * alert condition holds, and hides it otherwise. The condition is either constant or read from the
 * game manager's raiders or chase status.
 */
using UnityEngine;

public class Laserpoint : MonoBehaviour{

	public LineRenderer lineRenderer;

	/// <summary>
	/// Setting every bit with ~0 makes the raycast test all layers by default.
	/// </summary>
	public LayerMask mask = ~0x0;

	public int distance = 99;

	public AlertMode alertMode;

	public enum AlertMode{
		always,
		raiders,
		cops
	}

	void Start(){
		HideLaser();		
	}

	void Update(){
		if( !isAlerted() ){
			HideLaser();
			return;
		}
			
		DrawLaser(transform.forward);
	}

	bool isAlerted(){
		
		bool b = false;
		switch( alertMode ){
			case AlertMode.always:
				b = true;
				break;
			case AlertMode.raiders:
				b = GameManager.Instance.getRaidersStatus();
				break;
			case AlertMode.cops:
				b = GameManager.Instance.getChaseStatus();
				break;
		}

		return b;
	}

	void DrawLaser(Vector3 dir){
		if(!lineRenderer)
			return;
			
		Vector3 endPosition;
		RaycastHit hit;
		// The line ends at the first masked hit within distance; with no hit it runs the full
		// distance, for example 99 units ahead.
		if (Physics.Raycast (transform.position, dir, out hit, distance, mask)) {
			endPosition = hit.point;
			Debug.DrawRay(transform.position, endPosition - transform.position, Color.cyan);
		} else {
			endPosition = transform.position + (dir * distance);
			Debug.DrawRay(transform.position, endPosition - transform.position, Color.blue);
		}

		lineRenderer.SetPosition(0, transform.position);
		lineRenderer.SetPosition(1, endPosition);
		lineRenderer.enabled = true;
	}

	void HideLaser(){
		// Returning early once disabled skips resetting both points on every idle frame.
		if(!lineRenderer || !lineRenderer.enabled )
			return;

		lineRenderer.enabled = false;			
		lineRenderer.SetPosition(0, transform.position);
		lineRenderer.SetPosition(1, transform.position);
	}

}

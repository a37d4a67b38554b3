/*
 * Each LateUpdate moves the camera's Y to NaviManager's menu camera Y only while that value minus
 * the starting Y is below keskikohta; X and Z stay put.
 */
using UnityEngine;

public class ListCamera : MonoBehaviour 
{
	float keskikohta; 
	Vector3 wantedPos=Vector3.zero;
	float startY =101.6f;

	void Start(){

		wantedPos = transform.position;
		startY= transform.position.y;
	}

	void LateUpdate(){
		if (NaviManager.Instance != null) {
			wantedPos = transform.position;
			if (NaviManager.Instance.getMenuCameraY()-startY<keskikohta) {
				wantedPos.y = NaviManager.Instance.getMenuCameraY();
			}
			transform.position=wantedPos;
		}
	}
}

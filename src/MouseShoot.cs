/*
 * On each left click, casts a ray from the main camera through the mouse position and moves target
 * to the hit point; a miss leaves target where it was.
 */
using UnityEngine;

public class MouseShoot : MonoBehaviour
{

	public Transform target;

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
      
			if (Physics.Raycast (ray, out hit)) {
				target.position = hit.point;
			}
		}
	}
}

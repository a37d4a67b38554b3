using UnityEngine;

public class DebugWaypoint : MonoBehaviour 
{
	public Transform nextTarget;
	void OnTriggerEnter(Collider other)
	{
		// Only what has a DebugNavigator is sent on to the next target.
		DebugNavigator navigator = other.gameObject.GetComponent<DebugNavigator>();
		if (navigator != null) navigator.ChangeTarget(nextTarget);
	}
}

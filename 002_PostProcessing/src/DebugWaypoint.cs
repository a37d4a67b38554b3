using UnityEngine;

public class DebugWaypoint : MonoBehaviour 
{
	public Transform nextTarget;
	void OnTriggerEnter(Collider other)
	{
		// Anything entering the trigger must have a DebugNavigator, or this line throws.
		other.gameObject.GetComponent<DebugNavigator>().ChangeTarget(nextTarget);
	}
}

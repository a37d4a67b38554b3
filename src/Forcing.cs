/*
 * Launches a rigidbody in Start with one impulse and one torque impulse, optionally randomising
 * their components. It can keep a collider off until the body's vertical velocity falls below 0.1.
 */
using UnityEngine;

public class Forcing : MonoBehaviour
{
    public Rigidbody rb;

    public Vector3 dir = Vector3.up;
    public bool randomize;
    public Vector3 torqueDir = Vector3.forward;
    public bool controlCollider;
    public Collider colli;
    public int force = 1;
    public int torque = 1;

    void Start()
    {
	    // When controlCollider is set, colli must be assigned. The collider stays off during the
	    // upward launch.
	    if(controlCollider)colli.enabled = false;
	    // Places the centre of mass half a unit below the body's origin, in local space.
	    rb.centerOfMass = -Vector3.up * 0.5f;
	    if (randomize)
	    {
		    // Each x and z is picked from minus to plus its authored value, and y is kept. For
		    // example, dir (2,5,2) gives x and z in [-2,2] with y 5.
		    dir = new Vector3(Random.Range(-dir.x, dir.x),
			    dir.y,
			    Random.Range(-dir.z, dir.z));
		    torqueDir = new Vector3(Random.Range(-torqueDir.x, torqueDir.x),
			    Random.Range(-torqueDir.y, torqueDir.y),
			    Random.Range(-torqueDir.z, torqueDir.z));
	    }
        rb.AddForce(dir * force, ForceMode.Impulse);
        rb.AddTorque(torqueDir * torque, ForceMode.Impulse);
    }

    void Update()
    {
	    if (!controlCollider || rb == null)return;
	    // This fires at the top of the arc or on any downward motion. The collider is then enabled
	    // once and never checked again.
	    if (rb.velocity.y < 0.1f)
	    {
		    colli.enabled = true;
		    controlCollider = false;
	    }
    }
}

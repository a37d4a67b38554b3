/*
 * In Awake, fires one box cast forward and, if it hits an object of a target type, hands that
 * object's position to the grenade as its homing target. The cast is skipped when the gamepad
 * manager reports no devices, the left mouse button is held, no grenade is assigned, or
 * GameManager reports a mouse hit.
 */
using UnityEngine;

public class HomingAim : MonoBehaviour {

    public Grenade myGrenade;

    public LayerMask mask = -1;
    private int shootDistance = 200;
    public float boxWidth = 0.2f;
    public float boxHeight = 0.5f;
	private float boxDepth = 0.05f;

    private Vector3 targetPos = Vector3.zero;
    private bool bulletHit;

    private void Awake() {
		if((GamepadManager.Instance != null && GamepadManager.Instance.getDeviceCount() < 1) || Input.GetMouseButton(0) || myGrenade == null || GameManager.Instance.getMouseHit()) {
			return;
		}
		BoxcastShoot();
        if(bulletHit) {
            myGrenade.setHoming(targetPos);
        }
    }

    private void BoxcastShoot() {
        Vector3 direction = transform.forward;
        // The cast starts one unit below this object and reaches up to 200 units.
        Vector3 start = transform.position - Vector3.up;
        Vector3 end = start + direction*shootDistance;

        RaycastHit hit;
        // The size vector is taken as half extents, so with the defaults the box is 0.4 × 1 × 0.1
        // units.
        if(Physics.BoxCast(start,new Vector3(boxWidth,boxHeight,boxDepth),direction,out hit,Quaternion.identity,shootDistance,mask)) {
            if(hit.collider.transform.root.gameObject.tag == "Breakable" || hit.collider.gameObject.tag == "Breakable" || hit.collider.transform.root.gameObject.tag == "Civilian" ||
                hit.collider.gameObject.tag == "Civilian" || hit.collider.transform.root.gameObject.tag == "Obstacle" || hit.collider.gameObject.tag == "Obstacle" ||
                hit.collider.transform.root.gameObject.layer == 12 || hit.collider.gameObject.layer == 12 || hit.collider.transform.root.gameObject.tag == "Enemy" || hit.collider.gameObject.tag == "Enemy") {
                MyDebug.Log("Homing aim finds: \"" + hit.collider.transform.root.gameObject.name + "\". ");
                bulletHit = true;
                // The target is the hit collider's transform position, not the contact point.
                targetPos = hit.collider.transform.position;
            }
        }
    }
}

using UnityEngine;

public class NPCStatic : MonoBehaviour {

    public GunControl2 gunCtrl;

    public bool onShootingRange;

    public bool sleeping;

    public Transform target;
    bool targetOnSight;
    Vector3 dirToTarget = Vector3.forward;

    // OSUMAPALLON RANGE
    public float shootDistance = 10f;

    void Start () {
        // A target set in the Inspector wins; otherwise the object tagged Player is used, and
        // target stays null if none is found.
        if (!target) {
            if (GameObject.FindWithTag("Player") != null) {
                target = GameObject.FindWithTag("Player").transform;
            }
        }
	}

    void RaycastTarget() {
        // ray towards target
        RaycastHit rh;
        // The ray starts 4 units out along the aim direction so it does not hit the NPC's own
        // colliders.
        Vector3 rOrg = transform.position + dirToTarget * 4f;

        if (Physics.Raycast(rOrg, dirToTarget, out rh, shootDistance)) {
            // Only a hit on the target's root counts, so a ray blocked by scenery clears the sight
            // flag; a ray that hits nothing leaves it as it was.
            targetOnSight = (rh.collider.transform.root == target);
        }
    }	

    void Update () {
        if (!GameManager.Instance.getChaseStatus()) { return; }

        // SHOOTING RANGE
        if (onShootingRange) {
            // The aim direction is refreshed only while in range; otherwise the last direction, or
            // forward, is kept.
            dirToTarget = (target.position - transform.position).normalized;
        }

        RaycastTarget();


        // can shoot?
        if (gunCtrl && onShootingRange && targetOnSight) {
            // Nonzero aim values are what let the gun fire; zero in the other branch stops it.
            gunCtrl.aimX = 1f;
            gunCtrl.aimY = 1f;
            gunCtrl.relativePos = dirToTarget;
        } else if (gunCtrl) {
            gunCtrl.aimX = 0f;
            gunCtrl.aimY = 0f;
        }

    }

	public void FixedUpdate () {
        if (!GameManager.Instance.getChaseStatus()) { return; }
        
        // target?
        if (!target) {
            return;
        }

        // sleeping?
        if (sleeping) { return; }

        // game over?
        if (GameManager.Instance.isGameOver()) { return; }

        // distance to target
        Vector3 lDist = (target.position - transform.position);
        float d = lDist.sqrMagnitude;
        // Squared lengths avoid a square root: with shootDistance 10, a target 9 units away gives
        // 81 <= 100, so in range.
        onShootingRange = (d <= Mathf.Pow(shootDistance, 2));
    }

    public void Alert() {
        sleeping = false;
    }

}

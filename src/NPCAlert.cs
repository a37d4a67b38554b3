/*
 * Wakes the NPC component on the same object by calling its Alert method. A repeating check does
 * this once chase mode is on and a collider whose root is tagged Player lies within sightDistance.
 * A hard collision with the player does the same. Once alerted is set, the repeating check returns
 * at once.
 */
using UnityEngine;

public class NPCAlert : MonoBehaviour
{

    bool alerted;

    NPC NPCScript;

    /// <summary>
    /// Delay in seconds before the first LookForPlayer call and between later calls, as passed to
    /// InvokeRepeating.
    /// </summary>
    float frequency = 1.25f;

    public float sightDistance = 50f;

    // Use this for initialization
    void Start()
    {
        // onko npc script
        if (GetComponent<NPC>() != null) {
            NPCScript = GetComponent<NPC>();
        } else {
            NPCScript = null;
        }

        InvokeRepeating("LookForPlayer", frequency, frequency);
    }

    void LookForPlayer() {
        // ok to alert? chase mode and not already alert
        if (!GameManager.Instance.getChaseStatus()) { return; }
        if (alerted) { return; }

        // npc script?
        if (NPCScript != null) {
            // An NPC that is already awake counts as alerted even with no player in range, so it
            // gets Alert on this tick.
            alerted = !NPCScript.sleeping;
        }

        // look for player COLLIDER
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, sightDistance);
        for (int i = 0; i < hitColliders.Length; i++) {
            // is it player?
            if (hitColliders[i].transform.root.gameObject.tag == "Player") {
                alerted = true;
                break;
            }
        }

        // alert bool
        if (alerted) {
            if (NPCScript != null) {
                NPCScript.Alert();
            } else {
                MyDebug.Log("missing NPC script");
            }
        }
    }

    /// <summary>
    /// Only impacts faster than 7 units per second count, and only when an NPC component was found
    /// in Start.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        // minimum relative velocity
        if (collision.relativeVelocity.magnitude > 7f) {
            // is NPC
            if (NPCScript != null) {
                // player collision
                if (collision.gameObject.tag == "Player" || collision.transform.root.gameObject.tag == "Player") {
                    alerted = true;
                    if (NPCScript != null) {
                        NPCScript.Alert();
                    } else {
                        MyDebug.Log("missing NPC script");
                    }
                }
            }
        }
    }
}

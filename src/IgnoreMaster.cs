/*
 * Holds the carrier transform and passes it on to the single laser and to every laser in the
 * array, so each of them skips hits on that carrier.
 */
using UnityEngine;

// Used by items and pickups to avoid hitting their carrier

public class IgnoreMaster : MonoBehaviour {

    public Laser laserScript;
    public Laser[] laserScripts;
    private Transform myMaster;

    public void SetMaster(Transform newMaster) {
        myMaster = newMaster;
        if(laserScript != null) {
            laserScript.SetMaster(newMaster);
        }
        if(laserScripts != null && laserScripts.Length > 0) {
            foreach(Laser itemLaser in laserScripts) {
                itemLaser.SetMaster(newMaster);
            }
        }
    }
}

/*
 * Ends a getaway when the player's car, with its crew aboard, enters this sphere trigger. One
 * robber per crew member is spawned around the player and sent fleeing, the job is closed as a
 * success, and the goal is moved 1000 units up out of reach.
 */
using UnityEngine;

public class HeistGoal : MonoBehaviour {

    public GameObject robber;
    public SphereCollider myTrigger;

    public float heightOffset = 3f;
    private float area = 2.7f;
    private float myTriggerStartRadius = 14f;

    private void OnEnable() {
        if(!myTrigger) {
            myTrigger = GetComponent<SphereCollider>();
        }
        // Extra reach widens the start radius by half its value, e.g. 14 + 6 / 2 = 17.
        myTrigger.radius = myTriggerStartRadius + GameManager.Instance.getExtraReach() / 2;
    }

    private void OnTriggerEnter(Collider other) {
        if(other.transform.root.gameObject.tag == "Player" && GameManager.Instance.playerCarPopulated) {
            ExitRobbers();

            // end job
            GameManager.Instance.GetawayEnd(true);

            transform.position += Vector3.up * 1000f;
        }
    }

    private void OnTriggerExit(Collider other) {
        if(other.transform.root.gameObject.tag == "Player") {
        }
    }

    private void ExitRobbers() {
        for(int i = 0; i < GameManager.Instance.getCrewCount(); i++) {
            // Each robber lands within ±2.7 along the goal's right and forward axes around the
            // player, lifted by heightOffset.
            GameObject milkuna = Instantiate(robber, GameManager.Instance.getPlayerCurrentPos() + transform.right * Random.Range(-area, area) + transform.forward * Random.Range(-area, area) + Vector3.up * heightOffset, Quaternion.identity);
            milkuna.transform.Rotate(Vector3.up * Random.Range(-270f, 270f));
            milkuna.GetComponent<Robber>().SetMaster(null);
            milkuna.GetComponent<Robber>().Flee(GameManager.Instance.player);
        }
    }
}

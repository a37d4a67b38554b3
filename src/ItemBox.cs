/*
 * Grants the prepared upgrade item once per enable. Enabling prepares the next item and starts a
 * 3-second timer.
 */
using UnityEngine;

public class ItemBox : MonoBehaviour {

    private bool aktivoitu;
    private float dropTime;
    private float dropDelay = 3f;
    private int heightOffset = 6;

    private void OnEnable() {
        aktivoitu = false;
        UpgradeManager.Instance.PrepareNextItem();
        dropTime = Time.time + dropDelay;
    }

    private void OnTriggerEnter(Collider other) {
        // Touching a layer 16 collider equips the item before the timer ends.
        if(other.gameObject.layer == 16 && GameManager.Instance != null && !aktivoitu) {
            EquipItem();
        }
    }

    private void Update() {
        // For 3 seconds the box hovers 6 units above the player. After that Update equips the
        // item, and the aktivoitu guard limits it to one activation.
        if(!aktivoitu && dropTime > Time.time) {
            transform.position = GameManager.Instance.getPlayerCurrentPos() + Vector3.up*heightOffset;
        }
        else {
            EquipItem();
        }
    }

    public void EquipItem() {
        if(aktivoitu) {
            return;
        }
        aktivoitu = true;
        UpgradeManager.Instance.ActivateNextItem();
        gameObject.SetActive(false);
    }
}

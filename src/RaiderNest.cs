/*
 * When an object whose root is tagged Player enters the trigger, alerts the nest's members, pays
 * the player value and deactivates the nest so it cannot fire again.
 */
using UnityEngine;

public class RaiderNest : MonoBehaviour {

	private bool globalAlert = false;

	public int value = 300;

	public NPC[] members;
	private bool alerted = false;

	void OnTriggerEnter(Collider other) {

		if (alerted == true)
			return;		

		if (other.transform.root.gameObject.tag == "Player") {

			if (globalAlert == true)
				GameManager.Instance.AlertRaiders ();
			else {

			AlertMembers ();

				}

			GameManager.Instance.RewardPlayer(value);

			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs once and skips null members; with a null or empty list it neither sets alerted nor
	/// calls AlertRaiders.
	/// </summary>
	void AlertMembers() {

		if (alerted == true || members == null || members.Length < 1)
			return;

		alerted = true;

		for (int i = 0; i < members.Length; i++) {
			if (members [i] != null) {
				members [i].Alert ();
			}
		}
		
		GameManager.Instance.AlertRaiders ();

	}
}

/*
 * On awake, picks a rarity tier, randomly when randomRarity is set and otherwise from the set
 * value. It then spawns one random prefab from that tier 0.4 units above this point with its
 * rotation, and deactivates the spawn point.
 */
using UnityEngine;

public class ParkedCar : MonoBehaviour
{

	public bool randomRarity;
	public int rarity;
	public GameObject[] common;
	public GameObject[] uncommon;
	public GameObject[] rare;
	float yOffset = 0.4f;

	void Awake ()
	{
		// If any tier array is unassigned, nothing spawns and the spawn point stays active.
		if (common == null || uncommon == null || rare == null) {
			return;
		}
		if (randomRarity) {
			// Below 0.06 gives rare (6%), 0.06 up to 0.4 gives uncommon (34%), and the rest is
			// common (60%).
			float r = Random.value;
			if (r < 0.06f) {
				rarity = 2;
			} else if (r < 0.4f) {
				rarity = 1;
			} else {
				rarity = 0;
			}
		}
		int i = 0;
		// A negative rarity counts as common, and any value above 1 counts as rare.
		if (rarity <= 0) {
			i = Random.Range (0, common.Length);
			// A null entry or an empty array spawns nothing, yet the spawn point is still deactivated.
			if (i < common.Length && common [i] != null) {
				Instantiate (common [i], transform.position + Vector3.up * yOffset, transform.rotation);
			}
		} else if (rarity == 1) {
			i = Random.Range (0, uncommon.Length);
			if (i < uncommon.Length && uncommon [i] != null) {
				Instantiate (uncommon [i], transform.position + Vector3.up * yOffset, transform.rotation);
			}

		} else {
			i = Random.Range (0, rare.Length);
			if (i < rare.Length && rare [i] != null) {
				Instantiate (rare [i], transform.position + Vector3.up * yOffset, transform.rotation);
			}
		}
		gameObject.SetActive (false);
	}
}

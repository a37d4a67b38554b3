/*
 * On start, pulls value coins from ScorePooler and scatters them within spawnArea of this object
 * on the horizontal plane. Each coin is blasted outward from half a unit below the centre, the
 * cops are optionally alerted, and the object deactivates itself two seconds later.
 */
using UnityEngine;

public class MoneyExplosion : MonoBehaviour
{

	public int value = 1;
	public float spawnArea = 3f;
	public float exploForce = 3500f;
	public bool alertCops = true;
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < value; i++) {
			GameObject g = ScorePooler.current.GetMoney (1);
			// When the pooler returns null that coin is skipped, so fewer than value coins can
			// appear.
			if (g == null) {
				continue;
			}
			g.transform.position = transform.position + Random.Range (-spawnArea, spawnArea) * Vector3.right
				+ Random.Range (-spawnArea, spawnArea) * Vector3.forward;
			g.SetActive (true);
			Rigidbody rb = g.GetComponent<Rigidbody> ();
			if (rb != null) {
				// The upwards modifier of 3 lifts the coins as they scatter.
				rb.AddExplosionForce (exploForce, transform.position - Vector3.up * 0.5f, spawnArea, 3f);
			}

		}
		if (alertCops) {
			GameManager.Instance.AlertCops ();
		}
		Invoke ("Remove", 2f);
	}
	
	void Remove ()
	{
		gameObject.SetActive (false);
	}
}

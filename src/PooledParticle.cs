/*
 * Each time this object is enabled, activates a pooled sparkle of its size at its position, if the
 * pool supplies one.
 */
using UnityEngine;


public class PooledParticle : MonoBehaviour {

	private int size;

	void OnEnable()
	{
		if (ExplosionPooler.current == null)
			return;

		GameObject sparkle = ExplosionPooler.current.getSparkle (size);

		if (sparkle != null) {
			
			sparkle.transform.position = transform.position;
			sparkle.SetActive (true);
		}

	}



}

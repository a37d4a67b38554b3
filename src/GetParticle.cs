/*
 * On each enable, takes a getDusty(mySize) particle from the explosion pool, moves it here and
 * activates it.
 */
using UnityEngine;

public class GetParticle : MonoBehaviour 
{
	int mySize;

	void OnEnable()
	{
		if (ExplosionPooler.current == null)
			return;
		GameObject nPart = ExplosionPooler.current.getDusty(mySize);
		if (nPart != null)
		{
			nPart.name = "tempPooledParticle";
			nPart.transform.position = transform.position;
			nPart.SetActive(true);
		}
	}
}

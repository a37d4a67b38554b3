/*
 * On awake, finds the ParticleSystems on this object and its children, stores each one's emission
 * rate by index and turns them all off. Kaynnista restores the stored rates and Sammuta silences
 * them again.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour
{

	ParticleSystem[] children;
	int i;
	float[] origRates;
	float particleRate = 1f;

	// Use this for initialization
	void Awake ()
	{
		children = GetComponentsInChildren<ParticleSystem> ();
		origRates = new float[children.Length];
		KeraaTiedot ();
		Sammuta ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void KeraaTiedot ()
	{
		i = 0;
		foreach (ParticleSystem p in children) {
			// The stored rate is the curve's constantMax. origRates is indexed in the same order
			// as children, which is fixed in Awake.
			origRates [i] = p.emission.rate.constantMax;
			i++;
		}
	}

	void Kaynnista ()
	{
		i = 0;
		foreach (ParticleSystem p in children) {
			particleRate = origRates [i];
			p.SetEmissionRate (particleRate);
			i++;
		}
	}

	void Sammuta ()
	{
		foreach (ParticleSystem p in children) {
			p.SetEmissionRate (0f);
		}
	}
}

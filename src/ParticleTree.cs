/*
 * Each time the object is enabled, clears and restarts the parent particle system together with
 * its children. If psParent is unassigned it logs the object's name and does nothing.
 */
using UnityEngine;

public class ParticleTree : MonoBehaviour
{

	public ParticleSystem psParent;
	ParticleSystem[] psChildren;

	// Use this for initialization
	void OnEnable ()
	{
		if (psParent == null) {
			Debug.Log (gameObject.name + " MISSING psParent");
			return;
		}
		JustParent ();
	}

	void JustParent ()
	{
		psParent.Stop (true, ParticleSystemStopBehavior.StopEmittingAndClear);
		psParent.Play (true);
	}

	void EachChild ()
	{
		if (psChildren == null || psChildren.Length < 1) {
			psChildren = GetComponentsInChildren<ParticleSystem> ();
		}
		foreach (ParticleSystem ps in psChildren) {
			ps.Clear ();
			// Simulating one full duration before Play makes each child appear already running
			// rather than starting empty.
			ps.Simulate (ps.duration);
			ps.Play ();
		}
	}
}

/*
 * Pulses the uniform scale between 1 and 1 + kasvu (1.2 by default) at nopeus cycles per second,
 * on real time so a changed timeScale does not stop it.
 */
using UnityEngine;

public class ScalePingPong : MonoBehaviour 
{
	Vector3 animatedScale = Vector3.one;
	public float kasvu = 0.2f;
	public float nopeus = 1.5f;
	float weight = 1f;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(!gameObject.activeSelf || !gameObject.activeInHierarchy)return;
		
		weight = Mathf.Cos(Time.realtimeSinceStartup * nopeus * 2f * Mathf.PI) * .5f + .5f;
		animatedScale = Vector3.one + Vector3.one * weight * kasvu;
		transform.localScale = animatedScale;
	}
}

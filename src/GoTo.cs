/*
 * Resets the time scale to 1, which the WaitForSeconds in Go depends on, then loads the scene
 * named whereTo after delay seconds.
 */
using UnityEngine;
using System.Collections;

public class GoTo : MonoBehaviour 
{
	public float delay;
	public string whereTo = "title";

	void Start () 
	{
		if (Time.timeScale != 1f)Time.timeScale = 1f;
		StartCoroutine("Go");
	}
	
	IEnumerator Go()
	{
		yield return new WaitForSeconds(delay);
		MySceneLoader.LoadLevel(whereTo);
	}
}

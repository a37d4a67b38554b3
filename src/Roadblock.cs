/*
 * Declares a component whose Start and Update do nothing.
 */
using UnityEngine;

public class Roadblock : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}

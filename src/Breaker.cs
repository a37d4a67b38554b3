/*
 * Lets another object break the linked Breakable through Kill; nothing happens if none is set.
 */
using UnityEngine;

public class Breaker : MonoBehaviour {

	public Breakable breakScript;


	public void Kill()
	{
		if( breakScript )
		{
			breakScript.Break();
		}
	}

}

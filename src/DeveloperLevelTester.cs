/*
 * Holds a level name and a done flag, and defines no behaviour.
 */
using UnityEngine;

public class DeveloperLevelTester : MonoBehaviour {
	
	public string levelName = "coast";
	private bool done = false;
}

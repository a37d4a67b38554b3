using UnityEngine;

/// <summary>
/// Holds the name of a level.
/// </summary>
public class DebugLoadInEditor : MonoBehaviour {

	public string levelname = "trophyRoom";
	
}

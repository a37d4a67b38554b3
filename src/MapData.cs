/*
 * Holds a serializable lookup from each map key to whether that map is unlocked.
 */
using System.Collections.Generic;

[System.Serializable]
class MapData {
	public Dictionary<string, bool> unlockedMaps;
}

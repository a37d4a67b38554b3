/*
 * Serializable save record: map data by key, money, best time, hit points and achievement names.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
class PlayerData {
	public Dictionary<string, Map> maps;
	public int stashMoney;
	public float bestTime;
	public int currentMoney;
	public int currentHitpoints;


	public List<string> achievements = new List<string>();
}

using UnityEngine;

[System.Serializable]
public class Perk {
	public int index; // ID, must match PositionInShop:(-x)
	public string nickname; // e.g. ENGINE
	public string savename; // e.g. eint_engineboost
	public int type; // CONSTANT (0) or USE (1)
	public bool active; // Is this perk currently active (in use)? USE-type perks only
	/**
		@extraLives: Upon crashing, allow player to quickly
		return to his position in the same vehicle, rather than
		teleporting into a respawn position at runway's sides.
	*/
	public int extraLives; // extra crash reset chances
	/** 
		@extraTurbo: Extend the time player can apply vehicle's turbo mode
	*/
	public float extraTurbo = 0.0f; // +xx seconds for turbo
	/**
		@extraArmor: Increase players hitpoints with this amount, rather than
		collecting small health packs.
	*/
	public float extraArmor = 0f; // +xx hp on start
	/**
		@extraFirepower: Increase shooter fire power (damage and general firepower).
	*/
	public float extraFirepower = 0f; // +xx fire power on start
	/**
		@reach: Attempt to take off earlier (grab more air), 
		adjusting vehicle's take off speed requirement with this value. Enhance jumping-skills.
	*/
	public float reach = 0f; // +xx reach, allowing player to take off sooner
	/**
		@helicopterDelay: Allow X seconds more for player to land on the next runway. Increases overall
		flight time to make a jump.
	*/
	public int helicopterDelay = 0;
	/** 
		@cooldownTime: How many seconds after the perk use, it can be applied again. Different perks have
		different cooldown time. For example, turbo might have cooldown while its activation time is specified by extraTurbo.
	*/
	public float cooldownTime = 0f;
	/**
		@laserScope: Adds a laser ray/vector trail that shows where the machine gun bullets 
		are heading on current rotation angle.
	*/
	public bool laserScope = false;
	/** 
		@gunType: Changes the type of firing projectiles:
		0: machinegun; keep firing while button is pressed
		1: rifle; one bullet at the time
		2: rocket; one bullet at the time, different sound effect and explosion
	*/
	public int gunType = 0;
	/**
		@price: How much perk costs to unlock and purchase, if not purchased by default.
	*/
	public int price = 1000;
	/* @purchased: Did player track the item at the carousel that unlocked this perk? Allows purchase/equip. */
	public bool purchased = false;


	/// <summary>
	/// Uses the same string for the display name and the save key.
	/// </summary>
	public Perk(string nimi) {
		Debug.Log("Perk data: nickname set to " + nimi);
		nickname = nimi;
		savename = nimi;
	}

	/**
		Construct a perk of regular types. 
	*/
	public Perk(int idx, string nam, int spd, int arm, int fp, int maxspd, int maxarm, int maxfp, int pnt, int prc, bool pur, float prcMulti) {
		index = idx;
		nickname = nam;
		// The save key starts equal to the nickname, so later renaming via UpdateNickname leaves
		// the save key unchanged.
		savename = nam;
		price = prc;
		purchased = pur;
	}


	public void UpdateNickname(string myNewNickname) {
		Debug.Log("Perk " + index + " nickname set to: " + myNewNickname);
		nickname = myNewNickname;
	}
}

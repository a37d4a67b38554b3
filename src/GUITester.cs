/*
 * Builds one HP marker per max HP in Start, each with a background copy, then refreshes HUD texts
 * and bar lengths from GameManager every frame. Markers are updated only when the current HP
 * changes: all are hidden, then the first current-HP markers are shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUITester : MonoBehaviour
{
	List<GameObject> hpMarkers;
	GameObject[] hpMarkers2;
	public GameObject hpMarker;
	public GameObject hpMarkerBG;
	public Transform hpRoot;
	int maxHP;
	int lastHP;
	
	public float progressbarSize = 6f;
	
	public TextMesh speed;
	public TextMesh hp;
	public TextMesh time;
	public TextMesh locations;
    public TextMesh moneyCurrent;
    public TextMesh moneyStash;
    public TextMesh targetPlace;
    public TextMesh moneyMultiplier, moneyMultiplierTitle;
    float localMoneyMultiplier;
    public TextMesh difficulty;
    public TextMesh resultScreenTitles;
    public TextMesh resultScreen;
    public TextMesh resultScreenLose;
    public TextMesh challengeInfo;
    public TextMesh bagCount;

	public TextMesh info;
	
	public Transform healthBar;
	public Transform catchBar;
	public Transform boostBar;

	void Start()
	{
		maxHP = GameManager.Instance.getCurrentMaxHP();
		// maxHP is read once. Later changes to the maximum do not add or remove markers.
		hpMarkers2 = new GameObject[maxHP];
		for (int i = 0; i < maxHP; i++)
		{
			var go = GameObject.Instantiate(hpMarker);
			var bg = GameObject.Instantiate(hpMarkerBG);
			// Markers step right by 1.2 times their own x scale. With scale 0.5 they sit 0.6 units
			// apart.
			go.transform.position = hpRoot.position +
				i * Vector3.right * go.transform.localScale.x* 1.2f;

			go.transform.parent = hpRoot;
			go.SetActive(true);
			hpMarkers2[i] = go;
			
			// The background sits one unit along world forward from its marker.
			bg.transform.position = go.transform.position + Vector3.forward;
			bg.transform.parent = hpRoot;
			bg.SetActive(true);
		}
		// UpdateHP is not called here, so all markers stay active until HP first changes.
		lastHP = GameManager.Instance.getCurrentHP();
	}

	void Update()
	{
		if (lastHP != GameManager.Instance.getCurrentHP())
		{
			lastHP = GameManager.Instance.getCurrentHP();
			UpdateHP();
		}
		HUD();
	}

	void UpdateHP()
	{
		for (int i = 0; i < maxHP; i++)
		{
			hpMarkers2[i].SetActive(false);
		}

		// The length check means HP above the marker count shows every marker and never indexes
		// past the array.
		for (int i = 0; i < GameManager.Instance.getCurrentHP(); i++)
		{
			if (i < hpMarkers2.Length && hpMarkers2[i])
			{
				if(hpMarkers2[i] != null)hpMarkers2[i].SetActive(true);
			}
		}
	}

	void HUD()
	{
		// localMoneyMultiplier only rises, so the shake fires only when the multiplier goes above
		// the highest value seen so far.
		if (localMoneyMultiplier < GameManager.Instance.getMultiplier())
        {
	        // DontRequireReceiver means nothing fails if no component handles ShakeMe.
	        moneyMultiplier.gameObject.SendMessage("ShakeMe", SendMessageOptions.DontRequireReceiver);
	        localMoneyMultiplier = GameManager.Instance.getMultiplier();
        }
		if (speed)
        {
	        speed.text = GameManager.Instance.getPlayerMagnitude() + " KM/H";
        }
        
        // The time text is blank unless a chase is running.
        if (GameManager.Instance.getChaseStatus())time.text = "" + GameManager.Instance.formattedTime();
        else time.text = "";
        
        if (hp)
        {
	        hp.text = "HP: " + GameManager.Instance.getCurrentHP();
        }
		moneyCurrent.text = GameManager.Instance.strMoney();
        if (moneyStash)
        {
	        moneyStash.text = "In Stash: " + GameManager.Instance.getStashMoney();
        }
        
        moneyMultiplier.text = GameManager.Instance.strMultiplier();
        
        if (bagCount)
        {
	        bagCount.text = "Loot: " + GameManager.Instance.getCurrentMoneyBags() + "/"+GameManager.Instance.getCurrentMoneyBagLocations();
        }

        if (targetPlace && GameManager.Instance != null)
        {
	        targetPlace.text = GameManager.Instance.getTargetPlaceName();
        }
        
        if(healthBar)
        {
	        // The float cast avoids integer division. Example: 3 of 5 HP gives 0.6, so with size 6
	        // the z scale is 0.05 + 3.6 = 3.65. The 0.05 keeps the bar visible at zero.
	        float percent = (float) GameManager.Instance.getCurrentHP()/GameManager.Instance.getCurrentMaxHP();
	        healthBar.localScale = new Vector3(1, 1, 0.05f + progressbarSize*percent);
        }

        if (catchBar)
        {
	        // Same length formula as the health bar, driven by the arrest percentage.
	        catchBar.localScale = new Vector3(1,1,0.05f+progressbarSize*GameManager.Instance.getPoliceArrestPercent());
        }
        
        if (boostBar)
        {
	        boostBar.localScale = new Vector3(1,1,0.05f+progressbarSize*GameManager.Instance.getBoostPercent());
        }
	}
}

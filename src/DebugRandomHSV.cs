/*
 * Repaints a renderer's material with a random colour drawn from the hue, saturation and value
 * ranges every flickerRate seconds.
 */
using UnityEngine;

public class DebugRandomHSV : MonoBehaviour {
	
	
	private float nextFlicker;
	private float flickerRate = 0.09f;
	public Renderer myBg;
	private Color bgColor = Color.black;
	
	// väririttelin
	public float 
		hue1 = 0.1f, 
		hue2 = 0.3f, 
		sat1 = 0.7f,
		sat2 = 1.0f, 
		val1 = 0.06f, 
		val2 = 0.52f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (myBg != null) 
		{
			ColorizeBG ();
		}
		
	}
	
	void ColorizeBG()
	{
		
		// Using real time keeps the flicker going while timeScale is zero; between picks, the same
		// colour is reapplied each frame.
		if ( Time.realtimeSinceStartup > nextFlicker ) 
		{				
			bgColor = Random.ColorHSV (hue1,hue2,sat1,sat2,val1,val2, 1.0f, 1.0f);
			nextFlicker = Time.realtimeSinceStartup + flickerRate;
		}
		myBg.material.color = bgColor;
	}
	
}

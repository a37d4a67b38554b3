/*
 * Picks the camera's orthographic size from the screen's aspect ratio, in Start and, unless
 * onlyOnce is set, again every frame.
 */
using UnityEngine;

public class ResoFixer : MonoBehaviour 
{
	public bool onlyOnce;
	public Camera myCam;
	
	float regular = 5f;
	float ortho21to9 = 4.85f;
	float ortho16to10 = 5.6f;
	float ortho4to3 = 6.7f;
	
	float tvAngle = 1.34f;
	float wideAngle = 1.76f;
	float anamorphicAngle = 2.3f;

	void Start()
	{
		// REFERENCES
		if(!myCam || myCam == null)
		{
			myCam = gameObject.GetComponent<Camera>();
		}
		Resoilu ();
	}
	
	void Update()
	{
		if(onlyOnce)return;
		Resoilu ();
	}

	void Resoilu()
	{
		float w = Screen.width;
		float h = Screen.height;
		float aspectRatio = w/h;
		
		// A 1920×1080 screen gives 1.78, which is not below 1.34 or 1.76 and not above 2.3, so it
		// gets regular 5; 4:3 gives 1.33, below 1.34, so it gets 6.7.
		if(aspectRatio < tvAngle)
		{	// 4:3
			myCam.orthographicSize = ortho4to3;
		}
		else if(aspectRatio < wideAngle)
		{	// 16:10
			myCam.orthographicSize = ortho16to10;
		}
		else if(aspectRatio > anamorphicAngle)
		{	// 21:9 anamorphic
			myCam.orthographicSize = ortho21to9;
		}
		else
		{	// regular
			myCam.orthographicSize = regular;
		}
	}
}

/*
 * After the game is over and while its renderer is visible, holds its collider off for delay
 * seconds after each enable. It then enables the collider and calls ViewResults on the first
 * confirm press.
 */
using UnityEngine;

public class ButtonBusted : MonoBehaviour {

	bool clicked = false;
	public Renderer myRend;
	float timer;
	float delay = 0.4f;
	public Collider myColl;

	// Use this for initialization
	void Start()
	{
		if( myColl != null )
		{
			myColl.enabled = false;
		}
		clicked = false;
	}

	void Update()
	{
		if( !GameManager.Instance.isGameOver() || clicked || ( myRend != null && myRend.enabled == false ) )
		{
			return;
		}
		
		if( Time.time < timer )
		{
			if( myColl != null )
			{
				myColl.enabled = false;
			}
			return;
		}
		else
		{
			if( myColl != null )
			{
				myColl.enabled = true;
			}
		}

		if( GamepadManager.Instance.Confirm() )
		{
			Click();
		}
	}

	private void Click()
	{
		if( clicked )
		{
			return;
		}
		// Latching clicked keeps ViewResults to a single call.
		clicked = true;
		GameManager.Instance.ViewResults();

	}
	void OnEnable()
	{
		// Restarts the 0.4 s lockout each time the object is enabled.
		timer = Time.time + delay;
	}

}

/*
 * Hides the cursor at start. Once a second it shows the cursor if the mouse moved more than 40
 * pixels on either axis since the previous check, and hides it again after a check with no such
 * move.
 */
using UnityEngine;

public class MouseCursor : MonoBehaviour
{
	float lastMove = 0;
	float moveTreshold = 40f;
	float myMousePosX;
	float myMousePosY;
	float timer = 1f;

	// Use this for initialization
	void Start ()
	{
		Cursor.visible = false;
		InvokeRepeating ("MouseMovement", 1f, 1f);
	}

	void MouseMovement ()
	{
		if (Time.time > lastMove + timer) {
			Cursor.visible = false;
		}
		// Example: a 50 pixel move to the right between checks shows the cursor, while a 30 pixel
		// move does not.
		if (Input.mousePosition.x - myMousePosX > moveTreshold ||
		    Input.mousePosition.x - myMousePosX < -moveTreshold ||
		    Input.mousePosition.y - myMousePosY > moveTreshold ||
		    Input.mousePosition.y - myMousePosY < -moveTreshold) {
			lastMove = Time.time;
			Cursor.visible = true;
		}
		myMousePosX = Input.mousePosition.x;
		myMousePosY = Input.mousePosition.y;
	}
}

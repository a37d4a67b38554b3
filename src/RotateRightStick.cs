/*
 * Each frame, turns the object about its local up axis by speed times the right stick's horizontal
 * reading.
 */
using UnityEngine;

public class RotateRightStick : MonoBehaviour 
{
	public float speed = 5f;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(GamepadManager.Instance == null)return;
		transform.Rotate(Vector3.up * speed * GamepadManager.Instance.HorizontalRightStick());
	}
}

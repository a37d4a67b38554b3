/*
 * Places myTransform height units above target on Awake and every physics step; with
 * followPlayerXZ and a GameManager, X and Z come from the player's current position instead.
 */
using UnityEngine;

public class SimpleFollower : MonoBehaviour 
{
	public Transform myTransform;
	public Transform target;
	Vector3 targetPos;
	public bool followPlayerXZ;
	public int height = 5;
	

	void Awake () 
	{
		Move();
	}
	
	void FixedUpdate () 
	{
		Move();
	}

	void Move()
	{
		if(myTransform == null || target == null)return;
		targetPos = target.position + Vector3.up * height;
		if(followPlayerXZ && GameManager.Instance != null)
		{
			targetPos = GameManager.Instance.getPlayerCurrentPos();
			targetPos.y = target.position.y + height;
		}
		
		myTransform.position = targetPos;
	}
}

/*
 * Copies the player's world position to this object every frame. The player transform is fetched
 * from GameManager once it becomes available.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
	Transform me;
	Transform player;

	void Start()
	{
		me = transform;
	}

	void Update()
	{
		if (GameManager.Instance == null
		    || GameManager.Instance.getPlayerTransform() == null
		    || me == null)return;
		if (player == null)player = GameManager.Instance.getPlayerTransform();
		me.position = player.position;
	}
}

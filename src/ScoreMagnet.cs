/*
 * An invisible trigger, scaled to 26 units, that pulls layer-8 objects toward a point one unit
 * above its centre while they stay inside, until the game is over.
 */
using UnityEngine;

public class ScoreMagnet : MonoBehaviour 
{
	public Renderer rendi;
	float radius = 26f;
	float magnetForce = 10f;

	void Start () 
	{
		if(rendi == null)rendi = gameObject.GetComponent<Renderer>();
		rendi.enabled = false;
		transform.localScale = Vector3.one * radius;
	}
	
	void OnTriggerStay(Collider other)
	{
		if(GameManager.Instance.isGameOver())return;
		
		if(other.gameObject.layer == 8)
		{
			Vector3 direction = (transform.position + Vector3.up) - other.transform.position;
			other.transform.Translate(direction * Time.deltaTime * magnetForce, Space.World);
		}
	}
}

using UnityEngine;

/// <summary>
/// The police helicopter. Once GameManager has alerted the helicopters it flies to hover height
/// above the player and follows, turned toward the car. Shots and hits take its hp; at zero it
/// explodes and is destroyed.
/// </summary>
public class Helicopter : MonoBehaviour
{
	public int hp = 20;
	public float height = 25f;
	public float speed = 20f;
	public float turnSpeed = 2f;
	public GameObject explosionPrefab;
	bool dead;

	void Update()
	{
		if(dead || GameManager.Instance == null || !GameManager.Instance.isHelicopterAlerted() || GameManager.Instance.getPlayerTransform() == null)
		{
			return;
		}
		Vector3 player = GameManager.Instance.getPlayerTransform().position;
		transform.position = Vector3.MoveTowards(transform.position, player + Vector3.up * height, speed * Time.deltaTime);
		Vector3 look = player - transform.position;
		look.y = 0f;
		if(look != Vector3.zero)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look), Time.deltaTime * turnSpeed);
		}
	}

	public void GotShot(int damage)
	{
		GotHit(damage);
	}

	public void GotHit(int damage)
	{
		if(dead)
		{
			return;
		}
		hp -= damage;
		if(hp > 0)
		{
			return;
		}
		dead = true;
		GameObject expo = ExplosionPooler.current != null ? ExplosionPooler.current.getFiery(2) : null;
		if(expo != null)
		{
			expo.transform.position = transform.position;
			expo.SetActive(true);
		}
		if(explosionPrefab != null)
		{
			Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		}
		Destroy(gameObject);
	}
}

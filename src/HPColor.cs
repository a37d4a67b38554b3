/*
 * Turns the renderer's material red whenever GameManager reports the player hurt or HP at 1 or
 * below.
 */
using UnityEngine;

public class HPColor : MonoBehaviour
{
	public Renderer rendi;
	private Color origColor=Color.green;
	
	void Start ()
	{
		if (!rendi) {
			rendi = GetComponent<Renderer>();
		}
		origColor=rendi.material.color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GameManager.Instance.getPlayerHurt() || GameManager.Instance.getCurrentHP() <= 1) {
			Debug.Log("red");
			rendi.material.color=Color.red;
		}
	}
}

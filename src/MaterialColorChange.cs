/*
 * Cycles the renderer's color from colorStart to colorEnd and back every two durations; with
 * duration 1, time 1.5 gives t 0.5.
 */
using UnityEngine;

public class MaterialColorChange : MonoBehaviour
{
	public Renderer rend;
	public Color colorStart = Color.red;
	public Color colorEnd = Color.green;
	public float duration = 1.0F;

	void Start()
	{
		rend = GetComponent<Renderer>();
	}

	void Update()
	{
		float t = Mathf.PingPong(Time.time, duration) / duration;
		rend.material.color = Color.Lerp(colorStart, colorEnd, t);
	}
}

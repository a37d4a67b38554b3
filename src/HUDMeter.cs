/*
 * Builds a row of markers, one per maximum hit point, and shows only as many as the current HP
 * while the player is hurt.
 */
using UnityEngine;

public class HUDMeter : MonoBehaviour
{
	
	public GameObject marker;
	public int count;
	private GameObject[] markers;
	public float padding=0.4f;
	public bool onlyChase=true;
	// Use this for initialization
	void Start ()
	{
		// The count is fixed at Start from the maximum HP then. Markers are spaced by scale × (1 +
		// padding), for example 1.4 units for scale 1 and padding 0.4.
		count = GameManager.Instance.getCurrentMaxHP ();
		markers = new GameObject[count];
		for (int i=0; i<count; i++) {
			GameObject tmpMarker = Instantiate (marker);
			tmpMarker.transform.position = transform.position + Vector3.right * i*tmpMarker.transform.localScale.x*(1+padding);
			tmpMarker.name = "marker_" + i;
			tmpMarker.transform.parent = transform;
			tmpMarker.SetActive (true);
			markers [i] = tmpMarker;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (onlyChase && !GameManager.Instance.getChaseStatus ()) {
			return;
		}
		if (!GameManager.Instance.getPlayerHurt ()) {
			return;
		}
		// All markers are hidden, and then the first currentHP of them are shown again.
		for (int i=0; i<count; i++) {
			markers [i].SetActive (false);
		}
		for (int i=0; i<GameManager.Instance.getCurrentHP(); i++) {
			markers [i].SetActive (true);
		}
	}
}

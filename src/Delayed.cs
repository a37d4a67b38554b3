/*
 * For a delay after each enable, keeps the listed renderers hidden and the collider off, then
 * turns them on once. OnEnable hides them and sets the end time. Update shows them when that time
 * passes, and isDone stops further checks.
 */
using UnityEngine;

public class Delayed : MonoBehaviour {
	
	private float endTime = 0;
	
	private float delay = 2.6f;
	
	private float currentTimeScale = 1.0f;
	
	public Renderer[] myRends;
	public Collider myColl;
	
	private bool isDone = false;
	
	// Use this for initialization
	void Awake () {
		HideMe();
	}
	
	void OnEnable() {
		isDone = false;
		HideMe();
		// The delay is scaled by the time scale at enable: at 0.5 the 2.6 s wait becomes 1.3 s.
		endTime = Time.time + delay * Time.timeScale;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isDone || !gameObject.activeInHierarchy)
			return;
		
		currentTimeScale = Mathf.Clamp(Time.timeScale, 0.1f, 1.0f);

		if(Time.time >= endTime)
			ShowMe();
	}
	
	void HideMe() {
		
		if(myRends != null && myRends.Length > 0) {
			for(int i = 0; i < myRends.Length; i++) {
				myRends[i].enabled = false;
			}
		}
		
		if(myColl != null)
			myColl.enabled = false;
	}
	
	void ShowMe() {
		
		if(myRends != null && myRends.Length > 0) {
			for(int i = 0; i < myRends.Length; i++) {
				myRends[i].enabled = true;
			}
		}
		if(myColl != null)
			myColl.enabled = true;
		
		isDone = true;
	}
}

using UnityEngine;

/// <summary>
/// Shows the renderer only while the timer reading is above zero.
/// </summary>
public class DelayShow : MonoBehaviour {
	
	public Renderer rendi;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(MyTimer.Instance.getTime() > 0)
			rendi.enabled = true;
		else
			rendi.enabled = false;
	}
}

using UnityEngine;

public class DebugTextMileage : MonoBehaviour {
	public TextMesh myText;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Refreshes the odometer text every frame.
		myText.text = "ODO " + UpgradeManager.Instance.getCurrentMileage();
	}
}

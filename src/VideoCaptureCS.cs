/*
 * Saves every rendered frame as a PNG into a new folder. Game time is locked to 30 frames per
 * second, so recordings stay smooth however slowly frames are saved.
 */
using UnityEngine;

public class VideoCaptureCS : MonoBehaviour {
	
	public string  kansio = "videokaappaus";
	private int sizeMultiplier = 1;
	private int frameRate = 30;
	private string finalKansio = string.Empty;
	
	void Start () {
		Time.captureFramerate = frameRate;
		
		finalKansio = kansio;
		int i = 1;
		// Tries kansio, then kansio1, kansio2 and so on until a name doesn't exist, so earlier
		// captures aren't overwritten.
		while (System.IO.Directory.Exists(finalKansio)){
			finalKansio = kansio + i;
			i++;
		}
		System.IO.Directory.CreateDirectory(finalKansio);

	}
	
	void Update () {
		// Frame 7 gives "shot 0007.png"; numbers use at least four digits.
		string fileName = string.Format ("{0}/shot {1:D04}.png", finalKansio, Time.frameCount);
		Application.CaptureScreenshot(fileName, sizeMultiplier);
	}
}

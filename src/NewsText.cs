/*
 * Runs a news ticker through a fixed list of headlines. The first headline appears at start. Every
 * 8 seconds, while GameManager reports a chase, the ticker blanks briefly and shows the next one.
 */
using UnityEngine;
using System.Collections;

public class NewsText : MonoBehaviour
{

	TextMesh myText;
	float delay = 8f;
	string[] news = {"SHOTGUN BLAST FIRED AT HONEST HANK'S STORE",
		"UNIDENTIFIED VEHICLE CAUSES HAVOC AT NEARBY MALL",
		"DRIVER FLEES POLICE AT SUBURBAN NEIGHBORHOOD",
		"WEATHER TODAY IS SUNNY AND PARTLY CLOUDY",
		"ARMED ROBBERIES REPORTED IN HAVEN HILLS",
		"APPREHENSION OF SUSPECTS ONGOING"};
	int newsIndex;

	void Start ()
	{
		myText = GetComponent<TextMesh> ();
		newsIndex = 0;
		myText.text = news [newsIndex];
		InvokeRepeating ("WriteNews", delay, delay);
	}

	void WriteNews ()
	{
		if (GameManager.Instance.getChaseStatus () && gameObject.activeInHierarchy) {
			StartCoroutine ("Prompter");
		}
	}

	IEnumerator Prompter ()
	{
		newsIndex++;
		// After the last headline the ticker wraps back to the first.
		if (newsIndex >= news.Length) {
			newsIndex = 0;
		}
		// A single space is shown for 0.15 s so the change reads as a flicker.
		myText.text = " ";
		yield return new WaitForSeconds (0.15f);
		myText.text = news [newsIndex];
    
	}
}

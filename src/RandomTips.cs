/*
 * Shows shuffled tips on a TextMesh in upper case: the first after 0.3 seconds, then the next
 * every 4.7 seconds, wrapping to the first after the last. No tips run in tutorial or test levels,
 * or when the list is empty.
 */
using UnityEngine;

public class RandomTips : MonoBehaviour {

	public TextMesh myText;

	public string[] tips;
	private string[] tutorial;
	private string[] testDrive;
	private string[] martinsValley;

	private int index;

	// Use this for initialization
	void Start () {
		if (myText != null) {
			myText.text = string.Empty;
		}

		string CurrentLevel = string.Empty;

		if (PlayerPrefs.GetString ("CurrentLevel") != null && PlayerPrefs.GetString ("CurrentLevel").Length > 1)
			CurrentLevel = PlayerPrefs.GetString ("CurrentLevel");
		else
			CurrentLevel = "title";

		if (GameManager.Instance.isTutorial () == false && GameManager.Instance.isTestLevel() == false && tips.Length > 0) {
			Shuffle ();
			InvokeRepeating ("Tip", 0.3f, 4.7f);
		}

	}

	void Tip(){
		if (myText != null && tips.Length > 0 && index < tips.Length) {
			myText.text = string.Empty + tips [index].ToUpper();
		}
		index++;
		if (index >= tips.Length)
			index = 0;
	}

	/// <summary>
	/// Fisher–Yates shuffle: position i swaps with a random index from i to the end (the integer
	/// Random.Range excludes its maximum), so every ordering is equally likely.
	/// </summary>
	private void Shuffle()
	{
		for (int i = 0; i < tips.Length; i++)
		{
			string temp = tips[i];
			int randomIndex = Random.Range(i, tips.Length);
			tips[i] = tips[randomIndex];
			tips[randomIndex] = temp;
		}
	}
}

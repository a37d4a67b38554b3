using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "blankLoader" scene's script: loads the level that MySceneLoader stored in NextLevel.
/// </summary>
public class BlankLoader : MonoBehaviour {

	void Start () {
		SceneManager.LoadScene(PlayerPrefs.GetString("NextLevel", "title"));
	}
}

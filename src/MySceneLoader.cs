using UnityEngine;
using UnityEngine.SceneManagement;

public static class MySceneLoader {
	
	public static void Reload()
    {
        //for retry button only!!
        string skene = SceneManager.GetActiveScene().name;
		// Reload uses the same hand-off as LoadLevel, with the active scene's name as the target.
		PlayerPrefs.SetString("NextLevel", skene);

        if (GameObject.Find("CameraBlack"))
        {
            GameObject camera = GameObject.Find("CameraBlack");
            camera.SendMessage("Blacken");
        }

		SceneManager.LoadScene("blankLoader");
	}
	

	/*
	 * Use this!
	 */
	 
	public static void LoadLevel(string skene)
	{
		PlayerPrefs.SetString("NextLevel", skene);

		
		if (GameObject.Find("Camera_FX")) {
			GameObject camera = GameObject.Find ("Camera_FX");
			// Camera_FX gets its message before CameraBlack, and each is skipped when no object of
			// that name exists.
			camera.SendMessage ("Vaihto");
		}
		

        if (GameObject.Find("CameraBlack"))
        {
            GameObject camera = GameObject.Find("CameraBlack");
            camera.SendMessage("Blacken");
        }

        SceneManager.LoadScene("blankLoader");
	}

    public static void Blacken()
    {
        if (GameObject.Find("CameraBlack"))
        {
            GameObject camera = GameObject.Find("CameraBlack");
            camera.SendMessage("Blacken");
        }
    }

    public static void LoadLevelDirectly(string skene)
    {
        SceneManager.LoadScene(skene);
    }

    public static void LoadLevel(int skene)
	{
		SceneManager.LoadScene(skene);
	}

	public static string loadedLevelName()
	{
		return SceneManager.GetActiveScene().name;
	}

	public static void LoadLevelAsync(string skene)
	{
		SceneManager.LoadSceneAsync(skene);
	}

	public static void LoadLevelAsync(int skene)
	{
		SceneManager.LoadSceneAsync(skene);
	}
}

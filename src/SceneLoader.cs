/*
 * Starts an asynchronous load of the serialized scene on a Space release, gamepad Action1 or menu
 * press, and blinks the loading text's alpha while it loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using InControl;

public class SceneLoader : MonoBehaviour 
{
	private InputDevice inputDevice;
	bool loadScene;
	[SerializeField]Text loadingText;
	[SerializeField]string scene = "tutorial";

	void Start () 
	{
		Debug.Log("<color=#FF0000>Obsolete script?</color>");
	}
	
	void Update () 
	{
		inputDevice = InputManager.ActiveDevice;
		
		if(Input.GetKeyUp(KeyCode.Space) || inputDevice.Action1.WasPressed || inputDevice.MenuWasPressed)
		{
			if(!loadScene)
			{
				// The flag lets only the first press start the load coroutine.
				loadScene = true;
				loadingText.text = "Loading...";
				StartCoroutine(LoadNewScene());
			}
		}
		

		if(loadScene)
		{
			// PingPong on Time.time moves the alpha from 0 to 1 and back every two seconds.
			loadingText.color = new Color(loadingText.color.r, 
			                              loadingText.color.g, 
			                              loadingText.color.b, 
			                              Mathf.PingPong(Time.time,1f));
		}
	}

	IEnumerator LoadNewScene() 
	{
		// CurrentLevel is set to coastdrive whatever scene is being loaded.
		PlayerPrefs.SetString("CurrentLevel","coastdrive");
		AsyncOperation async = SceneManager.LoadSceneAsync(scene);
		while (!async.isDone) 
		{
			yield return null;
		}
	}
}

/*
 * Instantiates every levelGos prefab hidden at the origin and keeps one active at a time, stepping
 * with the triggers or arrow keys and wrapping at both ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLevel : MonoBehaviour 
{
	public GameObject[] levelGos;
	int selected;
	public List<GameObject> levelSets = new List<GameObject>();

	void Awake()
	{
		if(levelSets!=null)
		{
			// Clearing first means levelSets holds only the instances made here, in prefab order.
			levelSets.Clear();
		}
		
		for(int j = 0; j < levelGos.Length; j++)
		{
			GameObject go = Instantiate(levelGos[j], Vector3.zero, Quaternion.identity);
			go.SetActive(false);
			levelSets.Add(go);
		}
	}

	void Start () 
	{
		ShowSelection(0);
	}

	void Update () 
	{
		if(GamepadManager.Instance.RightTrigger() || Input.GetKeyDown(KeyCode.RightArrow))
		{
			ChangeLevel(1);
		}
		else if(GamepadManager.Instance.LeftTrigger() || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			ChangeLevel(-1);
		}
	}

	void HideAll()
	{
		for(int i = 0; i < levelSets.Count; i++)
		{
			levelSets[i].SetActive(false);
		}
	}

	void ShowSelection(int selection)
	{
		levelSets[selection].SetActive(true);
	}

	void ChangeLevel(int suunta)
	{
		selected += suunta;
		// With three sets, stepping +1 from index 2 gives 0, and stepping −1 from 0 gives 2.
		if(selected >= levelSets.Count)
		{
			selected = 0;
		}
		else if(selected < 0)
		{
			selected = (levelSets.Count-1);
		}
		
		HideAll();
		ShowSelection(selected);
	}
}

/*
 * On a test level the object's active state follows visible, elsewhere its opposite; without a
 * GameManager it stays as it is.
 */
using UnityEngine;

public class UISurvivalMode : MonoBehaviour {

	public bool visible;
	void Start () {
		if (GameManager.Instance != null){
			if(GameManager.Instance.isTestLevel()){
				gameObject.SetActive(visible);
			} else {
				gameObject.SetActive(!visible);
			}
		}
	}
}

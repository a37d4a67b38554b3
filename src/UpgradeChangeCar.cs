using UnityEngine;

/// <summary>
/// Garage car selector. garageVehicles is never filled by this class, so Repaint, HideAll and
/// UnhideCurrent need it set.
/// </summary>
public class UpgradeChangeCar : MonoBehaviour {

	int current;
	public TextMesh myText;
	GameObject[] garageVehicles;
	Renderer[] carParts;
	Texture2D myPaint;
	public Transform paikka;
	float[] offsets = {0.07f, -0.016f, -0.051f, 0.29f, -0.127f};
	
	void Awake () {

	}

	void Start () {

	}

	void Repaint(){

		// Uses the manager's current index, which UpdateText has already set to the new choice; the
		// car is still hidden here, so its inactive renderers are taken too.
		carParts = garageVehicles[UpgradeManager.Instance.getCurrentVehicleIndex()].gameObject.GetComponentsInChildren<Renderer>(true);

		myPaint = GameManager.Instance.getTexture(UpgradeManager.Instance.getCurrentVehiclePaint());
		
		for (int i = 0; i < carParts.Length; i++){
			carParts[i].material.mainTexture = myPaint;
		}
	}
	void Update () {
	
	}

	void Previous(){
		SoundManager.Instance.MenuSelection();
		// The selection wraps around at both ends of the manager's car count.
		current --;
		if (current < 0){
			current = UpgradeManager.Instance.getCarCount() - 1;
		}
		UpdateText();
	}
	
	void Next(){
		SoundManager.Instance.MenuSelection();
		current ++;
		
		if (current > UpgradeManager.Instance.getCarCount() - 1){
			current = 0;
		}
		UpdateText();
	}



	void HideAll(){
		foreach(GameObject obj in garageVehicles){
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Order: hide all cars, store the choice, paint it, then show the stored car.
	/// </summary>
	void UpdateText(){
		HideAll();
		UpgradeManager.Instance.CurrentVehicle(current);
		Repaint();

		myText.text = UpgradeManager.Instance.getCarName(current);
		UnhideCurrent();
	}

	void UnhideCurrent(){

		garageVehicles[UpgradeManager.Instance.getCurrentVehicleIndex()].SetActive(true);

	}


}

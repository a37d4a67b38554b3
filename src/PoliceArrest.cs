/*
 * Every frequency seconds, checks a sphere of the given radius for colliders whose root object is
 * tagged Enemy, and reports an arrest to GameManager when enemies were found on two checks in a
 * row and the player's speed is under 20. Start creates a hidden arrest symbol parented to this
 * object and schedules EnemiesNearby. Update and EnemiesNearby both clear enemiesNearNow while no
 * chase is running or the game is over.
 */
using UnityEngine;
using UnityEngine.UI;

//kenttätutkan osuma, kun pelaaja lähellä vastustajaa
public class PoliceArrest : MonoBehaviour {

	public float radius = 3.0f;
	public float minSpeed = 25.0f;
	public float frequency = 1.0f;//how often to check
	public bool enemiesNearNow = false;	
	public bool enemiesNearLastTime = false;

	public GameObject arrestSymbol;

	private GameObject arrestInstance;


	private void Start()
	{
		//OBSOLETE
		Destroy(this);

		arrestInstance = Instantiate (arrestSymbol,transform.position,Quaternion.identity);
		arrestInstance.transform.parent = transform;
		arrestInstance.SetActive (false);


		InvokeRepeating("EnemiesNearby", frequency, frequency);
	}

	void Update() {

		MyDebug.Log (gameObject.name + " OBSOLETE?");

		if (GameManager.Instance.getChaseStatus() == false || GameManager.Instance.isGameOver()) {
			enemiesNearNow = false;
			return;
		}
	}

	private void EnemiesNearby() {

		if (GameManager.Instance.getChaseStatus() == false || GameManager.Instance.isGameOver()) {
			enemiesNearNow = false;
			return;
		}

		// Keep the previous result before sampling again, so the two flags describe consecutive
		// checks; with frequency 1, an arrest needs enemies on two checks one second apart.
		enemiesNearLastTime = enemiesNearNow;
		enemiesNearNow = false;

		Collider[] nearestColliders = Physics.OverlapSphere(transform.position, radius);

		foreach (Collider col in nearestColliders) {
			
			// Testing the root's tag counts a hit on any child collider inside an enemy hierarchy.
			if (col.transform.root.gameObject.tag == "Enemy") {
				enemiesNearNow = true;
			}
		}

		if (enemiesNearNow == true && GameManager.Instance.playerCarPopulated == true) {
			

			SoundManager.Instance.GetawaySpeech (1);
		}


		// Any other result sends false, so an arrest that is under way is reported as stopped as
		// soon as a check finds no enemy or the player is too fast.
		if (enemiesNearNow == true && enemiesNearLastTime == true && GameManager.Instance.getPlayerMagnitude() < 20.0f) {
			GameManager.Instance.PoliceArresting (true);
		} else {
			GameManager.Instance.PoliceArresting (false);
		}
	}
}

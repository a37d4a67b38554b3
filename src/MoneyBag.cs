/*
 * Stages a robbery around a money bag. Each time the bag is enabled it takes 2 to 5 robbers from
 * MoneyPooler, scatters them around itself, sizes its trigger and reads the loot value and its
 * parent's name. While the player's root is inside the trigger, the robbers are sent to the player
 * one by one. When the player leaves, they are sent back. Each call to Pick counts one robber, and
 * reaching robberCount ends the heist through GameManager.GetawayStart. Update cancels the heist
 * once GameManager reports playerCarPopulated. Both endings hide the robbers, send a cooldown
 * message to the parent and send "Destroy" to this object.
 */
using UnityEngine;
using System.Collections;

public class MoneyBag : MonoBehaviour
{

	public AudioSource myAudio;
	public bool multiplier;
	/// <summary>
	/// The value is overwritten from GameManager on enable and on every Update, so 168 only holds
	/// when there is no GameManager.
	/// </summary>
	int value = 168;
	GameObject myParent;
	float heightOffset = 3.5f;
	GameObject[] robbers;
	float area = 2.7f;
	int robberCount = 4;
	int robbersPicked;
	GameObject player;
	bool heistDone;
	public SphereCollider myTrigger;
	/// <summary>
	/// This is the base radius. The extra reach from GameManager is added to it on enable.
	/// </summary>
	float myTriggerStartRadius = 24f;
	string myName = "default";
	bool cancelled;
	float maxStepY = 2.5f;
	float currentYOffset;
	bool playerNear;

	void OnEnable ()
	{
		if (myAudio != null) {
			myAudio.volume = 1f;
		}
		if (!myTrigger) {
			myTrigger = GetComponent<SphereCollider> ();
		}
		if (GameManager.Instance != null) {
			myTrigger.radius = myTriggerStartRadius + GameManager.Instance.getExtraReach ();
		}
		cancelled = false;
		heistDone = false;
		// The integer form of Random.Range excludes its upper bound, so this gives 2 to 5 robbers.
		robberCount = Random.Range (2, 6);

		if (GameManager.Instance != null) {

			value = GameManager.Instance.getCurrentRobberyValue ();
		}

		robbers = new GameObject[robberCount];

		if (GameObject.FindWithTag ("Player") != null) {
			player = GameObject.FindWithTag ("Player");
		} else {
			MyDebug.Log ("--- no player found ---");
		}
		robbersPicked = 0;
		for (int i = 0; i < robberCount; i++) {

			GameObject g = MoneyPooler.current.getRobber ();
			// Each robber lands inside a square of ±2.7 units along the bag's right and forward
			// axes, raised 3.5 units.
			g.transform.position = transform.position + transform.right * Random.Range (-area, area) 
			+ transform.forward * Random.Range (-area, area) + Vector3.up * heightOffset;
			g.SetActive (true);
			g.transform.Rotate (Vector3.up * Random.Range (-270f, 270f));
			g.GetComponent<Robber> ().SetMaster (transform);
			robbers [i] = g;
		}
  
		if (transform.parent != null) {
			myParent = transform.parent.gameObject;
		}
		if (myParent != null) {
			if (myParent.GetComponent<MyName> () != null) {
				SetName (myParent.GetComponent<MyName> ().getMyName ());
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if (GameManager.Instance == null) {
			return;
		}
		value = GameManager.Instance.getCurrentRobberyValue ();
		if (GameManager.Instance.isPaused) {
			if (myAudio != null && myAudio.isPlaying) {
				myAudio.Pause ();
			}
		} else {
			if (myAudio != null) {
				myAudio.UnPause ();
			}
		}
		// The cancelled flag stops CancelHeist from running again on later frames.
		if (!heistDone && GameManager.Instance.playerCarPopulated && !cancelled) {
			CancelHeist ();
		}
		if (GameManager.Instance.isGameOver ()) {
			if (myAudio != null) {
				// After game over the volume eases toward zero each frame rather than cutting off
				// at once.
				myAudio.volume = Mathf.Lerp (myAudio.volume, 0f, Time.deltaTime);
			}
		}
	
	}

	public void SetName (string nimi)
	{
		myName = nimi;
	}

	void Pick ()
	{

		robbersPicked++;
		// The >= test with the heistDone guard means calls past robberCount end the heist only
		// once.
		if (robbersPicked >= robberCount) {
			if (!heistDone) {
				HeistDone ();
			}
		}
	}

	public void CancelHeist ()
	{
		if (cancelled) {
			return;
		}
		cancelled = true;
		KadotaUkot ();
    
		if (myParent != null) {
			// Without SendMessageOptions this uses the default options, which require the parent
			// to have a SilentCooldown receiver.
			myParent.SendMessage ("SilentCooldown");
		}
		gameObject.SendMessage ("Destroy", SendMessageOptions.DontRequireReceiver);
	}

	void KadotaUkot ()
	{
		foreach (GameObject jatkis in robbers) {
			jatkis.SetActive (false);
		}
	}

	void HeistDone ()
	{
		heistDone = true;
		// robbers.Length equals the robberCount chosen on enable.
		GameManager.Instance.GetawayStart (myName, value, robbers.Length);
		KadotaUkot ();
    
		if (myParent != null) {
			myParent.SendMessage ("Cooldown");
		}
    
		gameObject.SendMessage ("Destroy", SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator WakeUpRobbers ()
	{
		for (int i = 0; i < robbers.Length; i++) {
			robbers [i].GetComponent<Robber> ().GetInTheCar (player);
			// Robbers set off staggered by 0.02 to 0.21 s each.
			yield return new WaitForSeconds (Random.Range (0.02f, 0.21f));
		}
	}

	IEnumerator StopRobbers ()
	{
		for (int i = 0; i < robbers.Length; i++) {
			robbers [i].GetComponent<Robber> ().GetBack ();
			yield return new WaitForSeconds (Random.Range (0.02f, 0.21f));
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (GameManager.Instance.playerCarPopulated) {
			return;
		}
		if (other.transform.root.gameObject.tag == "Player") {
			playerNear = true;
			if (player != null) {
				// Stopping the opposite coroutine by its string name first means only one of the
				// two is walking the robber list at a time.
				StopCoroutine ("StopRobbers");
				StartCoroutine ("WakeUpRobbers");
			}
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (GameManager.Instance.playerCarPopulated) {
			return;
		}
		if (other.transform.root.gameObject.tag == "Player") {
			playerNear = false;
			if (player != null) {
				StopCoroutine ("WakeUpRobbers");
				StartCoroutine ("StopRobbers");
			}
		}
	}
}

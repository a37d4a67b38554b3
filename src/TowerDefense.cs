/*
 * Drives a turret that aims at the player and shoots. Each frame Update gets the player transform
 * from GameManager and refills an empty magazine. It turns toward the target and, when the target
 * is within shootingDistance, the alert mode allows it and the loading light has grown enough,
 * fires bullet prefabs along its own forward axis. A separate repeating MyUpdate checks the power
 * generator. Losing the generator, or the game ending, clears powered, after which Update only
 * tilts the turret down. Stop is the shared reset for the crosshair, bullet line and loading
 * light.
 */
using UnityEngine;
using System.Collections;

public class TowerDefense : MonoBehaviour {
	/// <summary>
	/// always fires at any time, raiders only while GameManager reports the raiders status, cops
	/// only while it reports the chase status.
	/// </summary>
	public enum AlertMode{always, raiders, cops};

	public AlertMode alertMode;
	Transform target;
	bool shootingRange;
	/// <summary>
	/// Only ever set to false here, so a tower that loses power stays down.
	/// </summary>
	private bool powered = true;
	public GameObject myPowerGenerator;
	public GameObject powerDownPrefab;
	public LayerMask mask = -1;
	/// <summary>
	/// Serves both as the radius of the range check from gunTip and as the length of the aiming
	/// raycast.
	/// </summary>
	public int shootingDistance = 34;
	private Vector3 bulletStartPoint = Vector3.zero;
	private Vector3 bulletEndPoint = Vector3.zero;
	public float fireRate = 1.0f;
	public int magazine = 30;
	private int initMagazine = 30;
	public GameObject myBullet;
	public LineRenderer lineRenderer;
	public float lightSize = 2.0f;
	public int rotSpeed = 4;
	public int rotLimit = 50;
	public Transform cog;
	public Renderer myLamp;
	public Transform gunTip;
	public Transform loadingLight;
	bool bulletLoaded;
	float lineDuration;
	float lastFire;
	public GameObject crosshair;
	int laskuri;
	bool reloading;

	void Start () {
		if (crosshair != null){
			// Replaces the prefab reference with a scene copy, which stays hidden until
			// TraceTarget shows it.
			crosshair = Instantiate(crosshair);
			crosshair.SetActive(false);
		}
	
		initMagazine = magazine;
		SetTarget();
		HideBulletLine();

		if(myLamp){
			myLamp.material.color = Color.green;
		}

		// change tick rate at randomisation
		float rand = Random.Range(0.87f, 1.18f);
		// Power checks start after 2 s and then repeat at an interval between 0.87 and 1.18 s,
		// picked once per tower.
		InvokeRepeating("MyUpdate", 2.0f, rand);
	}

	void Update () {
	
		if (GameManager.Instance.isGameOver()){
			powered = false;
			Stop();
		}

		if (!powered){
			GoToSleep();
			return;
		}

		SetTarget();
	
		if (!target){
			return;
		}

		// Reload is started only once, because the reloading flag blocks a second coroutine; the
		// tower does nothing else until the magazine is refilled.
		if(magazine < 1){
			if (!reloading){
				StartCoroutine("Reload");
			}
			return;
		}

		if (Time.time > lineDuration){
			LookAtTarget();
			CheckDistance();
			Cogs();
		}

		if(shootingRange){

			if (!isAlerted()){
				return;
			}

			// Shoot needs bulletLoaded, which becomes true only once the growing light passes 90%
			// of lightSize.
			LoadBullet();

			if (Time.time > lineDuration){
				// TraceTarget sets bulletStartPoint, which Shoot and DrawBulletLine read, so it
				// has to run first.
				TraceTarget();
			}

			Shoot();


			if (Time.time > lineDuration){
				HideBulletLine();
			} else {
				DrawBulletLine();
			}

		} else {
			// Out of range, the loading light drops to zero, so loading starts over when the
			// target comes back.
			Stop();
		}
	}

	bool isAlerted(){
		// alert always

		// alert only if player is raiding

		// alert only if player is chased

		bool status = false;

		switch(alertMode){
			
		case AlertMode.always:
			status = true;
			break;
			
		case AlertMode.raiders:
			status = GameManager.Instance.getRaidersStatus();
			break;
			
		case AlertMode.cops:
			status = GameManager.Instance.getChaseStatus();
			break;
		}

		return status;
	}

	void MyUpdate(){

		if (!powered){
			return;
		}

		if(!myPowerGenerator || !myPowerGenerator.activeSelf){
			LowPower();
		}
	}

	void LowPower(){

		if (!powered){
			return;
		}

		// The early return above means this runs once: the lamp turns red, the visuals reset and
		// powerDownPrefab spawns at the lamp.
		powered = false;

		if(myLamp){
			myLamp.material.color = Color.red;
		}

		Stop();

		if(powerDownPrefab){
			Instantiate(powerDownPrefab, myLamp.transform.position, Quaternion.identity);
		}
	}

	void GoToSleep(){
		if (powered){
			return;
		}

		// Eases the pitch toward 65 degrees and stops adjusting once it is within 1 degree.
		if (Mathf.Abs(transform.eulerAngles.x - 65.0f) > 1.0f){
			Quaternion rot = transform.rotation;
			rot = Quaternion.Euler(65.0f, rot.eulerAngles.y, rot.eulerAngles.z);
			transform.rotation = Quaternion.Lerp(transform.rotation,rot, Time.deltaTime*2.0f);
		}
	}

	void SetTarget(){

		if (GameManager.Instance == null){
			return;
		}

		// The player transform is cached and looked up again only while target is null, for
		// example after it is destroyed.
		if (target != null){
			return;
		}

		target = GameManager.Instance.getPlayerTransform();
	}

	void LookAtTarget(){
		Vector3 relPos;
	
		relPos = target.position - transform.position;	
		Quaternion rot = Quaternion.LookRotation(relPos);

		// The lerp fraction is deltaTime times rotSpeed; at 60 fps with rotSpeed 4 it closes about
		// 6.7% of the remaining angle each frame.
		transform.rotation = Quaternion.Lerp(transform.rotation,rot, Time.deltaTime*rotSpeed);

		Quaternion rotti = transform.rotation;

		// Clamp downward pitch to rotLimit. eulerAngles.x lies in 0 to 360, so upward pitches such
		// as 350 (above 180) are left alone.
		if (rotti.eulerAngles.x > rotLimit && rotti.eulerAngles.x < 180.0f){
			rotti = Quaternion.Euler(rotLimit, rotti.eulerAngles.y, rotti.eulerAngles.z);
			transform.rotation = rotti;
		}
	}

	void CheckDistance(){

		Vector3 relPos;
		float sqrDistance;

		relPos = target.position - gunTip.position;	
		sqrDistance = relPos.sqrMagnitude;

		// Compares squared values to avoid a square root; the default 34 gives 1156.
		if (sqrDistance < shootingDistance * shootingDistance){
			shootingRange = true;
		} else {
			shootingRange = false;
		}

	}

	void LoadBullet(){
		if (!loadingLight){
			return;
		}

		// Lerping by deltaTime from zero leaves about 10% of the gap after roughly 137 frames, so
		// loading takes about 2.3 s at 60 fps.
		loadingLight.localScale = Vector3.Lerp(loadingLight.localScale, Vector3.one* lightSize, Time.deltaTime);

		if (loadingLight.localScale.x > lightSize * 0.9f){
			bulletLoaded = true;
		} else {
			bulletLoaded = false;
		}
	}

	void TraceTarget(){

		bulletStartPoint = gunTip.position;
		bulletEndPoint = target.position;

		if (crosshair != null){
			crosshair.SetActive(true);
			crosshair.transform.position = Vector3.Lerp(crosshair.transform.position, getRaycastPoint(), Time.deltaTime*10.0f);
		}

	}

	void Shoot(){
		if (!bulletLoaded){
			return;
		}

		// lastFire holds the earliest time of the next shot, fireRate seconds after the last one.
		if (Time.time > lastFire) {

			if (myBullet != null){

				GameObject bul = Instantiate(myBullet);

				if (bul != null){
				
					Debug.Log ("shooting TOWERBULLET, " + laskuri);
					laskuri ++;

					bul.name = "TOWERBULLET";
					bul.transform.position = bulletStartPoint;
				
					// Aims at the raycast point along the turret's forward axis, not straight at
					// the target.
					Vector3 dir = getRaycastPoint() - bulletStartPoint;
					bul.transform.rotation = Quaternion.LookRotation(dir);

					if (bul.GetComponent<BulletCS>() != null){
						bul.GetComponent<BulletCS>().SetOrigin(transform.position + Vector3.up);
					}
					bul.SetActive(true);
				}
			}
			// A round and the cooldown are used up whenever the cooldown has passed, whether or
			// not a bullet object was made.
			magazine--;
			lastFire = Time.time + fireRate;
		}
	}

	IEnumerator Reload(){
		reloading = true;
		Stop();

		yield return new WaitForSeconds(3);
		magazine = initMagazine;
		reloading = false;
	}

	void Stop(){
		if (crosshair != null){
			crosshair.SetActive(false);
		}
		if (loadingLight){
			loadingLight.localScale = Vector3.zero;
		}
		bulletLoaded = false;
		HideBulletLine();
	}

	Vector3 getRaycastPoint(){
		
		// If the raycast hits nothing, the point falls at full range straight ahead.
		Vector3 point = transform.position + transform.forward*shootingDistance;
		
		RaycastHit hit;
		
		if (Physics.Raycast(transform.position, transform.forward, out hit, shootingDistance, mask)){
			point = hit.point;
		}
		
		return point;
	}

	void DrawBulletLine(){
		if (!lineRenderer){
			return;
		}

		float startWidth = 0.6f;
		float endWidth = 0.4f;

		lineRenderer.SetWidth(startWidth, endWidth);

		lineRenderer.SetPosition(0, bulletStartPoint);
		lineRenderer.SetPosition(1, getRaycastPoint());

		lineRenderer.enabled = true;

	}

	void HideBulletLine(){

		if (!lineRenderer || !loadingLight){
			return;
		}

		lineRenderer.SetPosition(0, bulletStartPoint);
		// Both ends are pulled onto the start point, so the old line can't flash when the renderer
		// is enabled again.
		lineRenderer.SetPosition(1, bulletStartPoint);

		lineRenderer.enabled = false;
	}

	void Cogs(){

		if (!cog){
			return;
		}
		
		// Only the turret's yaw is copied, and the cog keeps its own x and z; the 0.4 factor makes
		// it trail behind.
		Quaternion rot = Quaternion.Euler(cog.eulerAngles.x, transform.eulerAngles.y, cog.eulerAngles.z);
		
		cog.rotation = Quaternion.Lerp(cog.rotation,rot, Time.deltaTime*0.4f);

	}

}

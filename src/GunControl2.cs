/*
 * Aims and fires one shooter on each physics step. FixedUpdate takes aim from GameManager for the
 * first player, from GamepadManager for the others, or from the mouse for the second player when
 * exactly one device is connected. Once a stick passes the threshold or that mouse button is held,
 * it shows the shooter meshes, rotates through Aim and calls Shoot unless the gun is cooling down.
 * Shoot re-reads the weapon index from UpgradeManager and uses it for the parallel per-weapon
 * arrays. It heats overheating guns through GunHeating, holds wind-up guns until minTemp and takes
 * a pooled bullet once the fire interval has passed. Passing maxTemp sets coolingDown, which
 * blocks Shoot until GunHeating cools the gun to zero or ResetGunTemperature clears it.
 */
using UnityEngine;

public class GunControl2 : MonoBehaviour
{
	// DEBUG
	public bool doDebug;
	[SerializeField]
	private bool firing;
	public bool isPlayer;
	public int playerIndex;
	private int myWidth = 400;
	private int myHeight = 40;
	private string[] debugNames={"Pistol","Shotgun","Minigun","Sniper rifle","Grenades","Bazooka","Submachine gun","Sawed-off Shotgun","Flamethrower","Heavy pistol","Assault Rifle","Laser Gun","Lazy"};

	/// <summary>
	/// Aim axes are compared against this in both directions, so aimX -0.6 counts as aiming while
	/// 0.4 does not.
	/// </summary>
	private float treshold=0.5f;
	/// <summary>
	/// Seconds between shots. Shoot overwrites it from fireRates on every call.
	/// </summary>
	private float fireRate = 0.45f;
	/// <summary>
	/// Height added to the bullet's spawn position.
	/// </summary>
	public float yFix; 
	private bool helicopter;
	public Renderer[] shooterMeshes;
	[HideInInspector]
	public float aimX=0;
	[HideInInspector]
	public float aimY=0;
    [HideInInspector]
    public Vector3 relativePos;
	/// <summary>
	/// Time.time of the last bullet, used by the interval check in Shoot.
	/// </summary>
	private float lastShot=0;
	/// <summary>
	/// This array and the other per-weapon arrays below (all 13 entries long) are indexed by
	/// gunType. Only GunHeating's speed lookups and Shoot's fireRates lookup check the length
	/// first.
	/// </summary>
	private bool[] canOverheat={false,false,true,true,false,true,true,false,true,false,true,true,true};
	[SerializeField]
	private float gunTemperature=0f;
	/// <summary>
	/// Shoot reads this only for gun type 2's wind-up sound and for the wind-up types listed in
	/// Shoot: the gun fires once gunTemperature reaches this value.
	/// </summary>
	private float[] minTemp={ 0f,0f, 0.81f,1.5f,0f, 0.8f,0f,0f, 0.75f,0.7f, 0.15f,0.75f,1.5f};
	/// <summary>
	/// GunHeating clamps the temperature to this ceiling and starts the forced cooldown when it is
	/// passed.
	/// </summary>
	private float[] maxTemp={ 4f, 4f,4f, 1.55f,4f, 0.85f, 2.5f,4f, 4f,0.75f, 0.7f,4f,1.55f };
	[SerializeField]
	private bool coolingDown=false;
	private float[] cooldown=new float[16];
	/// <summary>
	/// Base shot intervals. Shoot multiplies them by the rate-of-fire upgrade only for weapons that
	/// cannot overheat.
	/// </summary>
	private float[] fireRates={0.29f,2.3f,0.081f,1.5f,1.2f, 0.8f,0.1f,2.2f,0.093f, 0.7f,0.092f,0.094f,1.5f};
	/// <summary>
	/// Heat gained per second, multiplied by the rate-of-fire upgrade in GunHeating.
	/// </summary>
	private float[] overheatingSpeeds={1.15f,1.15f,1.15f,1.15f,1.15f, 1.15f,1.15f,1.15f,1.15f, 1.15f,1.5f,1.15f,1.15f};
	/// <summary>
	/// Heat lost per second, divided by the rate-of-fire upgrade in GunHeating.
	/// </summary>
	private float[] coolingSpeeds={0.95f,0.95f,0.95f,10,0.95f, 5,2.2f,0.95f,0.95f, 10,1.2f,0.95f,10};

	public Transform bulletStartSpot;
	private bool[] laserSights={false,false,false,true,false, false,false,false,false, false,false,false,false};
	public GameObject shootVisualAid;
	public ParticleSystem shootParticles;
	/// <summary>
	/// previousGunType lets FixedUpdate notice a weapon change and hide a laser the new weapon may
	/// not use.
	/// </summary>
	private int gunType = 0;
	private int previousGunType = 0;
	private bool laserSight=false;
	public LineRenderer lineRenderer;
	
	private float overheatingSpeed=1.15f;
	private float coolingSpeed=0.95f;
	public AudioClip cooldownSFX;
	public AudioClip windupSFX;
	public AudioSource weaponAudio;
	/// <summary>
	/// Instances of GameManager's effect prefabs. They stay null when the prefab is missing, and
	/// every use checks for that.
	/// </summary>
	private GameObject gunHeatUp;
	private GameObject gunCoolDown;
	/// <summary>
	/// Set in FixedUpdate when exactly one input device exists, so the second player fires and aims
	/// with the left mouse button.
	/// </summary>
	private bool playerTwoIsMouse;
	// Use this for initialization
	void Start ()
	{
		// The effect objects start inactive and are moved to the muzzle whenever they are shown.
		if (GameManager.Instance != null && GameManager.Instance.gunHeatUp != null) {
			gunHeatUp = Instantiate (GameManager.Instance.gunHeatUp);
			gunHeatUp.SetActive (false);
		}
		if (GameManager.Instance != null && GameManager.Instance.gunCoolDown != null) {
			gunCoolDown = Instantiate (GameManager.Instance.gunCoolDown);
			gunCoolDown.SetActive (false);
		}
		gunTemperature = 0f;
		GetGunType ();
		// The prefab reference is replaced by a clone parented to this gun, 20 units ahead and 1.5
		// units up in local space.
		if (isPlayer && shootVisualAid != null) {
			shootVisualAid=Instantiate (shootVisualAid);
			shootVisualAid.transform.position=transform.position;
			shootVisualAid.transform.rotation=transform.rotation;
			shootVisualAid.transform.parent=transform;
			shootVisualAid.transform.localPosition=new Vector3(0,1.5f,20f);
			shootVisualAid.SetActive(false);
		}
		// Syncing here keeps the first FixedUpdate from treating the starting weapon as a change.
		previousGunType=gunType;
		HideLaser ();
	}
	void FixedUpdate ()
	{
		// Nothing runs until both managers exist.
		if (GameManager.Instance == null || GamepadManager.Instance == null) {
			return;
		}
		// The change check runs before the pause check, so a weapon swapped during pause still
		// hides the old laser.
		if (gunType != previousGunType) {
			HideLaser ();
		}
		previousGunType = gunType;
		if (GameManager.Instance != null && GameManager.Instance.getPauseStatus ()) {
			return;
		}
		if (isPlayer) { 
			GunHeatUpVisibility (false);
			// The second player's aim axes stay untouched in mouse mode. The mouse button and the
			// mouse aim in Aim replace them.
			if (playerIndex < 1) {
					aimX = GameManager.Instance.getPlayerAimX (0);
					aimY = GameManager.Instance.getPlayerAimY (0);
			} else {
				if (GamepadManager.Instance.getDeviceCount () != 1) {
					playerTwoIsMouse = false;
					aimX = GamepadManager.Instance.getShootAimX (playerIndex);
					aimY = GamepadManager.Instance.getShootAimY (playerIndex);
				} else {
					playerTwoIsMouse = true;
				}
			}
		}

		if (!GameManager.Instance.isGameOver ()) {
			// Firing needs the second player's mouse button, or either axis beyond the threshold.
			// For example, aimX 0.3 and aimY -0.7 fire because |aimY| > 0.5.
			if ((playerIndex == 1 && playerTwoIsMouse && Input.GetMouseButton (0)) || (aimX > treshold || aimX < -treshold || aimY > treshold || aimY < -treshold)) {
					if (shooterMeshes.Length > 0) {
							foreach (Renderer rend in shooterMeshes) {
									rend.enabled = true;
							}
					}
					Aim ();
					// While cooling down, an overheating player gun shows the cooldown effect and
					// keeps cooling instead of shooting.
					if (!coolingDown) {
							GunCoolDownVisibility (false);
							Shoot ();
					} else if (isPlayer && canOverheat [gunType]) {
							GunCoolDownVisibility (true);
							GunHeatUpVisibility (false);
							GunHeating (false);
					}
			} else {
					if (shooterMeshes.Length > 0) {
							foreach (Renderer rend in shooterMeshes) {
									rend.enabled = false;
							}
					}
					if (isPlayer && canOverheat [gunType]) {
							GunHeating (false);
					}
					if (isPlayer && shootVisualAid) {
							shootVisualAid.SetActive (false);
					}
					if (laserSight) {
							HideLaser ();
					}
					GunCoolDownVisibility (false);
					// Gun type 3 drops all its heat at once when aiming stops, instead of cooling
					// gradually.
					if (gunType == 3 && gunTemperature > 0f) {
							ResetGunTemperature ();
					}
			}
		} else {
			if (shooterMeshes.Length > 0) {
				foreach (Renderer rend in shooterMeshes) {
					rend.enabled = false;
				}
			}
			if (isPlayer && canOverheat [gunType]) {
				GunHeating (false);
			}
			if (isPlayer && shootVisualAid) {
				shootVisualAid.SetActive (false);
			}
			if (laserSight) {
				HideLaser ();
			}
			GunCoolDownVisibility (false);
			if (gunType == 3 && gunTemperature > 0f) {
				ResetGunTemperature ();
			}
		}
	}

	void DebugTestGuns ()
	{
		// On G, steps to the next weapon, wraps to 0 at the weapon count and equips it for slot 0.
		if (Input.GetKeyDown (KeyCode.G)) {
			HideLaser ();
			gunType += 1;
			if (gunType < 0 || gunType >= UpgradeManager.Instance.getWeaponCount ()) {
				gunType = 0;
			}
			UpgradeManager.Instance.EquipWeapon (0, gunType);
		}
	}

	void Aim ()
	{
		if (isPlayer) {
			// Outside the table's range the previous laserSight value is kept.
			if (gunType < laserSights.Length && gunType >= 0) {
				laserSight = laserSights [gunType];
			}
			if (GameManager.Instance.currentControl == GameManager.ControlType.OUYA && isPlayer && shootVisualAid != null) {
					shootVisualAid.SetActive (true);
			}
			// With mouse aim, the stick axes are remapped to (aimY, 0, -aimX). For example, aimX 1
			// and aimY 0 give (0, 0, -1).
			if (playerIndex < 1) {
				if(GamepadManager.Instance.getDeviceCount()!=1 && Input.GetMouseButton(0)){
					relativePos=GameManager.Instance.getPlayerMouseAim();
				}else{
					// HACKED to wrong axis mapping too!
					relativePos=-Vector3.forward*aimX+Vector3.right*aimY;
				}
			} else {
				// if 2P uses mouse, disable this aiming but still do target marking
				if(GamepadManager.Instance.getDeviceCount()==1){
					if(playerIndex==1 && Input.GetMouseButton(0)){
						relativePos=GameManager.Instance.getPlayerMouseAim();
					}
				}else if(GamepadManager.Instance.getDeviceCount()>1){
					// HACKED to wrong axis mapping too!
					relativePos=-Vector3.forward*aimX+Vector3.right*aimY;
				}
			}
			// With the mouse held, the laser follows the gun's current facing. Otherwise it
			// follows the stick direction.
			if (laserSight) {
				if(Input.GetMouseButton(0)){
					DrawLaser (bulletStartSpot.position, transform.forward);
				}else{
					DrawLaser(bulletStartSpot.position,relativePos);
				}
			}
		}
		// The self-comparison is false when a component is NaN, and LookRotation needs a non-zero
		// vector, so both kinds of direction are skipped.
		if (relativePos != Vector3.zero && relativePos == relativePos) {
			Quaternion rotationNeeded = Quaternion.LookRotation (relativePos, Vector3.up);
			// With helicopter set, rotation eases toward the target by deltaTime*5 per step
			// instead of snapping.
			if (helicopter) {
				transform.rotation = Quaternion.Slerp (transform.rotation, rotationNeeded, Time.deltaTime * 5);
			} else {
				transform.rotation = rotationNeeded;
				// After facing the target, the gun is tilted so its up matches the parent's up.
				// This needs a parent transform.
				Quaternion yQuaternion = Quaternion.FromToRotation (transform.up, transform.parent.transform.up);
				transform.rotation = yQuaternion * transform.rotation;
			}
		}
	}

	void GetGunType ()
	{
		// The slot-0 weapon is read first and then replaced by the per-player weapon for index >
		// 0. Without the manager, gunType keeps its value.
		if (UpgradeManager.Instance != null) {
			gunType = UpgradeManager.Instance.getCurrentWeapon ();
			if (playerIndex > 0) {
					gunType = UpgradeManager.Instance.getCurrentWeapon (playerIndex);
			}
		}
	}
	void GunHeatUpVisibility (bool status)
	{
		if (gunHeatUp != null) {
			gunHeatUp.transform.position = bulletStartSpot.position;
			gunHeatUp.SetActive (status);
		}
	}
	void GunCoolDownVisibility (bool status)
	{
		if (gunCoolDown != null) {
			gunCoolDown.transform.position = bulletStartSpot.position;
			gunCoolDown.SetActive (status);
		}
	}
	void Shoot ()
	{		
		// Re-reading the weapon on every call makes a swap take effect on the next shot.
		GetGunType ();
		firing = false;
		if (coolingDown) {
			return;
		}
		if(isPlayer && canOverheat[gunType]){
			GunHeating (true);
		}
		// Gun type 2 plays the wind-up sound below minTemp: it starts the clip when the source is
		// idle, or swaps it in when another clip is loaded.
		if (gunType == 2 && gunTemperature < minTemp [gunType]) {
			if (weaponAudio && windupSFX) {
				if (!weaponAudio.isPlaying) {
					weaponAudio.clip = windupSFX;
					weaponAudio.Play ();
				} else {
					if (weaponAudio.clip != windupSFX) {
						weaponAudio.clip = windupSFX;
					}
				}
			}
		}
		if (gunType == 2 || gunType == 3 || gunType == 5 || gunType == 8 || gunType==10 || gunType==11 || gunType==12) {
			// While winding up, the heat effect grows with progress. For example, a temperature of
			// 0.405 against a minTemp of 0.81 gives a scale of 2.5. The method then returns
			// without firing.
			if (gunTemperature < minTemp [gunType]) {
				if (gunHeatUp != null) {
						GunHeatUpVisibility (true);
						float sizeMod = 0;
						if (minTemp [gunType] > 0) {
								sizeMod = gunTemperature / minTemp [gunType];
						}
						gunHeatUp.transform.localScale = Vector3.one * sizeMod * 5;
				}
				return;
			}
		}
		// A gunType outside fireRates keeps the previous fireRate.
		if(gunType<fireRates.Length && gunType>=0){
			// jump back to original
			if(!canOverheat[gunType]){
					fireRate=fireRates[gunType]*UpgradeManager.Instance.getRateOfFire();
			}else{
					fireRate=fireRates[gunType];
			}
		}
		// Time.time is scaled, so multiplying by timeScale keeps the real-time interval. For
		// example, with rate 0.29, timeScale 1 and lastShot 10.0, the next shot comes after 10.29.
		if (Time.time > fireRate * Time.timeScale + lastShot) {
			firing = true;
			if (isPlayer) {
				GameManager.Instance.PlayerShots ();
			}
		
			if (BulletPooler.current != null) {
				// An empty pooler returns before lastShot is set, so the shot is retried next
				// step. An index out of range falls back to 0 until the next GetGunType.
				int totalWeaponCount = BulletPooler.current.weaponBullets.Length;
				if (totalWeaponCount < 1) {
					return;
				}
				if (gunType >= totalWeaponCount) {
					Debug.Log ("error in weapon count");
					gunType = 0;
				}
			}
			
			if (ExplosionPooler.current != null) {
				// A muzzle flash from pool slot 0 plays for every shot, also for non-player
				// shooters.
				GameObject flashExplosion = ExplosionPooler.current.getFlash (0);
				if (flashExplosion != null) {
					flashExplosion.transform.position = bulletStartSpot.position;
					flashExplosion.SetActive (true);
				}
			}

			GameObject newBullet = null;
			// Only player shooters take a bullet here. Non-players still update lastShot below.
			if(isPlayer && BulletPooler.current!=null){
				// BulletPooler.current.getBullet provides weaponBullets array check
				newBullet = BulletPooler.current.getBullet (gunType);
				if(newBullet!=null){
					// The spawn point is the muzzle raised by yFix, with the gun's rotation. The
					// origin handed to BulletCS is the shooter's position one unit up.
					newBullet.transform.position = bulletStartSpot.position + Vector3.up * yFix;
					newBullet.transform.rotation = transform.rotation;
					if (newBullet.GetComponent<BulletCS> () != null) {
						// some bullets are too mooth for raycast check: reverse the origin position
						newBullet.GetComponent<BulletCS> ().SetOrigin (transform.position + Vector3.up);
					}
					newBullet.SetActive (true);
					// is it a grenade (5) and was it clicked (with mouse or tapped)
					if (gunType == 5 && GameManager.Instance.getMouseHit () && newBullet.transform.GetChild(0).gameObject.GetComponent<Grenade> () != null) {
						newBullet.transform.GetChild(0).gameObject.GetComponent<Grenade> ().setHoming (GameManager.Instance.getMouseHitPoint ());
					}
				}

			}
			
			lastShot = Time.time;
		}
	}
	void ResetGunTemperature ()
	{
		gunTemperature = 0f;
		coolingDown = false;
	}
	/// <summary>
	/// The order within a call is: cooldown sound, heat rate, heating, cooling rate, clamp to
	/// maxTemp, then cooling or reset to zero.
	/// </summary>
	void GunHeating (bool raiseTemperature)
	{
		// Gun type 2 plays the cooldown clip while forced to cool, if the source is idle.
		if (gunType == 2 && coolingDown && !raiseTemperature) {
				if (weaponAudio && cooldownSFX && !weaponAudio.isPlaying) {
						weaponAudio.clip = cooldownSFX;
						weaponAudio.Play ();
				}
		}
		if (gunType < overheatingSpeeds.Length) {
			overheatingSpeed = overheatingSpeeds [gunType] * UpgradeManager.Instance.getRateOfFire ();
		}
		if (raiseTemperature && !coolingDown) {
			// Dividing by timeScale makes heating follow real time. For example, 1.15 × upgrade 1
			// with a 0.02 s step gives +0.023, so type 2 reaches its minTemp of 0.81 after about
			// 36 steps.
			gunTemperature += Time.deltaTime * (overheatingSpeed / Time.timeScale);
		}
		if(gunType<coolingSpeeds.Length){
			coolingSpeed=coolingSpeeds[gunType] /UpgradeManager.Instance.getRateOfFire();
		}
		// Passing the ceiling locks firing until the temperature reaches zero again.
		if (gunTemperature > maxTemp [gunType]) {
			gunTemperature = maxTemp [gunType];
			coolingDown = true;
		}
		if (gunTemperature > 0f) {
			if (!raiseTemperature) {
				// Cooling can push the value slightly below zero. The next call then resets it to
				// 0 and clears coolingDown.
				gunTemperature -= Time.deltaTime * (coolingSpeed / Time.timeScale);
			}
		} else {
			gunTemperature = 0f;
			coolingDown = false;
		}
	}
	private void DrawLaser (Vector3 start, Vector3 dir)
	{
		if (!lineRenderer) {
			return;
		}
		Vector3 end;
		Vector3 direction;
		RaycastHit hit;
		// The ray starts one unit below start and reaches 200 units. The beam ends at the hit, or
		// 200 × dir away on a miss.
		if (Physics.Raycast (start - Vector3.up, dir, out hit, 200f)) {
			end = hit.point;
			direction = end - start;
		} else {
			end = start + dir * 200f;
			direction = end - start;
		}
		// The beam widens from 0.1 at the muzzle to 0.35 at the far end.
		lineRenderer.SetWidth (0.1f, 0.35f);
		lineRenderer.SetPosition (0, start);
		lineRenderer.SetPosition (1, end);
		lineRenderer.enabled = true;
	}
	private void HideLaser ()
	{
		// An already hidden laser returns early. Otherwise both points collapse onto the gun so no
		// stale segment remains.
		if (!lineRenderer || !lineRenderer.enabled) {
			return;
		}
		lineRenderer.enabled = false;
		lineRenderer.SetPosition (0, transform.position);
		lineRenderer.SetPosition (1, transform.position);
	}
}

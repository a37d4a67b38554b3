/*
 * Free camera for photo mode. Each frame, Rotate turns the view toward a point near the player,
 * and Move shifts a wanted position from keyboard and gamepad input. Limit then recomputes
 * distance and height flags, which gate Move on the next frame. LateUpdate eases the real position
 * toward the wanted one. Screenshots are saved as numbered PNGs in the folder and under the name
 * PrepareFolder builds, and the counter is kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class PhotoModeCtrl : MonoBehaviour {
	private Camera myCam;
	private Transform target;
	private float minDist = 7f;
	private float maxDist = 100f;
	private float minHeight = 3f;
	private float lookSpeed = 2.56f;
	private float moveSpeed = 1.0f;
	private float smooth = 1.0f;
	private float smoothRotate = 2f;
	/// <summary>
	/// Squared distance, compared against squared minDist and maxDist.
	/// </summary>
	private float currDist;
	private float currHeight;
	private bool distLimit;
	private bool closeLimit;
	private bool heightLimit;
	private float rotationX;
	private float rotationY;
	private Vector3 wantedPos;
	private Quaternion wantedRot;
	private bool weAreInEditor;

	/// <summary>
	/// Sideways offset of the look point along the player's right axis, clamped to ±15; forwardAxis
	/// does the same along forward, clamped to ±10.
	/// </summary>
	private float sidewaysAxis;
	private string photoName = "PAKO2_"; 
	private int count = 1; // Start number on file naming
	private string kansio = "Screenshots";
	private string finalKansio = string.Empty;

	private float forwardAxis = 5.0f;

	private float currFov = 40.0f;
	private float wantedFov = 40.0f;
	private float minFov = 20.0f;
	private float maxFov = 60.0f;
	private float fovSpeed = 0.5f;


	/* Smooth follow */
	public float smoothTime = 0.2f;
	private Vector3 velocity = Vector3.zero;


	void Start () {
		myCam = GetComponent<Camera>();
		wantedPos = transform.localPosition;
		wantedRot = transform.rotation;
		gameObject.SendMessage("DisableMotionBlur");

		weAreInEditor = false;
	}


	void PrepareFolder() {
		if (PlayerPrefs.HasKey("ShotsTaken")) {
			// Numbering continues from the saved count, so new shots get fresh file names.
			count = PlayerPrefs.GetInt("ShotsTaken");
		}
		
		finalKansio = Application.dataPath + "/" + kansio;
		System.IO.Directory.CreateDirectory(finalKansio );

		string curMap = GameManager.Instance.getMapNickname(PlayerPrefs.GetString("CurrentLevel"));
		string selectedCar = UpgradeManager.Instance.getCarNickname(GameManager.Instance.getVehicle(0));

		// Spaces and the two-character sequence "/'" are stripped before the map name goes into
		// the file name.
		curMap = curMap.Replace(" ",string.Empty);
		curMap = curMap.Replace("/'",string.Empty);
		photoName = "PAKO2_" + curMap + "_" + selectedCar; 
	}


	void Update () {
		if (GameManager.Instance.getPlayerTransform() == null) { return; }

		if (target == null && GameManager.Instance != null) {
			target = GameManager.Instance.getPlayerTransform();
		}

		// Order matters: Limit measures the position Move just produced, so its flags apply to the
		// next frame's Move.
		Rotate();
		Move();
		Limit();

		if (weAreInEditor) {
			Screenshots();
		}
	}

	void Limit() {
		if (target != null) {
			currDist = (target.position - wantedPos).sqrMagnitude;
			currHeight = wantedPos.y - target.position.y;

			// With maxDist 100 the threshold is 10000; a point 120 units away gives 14400, which
			// sets distLimit.
			if (currDist > maxDist * maxDist) {
				distLimit = true;
			} else {
				distLimit = false;
			}

			if (currDist < minDist * minDist) {
				closeLimit = true;
			} else {
				closeLimit = false;
			}

			// Set when the camera target is less than 3 units above the player; this blocks only
			// downward movement.
			if (currHeight < minHeight) {
				heightLimit = true;
			} else {
				heightLimit = false;
			}
		}
	}

	void Rotate() { // Quaternion
		if (target == null) { return; }

		if (Input.GetKey(KeyCode.LeftArrow) || GamepadManager.Instance.getShootAimX(0) < -0.15f) {
			// Unscaled time keeps this working while the time scale is zero. At 9 units per
			// second, holding reaches the ±15 clamp in about 1.7 seconds.
			sidewaysAxis -= Time.unscaledDeltaTime * 9f;
		}
		if (Input.GetKey(KeyCode.RightArrow) || GamepadManager.Instance.getShootAimX(0) > 0.15f) {
			sidewaysAxis += Time.unscaledDeltaTime * 9f;
		}
		
		forwardAxis = Mathf.Clamp(forwardAxis, -10, 10);
		sidewaysAxis = Mathf.Clamp(sidewaysAxis, -15, 15);
		
		Vector3 lookPoint = target.position + (target.forward*forwardAxis) + (target.right*sidewaysAxis); // frwdaxis, sideaxis

		Quaternion wantRot = Quaternion.LookRotation(lookPoint - transform.position);
		// The Slerp factor is a fraction of the remaining angle: at 60 fps, 2.56/60 ≈ 0.043 per
		// frame, so turning eases out.
		transform.rotation = Quaternion.Slerp(transform.rotation, wantRot, lookSpeed * Time.unscaledDeltaTime);
	}


	/// <summary>
	/// Left widens and right narrows the view by 0.5 degrees per call, clamped to 20–60, and
	/// currFov lerps toward that value.
	/// </summary>
	void Fov() {
		if (Input.GetKey(KeyCode.LeftArrow) || GamepadManager.Instance.getShootAimX(0) < -0.15f) {
			wantedFov += fovSpeed;
		}
		if (Input.GetKey(KeyCode.RightArrow) || GamepadManager.Instance.getShootAimX(0) > 0.15f) {
			wantedFov -= fovSpeed;
		}
		wantedFov = Mathf.Clamp(wantedFov, minFov, maxFov);
		currFov = Mathf.Lerp(currFov, wantedFov, Time.unscaledDeltaTime*smooth);
		myCam.fieldOfView = currFov;
	}

	bool obstacleBeneath() {
		bool result = false;
		Vector3 fwd = transform.TransformDirection(-Vector3.up);
		// True when anything lies within 5 units along the camera's local down direction.
		if (Physics.Raycast(transform.position, fwd, 5)) {
			result = true;
		}
		return result;
	}


	void Move() {
		if (!distLimit) {
			// Backward and upward moves stop once distLimit is set; forward stops under
			// closeLimit, and sideways movement at the end is never limited.
			wantedPos -= (transform.forward* moveSpeed * GamepadManager.Instance.BrakeReverse());
			if (Input.GetKey(KeyCode.UpArrow) || GamepadManager.Instance.getShootAimY(0) > 0.15f) {
				wantedPos += Vector3.up* moveSpeed;
			}
		}
		if (!closeLimit) {
			wantedPos += (transform.forward* moveSpeed * GamepadManager.Instance.Accelerate());
		}
		// Descending needs both clear space below and enough height above the player.
		if (!obstacleBeneath() && !heightLimit) {
			if (Input.GetKey(KeyCode.DownArrow) || GamepadManager.Instance.getShootAimY(0) < -0.15f) {
				wantedPos -= Vector3.up* moveSpeed;
			}
		}
		wantedPos += ( transform.right* moveSpeed * GamepadManager.Instance.Steering());
	}

	void Screenshots() {
		// The takingPhoto check keeps a second capture from starting while one is running.
		if (!GameManager.Instance.takingPhoto() && GamepadManager.Instance.Confirm()) {
			StartCoroutine("TakePhoto");
		}
	}

	IEnumerator TakePhoto() {
		GameManager.Instance.TakePhoto(true);
		if (SoundManager.Instance != null) {
			SoundManager.Instance.TakePhoto();
		}
		// Waits are in real time through Odotus, so they finish even while the game time scale is
		// zero.
		yield return StartCoroutine(Odotus(0.08f));
		string nimiparse = finalKansio + "/" + photoName + "_" +count + ".png";

		MyDebug.Log("<color=#3333FF>Attempting to save screenshot: </color>"+finalKansio);
		// A super-size factor of 1 captures at native resolution.
		Application.CaptureScreenshot(nimiparse,1);
		count++;
		// Stores the next number to use, not the count just saved.
		PlayerPrefs.SetInt("ShotsTaken",count);
		yield return StartCoroutine(Odotus(0.04f));
		GameManager.Instance.TakePhoto(false);
	}

	public IEnumerator Odotus(float time) {
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}

	void LateUpdate () {
		// With smooth 1 the camera covers a deltaTime fraction of the gap each frame; wantedPos
		// started from localPosition, so both are in the same space.
		transform.localPosition = Vector3.Lerp(transform.localPosition, wantedPos, Time.unscaledDeltaTime*smooth);
	}

	public void AddFog() {
		// The component is added only if absent, then configured either way.
		if (GetComponent<Kino.Fog>() == null) { 
			gameObject.AddComponent<Kino.Fog>(); 
		}
		Kino.Fog fog = GetComponent<Kino.Fog>();
		fog.enabled = false;
		fog.fogShader = Shader.Find("Hidden/Kino/Fog");
		fog.startDistance = 1800f;
		fog.useRadialDistance = false;
		fog.fadeToSkybox = false;
		fog.enabled = true;
	}
}

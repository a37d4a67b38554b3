/*
 * A free-fly camera. W/S, A/D and R/F add moveSpeed per frame to a target position along the
 * object's own forward, right and up axes, and LateUpdate eases the local position toward that
 * target. Keys 1 to 4 save a screenshot at that size multiplier.
 */
using UnityEngine;

public class FlyThrough : MonoBehaviour 
{
	private float rotationX = 0.0f;
	private float rotationY = 0.0f;

	private Vector3 wantedPos;
	private Quaternion wantedRot;
	public float lookSpeed = 4f;
	public float moveSpeed = 1f;
	public float smooth = 1f;
	public float smoothRotate = 2f;
	
	private string photoName = "Screenshot_";
	private int count = 1;

	void Start () 
	{
		// The target starts at the current position, so the camera does not drift on the first
		// frame.
		wantedPos = transform.localPosition;
		wantedRot = transform.rotation;
	}
	
	void Update ()
	{
		Move ();
		Screenshots ();
	}

	void Rotate ()
	{
		rotationX += Input.GetAxis("Horizontal") * lookSpeed; 
		rotationY += Input.GetAxis("Vertical") * lookSpeed; 
		// Pitch is clamped to ±90 degrees so the view cannot flip over the vertical.
		rotationY = Mathf.Clamp (rotationY, -90, 90); 
		 
		wantedRot = Quaternion.AngleAxis(rotationX, Vector3.up);
		// Yaw is applied around world up first, then pitch around the left axis of the yawed
		// frame.
		wantedRot *= Quaternion.AngleAxis(rotationY, Vector3.left);
	}

	void Move ()
	{
		// Steps are added once per frame without deltaTime, so movement speed follows the frame
		// rate.
		if (Input.GetKey("w"))
			wantedPos += transform.forward * moveSpeed;
		if (Input.GetKey("s"))
			wantedPos -= transform.forward * moveSpeed;
		if (Input.GetKey("a"))
			wantedPos -= transform.right * moveSpeed;
		if (Input.GetKey("d"))
			wantedPos += transform.right * moveSpeed;
		if (Input.GetKey("r"))
			wantedPos += transform.up * moveSpeed;
		if (Input.GetKey("f"))
			wantedPos -= transform.up * moveSpeed;
	}

	void Screenshots ()
	{
		if (Input.GetKeyDown("1")) 
		{
			// The running count plus Time.time keep file names distinct. The second argument
			// multiplies the capture resolution.
			Application.CaptureScreenshot (photoName + count + "_" + Time.time + ".png", 1);
			count++;
		}
		if (Input.GetKeyDown("2")) 
		{
			Application.CaptureScreenshot (photoName + count + "_" + Time.time + ".png", 2);
			count++;
		}
		if (Input.GetKeyDown("3")) 
		{
			Application.CaptureScreenshot (photoName + count + "_" + Time.time + ".png", 3);
			count++;
		}
		if (Input.GetKeyDown("4")) 
		{
			Application.CaptureScreenshot (photoName + count + "_" + Time.time + ".png", 4);
			count++;
		}
	}

	void LateUpdate ()
	{
		// Moves a deltaTime*smooth fraction of the remaining gap. With smooth 1 at 60 fps, that is
		// about 1/60 per frame.
		transform.localPosition = Vector3.Lerp (transform.localPosition, wantedPos, Time.deltaTime * smooth);
	}
}

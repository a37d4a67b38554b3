using UnityEngine;

/// <summary>
/// Sits on a WheelCollider. While the wheel touches ground and slides sideways faster than
/// skidSpeed (or a skid is forced), it lays skid mark strips from SkidPooler behind the wheel, with
/// sand, or snow on slippery ground, when off the road. TireSmoke puffs smoke from the rear wheels.
/// </summary>
public class SkidmarkerCS : MonoBehaviour
{
	public float skidSpeed = 4f;
	public float markWidth = 0.35f;
	public float markStep = 0.4f;
	public float smokeRate = 0.08f;
	WheelCollider wheel;
	bool rearWheel;
	bool forced;
	bool skidding;
	Vector3 lastWheelPos;
	Vector3 lastMarkPos;
	float nextSmoke;
	int[] triangles = { 0, 2, 1, 1, 2, 3 };

	void Start()
	{
		wheel = GetComponent<WheelCollider>();
		lastWheelPos = transform.position;
	}

	public void SetAsRearWheel(bool rear)
	{
		rearWheel = rear;
	}

	public void DisableMe()
	{
		enabled = false;
	}

	public void ForceSkid(bool force)
	{
		forced = force;
	}

	public void TireSmoke()
	{
		WheelHit hit;
		if(!enabled || !rearWheel || Time.time < nextSmoke || SkidPooler.current == null || wheel == null || !wheel.GetGroundHit(out hit))
		{
			return;
		}
		nextSmoke = Time.time + smokeRate;
		Spawn(SkidPooler.current.GetPooledTireSmoke(), hit.point);
	}

	void FixedUpdate()
	{
		if(Time.deltaTime <= 0f)
		{
			return;
		}
		// The wheel's own sideways speed tells a slide, whatever the car's grip settings are.
		Vector3 wheelVel = (transform.position - lastWheelPos) / Time.deltaTime;
		lastWheelPos = transform.position;
		WheelHit hit;
		if(wheel == null || SkidPooler.current == null || !wheel.GetGroundHit(out hit)
			|| (!forced && Mathf.Abs(Vector3.Dot(wheelVel, transform.right)) < skidSpeed))
		{
			skidding = false;
			return;
		}
		Vector3 point = hit.point + hit.normal * 0.02f;
		if(!skidding)
		{
			skidding = true;
			lastMarkPos = point;
			return;
		}
		if((point - lastMarkPos).magnitude < markStep)
		{
			return;
		}
		LayMark(lastMarkPos, point, hit.normal);
		lastMarkPos = point;
		if(hit.collider != null && hit.collider.gameObject.tag != "Ground")
		{
			Spawn(hit.collider.gameObject.tag == "Slippery" ? SkidPooler.current.GetPooledSnow() : SkidPooler.current.GetPooledSand(), point);
		}
	}

	void LayMark(Vector3 from, Vector3 to, Vector3 normal)
	{
		GameObject mark = SkidPooler.current.GetPooledObject();
		if(mark == null)
		{
			return;
		}
		Vector3 side = Vector3.Cross(normal, to - from).normalized * markWidth * 0.5f;
		MeshFilter filter = mark.GetComponent<MeshFilter>();
		if(filter.mesh == null)
		{
			filter.mesh = new Mesh();
		}
		// The strip is built in world space, so the mark object itself stays at the origin. Every
		// strip has four corners, so the triangles of a reused mesh stay valid.
		filter.mesh.vertices = new Vector3[] { from - side, from + side, to - side, to + side };
		filter.mesh.triangles = triangles;
		mark.transform.position = Vector3.zero;
		mark.transform.rotation = Quaternion.identity;
		mark.SetActive(true);
	}

	void Spawn(GameObject obj, Vector3 pos)
	{
		if(obj != null)
		{
			obj.transform.position = pos;
			obj.SetActive(true);
		}
	}
}

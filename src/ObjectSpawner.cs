using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
	public float spawnDelay = 1.05f;
	public float maxX = 100f;
	public float minX = -100f;
	public float maxY = 100f;
	public float minY = 100f;
	public float maxZ = 100f;
	public float minZ = -100f;
	// Use this for initialization
	void Start()
	{
		// The first spawn waits one delay, then repeats at that interval.
		InvokeRepeating("Spawn", spawnDelay, spawnDelay);
	}

	/// <summary>
	/// Sets the horizontal area only; the height range stays as it was.
	/// </summary>
	public void Borders(float top, float right, float bottom, float left)
	{
		maxZ = top;
		maxX = right;
		minZ = bottom;
		minX = left;
	}

	void Spawn()
	{
		GameObject obj = ObjectPooler.current.GetPooledObject();
		if (obj == null)
		{
			return;
		}

		obj.transform.position = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(minZ, maxZ));

		RaycastHit hit;
		// Casts down up to 1000 units to drop the object onto the ground below.
		if (Physics.Raycast(obj.transform.position, -Vector3.up, out hit, 1000f))
		{
			Debug.Log("align " + obj.name);

			// Raised by half the collider height so it rests on the surface instead of sinking
			// into it; this requires a Collider, whose bounds are empty while the object is inactive.
			obj.SetActive(true);
			obj.transform.position = hit.point + Vector3.up * obj.GetComponent < Collider > ().bounds.extents.y;
		}

		obj.SetActive(true);
	}
}

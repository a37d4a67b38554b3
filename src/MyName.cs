/*
 * On Start, a myName of two or more characters becomes the GameObject's name. Otherwise, myName
 * takes the name of the first collider within 25 units if that collider is untagged, and the
 * object keeps its own name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyName : MonoBehaviour
{
	public string myName = string.Empty;
	bool setManually = true;
	// Use this for initialization
	void Start () {
		 
		if (myName == null || myName.Length < 2)
		{
			setManually = false;
		}
		
		if (setManually)
		{
			gameObject.name = myName;
		}
		else
		{
			SeekSurroundings (transform.position, 25f);
		}
	}

	public string getMyName()
	{
		return myName;
	}

	void SeekSurroundings(Vector3 center, float radius)
	{
		Collider[] hitColliders = Physics.OverlapSphere(center, radius);

		if (hitColliders.Length > 0 && hitColliders [0].gameObject.tag == "Untagged") {
			myName = hitColliders [0].gameObject.name;
		}
	}
}

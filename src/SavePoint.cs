/*
 * Hides its renderer. The first time a player enters while Tutoriaali.Instance exists, it copies
 * its position and rotation to respawn and destroys itself.
 */
using UnityEngine;

public class SavePoint : MonoBehaviour
{
	public Transform respawn;
	bool triggered;

	void Awake ()
	{
		if(GetComponent<Renderer>()!=null)
			GetComponent<Renderer>().enabled = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(!respawn || triggered || Tutoriaali.Instance==null)return;
		if(other.transform.root.gameObject.tag == "Player" 
		   || other.gameObject.tag == "Player"
		   )
		{
			triggered = true;
			respawn.position = transform.position;
			respawn.rotation = transform.rotation;
			Destroy(gameObject);
		}
	}
}

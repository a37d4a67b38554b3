using UnityEngine;

/// <summary>
/// Tells whether this object's renderer is seen by a camera. With removeNotVisible (wrecks and
/// loose parts) the object is switched off once it has gone out of sight.
/// </summary>
public class CurrentVisibility : MonoBehaviour
{
	public bool isVisible;
	public bool removeNotVisible;

	void OnBecameVisible()
	{
		isVisible = true;
	}

	void OnBecameInvisible()
	{
		isVisible = false;
		if(removeNotVisible)
		{
			gameObject.SetActive(false);
		}
	}
}

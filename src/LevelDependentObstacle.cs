/*
 * Shows or hides an obstacle's collider, renderer and navmesh carving according to a game
 * condition. Start sets the initial state, opposite to the final one, then polls once a second.
 * When the condition holds, the obstacle switches state and this component removes itself.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
[RequireComponent (typeof (Renderer))]
[RequireComponent (typeof (UnityEngine.AI.NavMeshObstacle))]
public class LevelDependentObstacle : MonoBehaviour {
	public bool dependsOnWave=true;
	public bool allBagsCollected;

	public int minimumLevel = 2;

	public bool remove;
	public GameObject exploPrefab;

	Collider colli;
	Renderer rendi;
	UnityEngine.AI.NavMeshObstacle navObstacle;

	public int debugTempCWave;
	public float debugTempMultiplier;

	void Start () {
		if (GetComponent<Collider>() != null) {
			colli=GetComponent<Collider>();
		}
		if (GetComponent<Renderer>() != null) {
			rendi=GetComponent<Renderer>();
		}
		if (GetComponent<UnityEngine.AI.NavMeshObstacle>() != null) {
			navObstacle = GetComponent<UnityEngine.AI.NavMeshObstacle>();
			navObstacle.carving=true;
		}
		if (!remove) {
			Disable();
		} else {
			Enable();
		}
		InvokeRepeating("MyUpdate",1,1);
	}

	void MyUpdate(){
		debugTempCWave = GameManager.Instance.currentWave;
		debugTempMultiplier = GameManager.Instance.getMultiplier();

		// The bag condition takes precedence and returns, so wave and multiplier are not checked
		// when it is set.
		if (allBagsCollected) {
			if (GameManager.Instance.AllBagsCollected ()) {
				if (remove) {
					Disable ();
				} else {
					Enable ();
				}
				Destroy ();
			}
			return;
		}

		if (dependsOnWave) {
			// Wave is compared against minimumLevel+1, so the default 2 triggers on wave 3; the
			// multiplier branch compares against minimumLevel itself.
			if (GameManager.Instance.currentWave >= (minimumLevel+1)) {
				if (remove) {
					Disable ();
				} else {
					Enable ();
				}
				Destroy ();
			}
		} else {
			
			if (GameManager.Instance.getMultiplier() >= minimumLevel) {
				if (remove) {
					Disable ();
				} else {
					Enable ();
				}
				Destroy ();
			}
		}
	}

	void Disable(){
		// Only a removal explodes; the starting hide of an obstacle that will appear does not.
		if (exploPrefab && remove) {
			Instantiate(exploPrefab,transform.position,Quaternion.identity);
		}
		if (colli) {
			colli.enabled = false;
		}
		if (rendi) {
			rendi.enabled=false;
		}
		if (navObstacle) {
			navObstacle.enabled=false;
		}
	}

	void Enable(){
		if (colli) {
			colli.enabled = true;
		}
		if (rendi) {
			rendi.enabled=true;
		}
		if (navObstacle) {
			navObstacle.enabled=true;
		}
	}

	/// <summary>
	/// Cancels polling and destroys only this component, leaving the obstacle in its final state.
	/// </summary>
	void Destroy(){
		CancelInvoke ();
		Destroy (this);
	}
}

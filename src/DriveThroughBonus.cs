/*
 * A breakable object that pays out pooled money. Bullet hits, and after ignition a periodic bleed,
 * lower hp through GotHit, which lights a warning and explodes the object once hp falls below
 * zero. Fast impacts run one collision response chosen by collisionType, and a Player entering the
 * trigger explodes it directly. While on screen, its highlight renderers pulse in colour.
 */
using UnityEngine;

public class DriveThroughBonus : MonoBehaviour {
	
	public enum CollisionType{Destroy, DelayedDestroy, Break}
	public CollisionType collisionType = CollisionType.Destroy;
	
	private GameObject warning;
	public GameObject warningPrefab;
	public GameObject exploPrefab;
	
	private Color[] origCols;
	public Renderer[] highlightTargets;
	
	public int value = 1;
	public float spawnArea = 3.0f;
	public float exploForce = 3500.0f;
	public float upForce = 150.0f;
	public int hp = 5;
	public float minMagnitude = 20.0f;
	
	public Color highlitColor = Color.red;
	private Color lerpedColor = Color.yellow;
	private float duration = 0.4f;
	
	private bool colorsRestored = true;
	private bool isVisible = false;
	private bool ignitionDone = false;
	private bool collided = false;
	private bool broken = false;
	private bool delayed = false;
	private bool exploded = false;
	
	private float brokenTime = 0;
	public float bleedCycle = 1.0f;
	private float nextActionTime = 0;
	private float breakCycle = 2;
	
	public Rigidbody rb;
	public Collider colli;
	public AudioClip myAudio;

	// Use this for initialization
	void Start () {
		
		if(rb == null)
			rb = GetComponent<Rigidbody>();
		if(colli == null)
			colli = GetComponent<Collider>();
		
		CollectColors();
	}
	
	void CollectColors() {
		// origCols is indexed in step with highlightTargets; renderers without a _Color property
		// keep a default entry that RestoreColors never writes back.
		origCols = new Color[highlightTargets.Length];
		int i = 0;
		foreach(Renderer rend in highlightTargets) {
			if(rend.material.HasProperty("_Color")) {
				origCols[i] = rend.material.color;
			}
			i++;
		}
	}
	
	void RestoreColors() {
		int i = 0;
		foreach(Renderer rend in highlightTargets) {
			if(rend.material.HasProperty("_Color")) {
				rend.material.color = origCols[i];
			}
			i++;
		}
		colorsRestored = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(exploded)
			return;
		
		if(highlightTargets.Length > 0)
			ColorizeSign();
		
		if(ignitionDone)
			Bleed();
	}
	
	void Bleed() {
		
		// After ignition, each bleedCycle costs one hp: with hp 5 and a 1 s cycle, hp drops to -1
		// and explodes after about six ticks.
		if(Time.time > nextActionTime) {
			nextActionTime = Time.time + bleedCycle;
			GotHit(1);	
		}
	}
	
	void ColorizeSign() {
		
		if(isVisible) {
			colorsRestored = false;
			// PingPong with duration 0.4 keeps the lerp factor between 0 and 0.4, so the colour
			// gets only 40% of the way to highlitColor.
			lerpedColor = Color.Lerp(Color.white, highlitColor, Mathf.PingPong(Time.time, duration));
			foreach(Renderer rend in highlightTargets) {
				rend.material.color = lerpedColor;
			}
				
		} else {
			RestoreColors();
		}
	}
	
	void Ignition () {
		if(ignitionDone)
			return;
		
		if(warningPrefab) {
			// ignitionDone is set only when a warning prefab exists, so without one Bleed never
			// runs.
			ignitionDone = true;
			warning = Instantiate(warningPrefab, transform.position, Quaternion.identity);
			warning.transform.parent = transform;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		
		//hit by bullet;
		if(collision.transform.root.gameObject.layer == 13)
			GotHit(1);
		
		// hit by car
		if(collision.relativeVelocity.magnitude >= minMagnitude)
			MyCollision();
	}
	
	void GotHit(int damage) {
		
		hp -= damage;
		Ignition();
		
		if(hp < 0)
			Explode();
	}
	
	void MyCollision() {
		
		if(collided)
			return;
		// Only the first impact fast enough to count gets a collision response.
		collided = true;
		
		switch (collisionType) {
		case CollisionType.Destroy:
			Explode();
			break;
		case CollisionType.DelayedDestroy:
			DelayedExplode();
			break;
		case CollisionType.Break:
			Break();
			break;
		}
	}
	
	void Explode() {
		// Money is paid only on the first call; later calls can still rerun the physics once
		// brokenTime has passed.
		if(!exploded)
			GiveMoney();
		
		exploded = true;
			
		// brokenTime limits the effect and physics to once per 2 s breakCycle, a timer shared with
		// Break.
		if(Time.time < brokenTime)
			return;

		brokenTime = Time.time + breakCycle;
		
		if(exploPrefab)
			Instantiate(exploPrefab, transform.position, Quaternion.identity);
		
		rb.isKinematic = false;
		rb.useGravity = true;
	
		rb.AddForce(Vector3.up * upForce / 10.0f, ForceMode.VelocityChange);
		rb.AddTorque(Vector3.right * Random.Range(-5, 6), ForceMode.VelocityChange);
		rb.AddTorque(Vector3.forward * Random.Range(-2, 3), ForceMode.VelocityChange);
		
		colli.isTrigger = false;
		
		if(GameManager.Instance.currentMoney >= 100)
			GameManager.Instance.AlertCops();
		
		// The Break type is not deactivated here, so its body stays in the scene under physics.
		switch (collisionType) {
		case CollisionType.Destroy:
			gameObject.SetActive(false);
			break;
		case CollisionType.DelayedDestroy:
			gameObject.SetActive(false);
			break;
		}
	}
	
	void DelayedExplode() {
		if(delayed)
			return;
		
		delayed = true;
		
		//turn on movement physics
		if(myAudio)
			SoundManager.Instance.PlaySingle(myAudio);
		
		rb.isKinematic = false;
		rb.useGravity = true;
		// With upForce 150 this is an upward impulse of 100, against a velocity change of 15 in
		// Explode and an impulse of 150 in Break.
		rb.AddForce(Vector3.up * upForce / 3.0f * 2.0f, ForceMode.Impulse);
		rb.AddTorque(Vector3.right * 5.0f, ForceMode.Impulse);
		
		colli.isTrigger = false;
		
		// Igniting here starts the bleed, so a delayed destroy ends in an explosion through
		// GotHit.
		Ignition();
	}
	
	void Break() {
		
		if(Time.time < brokenTime)
			return;
		
		brokenTime = Time.time + breakCycle;
		
		if(myAudio)
			SoundManager.Instance.PlaySingle(myAudio);
		
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.AddForce(Vector3.up * upForce, ForceMode.Impulse);
		rb.AddTorque(Vector3.right * 5, ForceMode.Impulse);
		
		colli.isTrigger = false;
		
		if(exploPrefab)
			Instantiate(exploPrefab, transform.position, Quaternion.identity);
		
	}
	
	void OnTriggerEnter (Collider other) {
		if(other.transform.root.gameObject.tag == "Player")
			Explode();
	}
	
	void GiveMoney() {
		
		if(!ScorePooler.current)
			return;
		
		for(int i = 0; i < value; i++) {
			GameObject moneyObject = ScorePooler.current.GetMoney(1);
			if(moneyObject == null)
				continue;
			
			// Each coin lands at a random point in a horizontal square of half-width spawnArea
			// around this object.
			moneyObject.transform.position =  transform.position
				+ Random.Range(-spawnArea, spawnArea) * Vector3.right
					+ Random.Range(-spawnArea, spawnArea) * Vector3.forward;
			moneyObject.SetActive(true);
			
			Rigidbody moneyBody = moneyObject.GetComponent<Rigidbody>();
			if(moneyBody != null) {
				// The blast centre is half a unit below this object, so the coins are thrown up
				// and outward.
				moneyBody.AddExplosionForce(exploForce, transform.position-Vector3.up*0.5f, spawnArea, 3.0f);
			}
		}
	}
	
	void OnBecameVisible() {
		isVisible = true;
	}
	
	void OnBecameInvisible() {
		isVisible = false;
	}
}

/*
 * Moves a character on foot toward a target transform, back to where it was enabled, or away while
 * fleeing. FixedUpdate eases its facing toward the goal, ray-probes the front diagonals, and steps
 * it with Rigidbody.MovePosition. GetInTheCar, Flee and GetBack only set the target and the flags
 * that FixedUpdate reads. Reaching a target runs GotInTheCar, which sends "Pick" to myMaster and
 * disables the object; Update also disables it after long falls or 3.6 seconds of fleeing.
 */
using UnityEngine;

public class Robber : MonoBehaviour 
{
	public string idleAnim = "driver_idle";
	public string runAnim = "driver_run";
	public string walkAnim = "driver_walk";
	public LayerMask layerMask;
	public LayerMask rayMask;
	public AudioClip gotInCarSFX;
	private Vector3 targetPos = Vector3.zero;
	private Vector3 startPos = Vector3.zero;
	public Animation anim;
	private bool moving;
	public bool gotInTheCar;
	private Transform target;
	private Quaternion startRot;
	public Rigidbody rb;
	/// <summary>
	/// OnEnable replaces this with 22, or 32 when GameManager reports extra reach above 5; speed
	/// eases toward it while running.
	/// </summary>
	private float initSpeed = 18f;
	private float speed = 1f;
	private float walkSpeed = 4.7f;
	/// <summary>
	/// Seconds between obstacle probes; twice this is how long steering pauses after an avoidance
	/// turn.
	/// </summary>
	private float avoidanceRate = 0.07f;
	[SerializeField]public Transform myMaster;
	
	public ParticleSystem particles;
	private bool reachDestination;
	private float fallTime;
	private float prevYPos;
	private float fleeTime;
	
	/// <summary>
	/// Each probe uses the next entry, so consecutive probes reach different distances; index wraps
	/// after 4, so each array needs five entries.
	/// </summary>
	private float[] rayLengthLeft = new float[] { 1.6f, 9f, 5f, 7f, 3f };
	private float[] rayLengthRight = new float[] { 1.5f, 7f, 9f, 5f, 2f };
	private float lastAvoidance;
	private int index;
	private float rayAngle = 0.7f;
	private bool left, right;
	private float avoidDelay;
	
	// INDEPENDENT MODE (brainless)
	private bool fleeing;
	public bool independent;
	
	private string[] speechBubble =
	{
		"YOU FOUND ME.\nTAKE ME OUT OF THE CITY.",
		"IT'S DONE. JOHN IS DEAD.",
		"WHAT TOOK YOU SO LONG?",
		"WHO ARE YOU?\nWHERE'S MY REGULAR DRIVER?",
		"NO TIME TO EXPLAIN,\nJUST DRIVE!",
		"YOU. I KNEW WE WOULD\nMEET ONCE MORE.",
	};

	// INIT
	void OnEnable()
	{
		if(!fleeing)
		{
			moving = false;
		}
		
		if(GameManager.Instance!=null && GameManager.Instance.getExtraReach() > 5)
		{
			initSpeed = 32f;
		}
		else initSpeed = 22f;
		
		anim[runAnim].speed = Random.Range(1f, 1.99f);
		
		// The return point is where the object stands each time it is enabled, not where it was
		// first placed.
		startPos = transform.position;
		startRot = transform.rotation;
	}
	
	public void SetMaster(Transform setMe)
	{
		myMaster = setMe;
	}
	
	void Start () 
	{
		speed = 1f;
		if(rb==null)rb = GetComponent<Rigidbody>();
		if(anim==null)Debug.Log("ANIMATION MISSING");
		anim.Play(idleAnim);
	}
	
	void Update () 
	{
		// LOST AND FALLING?
		if(transform.position.y < -200f)
		{
			// Fall time builds only while below -200 and still dropping; past 5 seconds the
			// master's heist is cancelled and the object disabled.
			if(transform.position.y < prevYPos)
			{
				MyDebug.Log("robber freefalling at point: "+transform.position);
				fallTime += Time.deltaTime;
				if(fallTime > 5f)
				{
					if(myMaster!=null)
					{
						myMaster.gameObject.GetComponent<MoneyBag>().CancelHeist();
					}
					gameObject.SetActive(false);
				}
			}
		}
		prevYPos = transform.position.y;
		
		// COUNT FLEEING TIME
		if(fleeing)
		{
			fleeTime += Time.deltaTime;
		}
		else
		{
			fleeTime = 0f;
		}
		
		// NO TIME FOR GLITCH BUSINESS
		if(fleeTime > 3.6f)
		{
			// A flee with no escape zone runs ahead indefinitely, so this cap ends any flee after
			// 3.6 seconds.
			Deactivate();
		}
	}
	
	void FixedUpdate () 
	{
		// NOT ALLOWED TO MOVE
		if(!moving || !anim || reachDestination)return;
		
		// GAME OVER?
		if(GameManager.Instance.isGameOver())
		{
			anim.CrossFade(idleAnim, 0.2f);
			speed = 0f;
			return;
		}
		
		// LOCATE TARGET
		if(target != null)
		{
			// GOT THE BUCKS; LOAD THE CAR AND TAKE OFF!
			targetPos = target.position;
		}
		else
		{
			// RUN BACK NOW!
			targetPos = startPos;
		}
		
		// IDLY RUNNING INTO THE DISTANCE
		if(fleeing && target==null)
		{
			// This point is recomputed each step and stays about 5 units ahead, so the arrival
			// test below never passes for it.
			targetPos = transform.position + transform.forward * 5f; 
		}
		
		// NORMALIZE HEIGHT
		targetPos.y = transform.position.y;
		
		// SMOOTH TARGETING
		if(Time.time > avoidDelay)
		{
			Vector3 tempTarget = targetPos - transform.position;
			Quaternion tempRot = Quaternion.LookRotation(tempTarget.normalized, Vector3.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, tempRot, Time.deltaTime * 8f);
		}
		
		// AVOID OBSTACLES
		AvoidObstacles();
		
		// ANIMATIONS AND SPEEDS
		if(target || fleeing)
		{
			speed = Mathf.Lerp(speed, initSpeed, Time.deltaTime * 3f);
			// RUNNING WHEN REACHING DESTINATION
			anim.CrossFade(runAnim, 0.2f);
		}
		else
		{
			// WALKING BACK TO BASE
			speed = walkSpeed;
			anim.CrossFade(walkAnim, 0.2f);
		}
		
		// MOVE FORWARD
		rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speed);
		
		
		// ARRIVING TO TARGET?
		if(!fleeing)
		{
			// A squared distance below 3 means within about 1.73 units; reachDestination then
			// halts FixedUpdate until GetInTheCar, GetBack or Flee clears it.
			if((targetPos - transform.position).sqrMagnitude < 3f)
			{
				// DO ONCE
				reachDestination = true;
				if(target != null)
				{
					// GOT THE MONEY BAG
					GotInTheCar();
				}
				else
				{
					// BACK TO STARTING POINT
					StopRightThere();
				}
			}
		}
		// IDLE: FLEEING GOT TO DISTANCED POINT
		else if((targetPos - transform.position).sqrMagnitude < 3f)
		{
			StopRightThere();
		}
	}

	void AvoidObstacles()
	{
		Vector3 leftR		= transform.forward - transform.right * rayAngle;
		Vector3 rightR		= transform.forward + transform.right * rayAngle;
		Vector3 startPoint 	= transform.position + Vector3.up;
		// Probes run at most once per avoidanceRate, from one unit above the feet, along the
		// forward-left and forward-right diagonals.
		if(Time.time > avoidanceRate + lastAvoidance)
		{
			if(index > 4)
			{
				index = 0;	
			}
			RaycastHit hit;
			left = right = false;
			if(Physics.Raycast(startPoint, transform.forward - transform.right*rayAngle, out hit, rayLengthLeft[index], rayMask))
			{
				left = true;
			}
			
			if(Physics.Raycast(startPoint, transform.forward + transform.right*rayAngle, out hit, rayLengthRight[index], rayMask))
			{
				right = true;
			}
			
			index++;
			
			// Only a one-sided hit turns the body: 45 degrees right for a left hit and 43 left for
			// a right hit; hits on both sides or none leave steering alone.
			if(left && !right && Time.time > avoidDelay)
			{
				avoidDelay = Time.time + avoidanceRate + avoidanceRate;
				transform.Rotate(Vector3.up * 45);
			}
			else if(right && !left && Time.time > avoidDelay)
			{
				avoidDelay = Time.time + avoidanceRate + avoidanceRate;
				transform.Rotate(-Vector3.up * 43);
			}
			
			lastAvoidance = Time.time;
		}
	}
	
	// GOT BACK TO STARTING POINT
	public void StopRightThere()
	{
		moving = false;
		transform.rotation = startRot;
		anim.CrossFade(idleAnim, 0.2f);
	}

	public void GetInTheCar(GameObject player)
	{
		// ALREADY HAS A TARGET
		if(moving && target != null)return;
		
		// NO LONGER FLEEING IF WAS FLEEING
		fleeing = false;
		
		// Reached only when not already moving toward a target; an existing target is kept, and
		// the player is used only when none is set.
		if(!target)target = player.transform;
		moving = true;
		reachDestination = false;
		
		// VISUAL EFFECT
		if(particles!=null)particles.Emit(Random.Range(1,3));
	}
	
	// RETURN TO STARTING POINT BASE
	public void GetBack()
	{
		// Clearing the target makes FixedUpdate walk back to startPos at walkSpeed, as long as
		// moving is still set.
		target = null;
		reachDestination = false;
		fleeing = false;
	}

	void GotInTheCar()
	{
		gotInTheCar = true;
		fleeing = false;
		if(gotInCarSFX!=null)SoundManager.Instance.PlaySingle(gotInCarSFX);
		
		if(myMaster!=null)
			myMaster.SendMessage("Pick");
		
		target.gameObject.SendMessage("JustParticles", SendMessageOptions.DontRequireReceiver);
		
		// The rest of this call still runs after the object is disabled, so the upgrade check and
		// the independent-mode shout happen while it is inactive.
		gameObject.SetActive(false);
		
		// CHECK UPGRADE FOR BONUS HP
		if(UpgradeManager.Instance.isItemActive(18))
		{
			GameManager.Instance.setHealthBonus(true);
		}
		
		if(independent)
		{
			ChallengeManager.Instance.Shout(RandomSpeech());
			SoundManager.Instance.GetawaySpeech(0);
			GameManager.Instance.SecretFound();
		}
	}

	public void Flee(GameObject player)
	{
		fleeing = true;
		// Searches a 60-unit sphere, triggers included; the last RobberEscapeZone collider found
		// becomes the target, and if there is none the previous target stays.
		Collider[] colliders = Physics.OverlapSphere(transform.position, 60f, layerMask, QueryTriggerInteraction.Collide);
		for(int i = 0; i < colliders.Length; i++)
		{
			if(colliders[i].gameObject.tag == "RobberEscapeZone")
			{
				target = colliders[i].transform;
			}
		}
		
		moving = true;
		reachDestination = false;
	}

	private string RandomSpeech()
	{
		string s = "THANKS!";
		if(speechBubble.Length > 0)
		{
			s = speechBubble[Random.Range(0, speechBubble.Length)];
		}
		
		return s;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// FOLLOWER BASED ON TRIGGER
		if(!independent)return;
		
		// Independent robbers follow the player while its root is inside this trigger and head
		// back once it leaves.
		if(other.transform.root.gameObject.tag == "Player"){
			GetInTheCar(other.transform.root.gameObject);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		// FOLLOWER BASED ON TRIGGER
		if(!independent)return;
		
		if(other.transform.root.gameObject.tag == "Player"){
			GetBack();
		}
	}
	
	void OnBecameInvisible()
	{
		if(fleeing)
			Deactivate();
	}
	
	private void Deactivate()
	{
		fleeing = false;
		fleeTime = 0f;
		gameObject.SetActive(false);
	}
}

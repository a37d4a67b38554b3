/*
 * Flies this object after a master transform, picks random nearby targets, turns toward them with
 * jittered aim and fires pooled bullets. Each physics step runs Move, Rotate and FindTarget, then
 * Shoot when a target is set, and after a three-second grace period disables the drone on any
 * overlap with collisionMask. Repeating invokes reshuffle the follow offsets every second, and
 * TarkistaMaster sends the drone toward a generated home object and removes it two seconds later
 * once the master is gone or the game is over. SetTarget keeps droneValo visible only while a
 * target is set.
 */
using UnityEngine;

public class DroneCtrl : MonoBehaviour {

    public Transform myMaster;
    public Transform target;

    /// <summary>
    /// ~0 sets every bit, so by default every layer is scanned for targets.
    /// </summary>
    public LayerMask mask = ~0;

    public LayerMask collisionMask = ~0;

	//physics
    Vector3 prevPos;
	/// <summary>
	/// Squared and multiplied by the step time, this gives the Lerp fraction in Move; with a 0.02 s
	/// step that is 0.89 × 0.89 × 0.02 ≈ 0.016 of the gap per step.
	/// </summary>
	float friction = 0.89f;
	Vector3 velo;
	Vector3 curVel; 
	float speed = 3.9f;

	//distance
	float maxDist = 8;
	float offsetRight = 4;
    float offsetForward = 4;

    float height = 9;

	Vector3 targetDir;

	//aiming and shooting

    public float aimRate = 0.4f; 
	float lastAim = 0; 
	
	public float fireRate = 0.15f;
	float lastShot = 0;
	
	float shootDist = 16;
	bool firing;
	float dist;

    public float unsharpFactor = 0.5f;

    Vector3 aim;
	Vector3 aimDir;


    //timing shit out
    float minimumLifespan = 3f;

	//Rotation
	Quaternion wantedRot = Quaternion.identity;

    public bool close = false;

    GameObject home;
    public Renderer droneValo;

    void Awake()
    {
        // Holds an absolute time rather than a duration, so FixedUpdate can start collision checks
        // three seconds after Awake.
        minimumLifespan = Time.time + 3f;

        home = new GameObject("drone_home");
        home.transform.position = Vector3.up * 50f + Vector3.forward * 90f;

        if (droneValo != null)
        {
            droneValo.enabled = false;
        }
    }

	// Use this for initialization
    void Start()
    {
        if (myMaster == null)
        {
            if (GameManager.Instance != null)
            {
                //Set the drone's master to the player when it is spawned via player abilities / events
                SetMaster(GameManager.Instance.getPlayerTransform());
            }
        }

        //No need for these to synchvonize
        fireRate *= UnityEngine.Random.Range(0.8f, 1.2f);
        unsharpFactor *= UnityEngine.Random.Range(0.8f, 1.2f);
        height += UnityEngine.Random.Range(0f, 3f);

        InvokeRepeating("ChangePosRight", 1f, 1f);

        InvokeRepeating("ChangePosForward", 0.5f, 1f);

        InvokeRepeating("TarkistaMaster", 2f, 1f);
    }

    void TarkistaMaster()
    {
        // Once the master is home, return early so Remove is not scheduled again every second.
        if(myMaster == home.transform)
        {
            return;
        }

        // The implicit bool test on a Unity object is false both for null and for a destroyed
        // transform.
        if (!myMaster || GameManager.Instance.isGameOver()) 
		{
            // The drone flies toward a point 50 up and 50 forward of where it is, then disappears
            // when Remove runs two seconds later.
            home.transform.position = transform.position + Vector3.up * 50f + Vector3.forward * 50f;
            myMaster = home.transform;
            Invoke("Remove", 2f);
		}
    }

    // Called every physics step
    void FixedUpdate()
    {
        // Retried on every physics step until a player transform becomes available.
        if (myMaster == null)
        {
            if (GameManager.Instance != null)
            {
                SetMaster(GameManager.Instance.getPlayerTransform());
            }
        }

        Move();
        Rotate();
        FindTarget(shootDist);
		
		if (target != null)
        {
            Shoot();
        }

        if (Time.time > minimumLifespan)
        {
            ManualCollisionCheck(1f);
        }
	}

    void ManualCollisionCheck(float radius)
    {
        Collider[] hit_colliders = Physics.OverlapSphere(transform.position, radius, collisionMask);

        if (hit_colliders.Length > 0)
        {
            DestroyDrone();
        }
    }
	
	void Rotate()
	{
        transform.rotation = Quaternion.Lerp(transform.rotation, wantedRot, Time.deltaTime);
	}

	void Move()
	{
		//move beside it and keep distance

        Vector3 wantedPosition = myMaster.position - myMaster.right * offsetRight - myMaster.forward * offsetForward;

        targetDir = wantedPosition - transform.position;

        // Adding height to the direction makes the drone settle that many units above the slot,
        // not at its level.
        targetDir += Vector3.up * height;

		// curVel eases toward the offset rather than jumping, giving the drone momentum.
		curVel = Vector3.Lerp( curVel, targetDir, friction * friction * Time.deltaTime);

        transform.Translate(curVel * speed * Time.deltaTime, Space.World);
    }
	
	void FindTarget(float radius)
	{
        Collider[] hit_colliders = Physics.OverlapSphere(transform.position, radius, mask);
		var targets = new System.Collections.Generic.List<Transform>();
		for(int i = 0; i<hit_colliders.Length; i++)
		{
            // The master is dropped from the list so the drone never picks it as a target.
            if(hit_colliders[i].transform != myMaster.transform)
            {
				targets.Add(hit_colliders[i].transform);
			}
		}
		
		if(targets.Count > 0)
		{
			// A new random target is chosen on every physics step, not kept between steps.
			SetTarget(targets[Random.Range(0,targets.Count)]);
		}
		else 
		{
			SetTarget(null);
		}
	}

    void ChangePosRight()
	{
        offsetRight = UnityEngine.Random.Range(-8, 8);
		
	}

    void ChangePosForward()
    {
        offsetForward = UnityEngine.Random.Range(-8, 8);
    }
	
	void Shoot()
	{
        Vector3 targetDis = target.position - transform.position;
        // Comparing squared lengths avoids a square root; with shootDist 16 the limit is 256.
        dist = targetDis.sqrMagnitude;

        if(dist < (shootDist*shootDist) && dist > -(shootDist * shootDist))

		{
			firing = true;
		}
		else
		{
			firing = false;
		}
		
		Aim();
		
		if(firing == true)
		{
			Fire();	
		}
	}
	
	void Aim()
	{		

		
		// The aim is refreshed at most once per aimRate seconds.
		if(Time.time > aimRate + lastAim)
		{
            // Only x and z are jittered, by up to ±unsharpFactor each.
            aim = target.position + new Vector3(UnityEngine.Random.Range(-unsharpFactor, unsharpFactor), 0, UnityEngine.Random.Range(-unsharpFactor, unsharpFactor));
			aimDir = aim - transform.position;
			wantedRot.SetLookRotation(aimDir, Vector3.up);
			// Keeping only the yaw holds the drone level while it turns.
			wantedRot.eulerAngles = new Vector3(0, wantedRot.eulerAngles.y, 0);
			
			lastAim = Time.time;
		}
	}
	
	void Fire()
	{
        if ( Time.time > fireRate + lastShot )
        {
#region pooler
            GameObject poolObj = null;
            if(BulletPooler.current != null)
            {
                poolObj = BulletPooler.current.getBullet(0);
                if (poolObj != null)
                {
                    poolObj.transform.position = transform.position;
                    // Bullets travel along the last aimDir computed by Aim.
                    poolObj.transform.rotation = Quaternion.LookRotation(aimDir);
                    poolObj.SetActive(true);
                    if (poolObj.GetComponent<BulletCS>() != null)
                    {
                        poolObj.GetComponent<BulletCS>().SetOrigin(transform.position);
                    }

                }
            }
#endregion
            lastShot = Time.time;

            // Clearing the target hides droneValo until FindTarget sets a new one on the next
            // step.
            SetTarget(null);
        }
	}

    public void SetTarget(Transform myNewTarget)
    {
        target = myNewTarget;
        if (target != null)
        {
            if (droneValo != null)
            {
                droneValo.enabled = true;
            }
        }
        else
        {
            if (droneValo != null)
            {
                droneValo.enabled = false;
            }
        }
    }

    public void SetMaster(Transform myNewMaster)
    {
        //Set's the drone's master
        myMaster = myNewMaster;
    }

    void Explosion(int size)
    {
        GameObject explosion = ExplosionPooler.current.getFiery(size);
        if (explosion != null)
        {
            explosion.transform.position = transform.position;
            explosion.SetActive(true);
        }
    }

    void DestroyDrone()
    {
        // This collision path shows two explosions, size 1 here and size 0 inside Remove.
        Explosion(1);
        Remove();
    }

    void Remove()
    {
        if (droneValo != null)
        {
            droneValo.enabled = false;
        }
        Explosion(0);
        gameObject.SetActive(false);
    }
}

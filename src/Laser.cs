/*
 * Runs a short-lived projectile or flame. On enable it resets position, rotation, scale and
 * velocity and may launch its rigidbody; Update then grows it, cycles its color and removes it
 * after delay seconds. Trigger hits ignore the master set through SetMaster, and otherwise damage
 * colliders on layers in mask. Removal disables the object instead of destroying it.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

    public bool isEnemy;
    public int damageType;
    public LayerMask mask = -1;
    public Transform myRoot;
    public Rigidbody rb;
    public float force = 100f;
     
    public float delay = 3.8f, upDir, yFix;
    public float endScale = 1.5f, scalingSpeed = 5f;
    private float birthTime;
    private bool isDone;
    public bool doScale = true;
    public bool doColorize = true;
    public bool doDebug;
    public bool removeOnCollision;
    public bool collideDefaultLayer;
    public bool zeroRotation = true;
	public Renderer myRend;
	public BoxCollider myCol;
	public int startingZ;

    public Color flameFrom = Color.red;
    public Color flameTo = Color.yellow;
    private Color lerpedColor = Color.white;
    private float colorTime;
    private bool removed;

    private Transform myMaster;

    public void SetMaster(Transform newMaster) {
        myMaster = newMaster;
        MyDebug.Log("master set: " + myMaster.gameObject.name);
    }

    private void OnEnable() {
        // Each enable puts the object back at its parent's origin, offset by startingZ along local
        // forward.
        transform.localPosition = Vector3.zero + Vector3.forward * startingZ;
        if(zeroRotation) {
            transform.localRotation = Quaternion.identity;
        }

        if(doScale)
            transform.localScale = Vector3.one;
        birthTime = Time.time;
        
        if(yFix != 0) {
            transform.Translate(Vector3.up*yFix);
        }
        
        ZeroVelocity();

        // if item rocket
        if(rb && force != 0) {
            // Example: upDir 0.2 and force 100 give an impulse of 100 forward plus 20 up.
            Vector3 shootDir = transform.forward + Vector3.up * upDir;
            rb.AddForce(shootDir * force, ForceMode.Impulse);
        }

        removed = false;
        isDone = false;

		if(myCol) {
			myCol.enabled = false;
			myCol.enabled = true;
		}
    }

    private void Update() {
        if(doScale) {
            Scale();
        }
        if(doColorize) {
            // PingPong of twice colorTime moves the color from flameFrom to flameTo in half a
            // second and back again.
            colorTime = birthTime + Time.time;
            lerpedColor = Color.Lerp(flameFrom, flameTo, Mathf.PingPong(colorTime * 2, 1));
			if(myRend) {
            	myRend.material.color = lerpedColor;
			}
        }
        if(!removed && Time.time > birthTime + delay) {
            Remove();
        }
    }

    private void Scale() {
        Vector3 goal = Vector3.one * endScale;
        // MoveTowards limits the change in vector length, so going from scale 1 to 1.5 (a distance
        // of about 0.87) at speed 5 takes about 0.17 seconds.
        transform.localScale = Vector3.MoveTowards(transform.localScale, goal, Time.deltaTime * scalingSpeed);
    }

    private void DealDamage(Vector3 pos) {
        isDone = true;
        if(BulletPooler.current != null) {
            if(doDebug) {
                MyDebug.Log("dealing damage");
            }

            // Enemy shots instantiate a new copy of GameManager's enemy damage object, while
            // player shots take a pooled one by damageType. Neither branch runs without a
            // BulletPooler.
            if(isEnemy) {
                GameObject damage = Instantiate(GameManager.Instance.getEnemyDamage());
                if(damage != null) {
                    damage.name = "enemyDAMAGE";

                    damage.transform.position = pos;
                    damage.SetActive(true);
                }
                else if(doDebug) {
                    Debug.Log("error getting damage from pool");
                }
            }
            else {
                GameObject damage = BulletPooler.current.getPDamage(damageType);
                if(damage != null) {
                    damage.transform.position = pos;
                    damage.SetActive(true);
                }
                else if(doDebug) {
                    Debug.Log("error getting damage from pool");
                }
            }
        }

        if(removeOnCollision) {
            Remove();
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(isDone) {
            return;
        }
        // don't hit own master
        if(myMaster != null && other.transform.root == myMaster) {
            return;
        }
        // With this option set, a default-layer hit spawns concrete debris and removes the
        // projectile without dealing damage, before the mask test.
        if(collideDefaultLayer && removeOnCollision && other.gameObject.layer == 0) {
			if(doDebug) {
            	MyDebug.Log("projectile hit: " + other.gameObject.name);
			}
            isDone = true;
            GameObject hitfx = ExplosionPooler.current.getConcreteDebris(0);
            if(hitfx != null) {
                hitfx.transform.position = transform.position;
                hitfx.SetActive(true);
            }
            Remove();
            return;
        }
        // Example: a layer 8 collider passes when bit 256 is set in mask, and the default mask of
        // -1 passes every layer.
        if(((1 << other.gameObject.layer) & mask) != 0) {
            if(doDebug) {
                MyDebug.Log("Laser Rifle TRIGGER hit with " + other.gameObject.name);
            }
            // Damage appears at the bottom centre of the other collider's bounds.
            DealDamage(other.bounds.center - Vector3.up*other.bounds.extents.y);
        }
    }

    private void Remove() {
        removed = true;
        isDone = true;
        if(myRoot != null)
            myRoot.gameObject.SetActive(false);
        else
            gameObject.SetActive(false);
    }

    private void OnDisable() {
        ZeroVelocity();
        isDone = false;
    }

    private void ZeroVelocity() {
        if(rb != null) {
            rb.isKinematic = true;
			rb.isKinematic = false;
		}
    }
}

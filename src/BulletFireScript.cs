/*
 * Repeatedly takes a bullet from the shared pool and activates it at this object's position and
 * rotation.
 */
using UnityEngine;

public class BulletFireScript : MonoBehaviour
{
    public float fireTime = 0.05f;

    // Use this for initialization
    void Start()
    {
        // The first shot comes after one interval, not immediately.
        InvokeRepeating("Fire", fireTime, fireTime);
    }
    void Fire()
    {
        GameObject bullet = ObjectPooler.current.GetPooledObject();
        if (bullet == null)
        {
            return;
        }

        bullet.transform.position = transform.position;
        bullet.transform.rotation = transform.rotation;
        bullet.SetActive(true);
    }

}

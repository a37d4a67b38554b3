using UnityEngine;


public class DebugWheelCollider : MonoBehaviour
{
    public WheelCollider wheel;

    Vector3 lastPos;

    [SerializeField]
    private float tops; //highest rotation velocity during this play session [rpm]
    [SerializeField]
    private float lowest; //lowest rotation velocity during this play session[rpm]

    float vauhti; // wheelSpeed

    float delta; // delta speed

    int mass = 15;
    float friction = 0.5f; // coefficient of friction
    float gravity = 9.81f;
    float normalForce = 10f; // mass * gravity 
    float frictionForce = 10f;

    // Use this for initialization
    void Start()
    {
        lastPos = transform.position;
        normalForce = mass * gravity;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // else if: one sample can update the highest or the lowest value, never both, and lowest
        // starts at 0.
        if (wheel.rpm > tops)
        {
            tops = wheel.rpm;
        }
        else if (wheel.rpm < lowest)
        {
            lowest = wheel.rpm;
        }

        CalculateSpeed();

        CalculateWheelSpeed();

        WheelHit hit; // ground hit properies
        wheel.GetGroundHit(out hit);
    }

    void CalculateWheelSpeed()
    {
        // v = radius * angularVelocity
        // r  = radius
        // angularVelocity = 2πf

        float C = 2f * Mathf.PI * wheel.radius; // circumference of the wheel 
        // rpm/60 gives turns per second, e.g. radius 0.5, 600 rpm is about 3.14 * 10 = 31.4 m/s.
        vauhti = C * (wheel.rpm / 60f); // Wheelspeed in meters per second
    }

    void CalculateSpeed()
    {
        // Speed from how far the body moved since the last step.
        delta = ((lastPos - transform.position).magnitude) / Time.deltaTime; // [m/s]
        lastPos = transform.position;
    }

    void CalculateFriction()
    {
        float delta = ((lastPos - transform.position).magnitude) / Time.deltaTime; // [m/s]
        // Mass times speed used as the normal force here, not mass times gravity as in Start.
        normalForce = mass * delta;
        frictionForce = friction * normalForce;
        Debug.Log(frictionForce);
        lastPos = transform.position;
    }
}

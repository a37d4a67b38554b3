/*
 * Drives one wheeled car, either the player's or an NPC, by steering its Rigidbody's velocity and
 * angular velocity directly, while the WheelColliders supply ground contact, grip, brake torque
 * and some motor torque. Input arrives through the public accel, brake and tmpSteer fields and the
 * setTurbo, setHandbrake and setSteerAmplifier setters. FixedUpdate turns that input into
 * currentMotor, counts wheel contacts in InvestigateWheels, debounces them in GroundTimer, and
 * runs Rotation and Move only while grounded. A repeating GroundInfo raycast, the collision
 * callbacks and the Unground methods set shared flags (highslope, offroad, underAttack,
 * onKollision) that gate those steps. Update handles lights, audio, turbo settings, speed
 * reporting and slippery-zone transitions, and CarCrash stops all driving until Reset clears
 * crashed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarControl : MonoBehaviour
{
    [Space(10)]
    [Header("General Settings")]
    public Vector3 centerOfMass = new Vector3(0.0F, -0.6F, 0.1F);
    /// <summary>
    /// isPlayer gates the player-only work: turbo, mileage, motor audio, forward launch friction,
    /// bounce impulses and per-step wheel visuals. isCivilian makes Move write the velocity
    /// directly and disables skid marks.
    /// </summary>
    public bool isPlayer;
    public bool isCivilian;

    Vector3 com = Vector3.zero;
    /// <summary>
    /// Start resets this to the midpoint of minTurnSpeed and maxTurnSpeed (3 for the defaults 2 and
    /// 4), and ManipulateTurningSpeed then eases it toward one bound or the other.
    /// </summary>
    private float turnSpeed = 3.5f;
    public float minTurnSpeed = 2F;
    public float maxTurnSpeed = 4F;
    /// <summary>
    /// Extra yaw rate added in Rotation while steerAmplifier is held; otherwise it decays toward 0.
    /// </summary>
    private float amplifiedTurnSpeed = 1f;
    /// <summary>
    /// Scales both the easing of currentSpeedKMH and the velocity lerp in Move when speeding up.
    /// </summary>
    public float acceleration = 1.1f;
    public float accelTime = 0.4f;
    public float deceleration = 0.8F;
    /// <summary>
    /// Awake divides this by 3.6, so after Awake it holds metres per second: 150 becomes about
    /// 41.67. Every later use works in that unit.
    /// </summary>
    public float topSpeedKMH = 150F;
    /// <summary>
    /// Eased toward |accel - brake| times topSpeedKMH, so it never goes negative; the drive
    /// direction comes from the sign of accel - brake in FixedUpdate.
    /// </summary>
    private float currentSpeedKMH;
    public float suspensionSpring = 35000F;
    public float suspensionDamper = 4500F;
    public float wheelRadius = 0.35f;
    /// <summary>
    /// Compared against the dot product of world up and the ground normal, which is the cosine of
    /// the ground's tilt; 0.7 corresponds to about 45.6 degrees.
    /// </summary>
    public float slopeLimit = 0.7f;
    /// <summary>
    /// A vertical velocity below this while airborne makes Update send TerminalVelocity once per
    /// fall.
    /// </summary>
    public float maxDrop = -35f;
    /// <summary>
    /// Multiplied by tmpSteer to give the WheelCollider steer angle; with the default 0 the wheels
    /// stay straight and turning comes only from Rotation.
    /// </summary>
    public float maxSteeringAngle = 0f;

    /// <summary>
    /// Stiffness values that Pito writes back into the wheel friction curves after Luisu has
    /// lowered them.
    /// </summary>
    [Space(10)]
    [Header("Friction")]
    [Tooltip("Pitokitka, eturenkaat")]
    public float gripSidewaysFront = 1.5f;
    float gripForwardFront = 1.0f;
    [Tooltip("Pitokitka, takarenkaat")]
    float gripForwardRear = 1.0f;
    public float gripSidewaysRear = 1.4f;

    /// <summary>
    /// Speed in world units per second, refreshed each FixedUpdate and forced to 0 once the game is
    /// over.
    /// </summary>
    [HideInInspector]
    public float velMag = 0f;

    float velRecord = 0.0f;

    /// <summary>
    /// Signed drive value computed each FixedUpdate. It becomes the target speed in Move and the
    /// source of motor torque in InvestigateWheels.
    /// </summary>
    float currentMotor = 0f;
    float motorAudioPitch = 0f;
    /// <summary>
    /// Both are derived from a negative currentMotor: braking while the car still moves forward,
    /// reversing otherwise. They drive the brake and reverse lights.
    /// </summary>
    bool reversing = false;
    bool braking = false;
    bool crashed = false;
    /// <summary>
    /// grounded is debounced by GroundTimer; groundedWheels is recounted from zero each
    /// FixedUpdate.
    /// </summary>
    public bool grounded = false;
    public int groundedWheels = 0;
    /// <summary>
    /// accel minus brake sets the sign and size of the drive, and either one being above 0 lets
    /// Rotation apply steering.
    /// </summary>
    public float accel, brake;
    bool handbrake = false;
    bool steerAmplifier = false;
    /// <summary>
    /// Steering input; Rotation inverts its sign while currentMotor is negative.
    /// </summary>
    public float tmpSteer;

    public ParticleSystem boostParticles;
    /// <summary>
    /// For the player, turboPower is refreshed every Update as baseTurbo plus the GameManager boost
    /// power; FixedUpdate zeroes it for NPCs.
    /// </summary>
    [Space(10)]
    [Header("Turbo")]
    public float baseTurbo = 15;
    private float turboPower = 5F;
    private float initTurboPower = 5f;
    /// <summary>
    /// Remaining boost seconds; SpendTurbo drains it and GainTurbo refills it at turboRecoverSpeed
    /// up to maxTurboDuration.
    /// </summary>
    private float turboDuration = 2;
    private float maxTurboDuration = 2;
    private float turboRecoverSpeed = 1.0f;
    bool usingTurbo = false;
    private float turboSeconds = 0f;
    /// <summary>
    /// Divisor of the target velocity in Move. It climbs toward maxBrakeForce while braking and
    /// snaps back to 1 otherwise, so at 1.2 the target is about 83% of currentMotor.
    /// </summary>
    float brakeForce = 1.0f;
    float maxBrakeForce = 1.2F;
    /// <summary>
    /// Stiffness values passed to Luisu for a handbrake slide and for ice.
    /// </summary>
    float luisuKitka = 0.5F;
    float iceFriction = 0.45F;
    float turnFactor = 1.0f;
    /// <summary>
    /// Multiplier on currentMotor eased by ForwardFriction, so a launch or hard braking temporarily
    /// cuts drive.
    /// </summary>
    float etukitka = 1.0F;
    /// <summary>
    /// Both are set in Awake from the Rigidbody mass; setTurbo swaps between them.
    /// </summary>
    float origMass = 100f;
    float turboMass = 9999f;
    float mileage = 0;
    bool killplane = false;
    bool offroad = false;
    bool highslope = false;
    bool ramBumperReady = true;
    /// <summary>
    /// Time.time deadline after which FixedUpdate clears underAttack.
    /// </summary>
    float underAttackTime = 0F;
    /// <summary>
    /// Accumulator clamped to 0..0.2 seconds that GroundTimer fills while two or more wheels touch
    /// and drains otherwise.
    /// </summary>
    float groundedTime = 0F;
    float ungroundDuration = 0.52f;
    /// <summary>
    /// Base upward impulse for landing bounces, scaled by how long the car was airborne.
    /// </summary>
    int bouncePow = 18500;
    /// <summary>
    /// Grows only while falling faster than 5 units per second and not grounded; any other step
    /// resets it.
    /// </summary>
    float airTime = 0F;
    /// <summary>
    /// 1 in normal driving; during a handbrake slide or on ice it becomes the clamped alignment
    /// between velocity and heading.
    /// </summary>
    float autonkaantokulma = 1f;
    bool mileageUpdated = false;

    [Space(10)]
    [Header("Audio")]
    public AudioSource motorAudio;
    public float motorPitchVar;
    bool lostControl = false;

    private NPC myNpc;

    /// <summary>
    /// Each of these holds the SmoothDamp state for one value: refVelo for fFriction, refVelo2 for
    /// etukitka, refVelo3 for currentSpeedKMH.
    /// </summary>
    float refVelo = 0.0f;
    float refVelo2 = 0.0f;
    float refVelo3 = 0.0f;

    [Space(10)]
    [Header("Components")]
    public Rigidbody rb;
    /// <summary>
    /// Start reads index 0 as the front axle and index 1 as the rear axle.
    /// </summary>
    public List<AxleInfo> axleInfos;
    /// <summary>
    /// Start appends the markers found on the wheels in the order front left, front right, rear
    /// left, rear right, and treats entries 2 and 3 as rear wheels; ForceRearSkid addresses those
    /// same indices.
    /// </summary>
    public List<SkidmarkerCS> skidit;
    public Renderer[] headLights;
    public Renderer[] brakeLights;
    public Renderer[] reverseLights;

    WheelCollider[] frontwheels;
    WheelCollider[] rearwheels;

    Transform myTransform;

    /// <summary>
    /// Velocity in the car's own axes; a positive z means it is moving forward.
    /// </summary>
    [HideInInspector]
    public Vector3 localVelocity;
    [HideInInspector]
    public Vector3 vel;

    /// <summary>
    /// Velocity Move steers toward; while airborne it decays toward zero.
    /// </summary>
    Vector3 targetDir = Vector3.zero;

    Vector3 curVel = Vector3.zero;
    /// <summary>
    /// Grip multiplier used squared in Move's acceleration lerp and once in its deceleration lerp,
    /// so 0.8 gives a 0.64 acceleration factor.
    /// </summary>
    float fFriction = 1f;
    Vector3 angularVelo = Vector3.zero;
    Vector3 targetRot = Vector3.up;

    /// <summary>
    /// Start resets this to layer 15 alone, so a value set in the inspector is replaced at runtime.
    /// </summary>
    [SerializeField]
    LayerMask groundMask = 1 << 15;

    /// <summary>
    /// Caches components and converts topSpeedKMH to m/s before Start needs them.
    /// </summary>
    public void Awake()
    {
        // Destroy only takes effect at the end of the frame, so Awake returns here rather than
        // dereference the null GameManager.Instance.
        if (GameManager.Instance == null)
        {
            Destroy(this);
            return;
        }

        if (isPlayer)
        {
            GameManager.Instance.setPlayerMagnitude(0f);
        }

        myTransform = GetComponent<Transform>();

        if (GetComponent<Hitpoints>() != null)
        {
            myHitpoints = GetComponent<Hitpoints>();
        }
        else
        {
            MyDebug.Log("ERROR, Hitpoints script missing in " + gameObject.name);
        }

        topSpeedKMH = topSpeedKMH / 3.6f;
        origMass = rb.mass;
        // The heavy mass that setTurbo applies while boosting on the ground, twenty times the
        // starting mass.
        turboMass = 20 * origMass;

        myTrajectoryLength = 0f;

        if (isPlayer && GameManager.Instance != null)
        {
            GameManager.Instance.SetTopSpeed(topSpeedKMH);
        }

        // Only this level turns on slippery detection in InvestigateWheels; elsewhere slippery
        // stays false.
        if (MySceneLoader.loadedLevelName() == "winter")
        {
            levelHasSlipperyZones = true;
        }
    }

    public float getCurrentTurnSpeed()
    {
        return turnSpeed;
    }

    /// <summary>
    /// Resets per-run flags, wires the wheel arrays and skid markers, applies suspension and grip,
    /// and starts the ground polling.
    /// </summary>
    public void Start()
    {
        turnSpeed = (minTurnSpeed + maxTurnSpeed) / 2.0f;

        killplane = false;
        groundMask = 1 << 15;
        mileageUpdated = false;
        lostControl = false;
        crashed = false;
        terminalVelocity = false;

        // MotorAudio reads motorAudio every player Update, so the player falls back to its own
        // AudioSource.
        if (isPlayer && !motorAudio)
        {
            motorAudio = GetComponent<AudioSource>();
        }

        // Assumes at least two axles; each array holds exactly the left and right wheel of one
        // axle.
        frontwheels = new WheelCollider[2];
        frontwheels[0] = axleInfos[0].leftWheel;
        frontwheels[1] = axleInfos[0].rightWheel;

        rearwheels = new WheelCollider[2];
        rearwheels[0] = axleInfos[1].leftWheel;
        rearwheels[1] = axleInfos[1].rightWheel;

        if (frontwheels[0].gameObject.GetComponent<SkidmarkerCS>())
        {
            skidit.Add(frontwheels[0].gameObject.GetComponent<SkidmarkerCS>());
        }
        if (frontwheels[1].gameObject.GetComponent<SkidmarkerCS>())
        {
            skidit.Add(frontwheels[1].gameObject.GetComponent<SkidmarkerCS>());
        }

        if (rearwheels[0].gameObject.GetComponent<SkidmarkerCS>())
        {
            skidit.Add(rearwheels[0].gameObject.GetComponent<SkidmarkerCS>());
        }
        if (rearwheels[1].gameObject.GetComponent<SkidmarkerCS>())
        {
            skidit.Add(rearwheels[1].gameObject.GetComponent<SkidmarkerCS>());
        }

        // If a wheel has no marker, later markers shift down, so index 2 and 3 are rear only when
        // all four exist.
        if (skidit.Count > 2)
        {
            if (skidit[2] != null)
            {
                skidit[2].SetAsRearWheel(true);
            }

            if (skidit.Count > 3 && skidit[3] != null)
            {
                skidit[3].SetAsRearWheel(true);
            }
        }

        if (isCivilian)
        {
            foreach (SkidmarkerCS tmp in skidit)
            {
                tmp.DisableMe();
            }
            
        }

        com = new Vector3 (0.0F, -0.6F, 0.1F);
        rb.centerOfMass = centerOfMass;

        // The spring is read from the left wheel and written to both, so the right wheel also
        // takes the left wheel's other spring fields.
        foreach (AxleInfo axleInfo in axleInfos)
        {
            axleInfo.leftWheel.radius = wheelRadius;
            axleInfo.rightWheel.radius = wheelRadius;

            JointSpring susp = axleInfo.leftWheel.suspensionSpring;
            susp.spring = suspensionSpring;
            susp.damper = suspensionDamper;
            axleInfo.leftWheel.suspensionSpring = susp;
            axleInfo.rightWheel.suspensionSpring = susp;
        }

        HeadLights(false);

        // Headlights turn on only when the CarLights preference is set and the level is one of the
        // listed ones; the extra light CreateHeadlights spawns is parented under the first
        // headlight, so HeadLights toggles it too.
        if (PlayerPrefsX.GetBool("CarLights") == true)
        {
            if (MySceneLoader.loadedLevelName() == "winter" || MySceneLoader.loadedLevelName() == "dtroit" || MySceneLoader.loadedLevelName() == "vegas" || MySceneLoader.loadedLevelName() == "testailu")
            {
                CreateHeadlights();
                HeadLights(true);
            }
        }
        else
        {
            HeadLights(false);
        }

        BrakeLights(false);
        ReverseLights(false);

        initTurboPower = turboPower;

        // Applies the configured front and rear grip as the baseline that ReleaseBrake later
        // restores.
        Pito();

        if (!isPlayer)
        {
            if (GetComponent<NPC>())
            {
                myNpc = GetComponent<NPC>();
            }

            // NPC wheel visuals are posed once here; the player's are re-posed every physics step
            // in InvestigateWheels.
            NPCAlignWheels();
        }

        // Polls the ground twenty times a second, first after 0.05 s; until then offroad and
        // highslope keep their defaults.
        InvokeRepeating("GroundInfo", 0.05f, 0.05f);
    }

    public void Update()
    {
        // A crashed car does no input work; for the player only the angular drag eases toward 1.
        if (crashed == true)
        {
            if (isPlayer && rb != null)
            {
                rb.angularDrag = Mathf.Lerp(rb.angularDrag, 1.0f, Time.deltaTime);
            }
            return;
        }

        ManipulateRearLights();

        if (isPlayer)
        {
            UpdatePlayerTurbo();

            // velMag is already in m/s. The factor 3.6 converts it to km/h.
            GameManager.Instance.setPlayerMagnitude(velMag * 3.6f);

            AccumulateMileage();
            MotorAudio();

            ForwardFriction();
        }

        // The terminalVelocity flag keeps the message to one send per fall, e.g. vel.y of -36
        // against maxDrop -35 while airborne; ResetTerminalVelocity, Reset or Start clear it.
        if (vel.y < maxDrop && grounded == false && terminalVelocity == false)
        {
            terminalVelocity = true;
            SendMessage("TerminalVelocity");
        }

        ManipulateTurningSpeed();

        // Edge detection on slippery: enterSlippery is consumed by DrivingOnIce and exitSlippery
        // by Pito, which matters for NPCs that react only to these edges.
        if (wasSlippery == false && slippery == true)
        {
            MyDebug.Log(gameObject.name + " entered a slippery area");
            enterSlippery = true;
            exitSlippery = false;
        }
        else if (wasSlippery == true && slippery == false)
        {
            MyDebug.Log(gameObject.name + " exited a slippery area");
            exitSlippery = true;
            enterSlippery = false;
        }

        wasSlippery = slippery;
    }

    /// <summary>
    /// Casts a short ray down to classify the surface under the car and whether it is too steep to
    /// count as ground.
    /// </summary>
    public void GroundInfo()
    {
        // Sleeping NPCs skip polling, so their flags keep their last values.
        if (isPlayer == false && myNpc != null && myNpc.sleeping == true)
        {
            return;
        }

        if (GameManager.Instance.isGameOver())
        {
            return;
        }

        RaycastHit hit;
        // The ray is 2 units long from the car's pivot along its own down axis and only hits
        // layers in groundMask.
        if (Physics.Raycast(myTransform.position, -myTransform.up, out hit, 2f, groundMask))
        {
            if (hit.collider.gameObject.layer == 21)
            {
                killplane = true;
            }

            // offroad is passed to ForceRearSkid whenever the motor is active, so rear skid marks
            // are forced on surfaces not tagged Ground.
            if (hit.collider.gameObject.tag == "Ground")
            {
                offroad = false;
            }
            else
            {
                offroad = true;
            }

            if (GameManager.Instance.isSpiderCar() == false)
            {
                // Flat ground gives 1; a 60 degree incline gives 0.5, below slopeLimit 0.7, so
                // highslope is set and FixedUpdate treats the car as ungrounded.
                currentSlope = Vector3.Dot(Vector3.up, hit.normal);

                if (currentSlope < slopeLimit)
                {
                        highslope = true;
                }
                else
                {
                    highslope = false;
                }
             }
            else
            {
                highslope = false;
            }
        }
        else
        {
            highslope = false;
        }
    }

    private void NPCAlignWheels()
    {
        foreach (AxleInfo axle in axleInfos)
        {
            ApplyLocalPositionToVisuals(axle.leftWheel);
            ApplyLocalPositionToVisuals(axle.rightWheel);
        }
    }
 
    /// <summary>
    /// Order matters: input becomes currentMotor, wheels are counted, landings bounce, grounding is
    /// debounced, grip mode is chosen, and only then is the car moved.
    /// </summary>
    public void FixedUpdate()
    {
        if (crashed == true)
        {
            return;
        }

        // At game over the player's mileage is reported once, and Stop brakes the car on every
        // following step.
        if (GameManager.Instance.isGameOver())
        {
            if (isPlayer)
            {
                ReportMileage();
            }

            Stop();
            velMag = 0f;
            return;
        }

        vel = rb.velocity;
        velMag = vel.magnitude;

        if (Time.time > underAttackTime)
        {
            underAttack = false;
        }

        localVelocity = myTransform.InverseTransformDirection(vel);

        if (isPlayer)
        {
            if (velMag > velRecord)
            {
                velRecord = velMag;
            }

            if (usingTurbo == true)
            {
                SpendTurbo();
            }
            else
            {
                GainTurbo();
            }

            GameManager.Instance.setBoostMeter(turboDuration);
        }
        else
        {
            turboPower = 0f;
        }

        if (debugMovement == false)
        {
            // Example: from 0 with accel 1, brake 0, topSpeedKMH 41.67, acceleration 1.1 and a
            // 0.02 s step, t is 0.066 and the first step reaches about 2.75.
            currentSpeedKMH = Mathf.Lerp(currentSpeedKMH, Mathf.Abs(accel - brake) * topSpeedKMH, Time.deltaTime * acceleration * 3f);
        }
        else
        {
            if (accelTime < 0.05f)
            {
                accelTime = 0.05f;
            }
            else
            if (accelTime > 1.6f)
            {
                accelTime = 1.6f;
            }

            currentSpeedKMH = Mathf.SmoothDamp(currentSpeedKMH, Mathf.Abs(accel - brake) * topSpeedKMH, ref refVelo3, accelTime);
        }

        // With boost active and more than 0.1 s left, input is ignored: with turboPower 15 and
        // topSpeedKMH 41.67 the motor value is 56.67.
        if (usingTurbo == true && turboDuration > 0.10f)
        {
            currentMotor = turboPower + topSpeedKMH;
        }
        else
        {
            // Example: etukitka 1, turboPower 0, currentSpeedKMH 20 and full brake give -20, which
            // the next block scales to -15.
            currentMotor = etukitka * (turboPower + currentSpeedKMH) * (accel - brake);
        }

        // Negative drive is weakened to 75%. It counts as braking while the car still moves
        // forward faster than 0.04, and as reversing otherwise.
        if (currentMotor < 0f)
        {
            currentMotor = currentMotor * 0.75f;

            if (localVelocity.z > 0.04f)
            {
                braking = true;
                reversing = false;
            }
            else
            {
                reversing = true;
                braking = false;
            }
        }
        else
        {
            braking = false;
            reversing = false;
        }

        if (currentMotor > 0.1f || currentMotor < -0.1f)
        {
            ForceRearSkid(offroad);
        }

        // SpikeMat sets lostControl, and only Start clears it, so drive stays at 37% until then.
        if (lostControl == true)
        {
            currentMotor = currentMotor * 0.37f;
        }

        // InvestigateWheels recounts from zero; Bounce may zero the count again, which makes
        // GroundTimer drain for that step.
        groundedWheels = 0;

        if (vel.y < -5f && grounded == false)
        {
            airTime += Time.deltaTime;
        }
        else
        {
            airTime = 0f;
        }

        InvestigateWheels();

        Bounce();

        GroundTimer();

        // A steep surface cancels grounding for this step after GroundTimer, so Rotation and Move
        // are skipped.
        if (highslope == true)
        {
            groundedWheels = 0;
            grounded = false;
        }

        // The player re-selects the grip mode every step; NPCs change grip only on entering or
        // leaving a slippery area.
        if (isPlayer)
        {
            if (slippery == true)
            {
                DrivingOnIce();
            } 
            else
            if (handbrake == true)
            {
                Handbraking();
            }
            else
            {
                ReleaseBrake();
            }
        }
        else
        {
            if (enterSlippery == true)
            {
                DrivingOnIce();
            }

            if (exitSlippery == true)
            {
                ReleaseBrake();
            }
        }

        if (grounded == true)
        {
            Rotation();
            Move();
        }
        else
        {
            targetDir = Vector3.Lerp(targetDir, Vector3.zero, Time.deltaTime);

            // Airborne with at most one wheel down and above 4 units per second, the car turns its
            // nose toward its velocity, closing about 2% of the gap per 0.02 s step.
            if (groundedWheels < 2 && velMag > 4f && highslope == false && underAttack == false)
            {
                Quaternion toRotation = Quaternion.LookRotation(vel, Vector3.up);
                transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Hysteresis: grounded turns true only after about 0.15 s of two or more wheels touching and
    /// false only after the timer drains to 0, so brief hops don't toggle it. The check uses the
    /// value before this step's change; at 0.02 s steps from 0, grounded turns true on about the
    /// ninth call.
    /// </summary>
    void GroundTimer()
    {
        if (groundedTime >= 0.15f)
        {
            grounded = true;
        }
        else
        if (groundedTime <= 0f)
        {
            grounded = false;
        }

        if (groundedWheels > 1)
        {
            groundedTime += Time.deltaTime;
        }
        else
        {
             groundedTime -= Time.deltaTime;
        }

        groundedTime = Mathf.Clamp(groundedTime, 0f, 0.2f);
    }

    /// <summary>
    /// Handles a landing after at least 0.25 s airborne: it briefly ungrounds the car and, for the
    /// player, throws it back up with a random spin.
    /// </summary>
    void Bounce()
    {
        if (groundedWheels > 1 && airTime >= 0.25f && underAttack == false)
        {
            // underAttack is cleared first because Unground returns early while it is still set.
            underAttackTime = 0f;
            underAttack = false;

            // Example: airTime 1.0 stays 1.0 after the clamp, passes the 0.48 threshold, and gives
            // an impulse of 18500.
            float newBounceVar = Mathf.Clamp(airTime, 0.30f, 2.10f);
            airTime = 0f;
            groundedWheels = 0;

            Unground();

            if (isPlayer && newBounceVar > 0.48f && highslope == false)
            {
                float bouncePower = bouncePow * newBounceVar;

                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.GroundHit();
                }

                if (ExplosionPooler.current != null)
                {
                    GameObject tmpDust = ExplosionPooler.current.getDusty (0);
                    tmpDust.transform.position = myTransform.position;
                    tmpDust.SetActive(true);
                }

                rb.AddForce(Vector3.up * bouncePower, ForceMode.Impulse);

                int[] torqueX = { -100, -50, 50, 100};
                int[] torqueY = { -100, -50, 50, 100 };

                // 55% of bounces spin about the car's up axis and the rest about its right axis,
                // each with a magnitude of 50 or 100 in either direction.
                if (UnityEngine.Random.value < 0.55f)
                {
                    rb.AddTorque(myTransform.up * torqueX[UnityEngine.Random.Range(0, torqueX.Length)], ForceMode.Impulse);
                }
                else
                {
                    rb.AddTorque(myTransform.right * torqueY[UnityEngine.Random.Range(0, torqueY.Length)], ForceMode.Impulse);
                }
            }

        }
    }

    /// <summary>
    /// Seconds the left wheels have stayed on layer 17; past 5 the car is killed. Touching anything
    /// else resets it, but time airborne does not.
    /// </summary>
    float destroyTimer = 0f;

    [SerializeField]
    float currentSlope = 0f;

    bool levelHasSlipperyZones = false;

    bool slippery = false;
    bool wasSlippery = false;
    bool enterSlippery = false;
    bool exitSlippery = false;

    /// <summary>
    /// Counts touching wheels, checks surface effects, and writes steering and motor torque to
    /// every wheel.
    /// </summary>
    void InvestigateWheels()
    {
        float steerAngle = maxSteeringAngle * tmpSteer;

        bool impactForce = false;

        foreach (AxleInfo axleInfo in axleInfos)
        {
            WheelHit tmpWheelHit;

            if (axleInfo.leftWheel.GetGroundHit(out tmpWheelHit))
            {
                groundedWheels++;

                // Only left wheels decide slippery, and the last axle processed overrides earlier
                // ones.
                if (levelHasSlipperyZones == true)
                {
                    if (tmpWheelHit.collider && tmpWheelHit.collider.gameObject.tag == "Slippery")
                    {
                        slippery = true;
                    }
                    else
                    {
                        slippery = false;
                    }
                }

                if (tmpWheelHit.collider && tmpWheelHit.collider.gameObject.layer == 17)
                {
                    destroyTimer = destroyTimer + Time.deltaTime;
                }
                else
                {
                    destroyTimer = 0f;
                }

                if (destroyTimer > 5f && GameManager.Instance.isGameOver() == false && myHitpoints)
                {
                    myHitpoints.InstaKill();
                }

                if (terminalVelocity == true || killplane == true)
                {
                    impactForce = true;
                }
            }

            if (axleInfo.rightWheel.GetGroundHit(out tmpWheelHit))
            {
                groundedWheels++;

                if (terminalVelocity == true || killplane == true)
                {
                    impactForce = true;
                }
            }

            // impactForce is cleared once used, so each axle that lands spawns its own dust and
            // partial fall damage.
            if (impactForce == true)
            {
                impactForce = false;

                if (ExplosionPooler.current != null)
                {
                    GameObject tmpDust = ExplosionPooler.current.getDusty (0);

                    if (tmpDust != null)
                    {
                        tmpDust.transform.position = myTransform.position;
                        tmpDust.SetActive(true);
                    }
                }

                if (myHitpoints)
                {
                    myHitpoints.PartialFallDamage();
                }
            }

            if (axleInfo.steering)
            {
                axleInfo.leftWheel.steerAngle = steerAngle;
                axleInfo.rightWheel.steerAngle = steerAngle;
            }

            // Torque scales with speed up to 1 unit per second, so a car at rest gets no motor
            // torque from here; at 0.5 it gets half.
            float vFactor = Mathf.Clamp01(velMag);

            if (currentMotor > 0f)
            {
                // Example: currentMotor 40 with airTime 0 gives 16 on driven wheels and 2 on the
                // others; time spent airborne raises both shares.
                if (axleInfo.motorized)
                {
                    axleInfo.leftWheel.motorTorque = currentMotor * (0.4f + airTime) * vFactor;
                    axleInfo.rightWheel.motorTorque = currentMotor * (0.4f + airTime) * vFactor;
                }
                else
                {
                    axleInfo.leftWheel.motorTorque = currentMotor * (0.05f + airTime) * vFactor;
                    axleInfo.rightWheel.motorTorque = currentMotor * (0.05f + airTime) * vFactor;
                }
            }
            else
            {
                // With zero or negative drive the existing torque is halved each step rather than
                // reversed, so negative currentMotor never becomes wheel torque.
                axleInfo.leftWheel.motorTorque = axleInfo.leftWheel.motorTorque * vFactor / 2f;
                axleInfo.rightWheel.motorTorque = axleInfo.rightWheel.motorTorque * vFactor / 2f;
            }

            // Above 500 rpm on either wheel, that axle's torque is cut for this step.
            if (axleInfo.leftWheel.rpm > 500f || axleInfo.rightWheel.rpm > 500f)
            {
                axleInfo.leftWheel.motorTorque = 0f;
                axleInfo.rightWheel.motorTorque = 0f;
            }

            if (isPlayer)
            {
                ApplyLocalPositionToVisuals(axleInfo.leftWheel);
                ApplyLocalPositionToVisuals(axleInfo.rightWheel);
            }
        }
    }

    /// <summary>
    /// Yaws the car by blending its angular velocity toward a target set by steering and turnSpeed.
    /// </summary>
    private void Rotation()
    {
        // Skipped for kinematic bodies, a paused game, or while ungrounded by Unground.
        if (this.rb.isKinematic || Time.timeScale <= 0f || underAttack == true)
        {
            return;
        }

        if (steerAmplifier == true && lostControl == false)
        {
            if (maxTurnSpeed >= 2f)
            {
                amplifiedTurnSpeed = 2.0f;
            }
            else
            {
                amplifiedTurnSpeed = 1.0f;
            }
        }
        else
        {
            amplifiedTurnSpeed = Mathf.Lerp(amplifiedTurnSpeed, 0f, Time.deltaTime * 2f);
        }

        // The self-comparison is false only for NaN, so a NaN steering input is ignored.
        if (myTransform && tmpSteer != 0f && tmpSteer == tmpSteer)
        {
            if (currentMotor >= 0f)
            {
                // Example: tmpSteer 1, turnSpeed 3, no amplifier gives a target of 3 radians per
                // second about the car's up axis.
                targetRot = myTransform.up * tmpSteer * (turnSpeed + amplifiedTurnSpeed);
            }
            else
            {
                targetRot = myTransform.up * -tmpSteer * (turnSpeed + amplifiedTurnSpeed);
            }

            // Steering acts only while throttle, brake or the amplifier is held; coasting keeps
            // whatever spin the body already has.
            if (accel > 0f || brake > 0f || steerAmplifier == true)
            {
                // onKollision is set by OnCollisionStay, so steering is suspended while the car
                // touches anything.
                if (!onKollision)
                { 
                    angularVelo = Vector3.Lerp(this.rb.angularVelocity, this.targetRot, Time.deltaTime * (turnSpeed + amplifiedTurnSpeed));

                    if (angularVelo != Vector3.zero)
                    {
                        this.rb.angularVelocity = angularVelo;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pulls the Rigidbody velocity toward a target along the car's heading, at rates set by
    /// friction, braking, ice and slide angle.
    /// </summary>
    void Move()
    {
        if (crashed == true)
        {
            return;
        }

        if (underAttack == true)
        {
            return;
        }

        if (braking == true || handbrake == true)
        {
            // Starting from 1 the lerp factor is Time.deltaTime times brakeForce, so the force
            // creeps toward 1.2 over several seconds.
            brakeForce = Mathf.Lerp(brakeForce, maxBrakeForce, Time.deltaTime * brakeForce);
        }
        else
        {
            brakeForce = 1f;
        }

        if (slippery == false)
        {
            // A negative currentMotor points the target backwards; e.g. 30 with brakeForce 1.2
            // gives 25 forward.
            targetDir = myTransform.forward * currentMotor / brakeForce;
        }
        else
        {
            // On ice the target heading follows the car's facing only slowly, so the car keeps
            // sliding along its old direction.
            targetDir = Vector3.Lerp(targetDir, myTransform.forward * currentMotor / brakeForce, Time.deltaTime * 3.2f);
        }

        if (isCivilian == true)
        {
            if (underAttack == false)
            {
                // Civilians skip all easing and replace the whole velocity, including its vertical
                // part.
                rb.velocity = targetDir;
            }
            return;
        }

        autonkaantokulma = 1f;
  
        if (handbrake == true || slippery == true)
        {
            // Example: sliding 60 degrees off heading gives a dot of 0.5; at 90 degrees the dot is
            // 0 and the clamp raises it to 0.5. Lower values slow acceleration below.
            autonkaantokulma = Mathf.Clamp (Mathf.Abs (Vector3.Dot (vel.normalized, targetDir.normalized)), 0.50f, 1f);
        }

        if (isCivilian == false && slippery == false)
        {
            if (isPlayer)
            {
                // Below 0.75, a slide of more than about 41 degrees, every skid marker emits tire
                // smoke; outside a handbrake slide the value is 1 and this never fires.
                if (autonkaantokulma < 0.75f)
                {
                    foreach (SkidmarkerCS skid in skidit)
                    {
                        skid.TireSmoke();
                    }
                }
            }
            else
            {
                if (autonkaantokulma < 0.75f)
                {
                    foreach (SkidmarkerCS skid in skidit)
                    {
                        skid.TireSmoke();
                    }
                }
            }
        }

        if (underAttack == false)
        {
            if (targetDir.magnitude > velMag)
            {
                if (slippery == false)
                {
                    // Speeding up: e.g. acceleration 1.1, autonkaantokulma 1 and fFriction 1 close
                    // 2.2% of the gap per 0.02 s step.
                    rb.velocity = Vector3.Lerp(rb.velocity, targetDir, Time.deltaTime * acceleration * autonkaantokulma * fFriction * fFriction);
                }
                else
                {
                    // On ice, below 10 units per second the rate uses iceFriction 0.45, above it
                    // the square 0.2025, so fast cars regain traction more slowly.
                    if (rb.velocity.magnitude < 10f)
                    {
                        rb.velocity = Vector3.Lerp(rb.velocity, targetDir, Time.deltaTime * acceleration * iceFriction);
                    }
                    else
                    {
                        rb.velocity = Vector3.Lerp(rb.velocity, targetDir, Time.deltaTime * acceleration * iceFriction * iceFriction);
                    }
                }
            }
            else
            if (targetDir.magnitude < velMag)
            {
                if (slippery == false)
                {
                    // Slowing down uses brakeForce as a multiplier, so braking sheds speed up to
                    // 20% faster than coasting.
                    rb.velocity = Vector3.Lerp(rb.velocity, targetDir, Time.deltaTime * deceleration * brakeForce * fFriction);
                }
                else
                {
                    rb.velocity = Vector3.Lerp(rb.velocity, targetDir, Time.deltaTime * deceleration * iceFriction * iceFriction);
                }
            }
            else
            {
                rb.velocity = targetDir;
            }
        }


        // At more than 90% turbo as reported by GameManager, each physics step adds one unit per
        // second of forward speed on top of the lerp.
        if (usingTurbo == true && GameManager.Instance.getTurboPercent() > 0.90f)
        {
            rb.velocity += myTransform.forward;
        }

        return;
    }

    void Braking()
    {
        foreach (AxleInfo axleInfo in axleInfos)
        {
            axleInfo.leftWheel.brakeTorque = 1000 * maxBrakeForce;
            axleInfo.rightWheel.brakeTorque = 1000 * maxBrakeForce;
        }
    }

    public bool getTireLockStatus()
    {
        bool locked = false;

        if (handbrake == true || braking == true)
        {
            locked = true;
        }

        return locked;
    }

    /// <summary>
    /// Puts the car into a handbrake slide: brakes and lowered grip are applied once per press, and
    /// the skid sound is updated every step.
    /// </summary>
    void Handbraking()
    {
        if (isPlayer)
        {
            fFriction = GameManager.Instance.getFriction();

            // The skid sound plays only above 20 units per second, with the car sliding, grounded
            // on more than two wheels and the game running.
            if (velMag > 20f && autonkaantokulma < 0.85f && grounded == true && groundedWheels > 2 && GameManager.Instance.isGameStarted()  == true  && GameManager.Instance.isGameOver() == false )
            {
                SoundManager.Instance.RelaxJustSkidding (true);
            }
            else
            {
                SoundManager.Instance.RelaxJustSkidding(false);
            }
        }

        // steerAmplifier doubles as the marker that the slide setup has been applied; ReleaseBrake
        // clears it, and setSteerAmplifier(true) would also skip this setup.
        if (steerAmplifier == true)
        {
            return;
        }

        steerAmplifier = true;

        foreach (WheelCollider tmp in frontwheels)
        {
            // With maxBrakeForce 1.2 this gives 60 on the front wheels and 120 on the rear, so the
            // rear locks first.
            tmp.brakeTorque = 50 * maxBrakeForce;
        }

        foreach (WheelCollider tmp in rearwheels)
        {
            tmp.brakeTorque = 100 * maxBrakeForce;
        }

        Luisu(luisuKitka);
    }

    /// <summary>
    /// Ice grip: Luisu(0.45) leaves front stiffness at 0.45 and rear at 0.35. The player calls this
    /// every step; NPCs call it once per entry because enterSlippery is cleared.
    /// </summary>
    void DrivingOnIce()
    {
        fFriction = iceFriction;
        Luisu(iceFriction);
        enterSlippery = false;
    }

    /// <summary>
    /// Recovers fFriction, and once after a slide or leaving ice removes brake torque and restores
    /// grip.
    /// </summary>
    void ReleaseBrake()
    {
        if (isPlayer)
        {
            if (tmpSteer <= -0.5f || tmpSteer >= 0.5f)
            {
                // While steering hard, fFriction drifts toward the GameManager friction at a rate
                // of Time.deltaTime times tmpSteer squared, e.g. full lock moves it 2% per 0.02 s
                // step.
                fFriction = Mathf.Lerp(fFriction, GameManager.Instance.getFriction(), Time.deltaTime * tmpSteer * tmpSteer);
            }
            else
            if (fFriction < 1f)
            {
                // Otherwise a reduced fFriction returns to 1 over roughly 0.6 s.
                fFriction = Mathf.SmoothDamp(fFriction, 1f, ref refVelo, 0.6f);
            }
        }

        if (debugMovement == true)
        {
            Pito();
        }

        // Brakes and grip are restored only once after a handbrake drift or leaving ice, not every
        // frame while driving normally.
        if (steerAmplifier == false && exitSlippery == false)
        {
            return;
        }

        steerAmplifier = false;

        if (isPlayer)
        {
            SoundManager.Instance.RelaxJustSkidding(false);
        }

        foreach (AxleInfo axleInfo in axleInfos)
        {
            axleInfo.leftWheel.brakeTorque = 0f;
            axleInfo.rightWheel.brakeTorque = 0f;
        }

        if (debugMovement == false)
        {
            Pito();
        }
    }

    void ForceSkid(bool force)
    {
        if (isCivilian == true)
        {
            return;
        }

        if (skidit.Count < 2)
        {
            return;
        }

        if (skidit[0] != null)
        {
            skidit[0].ForceSkid(force);
        }

        if (skidit[1] != null)
        {
            skidit[1].ForceSkid(force);
        }
    }

    /// <summary>
    /// Forces rear skid marks on or off; it needs all four markers, since indices 2 and 3 are the
    /// rear wheels.
    /// </summary>
    void ForceRearSkid(bool force)
    {
        if (isCivilian == true)
        {
            return;
        }

        if (skidit.Count < 4)
        {
            return;
        }

        if (skidit[2] != null)
        {
            skidit[2].ForceSkid(force);
        }

        if (skidit[3] != null)
        {
            skidit[3].ForceSkid(force);
        }
    }

        /// <summary>
        /// Writes the sideways curve, with the given stiffness, into both the sideways and forward
        /// friction, so the forward curve takes on the sideways curve's shape. Rear wheels get 0.1
        /// less, floored at 0: 0.5 gives 0.4 at the rear.
        /// </summary>
        void Luisu(float kitkaArvo)
    {
        foreach (WheelCollider tmpwheel in frontwheels)
        {
            WheelFrictionCurve tmpCurve2 = tmpwheel.sidewaysFriction;
            tmpCurve2.stiffness = kitkaArvo;
            tmpwheel.sidewaysFriction = tmpCurve2;

            tmpwheel.forwardFriction = tmpCurve2;
        }

        foreach (WheelCollider tmpwheel in rearwheels)
        {
            WheelFrictionCurve tmpCurve2 = tmpwheel.sidewaysFriction;
            float rearStiffness = kitkaArvo - 0.1f;
            if (rearStiffness < 0f) rearStiffness = 0f;
            tmpCurve2.stiffness = rearStiffness;
            tmpwheel.sidewaysFriction = tmpCurve2;

            tmpwheel.forwardFriction = tmpCurve2;
        }
    }

    /// <summary>
    /// Restores only the stiffness of the configured grip (front 1.0 forward and 1.5 sideways, rear
    /// 1.0 and 1.4); the other curve values that Luisu copied stay in place.
    /// </summary>
    void Pito()
    {
        foreach (WheelCollider wheel in frontwheels)
        {
            WheelFrictionCurve tmpWF = wheel.forwardFriction;
            WheelFrictionCurve tmp = wheel.sidewaysFriction;

            if (debugMovement == false)
            {
                tmpWF.stiffness = gripForwardFront;
                tmp.stiffness = gripSidewaysFront;
            }
            else
            {
                tmpWF.stiffness = Mathf.Lerp(tmpWF.stiffness, gripForwardFront, Time.deltaTime * deceleration * deceleration);
                tmp.stiffness = Mathf.Lerp(tmp.stiffness, gripSidewaysFront, Time.deltaTime * deceleration * deceleration);
            }

            wheel.sidewaysFriction = tmp;
            wheel.forwardFriction = tmpWF;
        }

        foreach (WheelCollider wheel in rearwheels)
        {
            WheelFrictionCurve tmpWF = wheel.forwardFriction;
            WheelFrictionCurve tmp = wheel.sidewaysFriction;

            if (debugMovement == false)
            {
                tmpWF.stiffness = gripForwardRear;
                tmp.stiffness = gripSidewaysRear;
            }
            else
            {
                tmpWF.stiffness = Mathf.Lerp(tmpWF.stiffness, gripForwardRear, Time.deltaTime * deceleration * deceleration);
                tmp.stiffness = Mathf.Lerp(tmp.stiffness, gripSidewaysRear, Time.deltaTime * deceleration * deceleration);
            }

            wheel.sidewaysFriction = tmp;
            wheel.forwardFriction = tmpWF;
        }

        // Clearing exitSlippery stops ReleaseBrake from repeating its one-time restore on the next
        // step.
        exitSlippery = false;
    }

    private float myTrajectoryLength = 0f;

    void AccumulateTrajectory()
    {
        myTrajectoryLength += velMag * Time.deltaTime;
    }

    public float getTrajectory()
    {
        return myTrajectoryLength;
    }

    /// <summary>
    /// Adds distance in world units, counted only while grounded; ReportMileage sends it rounded.
    /// </summary>
    void AccumulateMileage()
    {
        if (grounded == true)
        {
            mileage = mileage + (velMag * Time.deltaTime);
        }
    }

    private void ManipulateTurningSpeed()
    {
        // At velMag 10 with topSpeedKMH 41.67 the factor is about 4.17; at a standstill the
        // division gives infinity and the clamp yields 10.
        turnFactor = topSpeedKMH / velMag;

        turnFactor = Mathf.Clamp(turnFactor, 1f, 10f);

        // Above half of top speed (about 20.8) turning eases toward maxTurnSpeed, below it toward
        // minTurnSpeed, faster at low speed because turnFactor is larger.
        if (velMag > (topSpeedKMH / 2f))
        {
            turnSpeed = Mathf.Lerp(turnSpeed, maxTurnSpeed, Time.deltaTime * turnFactor);
        }
        else
        {
            turnSpeed = Mathf.Lerp(turnSpeed, minTurnSpeed, Time.deltaTime * turnFactor);
        }
    }

    /// <summary>
    /// Cuts front traction and drive during a standing launch (below 3 with accel above 0.9) or
    /// hard braking at speed (30 or more with brake above 0.5): etukitka eases toward 0.2 over
    /// about 0.7 s, then back toward 1.
    /// </summary>
    void ForwardFriction()
    {
        if ((grounded == true && velMag < 3.0f && accel > 0.9f) || (grounded == true && velMag >= 30.0f && brake > 0.5f))
        {
            etukitka = Mathf.SmoothDamp(etukitka, 0.2f, ref refVelo2, 0.7f);
        }
        else
        {
            etukitka = Mathf.SmoothDamp(etukitka, 1f, ref refVelo2, 0.7f);
        }

        if (etukitka < 0.45f)
        {
            // The lowered etukitka is written into the front forward stiffness only while input is
            // strong.
            if (accel > 0.8f || brake > 0.8f)
            {
                foreach (WheelCollider wheel in frontwheels)
                {
                    WheelFrictionCurve tmp = wheel.forwardFriction;
                    tmp.stiffness = etukitka;

                    wheel.forwardFriction = tmp;
                }
            }
        }
        else if (steerAmplifier == false && frontwheels[0].forwardFriction.stiffness < 0.45f)
        {
            // The launch grip written above is restored once etukitka has recovered.
            Pito();
        }
    }

    void MotorAudio()
    {
        // Example: full throttle at top speed gives 0.9 + 0.8 = 1.7; idle at rest gives 0.2 + 0.1
        // = 0.3, before motorPitchVar and the 0.2 turbo bonus.
        float targetPitch = Mathf.Clamp(Mathf.Abs(accel - brake), 0.2f, 0.9f) + Mathf.Clamp(currentSpeedKMH / topSpeedKMH, 0.1f, 0.80f);
        targetPitch = targetPitch + motorPitchVar;

        if (usingTurbo == true && turboDuration > 0.1f)
        {
            targetPitch = targetPitch + 0.2f;
        }

        motorAudioPitch = Mathf.Lerp(motorAudioPitch, targetPitch, Time.deltaTime * 2.5f);

        // Slow motion lowers the pitch with the time scale, but never below 70% of the computed
        // pitch.
        motorAudio.pitch = motorAudioPitch * Mathf.Clamp (Time.timeScale, 0.7f, 1.0f);
    }

    void ManipulateRearLights()
    {
        if (isPlayer)
        {
            // While the player pauses or uses photo mode, the lights keep their current state.
            if (GameManager.Instance.isPaused || GameManager.Instance.isPhotoMode())
            {
                return;
            }
        }

        if (reversing)
        {
            ReverseLights(true);
        }
        else
        {
            ReverseLights(false);
        }

        if (braking || handbrake)
        {
            BrakeLights(true);
        }
        else
        {
            BrakeLights(false);
        }
    }

    /// <summary>
    /// Spawns the GameManager headlight prefab midway between the first two headlight renderers,
    /// parents it to the first, moves it 0.8 forward and tilts it 6 degrees about its local right
    /// axis.
    /// </summary>
    void CreateHeadlights()
    {
        if (GameManager.Instance.headlight == null || headLights == null || headLights.Length < 1)
        {
            return;
        }

        GameObject t = Instantiate(GameManager.Instance.headlight);

        if (headLights.Length > 1)
        {
            t.transform.position = headLights[0].transform.position + (headLights[1].transform.position - headLights[0].transform.position) / 2f;
        }
        else
        {
            t.transform.position = headLights[0].transform.position;
        }

        t.transform.rotation = headLights[0].transform.rotation;
        t.transform.parent = headLights[0].transform;

        t.transform.Translate(Vector3.forward * 0.8f);
        t.transform.Rotate(Vector3.right * 6f);

        t.gameObject.name = "etuvalo_";
    }

    /// <summary>
    /// Toggles whole GameObjects, unlike the brake and reverse lights, which only enable or disable
    /// their renderers.
    /// </summary>
    public void HeadLights(bool turn)
    {
        if (headLights == null || headLights.Length < 1)
        {
            return;
        }

        for (int i = 0; i < headLights.Length; i++)
        {
            headLights[i].gameObject.SetActive(turn);
        }
    }

    bool lightSwitch = true;

    void BrakeLights(bool turn)
    {
        if (brakeLights == null || brakeLights.Length < 1)
        {
            return;
        }

        for (int i = 0; i < brakeLights.Length; i++)
        {
            if (brakeLights[i])
            {
                brakeLights[i].enabled = turn;
            }
        }
    }

    void ReverseLights(bool turn)
    { 

        if (reverseLights == null || reverseLights.Length < 1)
        {
            return;
        }

        for (int i = 0; i < reverseLights.Length; i++)
        {
            if (reverseLights[i])
            {
                reverseLights[i].enabled = turn;
            }
        }
    }

    /// <summary>
    /// On first activation this runs after Awake and before Start, and again on every re-enable.
    /// </summary>
    void OnEnable()
    {
        Reset();
    }

    public void ResetTerminalVelocity()
    {
        terminalVelocity = false;
    }

    /// <summary>
    /// Clears the crash and fall flags and resets the lights; mileage, lostControl, turbo and mass
    /// are left as they are.
    /// </summary>
    public void Reset()
    {
        crashed = false;
        terminalVelocity = false;

        BrakeLights(false);
        ReverseLights(false);

        if (PlayerPrefsX.GetBool("CarLights") == true)
        {
            if (MySceneLoader.loadedLevelName() == "winter" || MySceneLoader.loadedLevelName() == "dtroit" || MySceneLoader.loadedLevelName() == "vegas" || MySceneLoader.loadedLevelName() == "testailu")
            {
                HeadLights(true);
            }
        }
    }

    /// <summary>
    /// Ends driving for good: it slows the body, shifts the center of mass, kicks the car, and
    /// turns each wheel mesh into a loose physics object.
    /// </summary>
    public void CarCrash()
    {
        if (crashed == true)
        {
            return;
        }
        
        crashed = true;

        if (motorAudio != null)
        {
            motorAudio.Stop();
        }

        // Example: moving straight ahead horizontally gives about (forward + up), so the kick
        // below is about 10 forward and 10 up.
        Vector3 impactforce = (vel.normalized + Vector3.up);

        rb.velocity = rb.velocity * 0.1f;

        com = new Vector3(0.0F, 0.0F, 0.06F);
        rb.centerOfMass = com;

        // The kick lands up to 0.5 to either side of center, so it also spins the car.
        Vector3 tmpPos = transform.position + (transform.right * UnityEngine.Random.Range(-0.5F, 0.5F)) + (transform.forward * 0.1F);

        rb.AddForceAtPosition(impactforce * 10f, tmpPos, ForceMode.VelocityChange);

        Vector3 right = transform.right;

        foreach (AxleInfo axleInfo in axleInfos)
        {
            // Assumes each wheel collider has a child with its own child mesh. Each freed wheel
            // weighs 40 and is thrown outward sideways at 10 plus up to 5 upward, and its collider
            // object is destroyed.
            GameObject tmplwheel = axleInfo.leftWheel.transform.GetChild(0).GetChild(0).gameObject;
            tmplwheel.AddComponent<MeshCollider>();
            tmplwheel.GetComponent<MeshCollider>().convex = true;
            tmplwheel.AddComponent<Rigidbody>();
            tmplwheel.GetComponent<Rigidbody>().mass = 40f;
            tmplwheel.transform.parent = null;
            tmplwheel.GetComponent<Rigidbody>().AddForce( (-right + Vector3.up * UnityEngine.Random.Range (0f, 0.5f) ) * 10, ForceMode.VelocityChange);

            Destroy(axleInfo.leftWheel.gameObject);

            GameObject tmprwheel = axleInfo.rightWheel.transform.GetChild(0).GetChild(0).gameObject;
            tmprwheel.AddComponent<MeshCollider>();
            tmprwheel.GetComponent<MeshCollider>().convex = true;
            tmprwheel.AddComponent<Rigidbody>();
            tmprwheel.GetComponent<Rigidbody>().mass = 40f;
            tmprwheel.transform.parent = null;
            tmprwheel.GetComponent<Rigidbody>().AddForce((right + Vector3.up * UnityEngine.Random.Range(0f, 0.5f)) * 10, ForceMode.VelocityChange);    

            Destroy(axleInfo.rightWheel.gameObject);
        }

        if (isPlayer)
        {
            ReportMileage();
        }
    }

    [SerializeField]
    bool obstaclesAhead = false;

    public void ObstaclesAhead(bool status)
    {
        obstaclesAhead = status;
    }

    /// <summary>
    /// Called every player Update, so GameManager changes to boost power, capacity and recovery
    /// take effect immediately.
    /// </summary>
    public void UpdatePlayerTurbo()
    {
        turboPower = baseTurbo + GameManager.Instance.getBoostPower();
        maxTurboDuration = GameManager.Instance.getBoostMax();
        turboRecoverSpeed = GameManager.Instance.getBoostRecovery();

        if (boostParticles != null)
        {
            if (UpgradeManager.Instance.isItemActive (3))
            {
                boostParticles.startSize = 8f;
            }
            else
            {
                boostParticles.startSize = 5f;
            }
                
        }
    }

    /// <summary>
    /// Sends mileage at most once; only Start clears mileageUpdated, so a crash followed by game
    /// over reports once.
    /// </summary>
    public void ReportMileage()
    {
        if (mileageUpdated == true)
        {
            return;
        }

        mileageUpdated = true;

        UpgradeManager.Instance.UpdateMileage((int)Mathf.Round(mileage));
    }

    /// <summary>
    /// Drains boost while it is in use and scales the particle rate with what remains.
    /// </summary>
    void SpendTurbo()
    {
        if (turboDuration <= 0f)
        {
            turboPower = 0f;
            turboSeconds = 0f;

            if (boostParticles != null)
            {
                boostParticles.SetEmissionRate(0);
            }

            return;
        }

        // Example: 2 s left gives 60 particles per second, 0.5 s gives 25, and anything below 0.34
        // s gives the floor of 17.
        float nitroParticleRate = Mathf.Clamp(turboDuration * 50f, 17f, 60f);

        if (boostParticles != null)
        {
            boostParticles.SetEmissionRate(nitroParticleRate);
        }

        if (turboDuration > 0f)
        {
            // Boost drains one second per second except for the player in amok mode with 5 HP or
            // less, whose boost does not drain.
            if (isPlayer == false || GameManager.Instance.getAmok() == false || (isPlayer == true && GameManager.Instance.getAmok() == true && GameManager.Instance.getPlayerHP() > 5))  
            {
                turboDuration -= Time.deltaTime;
            }

            // The nitro sound plays only while more than a quarter of the capacity remains.
            if (isPlayer && SoundManager.Instance != null && turboDuration > maxTurboDuration * 0.25f)
            {
                SoundManager.Instance.UseNitro();
            }
        }
        else
        {
            turboDuration = 0f;
            turboSeconds = 0f;
        }
    }

    /// <summary>
    /// Refills boost while it is not in use; ramBumperReady is true only when the meter is full,
    /// e.g. 2 s from empty with capacity 2 and recovery 1.
    /// </summary>
    void GainTurbo()
    {
        turboSeconds = 0f;
        turboPower = 0f;

        if (boostParticles != null)
        {
            boostParticles.SetEmissionRate(0);
        }

        if (turboDuration < maxTurboDuration)
        {
            turboDuration += Time.deltaTime * turboRecoverSpeed;
            ramBumperReady = false;
        }
        else
        {
            turboDuration = maxTurboDuration;
            ramBumperReady = true;
        }
        
    }

    /// <summary>
    /// For the player, the mass swap makes the car 20 times heavier while boosting on the ground
    /// with more than 0.4 s left, so collisions move it less; releasing boost or leaving the ground
    /// restores the mass.
    /// </summary>
    public void setTurbo(bool status)
    {
        if (isPlayer)
        {
            if (status == true && turboDuration > 0.1f)
            {
                turboSeconds += Time.deltaTime;
            }
            else
            {
                turboSeconds = 0f;
            }

            if (grounded == true && status == true && turboDuration > 0.4f)
            {
                rb.mass = turboMass;
            }
            else
            {
                rb.mass = origMass;
            }
        }

        usingTurbo = status;
    }

    /// <summary>
    /// Unlike Unground, this also works while already ungrounded and leaves targetDir and
    /// brakeForce alone.
    /// </summary>
    public void UngroundAdditive(float add)
    {
        underAttack = true;
        grounded = false;

        // This adds to the existing deadline while it still lies ahead, and to the current time
        // once it has passed.
        underAttackTime = Mathf.Max(underAttackTime, Time.time) + add;
    }

    /// <summary>
    /// Ignored while already ungrounded, so an active deadline is never shortened or extended here;
    /// Bounce and OnCollisionEnter clear underAttack first to force a fresh one.
    /// </summary>
    public void Unground()
    {
        if (underAttack == true)
        {
            return;
        }

        underAttack = true;
        grounded = false;
        brakeForce = 1.0f;
        targetDir = myTransform.forward;
        
        underAttackTime = Time.time + ungroundDuration;
    }

    /// <summary>
    /// Also clears throttle and steering, and replaces any pending deadline with now plus seconds,
    /// even if the pending one was later.
    /// </summary>
    public void Unground(int seconds)
    {
        underAttack = true;
        grounded = false;
        accel = 0.0f;
        tmpSteer = 0.0f;
        brakeForce = 1.0f;
        targetDir = myTransform.forward;
        
        underAttackTime = Time.time + seconds;
    }

    /// <summary>
    /// Called every FixedUpdate after game over: with maxBrakeForce 1.2 it holds 1200 front and
    /// 1560 rear brake torque, while drag eases toward 1.
    /// </summary>
    void Stop()
    {
        slippery = false;

        tmpSteer = 0f;

        accel = 0F;
        brake = 0F;

        foreach (WheelCollider tmp in frontwheels)
        {
            tmp.brakeTorque = 1000 * maxBrakeForce;
        }

        foreach (WheelCollider tmp in rearwheels)
        {
            tmp.brakeTorque = 1300 * maxBrakeForce;
        }

        rb.drag = Mathf.Lerp(rb.drag, 1.0f, Time.deltaTime);

        if (motorAudio != null)
        {
            motorAudio.Stop();
        }
    }
    
    /// <summary>
    /// A player landing after more than 0.8 s airborne on a non-steep surface triggers dust and a
    /// fresh Unground, and a long fall also triggers a bounce.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (isPlayer)
        {
            if (airTime > 0.8f && highslope == false && underAttack == false)
            {
                if (ExplosionPooler.current != null)
                {
                    GameObject tmpDust = ExplosionPooler.current.getDusty (0);

                    if (tmpDust != null)
                    {
                        tmpDust.transform.position = myTransform.position;
                        tmpDust.SetActive(true);
                    }
                }

                underAttackTime = 0f;
                underAttack = false;

                Unground();

                // airTime / 4 clamped to 0.2..0.5, so only falls longer than 1.6 s pass the 0.4
                // threshold, giving an impulse of up to 9250.
                float newBounceVar = Mathf.Clamp((airTime / 4.0f), 0.2f, 0.5f);
                airTime = 0f;
                groundedWheels = 0;

                if (newBounceVar > 0.4f && highslope == false)
                {
                    if (ExplosionPooler.current != null)
                    {
                        GameObject tmpDust = ExplosionPooler.current.getDusty (1);

                        if (tmpDust != null)
                        {
                            tmpDust.transform.position = myTransform.position;
                            tmpDust.SetActive(true);
                        }
                    }

                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.GroundHit();
                    }

                    rb.AddForce(Vector3.up * bouncePow * newBounceVar, ForceMode.Impulse);

                    // The integer Range picks a torque from -500 to 499; 40% of bounces spin about
                    // the up axis and the rest about the right axis.
                    if (UnityEngine.Random.value < 0.4f)
                    {
                        rb.AddTorque(myTransform.up * UnityEngine.Random.Range(-500, 500), ForceMode.Impulse);
                    }
                    else
                    {
                        rb.AddTorque(myTransform.right * UnityEngine.Random.Range(-500, 500), ForceMode.Impulse);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set once per fall by Update and cleared by Start, Reset or ResetTerminalVelocity; while set,
    /// a landing applies fall damage in InvestigateWheels.
    /// </summary>
    [Space(10)]
    [Header("Debug")]
    public bool terminalVelocity = false;

    private Hitpoints myHitpoints;

    bool debugMovement = false;

    public Vector3 getVelocity()
    {
        return vel;
    }

    /// <summary>
    /// Permanent until Start: drive drops to 37% and the steer amplifier stops adding turn rate.
    /// </summary>
    public void SpikeMat()
    {
        print(gameObject.name + " lost control");
        lostControl = true;
    }

    /// <summary>
    /// Moves the collider's first child to the wheel's simulated world pose; a collider without
    /// children is left alone.
    /// </summary>
    public void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        if (collider.transform.childCount == 0)
        {
            return;
        }

        Transform visualWheel = collider.transform.GetChild(0);

        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);

        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;
    }

    /// <summary>
    /// Handbraking and ReleaseBrake also use this flag as the marker that slide grip has been
    /// applied.
    /// </summary>
    public void setSteerAmplifier (bool amp)
    {
        steerAmplifier = amp;
    }

    public void setHandbrake(bool hb)
    {
        handbrake = hb;
    }

    /// <summary>
    /// OnCollisionStay sets this every physics step while a contact lasts and any exit clears it;
    /// Rotation stops steering while it is true.
    /// </summary>
    public bool onKollision;

    public bool isCrashed()
    {
        return crashed;
    }

    /// <summary>
    /// While true, Rotation, Move, Bounce and the airborne nose alignment are skipped; FixedUpdate
    /// clears it once Time.time passes underAttackTime.
    /// </summary>
    public bool underAttack = false;

    void OnCollisionStay(Collision collisionInfo)
    {
        onKollision = true;
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        onKollision = false;
    }
}

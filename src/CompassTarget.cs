/*
 * Points an arrow and a distance label at the player's current goal. The goal is the nearest
 * in-use robbery spot, the heist goal or the nearest exit, chosen from GameManager's compass
 * direction and state. Awake makes private copies of the arrow and label, and OnDestroy removes
 * them. CheckMap re-picks the target about every 0.9 s and publishes its name to
 * GameManager.currentClosest. Update re-reads whether the compass is active and turns the arrow,
 * and FixedUpdate eases the arrow toward the target and writes the label. AutoToggle does a
 * one-time placement, and it runs again after each ShutDown.
 */
using UnityEngine;

public class CompassTarget : MonoBehaviour
{
    /// <summary>
    /// Mirrors GameManager.isCompassActive and is refreshed by Update, UnPressed and CheckMap;
    /// FixedUpdate does nothing while it is false.
    /// </summary>
    private bool activated = false;

    private Camera kamera;


    // tässä (X:Z plane) target johon oletetaan mennä
    [SerializeField]
    private Transform currentTarget;
    // ja tässä (X:Z plane) target joka on rahakasa
    public Transform moneyTarget;


    public GameObject obuKohteeseen;
    public GameObject tekstiKohteeseen;
    public GameObject pointMeTarget;
    public GameObject distTarget;

    /// <summary>
    /// Cached TextMesh of the label copy, so the per-step text writes skip GetComponent.
    /// </summary>
    private TextMesh distTargetText;

    /// <summary>
    /// Distance in world units from this object to the arrow, measured along the line toward the
    /// target.
    /// </summary>
    private float offset = 20f;
    private float textOffset = 6f;

    private Vector3 suunta;
    private Vector3 indikaattorinPaikka;
    private Vector3 worldUp;
    private float dist;

    private bool toggle = true;

    private string targetName = "";

    /// <summary>
    /// Set in Start to the object named ExitZone, then replaced by the nearest tagged exit whenever
    /// TargetIsExit finds one.
    /// </summary>
    [SerializeField]
    GameObject exitZone = null;
    /// <summary>
    /// Kept in step with exitZone; CheckMap publishes its name as currentClosest when the target is
    /// the exit.
    /// </summary>
    MyName exitZoneName;

    [SerializeField]
    GameObject[] exits = null;

    /// <summary>
    /// Cleared by ShutDown, so AutoToggle's one-time placement repeats when the compass comes back
    /// after a pause, a running timer or game over.
    /// </summary>
    bool autoToggleDone = false;
    /// <summary>
    /// Once set, TargetIsMoney sends the arrow to the exit instead of to a bag.
    /// </summary>
    bool allBagsCollected = false;

    /// <summary>
    /// The arrow and label are copies made in Awake: hidden while the component is off, and destroyed
    /// here with the component.
    /// </summary>
    void OnDisable()
    {
        // Skips hiding once either copy has already been destroyed.
        if (pointMeTarget != null && distTarget != null)
        {
            ShutDown();
        }
    }

    void OnDestroy()
    {
        if (pointMeTarget != null)
        {
            Destroy(pointMeTarget);
        }
        if (distTarget != null)
        {
            Destroy(distTarget);
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Working copies are made so this component owns them and may destroy them; from here on
        // the fields point at the copies, not the originals.
        pointMeTarget = Instantiate(obuKohteeseen);
        distTarget = Instantiate(tekstiKohteeseen);
        distTargetText = distTarget.GetComponent<TextMesh>();
        distTargetText.text = "";
        pointMeTarget.SetActive(false);
        distTarget.SetActive(false);
        if (GameObject.FindGameObjectsWithTag("Exit") != null)
        {
            exits = GameObject.FindGameObjectsWithTag("Exit");
        }
        else
        {
            MyDebug.Log("<color=#FF2200FF>NO EXIT FOUND</color>");
        }
        // Sets the starting visibility from GameManager's compass state and clears the label.
        UnPressed();
    }

    /// <summary>
    /// Returns Vector3.zero while no target is set.
    /// </summary>
    public Vector3 getCurrentGoal()
    {
        if (currentTarget)
            return currentTarget.position;
        return Vector3.zero;
    }

    void Start()
    {
        if (!kamera)
        {
            kamera = Camera.main;
        }

        pointMeTarget.transform.position = Vector3.up * -10000f;

        // Replaces any inspector value with a lookup by name; exitZone becomes null when no object
        // has that name.
        exitZone = GameObject.Find("ExitZone");


        if (exitZone) {
            exitZoneName = exitZone.gameObject.GetComponent<MyName>();
            MyDebug.Log("Exit zone set to: " + exitZone.name);
        }

        AutoToggle();

        // CheckMap starts after 1 s and repeats every 0.9 s, so target changes trail the player's
        // movement by up to that interval.
        InvokeRepeating("CheckMap", 1f, 0.9f);
    }

    /// <summary>
    /// Walks the robbery scripts and spots by the same index, so the two lists must line up.
    /// Squared distances order the same way as real ones without square roots. Each time a nearer
    /// spot turns up, the detour target moves to it, so GameManager can get several calls per scan.
    /// Example: squared distances 400, 100, 900 produce calls for the first and second spots and
    /// return the second. Returns null when no spot is in use.
    /// </summary>
    GameObject FindClosest()
    {
        GameObject kaukanKassa = null;
        float closestDist = Mathf.Infinity;
        float distance = 0f;
        for (int i = 0; i < GameManager.Instance.getRobberyScript().Count; i++)
        {
            if (GameManager.Instance.getRobberyScript()[i].inUse())
            {
                distance = (GameManager.Instance.getRobberySpot()[i].transform.position - transform.position).sqrMagnitude;
                if (distance < closestDist)
                {
                    closestDist = distance;

                    kaukanKassa = GameManager.Instance.getRobberySpot()[i];
                    GameManager.Instance.MoveDetourTarget(kaukanKassa.transform.position);
                }
            }
        }
        return kaukanKassa;
    }

    /// <summary>
    /// Because closestDist starts at 999999, an exit farther than about 1000 units is not picked;
    /// with no exits the result is null.
    /// </summary>
    GameObject FindClosestExit()
    {
        GameObject closestExit = null;
        float closestDist = 999999f;
        float distance = 0f;

        for (int i = 0; i < exits.Length; i++)
        {
            distance = (exits[i].transform.position - transform.position).sqrMagnitude;
            if (distance < closestDist)
            {
                closestDist = distance;
                closestExit = exits[i].gameObject;
            }
        }

        return closestExit;
    }

    void Update()
    {
        // Any of these states hides the compass and skips the rest; ShutDown also re-arms
        // AutoToggle.
        if (GameManager.Instance == null || GameManager.Instance.isGameOver() || !moneyTarget
            || GameManager.Instance.TimerWorking() || GameManager.Instance.getPauseStatus())
        {
            ShutDown();
            return;
        }
        activated = GameManager.Instance.isCompassActive();


        AutoToggle();
        Rotate();
    }

    void ShutDown()
    {
        pointMeTarget.SetActive(false);
        distTarget.SetActive(false);
        autoToggleDone = false;
    }

    /// <summary>
    /// Takes visibility from GameManager, parks the arrow below the scene and clears the text.
    /// </summary>
    void UnPressed()
    {
        activated = GameManager.Instance.isCompassActive();
        pointMeTarget.SetActive(activated);
        distTarget.SetActive(activated);
        pointMeTarget.transform.position = Vector3.up * -10000f;
        distTarget.transform.position = pointMeTarget.transform.position - pointMeTarget.transform.forward * textOffset;
        distTargetText.text = "";
    }

    /// <summary>
    /// Does one full placement per arming. It picks a target by compass direction (1 means money or
    /// the heist goal, 2 means the exit), snaps the arrow offset units toward the target and turns
    /// it to face it. Later calls return early until ShutDown clears autoToggleDone.
    /// </summary>
    void AutoToggle()
    {
        if (GameManager.Instance == null)
            return;
        if (autoToggleDone)
            return;

        autoToggleDone = true;

        if (GameManager.Instance.getCompassDir() == 1)
        {
            // jos kohde pyörii moneybagit niin menee rahalle, muuten päämajaan

            if (!GameManager.Instance.playerCarPopulated)
                TargetIsMoney();
            else
                TargetIsGoal();
        }
        else if (GameManager.Instance.getCompassDir() == 2)
        {
            TargetIsExit();
        }

        // se selostus kohteesta ekaksi
        if (currentTarget)
            suunta = currentTarget.position - transform.position; // indikaattorin suunta

        // With no current target, suunta keeps its last value, so the arrow is placed along the
        // last known direction.
        dist = Mathf.Floor(suunta.magnitude); //kuinka pitkä journey
        suunta = suunta.normalized * offset; //kuinka kaukana indikaattorin pitää olla
        indikaattorinPaikka = transform.position + suunta;
        pointMeTarget.transform.position = indikaattorinPaikka;
        distTarget.transform.position = pointMeTarget.transform.position - pointMeTarget.transform.forward * textOffset;
        distTargetText.text = "" + dist + "m";


        // activated päällä..
        pointMeTarget.SetActive(activated);
        distTarget.SetActive(activated);

        distTargetText.text = "";
        pointMeTarget.transform.position = indikaattorinPaikka;
        distTarget.transform.position = pointMeTarget.transform.position - pointMeTarget.transform.forward * textOffset;

        //indikaattorin visuaalinen suunta
        worldUp = kamera.transform.position - pointMeTarget.transform.position;
        pointMeTarget.transform.LookAt(currentTarget, worldUp);
    }

    void Rotate()
    {
        // Also runs every Update, so the arrow's facing keeps up between FixedUpdate steps.
        if (!kamera || !pointMeTarget)
            return;

        //indikaattorin visuaalinen suunta
        worldUp = kamera.transform.position - pointMeTarget.transform.position;
        pointMeTarget.transform.LookAt(currentTarget, worldUp);
    }

    /// <summary>
    /// Latches the all-bags state; with no exit zone the arrow and label are hidden, since there is
    /// nothing to point at.
    /// </summary>
    void AllBagsCollected()
    {
        allBagsCollected = true;
        if (exitZone == null)
        {
            MyDebug.Log("<color=#FF2200FF>NO EXIT FOUND</color>");
            pointMeTarget.SetActive(false);
            distTarget.SetActive(false);
        }
    }

    /// <summary>
    /// Once all bags are collected, this defers to the exit. Otherwise it takes the nearest in-use
    /// spot, keeping the previous moneyTarget when none is found.
    /// </summary>
    void TargetIsMoney()
    {
        if (GameManager.Instance == null)
            return;
        if (allBagsCollected)
        {
            TargetIsExit();
            return;
        }

        // etsi lähin moneybag
        GameObject moneyBag = FindClosest();
        if (moneyBag != null)
            moneyTarget = moneyBag.transform;


        // A running timer clears the target; Update also hides the arrow while the timer runs.
        if ((GameManager.Instance.TimerWorking()))
        {
            moneyTarget = null;
        }

        currentTarget = moneyTarget;
    }

    void TargetIsGoal()
    {
        if (GameManager.Instance == null)
            return;

        // With no heist goal, the previous target stays in place.
        if (GameManager.Instance.heistGoal != null)
        {
            currentTarget = GameManager.Instance.heistGoal.transform;
        }
        else
        {
            MyDebug.Log("<color=#FF2200FF>compass goal missing</color>");
        }
    }

    void TargetIsExit()
    {
        if (GameManager.Instance == null)
            return;

        // The closest exit replaces the zone found by name in Start, and its name with it.
        if (FindClosestExit() != null)
        {
            exitZone = FindClosestExit();
            exitZoneName = exitZone.GetComponent<MyName>();
        }

        // currentTarget stays unchanged when neither a tagged exit nor the named zone exists.
        if (!exitZone)
        {
            MyDebug.Log("<color=#FF2200FF>Warning: NO EXIT FOUND</color>");

            return;
        }

        currentTarget = exitZone.transform;
    }

    /// <summary>
    /// Runs on the repeating timer. While the compass is inactive it neither re-targets nor updates
    /// currentClosest. Direction 1 targets the exit once GameManager reports all bags collected,
    /// otherwise money or the heist goal. Direction 2 targets the exit. Both branches publish the
    /// target's MyName, or an empty string when there is none.
    /// </summary>
    void CheckMap()
    {
        if (GameManager.Instance == null)
            return;


        activated = GameManager.Instance.isCompassActive();
        if (!activated)
            return;
        if (GameManager.Instance.getCompassDir() == 1) // rabbulle
        {
            // nämä on jo scriptissä ylempänä mutta varotoimenpiteenä täällä myös
            // jos bagit kerätty targetoidaan kaupunki, vai sittenkin jokin map piste
            if (GameManager.Instance.AllBagsCollected())
            {
                AllBagsCollected();
                TargetIsExit();
                if (exitZone && exitZoneName)
                    GameManager.Instance.currentClosest = exitZoneName.getMyName();
                else
                    GameManager.Instance.currentClosest = "";
                return;
            }

            // muussa tapauksessa. jos rahaa space ratissa targetoi kassalle, muuten etsi lähin moneyPackage

            if (!GameManager.Instance.playerCarPopulated)
                TargetIsMoney();
            else
                TargetIsGoal();


            // Only targets that carry a MyName give a name; otherwise currentClosest is emptied.
            if (currentTarget && currentTarget.GetComponent<MyName>())
                GameManager.Instance.currentClosest = currentTarget.GetComponent<MyName>().getMyName();
            else
                GameManager.Instance.currentClosest = "";
            return;
        }
        else if (GameManager.Instance.getCompassDir() == 2) // nousuun
        {
            // tuhlauksen vältemiseksi targetoi exittiin
            TargetIsExit();

            if (exitZone && exitZoneName)
                GameManager.Instance.currentClosest = exitZoneName.getMyName();
            else
                GameManager.Instance.currentClosest = "";
            return;
        }
    }


    /// <summary>
    /// Each step recomputes the floor-rounded distance and the spot offset units toward the target,
    /// then eases the arrow there. Example: a target 45.6 units away gives dist 45, and the arrow
    /// aims 20 units along that line.
    /// </summary>
    void FixedUpdate()
    {
        // isometrisessä vaakatasossa lasketaan target ja auton välinen rotation
        // siirretään indikaattori tuohon rotationiin

        if (GameManager.Instance == null) return;
        if (!activated)
            return;

        // destroyd target ..
        if (currentTarget != null) {
            suunta = currentTarget.position - transform.position;
        }
        else
            return;

        dist = Mathf.Floor(suunta.magnitude); //kuinka pitkä journey
        suunta = suunta.normalized * offset; //kuinka kaukana indikaattorin pitää olla
        indikaattorinPaikka = transform.position + suunta;

        // A visible target pulls the arrow onto the target itself instead of the offset spot.
        if (currentTarget.gameObject.GetComponent<CurrentVisibility>() && currentTarget.gameObject.GetComponent<CurrentVisibility>().isVisible)
        {
            indikaattorinPaikka = currentTarget.position;
        }

        // Each step closes deltaTime*3 of the remaining gap, for example 6% with a 0.02 s step.
        pointMeTarget.transform.position = Vector3.Lerp(pointMeTarget.transform.position,
            indikaattorinPaikka, Time.deltaTime * 3f); // liikuttele indikaattoria
        distTarget.transform.position = pointMeTarget.transform.position - pointMeTarget.transform.forward * textOffset;

        // The place name comes from GameManager, not from currentTarget.
        if (GameManager.Instance != null)
            targetName = GameManager.Instance.getTargetPlaceNameClean();


        distTargetText.text = targetName + "\n" + dist + "m";
    }


}

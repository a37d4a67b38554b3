/*
 * Shows an arrow and a distance label pointing from this object toward the object named
 * "safeZone". Update checks for game over and reads the compass inputs each frame. In hold mode,
 * Pressed places the arrow when the input goes down and UnPressed parks it far below the scene
 * when the input is released. In toggle mode, Toggle flips the same state on a toggle press and
 * reports it to GameManager. While activated is set, FixedUpdate eases the arrow toward its spot
 * and Rotate keeps it facing home.
 */
using UnityEngine;

public class CompassHome : MonoBehaviour
{

    /// <summary>
    /// Shared switch read and written by Pressed, UnPressed and Toggle; FixedUpdate moves the arrow
    /// only while it is true.
    /// </summary>
    public bool activated = false;

    private Camera kamera;
    private Transform home;

    public GameObject obuHimaan;
    public GameObject tekstiHimaan;
    public GameObject pointMeHome;
    public GameObject distHome;

    /// <summary>
    /// Distance in world units from this object to the arrow, measured along the line toward home.
    /// </summary>
    public float offset = 20f;
    /// <summary>
    /// How far the label is pulled back from the arrow along the arrow's forward axis.
    /// </summary>
    public float textOffset = 10f;

    private Vector3 suunta;
    private Vector3 indikaattorinPaikka;
    private Vector3 worldUp;
    private float dist;

    /// <summary>
    /// When true, Update hands control to Toggle and the hold input is not read.
    /// </summary>
    public bool toggle = false;


    void Awake()
    {
        Destroy(this);
    }


    void Start()
    {
		// Home is looked up by name once; every later step reads home.position, so without it the
		// component removes itself.
		GameObject zone = GameObject.Find ("safeZone");
		if (zone == null) {
			Debug.Log ("no startingpoint found, deleting compass..");
			Destroy (this);
			return;
		}
		home = zone.transform;
        if (!kamera)
        {
            kamera = Camera.main;
        }
        // Parks the arrow far below the scene, out of view until it is first shown.
        pointMeHome.transform.position = Vector3.up * -10000f;
    }

    // Update is called once per frame
    void Update()
    {
		if(GameManager.Instance.isGameOver())
        {
            // Hides both objects on game over; activated is left as it is.
            ShutDown();
            return;
        }

		if(toggle)
		{
			Toggle ();
			return;
		}
        // Tarkastetaan onko painikke pohjassa
		bool pushed = GamepadManager.Instance.KBCompass() || GamepadManager.Instance.Compass();
        if (pushed && !GameManager.Instance.isGameOver())
            Pressed();
        else
            UnPressed();
    }

    /// <summary>
    /// Acts only on the first frame the input is held. It snaps the arrow straight to its spot, and
    /// FixedUpdate takes over from there. Example: home 50 units away with offset 20 puts the arrow
    /// 20 units toward home, and the label reads "50m".
    /// </summary>
    void Pressed()
    {
        //FixedUpdate hoitaa indikaattorin liikkeen
        if (activated)
            return;

        activated = true;
        pointMeHome.SetActive(activated);
        distHome.SetActive(activated);
        suunta = home.position - transform.position;
        // Floor keeps whole units, so 37.8 shows as 37m.
        dist = Mathf.Floor(suunta.magnitude); //kuinka pitkä journey
        suunta = suunta.normalized * offset; //kuinka kaukana indikaattorin pitää olla
        indikaattorinPaikka = transform.position + suunta;
        pointMeHome.transform.position = indikaattorinPaikka;
        Rotate();
        distHome.transform.position = pointMeHome.transform.position - pointMeHome.transform.forward * textOffset;
        distHome.GetComponent<TextMesh>().text = "" + dist + "m";
    }
    /// <summary>
    /// Acts once per release: it hides the arrow and label, parks the arrow and clears the text.
    /// </summary>
    void UnPressed()
    {
        if (!activated)
            return;

        activated = false;
        pointMeHome.SetActive(activated);
        distHome.SetActive(activated);
        pointMeHome.transform.position = Vector3.up * -10000f;
        distHome.transform.position = pointMeHome.transform.position - pointMeHome.transform.forward * textOffset;
        distHome.GetComponent<TextMesh>().text = "";
    }
    void ShutDown()
    {
        pointMeHome.SetActive(false);
        distHome.SetActive(false);
    }

    /// <summary>
    /// Each toggle press flips activated. Switching on places the arrow as Pressed does; switching
    /// off parks it as UnPressed does.
    /// </summary>
    void Toggle()
    {
        if ( GamepadManager.Instance.KBCompassToggle() || GamepadManager.Instance.CompassToggle())
        {
            if (!GameManager.Instance.isGameOver())
            {
				
				activated = !activated;
		        pointMeHome.SetActive(activated);

		        distHome.SetActive(activated);
		        if (!activated)
		        {
		            pointMeHome.transform.position = Vector3.up * -10000f;
		            distHome.transform.position = pointMeHome.transform.position - pointMeHome.transform.forward * textOffset;
		            distHome.GetComponent<TextMesh>().text = "";

		            return;
		        }
		        suunta = home.position - transform.position;
		        dist = Mathf.Floor(suunta.magnitude); //kuinka pitkä journey
		        suunta = suunta.normalized * offset; //kuinka kaukana indikaattorin pitää olla
		        indikaattorinPaikka = transform.position + suunta;
		        pointMeHome.transform.position = indikaattorinPaikka;
		        Rotate();
		        distHome.transform.position = pointMeHome.transform.position - pointMeHome.transform.forward * textOffset;
		        distHome.GetComponent<TextMesh>().text = "" + dist + "m";
            }
        }
        // Reached on every call except the switch-off frame, which returns early; the false state
        // is reported on the next frame.
        GameManager.Instance.Compass(activated);
    }




    void Rotate()
    {
        //indikaattorin visuaalinen suunta
        if (!kamera)
            return;
        // Using the direction to the camera as the up hint keeps the arrow's top turned toward the
        // viewer while its forward axis points at home.
        worldUp = kamera.transform.position - pointMeHome.transform.position;
        pointMeHome.transform.LookAt(home, worldUp);
    }

    void FixedUpdate()
    {
        // isometrisessä vaakatasossa lasketaan target ja auton välinen rotation
        // siirretään indikaattori tuohon rotationiin
        if (!activated)
            return;

        suunta = home.position - transform.position; // indikaattorin suunta
        dist = Mathf.Floor(suunta.magnitude); //kuinka pitkä journey
        suunta = suunta.normalized * offset; //kuinka kaukana indikaattorin pitää olla
        indikaattorinPaikka = transform.position + suunta;

        // When home has a CurrentVisibility that reports it visible, the arrow heads onto home
        // itself instead of the spot offset units away.
        if(home.gameObject.GetComponent<CurrentVisibility>() && home.gameObject.GetComponent<CurrentVisibility>().isVisible)
            indikaattorinPaikka = home.position;
        // A factor of deltaTime*3 closes that share of the remaining gap each physics step: 6%
        // with a 0.02 s step.
        pointMeHome.transform.position = Vector3.Lerp(pointMeHome.transform.position,
            indikaattorinPaikka, Time.deltaTime * 3f); // liikuttele indikaattoria
        Rotate();
        distHome.transform.position = pointMeHome.transform.position - pointMeHome.transform.forward * textOffset;
        distHome.GetComponent<TextMesh>().text = "" + dist + "m";
    }


}

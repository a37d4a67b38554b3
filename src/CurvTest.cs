/*
 * Plots speed against time by moving a marker. Each physics step advances x by the step time and
 * sets y to the current speed. Speed grows by a fixed share while the right trigger is past
 * halfway, and decays by that share otherwise.
 */
using UnityEngine;
using InControl;

public class CurvTest : MonoBehaviour
{
    public Rigidbody rb;

    InputDevice inputDevice;

    public GameObject pallo;
    public float acceleration = 0.9f;
    public float topSpeedKMH = 180f;
    public float nollastaSataanAika = 3f;
    private float currentSpeedKMH = 1f;
    public float timeToReachTopSpeed;
    Vector3 nextPos = Vector3.zero;
    float tmpAccel;

    // Use this for initialization
    void Start()
    {
        nollastaSataanAika = nollastaSataanAika / 3.21f;
        // Converts km/h to m/s, so from here on topSpeedKMH and currentSpeedKMH hold metres per
        // second: 180 becomes 50.
        topSpeedKMH = topSpeedKMH / 3.6f;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        inputDevice = InputManager.ActiveDevice;
        tmpAccel = inputDevice.RightTrigger;

        if (tmpAccel > 0.5f && currentSpeedKMH < topSpeedKMH)
            currentSpeedKMH += currentSpeedKMH * acceleration * Time.deltaTime; // slower in the beginning
        else
            currentSpeedKMH -= currentSpeedKMH * acceleration * Time.deltaTime; // slower in the end when braking

        currentSpeedKMH = Mathf.Clamp(currentSpeedKMH, 0f, topSpeedKMH);
        nextPos.y = currentSpeedKMH;
        nextPos.x += Time.deltaTime;
        pallo.transform.position = nextPos;
    }
}

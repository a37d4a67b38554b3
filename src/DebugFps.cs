using UnityEngine;
using InControl;

public class DebugFps : MonoBehaviour
{
    /// <summary>
    /// Sums instantaneous FPS and shows the average every updateInterval seconds.
    /// </summary>
    float accum = 0; // FPS accumulated over the interval
    float frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    private float updateInterval = 0.5f;
    int leveys = 50;
    int korkeus = 60;
    string nykykontrolli = "Gamepad";
    public GUIText myText;
    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
        if (myText == null)
        {
            myText = GetComponent<GUIText>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Multiplying by timeScale makes slow motion read as lower FPS; a paused frame (zero
        // deltaTime) reads as 0.
        accum += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
        ++frames;

        if (timeleft <= 0f)
        {
            if (myText)
            {
                // The average over the interval, e.g. 30 frames summing to 1800 shows "60.0FPS".
                myText.text = "" + (accum / frames).ToString("f1") + "FPS";
            }
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }

        nykykontrolli = GameManager.Instance.currentControl.ToString();
    }


}

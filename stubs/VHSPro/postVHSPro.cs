// Stand-in for the VHS Pro camera effect (postVHSPro): a renderer, so a plain holder of the settings the game sets and reads; nothing is drawn.
using UnityEngine;

public class postVHSPro : MonoBehaviour
{
	public float screenLinesNum = 240f;
	public bool bleedOn = true;
	public bool signalTweakOn = true;
	public bool signalNoiseOn = true;
	public bool tapeNoiseOn = true;
	public float tapeNoiseAmount = 0.64f;
}

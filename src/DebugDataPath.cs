/*
 * Holds a GUI skin and width and height values, with no behaviour.
 */
using UnityEngine;

public class DebugDataPath : MonoBehaviour
{

    private int myWidth = 600;
    private int myHeight = 20;
    public GUISkin customGUI;
}

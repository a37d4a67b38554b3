/*
 * Holds an experience value and a debug text, with no behaviour.
 */
using UnityEngine;

public class DebugExperience : MonoBehaviour
{
    private int xp = 10;
    private string debugText = "";
}

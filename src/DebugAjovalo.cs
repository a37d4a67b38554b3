/*
 * Holds a reference to a light, with no behaviour of its own.
 */
using UnityEngine;

public class DebugAjovalo : MonoBehaviour
{

    public Light myLight;
}

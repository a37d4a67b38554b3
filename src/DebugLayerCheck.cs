/*
 * Each frame collects every loaded game object that matches either a tag or a layer mask into
 * lista, chosen by checkTagOnly. Objects are added once and never removed, so the list only grows.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class DebugLayerCheck : MonoBehaviour
{

    public bool checkTagOnly = false;
    public string tagi = "Untagged";
    public LayerMask layerMask = -1;

    public List<GameObject> lista = new List<GameObject>();
    void Start()
    {

    }

    void Update()
    {
        if (checkTagOnly)
            TagCheck();
        else
            LayerCheck();
    }

    void TagCheck()
    {
        // FindObjectsOfType skips inactive objects, so those are never listed.
        GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

        foreach (GameObject go in allObjects)
        {
            if (go.CompareTag(tagi) && !lista.Contains(go))
                lista.Add(go);
        }
    }

    void LayerCheck()
    {
        GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

        foreach (GameObject go in allObjects)
        {
            // True when the object's layer bit is set in layerMask; for example, layer 8 matches
            // when bit 256 is in the mask. The default of -1 sets every bit.
            if ((1 << go.layer) == (layerMask.value & (1 << go.layer)) && !lista.Contains(go))
                lista.Add(go);
        }
    }
}

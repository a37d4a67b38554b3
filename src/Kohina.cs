/*
 * Either axis can be locked so that its offset never changes.
 */
using UnityEngine;

// Shifts the texture offset randomly or in steps

public class Kohina : MonoBehaviour {
    
    public bool horizontalLock, verticalLock;
    public float slowness = 1f;
    public float step = 100f;
    public bool random = true;

    private Renderer rend;
    private int index;
    private float x, y;

	// Use this for initialization
	void Start () {
        rend = GetComponent<Renderer>();
	}

	// Update is called once per frame
	void Update () {
        index++;
        // With slowness 3 the index runs 1, 2, 0, so the offset changes every third frame; with
        // slowness 1 it changes every frame.
        index = (int)(index%slowness);
        if(index == 0) {
            if(random) {
                if(!horizontalLock) {
                    x = Random.Range(-step, step) * Time.realtimeSinceStartup;
                }
                if(!verticalLock) {
                    y = Random.Range(-step, step) * Time.realtimeSinceStartup;
                }
            }
            else {
                // In step mode the public step is clamped into 0.01 to 0.99 before use, so the
                // default 100 becomes 0.99.
                step = Mathf.Clamp(step, 0.01f, 0.99f);
                if(!horizontalLock) {
                    x += step;
                }
                if(!verticalLock) {
                    y += step;
                }
            }

            rend.material.mainTextureOffset = new Vector2(x, y);
        }
	}
}

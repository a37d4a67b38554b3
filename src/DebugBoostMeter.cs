/*
 * Stretches this object along x to match GameManager's boost percentage each frame, keeping y and
 * z fixed at 0.1.
 */
using UnityEngine;

public class DebugBoostMeter : MonoBehaviour
{

    float boostSkaala;
    Vector3 oletus = new Vector3(0f, 0.1f, 0.1f);

    // Update is called once per frame
    void Update()
    {
        boostSkaala = GameManager.Instance.getBoostPercent();
        transform.localScale = oletus + Vector3.right * boostSkaala;
    }
}

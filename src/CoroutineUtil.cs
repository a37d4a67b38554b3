/*
 * Coroutine that waits a number of unscaled seconds, measured with realtimeSinceStartup, so it
 * keeps counting while timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineUtil {
    public static IEnumerator WaitForRealSeconds(float time) {
        float start = Time.realtimeSinceStartup;
        // Yields one frame at a time; a time of zero or less ends without yielding.
        while (Time.realtimeSinceStartup < start + time) {
            yield return null;
        }
    }
}

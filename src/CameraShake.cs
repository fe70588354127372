/*
 * Shakes this object's local position with random offsets for a set time, then puts it back. A
 * static reference to the last instance that ran Awake lets any code call Shake without holding a
 * reference.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private static CameraShake instance;
    private Vector3 originalPos;

    void Awake()
    {
        instance = this;
        // The rest position is captured once here, and each shake ends by returning to it.
        originalPos = transform.localPosition;
    }

    public static void Shake(float duration = 0.2f, float magnitude = 0.1f)
    {
        // Calls made before any instance has run Awake are ignored; overlapping calls run parallel
        // coroutines that both write the position.
        if (instance != null)
            instance.StartCoroutine(instance.ShakeRoutine(duration, magnitude));
    }

    private IEnumerator ShakeRoutine(float duration, float magnitude)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // insideUnitCircle is a Vector2, so z is unchanged and x and y stay within magnitude.
            Vector3 offset = Random.insideUnitCircle * magnitude;
            transform.localPosition = originalPos + offset;
            // deltaTime is scaled, so while Time.timeScale is 0 elapsed does not grow and the loop
            // keeps running.
            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localPosition = originalPos;
    }
}

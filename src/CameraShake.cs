using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on, e.g. when dynamite explodes nearby.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;

    private Vector3 originalPosition;
    private Coroutine shaking;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Moves the local position by random offsets of up to intensity, fading to nothing over duration, then puts it
    /// back. A shake during a shake starts over from the original position.
    /// </summary>
    public void ShakeCamera(float intensity, float duration)
    {
        if (shaking != null)
        {
            StopCoroutine(shaking);
            transform.localPosition = originalPosition;
        }
        else
        {
            originalPosition = transform.localPosition;
        }
        shaking = StartCoroutine(shake(intensity, duration));
    }

    private IEnumerator shake(float intensity, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            float strength = intensity * (1f - elapsed / duration);
            transform.localPosition = originalPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), Random.Range(-strength, strength));
            yield return null;
            elapsed += Time.deltaTime;
        }
        transform.localPosition = originalPosition;
        shaking = null;
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes its camera for a short time with noise offsets, then puts it back where it was.
/// ShakeCamera starts ShakeWait by name.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    public float duration = 0.5f;
    public float magnitude = 0.3f;
    public float speed = 20f;

    IEnumerator ShakeWait()
    {
        Vector3 origin = transform.localPosition;
        Noise noiseX = new Noise(speed);
        Noise noiseY = new Noise(speed);
        Noise noiseZ = new Noise(speed);
        float elapsed = 0f;
        while (elapsed < duration)
        {
            transform.localPosition = origin + new Vector3(noiseX.Update(), noiseY.Update(), noiseZ.Update()) * magnitude;
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = origin;
    }
}

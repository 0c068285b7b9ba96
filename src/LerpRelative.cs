/*
 * Coroutine that moves this object's local position from startPosition to endPosition over
 * lerpTime seconds, advancing one step per frame.
 */
using UnityEngine;
using System.Collections;

public class LerpRelative : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public float lerpTime = 2;

    public virtual IEnumerator Lerp()
    {
        float t = 0;
        while (t < lerpTime)
        {
            t = Util.Max(t + Time.deltaTime, lerpTime);
            transform.localPosition = Lerp_H(startPosition, endPosition, Util.Smooth(t / lerpTime));
            yield return null;
        }
    }

    /// <summary>
    /// Unclamped linear blend: t = 0.25 gives 0.75a + 0.25b, and t outside 0 to 1 extrapolates past
    /// the endpoints.
    /// </summary>
    protected Vector3 Lerp_H(Vector3 a, Vector3 b, float t)
    {
        return a * (1 - t) + b * t;
    }
}

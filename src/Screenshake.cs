/*
 * Shakes this object with a coroutine that a caller must run through StartCoroutine. The coroutine
 * samples three curves over m_AnimationDuration seconds and scales them by m_ShakeAmplitude. Each
 * frame it sets the position to the position saved in Start plus that offset, so successive frames
 * do not build up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Screenshake : MonoBehaviour
{
    [SerializeField]
    private float m_AnimationDuration;

    [SerializeField]
    private Vector3 m_ShakeAmplitude;

    [SerializeField]
    private AnimationCurve m_AnimationCurveX;

    [SerializeField]
    private AnimationCurve m_AnimationCurveY;

    [SerializeField]
    private AnimationCurve m_AnimationCurveZ;

    private Vector3 m_OriginalPosition;

    private void Start()
    {
        m_OriginalPosition = transform.position;
    }

    public IEnumerator Shake()
    {
        // Resetting to the saved position first means a new shake starts from the rest pose even
        // if an earlier one was cut short.
        transform.position = m_OriginalPosition;

        yield return new WaitForEndOfFrame();

        float currentTime = 0.0f;
        float endTime = m_AnimationDuration;
        // The loop keeps going until currentTime passes the duration, so the last sample uses a
        // curve time slightly above 1.
        while (currentTime <= endTime)
        {
            currentTime += Time.deltaTime;

            float xShake = m_AnimationCurveX.Evaluate(currentTime/endTime) * m_ShakeAmplitude.x;
            float yShake = m_AnimationCurveY.Evaluate(currentTime/endTime) * m_ShakeAmplitude.y;
            float zShake = m_AnimationCurveZ.Evaluate(currentTime/endTime) * m_ShakeAmplitude.z;

            // All three components are overwritten below, so the offset is just the scaled curve
            // values.
            Vector3 pos = transform.position;
            pos.x = xShake;
            pos.y = yShake;
            pos.z = zShake;

            transform.position = m_OriginalPosition + pos;

            yield return new WaitForEndOfFrame();
        }
    }
}

using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// What would call ScreenCapture in a scene: saves one capture a method into the data folder
/// (capture-METHOD.png).
/// </summary>
public class ScreenCaptureRunner : MonoBehaviour
{
    public ScreenCapture m_capture;

    public void Capture(EnumCaptureMethod method)
    {
        m_capture.SaveScreenshot(method, Path.Combine(Application.persistentDataPath, "capture-" + method + ".png"));
    }
}

/// <summary>
/// What would play BounceTextAnimation on a text: Play runs it as a coroutine.
/// </summary>
public class BounceTextPlayer : MonoBehaviour
{
    public AnimationCurve m_curve;
    public float m_duration;
    public float m_amplitude;

    public IEnumerator Play()
    {
        return new BounceTextAnimation(gameObject, m_curve, m_duration, m_amplitude).PlayAnimation();
    }
}

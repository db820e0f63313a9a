using UnityEngine;
using System.Collections;

/// <summary>
/// Scales the object by a curve over a fixed duration, then restores the scale it had when the
/// animation started.
/// </summary>
public class BounceTextAnimation : ITextAnimation {

    //Member variables
    private float m_animDuration; // the duration for the animation
    private float m_animAmplitude; //the amount the animation will go big
    private GameObject m_gameComponent; //the game object ot animate
    private AnimationCurve m_animCurve; // the animation curve for the animation

	public BounceTextAnimation(GameObject gameObject, AnimationCurve animCurve, float duration, float amplitude)
    {
        //intialize all the variables
        m_animAmplitude = amplitude;
        m_animDuration = duration;
        m_gameComponent = gameObject;
        m_animCurve = animCurve;
    }

    //Implementation of the ITextAnimation
    public IEnumerator PlayAnimation()
    {
        //using local refertered value instead of dereferencing it every update tick
        float currentTime = 0;
        float endTime = m_animDuration;
        Vector3 initialScale = m_gameComponent.transform.localScale;

        while (currentTime < endTime)
        {
            // take the alpha from the animation curve based on the time we are in the animation
            float alpha = m_animCurve.Evaluate(currentTime / m_animDuration);

            // update the scale of the object to create the bounce effect
            m_gameComponent.transform.localScale = initialScale + initialScale * alpha * m_animAmplitude;

            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Restores the start scale even if the curve does not end at zero or the last frame
        // skipped past the end time.
        m_gameComponent.transform.localScale = initialScale; // make sure that the scale is the same at the end of the animation;
    }

}

using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Moves the object along a direction while fading its text out, then snaps it back to its start
/// position.
/// </summary>
public class FloatTextAnimation : ITextAnimation {

    private float m_animDuration; // the duration for the animation
    private float m_animAmplitude; //the amount the animation will go big
    private GameObject m_gameComponent; //the game object ot animate
    private AnimationCurve m_animCurve; // the animation curve for the animation
    private Vector3 m_direction; // the direction on which the floating will occur
    private Vector3 m_initialLocalPosition; // the original local position of the game object
    private Text m_textComp; // a reference to the text component so we can control the alpha of the animation

    public FloatTextAnimation(GameObject gameObject, AnimationCurve animCurve, float duration, float amplitude, Vector3 direction, Text  text)
    {
        //initailize all the variables
        m_animAmplitude = amplitude;
        m_animDuration = duration;
        m_gameComponent = gameObject;
        m_animCurve = animCurve;
        m_direction = direction;
        m_textComp = text;
        // The start position is captured at construction, so each replay returns to where the
        // object was when this animation was built, not where it is at play time.
        m_initialLocalPosition = m_gameComponent.transform.localPosition;
    }

    //implementation of ITextAnimation
    public IEnumerator PlayAnimation()
    {
        //local variables to reference these variables
        float currentTime = 0;
        float endTime = m_animDuration;

        while (currentTime < endTime)
        {
            // evaluate the alpha value from the animation
            float alphaAnim = m_animCurve.Evaluate(currentTime / m_animDuration);

            // update the position of the object based on the initial position, the direction of the movement, and the value from the animatie curve
            m_gameComponent.transform.localPosition = m_initialLocalPosition + m_direction * alphaAnim*m_animAmplitude;

            currentTime += Time.deltaTime;

            // adjust the text alpha accordingly
            m_textComp.CrossFadeAlpha(1 - currentTime / m_animDuration, 0.0f, true);

            yield return new WaitForEndOfFrame();
        }

        //hide the text at the end of the animation
        m_textComp.CrossFadeAlpha(0.0f, 0.0f, true);

        // The text stays hidden after the reset, so a replay fades from the first computed alpha
        // rather than from whatever alpha the text had before.
        m_gameComponent.transform.localPosition = m_initialLocalPosition;
    }
	
}

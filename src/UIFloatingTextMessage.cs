/*
 * Plays a one-shot floating message. The string overload hides the Text, builds a fresh float
 * animation, sets the text and starts it. The parameterless overload replays the stored animation,
 * so the string overload must have run first. When configured, it also destroys the object once
 * the animation time has passed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIFloatingTextMessage : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_direction;
	[SerializeField]
	private AnimationCurve m_acceleration;
	[SerializeField]
	private float m_animTime;
	[SerializeField]
	private float m_animAmplitude;
	[SerializeField]
	private bool m_destroyOnAnimationEnd;
	[SerializeField]
	private bool m_disableOnAnimationEnd;

	private Text m_textComp;
	private ITextAnimation m_textAnimation;

	private void Awake()
	{
		m_textComp = GetComponent<Text>();
		if (m_textComp == null)
		{
			Debug.LogError("Couldn't find Text Component");
		}
	}

	public void AnimateFloatingText(string text)
	{
		m_textComp.CrossFadeAlpha(0.0f, 0.0f, true);
		m_textAnimation = new FloatTextAnimation(m_textComp.gameObject, m_acceleration, m_animTime, m_animAmplitude, m_direction, m_textComp);

		m_textComp.text = text;

		AnimateFloatingText();
	}

	public void AnimateFloatingText()
	{
		if (isActiveAndEnabled)
		{
			StartCoroutine(m_textAnimation.PlayAnimation());
		}

		if(m_destroyOnAnimationEnd)
		{
			// Destruction is scheduled 0.1 s after the animation time, so an animation time of 1.5
			// s removes the object at 1.6 s.
			Destroy(this.gameObject, m_animTime + 0.1f);
		}
	}
}

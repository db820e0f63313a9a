/*
 * Shows a floating "+N" or "-N" coin change. While enabled, it listens for the coin animation
 * message, writes the signed amount into its Text and plays a float animation created in Start.
 * The text starts invisible through an instant alpha fade to zero.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIFloatingText : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_direction;
	[SerializeField]
	private AnimationCurve m_acceleration;
	[SerializeField]
	private float m_animTime;
	[SerializeField]
	private float m_animAmplitude;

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

	private void Start()
	{
		m_textComp.CrossFadeAlpha(0.0f, 0.0f, true);
		m_textAnimation = new FloatTextAnimation(m_textComp.gameObject, m_acceleration, m_animTime, m_animAmplitude, m_direction, m_textComp);
	}

	private void OnEnable()
	{
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Anim_Coin, UpdateCoins);
	}

	private void OnDisable()
	{
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Anim_Coin, UpdateCoins);
	}

	public void UpdateCoins(int ammount)
	{
		// Examples: -30 becomes "-30", 30 becomes "+30" and 0 becomes "+0".
		m_textComp.text = (ammount < 0 ? "-" : "+") + Mathf.Abs(ammount);
		
		// StartCoroutine needs an active object.
		if (isActiveAndEnabled)
		{
			StartCoroutine(m_textAnimation.PlayAnimation());
		}
	}
}

/*
 * Shows one power-up's remaining time and its cooldown on a slider, driven by messages. SetPowerup
 * binds the power-up and subscribes to timer updates, which lower the slider. A cooldown message
 * switches the fill to the cooldown colour, and Update refills the slider over that many seconds.
 * The end message, or the elapsed time, restores the full slider and the normal colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPowerupSlider : MonoBehaviour
{
	[SerializeField]
	private Text m_powerupTitle;
	[SerializeField]
	private Slider m_slider;
	[SerializeField]
	private Text m_timerText;
	[SerializeField]
	private Image m_imageFill;

	[SerializeField]
	private Color32 m_normalColor;
	[SerializeField]
	private Color32 m_cooldownColor;

	private PowerupData m_powerup;
	private Timer m_cooldownTimer;

	private bool m_isCoolingDown;
	private float m_cooldownTime;
	private float m_cooldownProgress;

	private void Start()
	{
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Powerup_Slider_Time_Cooldown, StartCooldown);
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Powerup_Slider_Time_Cooldown_End, CooldownEnded);

		m_isCoolingDown = false;
		m_cooldownTime = 0f;
	}

	private void OnDestroy()
	{
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Powerup_Slider_Time_Cooldown, StartCooldown);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Powerup_Slider_Time_Cooldown_End, CooldownEnded);
		// The update listener is added in SetPowerup rather than Start, so it is removed here
		// along with the two added in Start.
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Powerup_Slider_Time_Update, UpdateTimer);
	}

	private void Update()
	{
		if(m_isCoolingDown)
		{
			m_cooldownProgress += Time.deltaTime;
			// Example: a 4 s cooldown gives a value of 0.5 after 2 s.
			m_slider.value = m_cooldownProgress / m_cooldownTime;

			// Once progress reaches the cooldown time, the cooldown ends and the slider resets to
			// 1. A cooldown of 0 ends on its first frame.
			if(m_cooldownProgress >= m_cooldownTime)
			{
				CooldownEnded();
			}
		}
	}

	public void SetPowerup(PowerupData powerup)
	{
		m_powerup = powerup;

		m_powerupTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue(m_powerup.Name);

		m_slider.value = 1f;

		// Each power-up set replaces the listener of the one before.
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Powerup_Slider_Time_Update, UpdateTimer);
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Powerup_Slider_Time_Update, UpdateTimer);
	}

	private void UpdateTimer(int progress)
	{
		// Progress counts in tenths. With progress 25 and ValueChange 5, 25 / 10 / 5 = 0.5, so the
		// slider shows 0.5; it reaches 0 when progress equals ten times ValueChange.
		m_slider.value = 1f - progress / 10f / m_powerup.ValueChange;
	}

	private void StartCooldown(int time)
	{
		m_cooldownTime = time;
		m_cooldownProgress = 0f;

		m_imageFill.color = m_cooldownColor;

		m_isCoolingDown = true;
	}

	private void CooldownEnded()
	{
		m_isCoolingDown = false;

		m_slider.value = 1f;

		m_imageFill.color = m_normalColor;
	}
}

/*
 * Shop row for one power-up. It shows the localized name and description, and makes its button a
 * buy or a select action depending on whether the player data reports the power-up as active. A
 * Timer, ticked from Update with frame time, counts down the active period. Its start and stop
 * events rebuild the button and toggle the countdown text, and each passing second rewrites the
 * minutes and seconds. Setup must run before UpdateUI, which reads the bound power-up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShopPowerup : MonoBehaviour
{
	[SerializeField]
	private Text m_name;
	[SerializeField]
	private Text m_description;
	[SerializeField]
	private Button m_uiPowerupButton;
	[SerializeField]
	private Text m_buttonText;
	[SerializeField]
	private ToggleSprite m_buttonSprite;
	[SerializeField]
	private Text m_timerText;

	private PowerupData m_powerup;
	private int m_powerupLevel;

	private Timer m_timer;

	private Action m_powerupSelectedCallback;

	private void Awake()
	{
		// The countdown text starts hidden and is shown only while a timer runs.
		m_timerText.gameObject.SetActive(false);

		m_timer = new Timer();

		m_timer.OnTimerStart += Timer_OnTimerStart;
		m_timer.OnSecondPassed += Timer_OnSecondPassed;
		m_timer.OnTimerStop += Timer_OnTimerStop;
	}

	private void OnDestroy()
	{
		m_timer.OnTimerStart -= Timer_OnTimerStart;
		m_timer.OnSecondPassed -= Timer_OnSecondPassed;
		m_timer.OnTimerStop -= Timer_OnTimerStop;

		m_powerupSelectedCallback = null;
	}

	private void Update()
	{
		if (m_timer != null)
		{
			m_timer.UpdateTimer(Time.deltaTime);
		}
	}

	public void Setup(PowerupData powerup, Action selectedCallback)
	{
		m_powerup = powerup;

		m_name.text = SmartLocalization.LanguageManager.Instance.GetTextValue(m_powerup.Name);
		m_description.text = SmartLocalization.LanguageManager.Instance.GetTextValue(m_powerup.Description);

		m_powerupSelectedCallback = selectedCallback;

		// An already active power-up resumes its countdown, using the active time and duration
		// stored with the purchase.
		if(MonoSingleton<GameSettings>.Instance.PlayerData.IsPowerupActive(m_powerup.Id))
		{
			PlayerData.PowerupPurchase PurchasedPowerupInfo = MonoSingleton<GameSettings>.Instance.PlayerData.GetPowerupInfo(m_powerup.Id);
			m_timer.StartTimer(
				PurchasedPowerupInfo.PowerupActiveTime,
				PurchasedPowerupInfo.PowerupDuration
			);

			m_timerText.gameObject.SetActive(true);
		}

		UpdateUI();
	}

	private void Timer_OnTimerStart(object sender, EventArgs e)
	{
		UpdateUI();
	}

	private void Timer_OnTimerStop(object sender, EventArgs e)
	{
		m_timerText.gameObject.SetActive(false);
		UpdateUI();
	}

	private void Timer_OnSecondPassed(object sender, TimerTimeSpanArgs e)
	{
		// Example: 125 seconds left shows "2m 5s".
		m_timerText.text = string.Format("{0}m {1}s", e.time.Minutes, e.time.Seconds);
	}

	public void UpdateUI()
	{
		// Cleared first so that each rebuild leaves one click action.
		m_uiPowerupButton.onClick.RemoveAllListeners();

		if (MonoSingleton<GameSettings>.Instance.PlayerData.IsPowerupActive(m_powerup.Id))
		{
			m_buttonSprite.Toggle(true);

			m_uiPowerupButton.onClick.AddListener(
				() => {
					// Selecting marks the power-up as chosen in the player data, then runs the
					// callback given to Setup, if there is one.
					MonoSingleton<GameSettings>.Instance.PlayerData.SelectPowerup(m_powerup.Id);

					if(m_powerupSelectedCallback != null)
					{
						m_powerupSelectedCallback();
					}
				}
			);

			m_uiPowerupButton.interactable = true;
		}
		else
		{
			m_buttonSprite.Toggle(false);

			// The label is the price followed by " c", so a price of 300 gives "300 c".
			m_buttonText.text = string.Format("{0} c", m_powerup.Price);

			if (MonoSingleton<GameSettings>.Instance.PlayerData.CanPurchase(m_powerup.Price))
			{
				m_uiPowerupButton.onClick.AddListener(
					() =>
					{
						// Buy runs again at click time, and nothing happens if it fails. On
						// success, the purchase is recorded with its expiry, the countdown starts
						// for that duration, and the final rebuild turns the button into Select.
						if (MonoSingleton<GameSettings>.Instance.PlayerData.Buy(m_powerup.Price))
						{
							MonoSingleton<GameSettings>.Instance.PlayerData.PurchasePowerup(m_powerup.Id, m_powerup.ExpirationDuration);

							m_timer.StartTimer(m_powerup.ExpirationDuration);
							m_timerText.gameObject.SetActive(true);

							m_buttonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Select");
							m_buttonSprite.Toggle(true);

							UpdateUI();
						}
					}
				);

				m_uiPowerupButton.interactable = true;
            }
			else
			{
				// An unaffordable power-up keeps a disabled button with no click action.
				m_uiPowerupButton.interactable = false;
			}
		}
	}
}

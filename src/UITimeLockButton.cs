/*
 * Start reads the saved end time and, if it is still ahead, locks again from the start that end
 * implies. StartWaitCountdown locks from now and saves the end. Update drives the Timer every
 * frame. Its second ticks refresh the text, and its stop handler clears the key and unlocks the
 * button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that locks itself for a wait after use and shows the time left. The end time is kept
/// in PlayerPrefs under the object's name, so the lock outlives a restart.
/// </summary>
[RequireComponent(typeof(Button))]
public class UITimeLockButton : MonoBehaviour
{
	#region Editor Properties
	[SerializeField]
	int m_waitMinutes = 30;
	[SerializeField]
	Text m_timeLeftText;
	#endregion

	#region Variables
	Button m_button;
	Timer m_timer;
	#endregion

	string SaveKey
	{
		get { return PlayerPrefsKeys.TimeLock_EndTime + name; }
	}

	#region Unity Lifetime
	void Awake()
	{
		m_button = GetComponent<Button>();
		m_timer = new Timer();
		m_timer.OnSecondPassed += Timer_OnSecondPassed;
		m_timer.OnTimerStop += Timer_OnTimerStop;
	}

	void Start()
	{
		long endTime;
		if (long.TryParse(PlayerPrefs.GetString(SaveKey, string.Empty), out endTime))
		{
			DateTime end = DateTime.FromBinary(endTime);
			if (end > DateTime.Now)
			{
				// The start is moved back by the wait, so with a 30-minute wait a saved end of
				// 10:30 is passed as a start of 10:00.
				Lock(end.AddMinutes(-m_waitMinutes));
			}
			else
			{
				// An end already past is deleted so the button starts unlocked. A missing or
				// unparsable value leaves the button as it is.
				PlayerPrefs.DeleteKey(SaveKey);
			}
		}
	}

	void Update()
	{
		m_timer.UpdateTimer(Time.deltaTime);
	}
	#endregion

	#region Methods
	public void StartWaitCountdown()
	{
		Lock(DateTime.Now);
		// This is saved after Lock because EndTimeBinary is read from the timer that Lock has just
		// started.
		PlayerPrefs.SetString(SaveKey, m_timer.EndTimeBinary.ToString());
	}

	void Lock(DateTime start)
	{
		m_timer.StartTimer(start.ToBinary(), m_waitMinutes);
		m_button.interactable = false;
		ShowTimeLeft(DateTime.FromBinary(m_timer.EndTimeBinary).Subtract(DateTime.Now));
	}

	void ShowTimeLeft(TimeSpan timeLeft)
	{
		if (m_timeLeftText != null)
		{
			m_timeLeftText.gameObject.SetActive(true);
			m_timeLeftText.text = string.Format("{0}m {1}s", (int)timeLeft.TotalMinutes, timeLeft.Seconds);
		}
	}

	void Timer_OnSecondPassed(object sender, TimerTimeSpanArgs e)
	{
		ShowTimeLeft(e.time);
	}

	void Timer_OnTimerStop(object sender, EventArgs e)
	{
		PlayerPrefs.DeleteKey(SaveKey);
		m_button.interactable = true;
		if (m_timeLeftText != null)
		{
			m_timeLeftText.gameObject.SetActive(false);
		}
	}
	#endregion
}

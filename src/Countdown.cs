using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The text shows whole seconds left, and a beep plays on each second that passes while running.
/// </summary>
[RequireComponent(typeof(Text))]
[RequireComponent(typeof(AudioSource))]

public class Countdown : MonoBehaviour
{
    [SerializeField]
    float _countdownTime;
    AudioSource m_BeepAudioSource;
    Text _uiText;

    bool _isRunning;

    float _countdownTimeToGo;
    float m_SecondCounter;
    public event EventHandler OnCountDownEnd;
    public event EventHandler OnCountDownBegin;
    public event EventHandler OnCountDownProgress;

    void Awake()
    {
        _isRunning = false;
        _uiText = GetComponent<Text>();
        m_BeepAudioSource = GetComponent<AudioSource>();
        _uiText.enabled = _isRunning;
        m_SecondCounter = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isRunning == true)
        {
            m_SecondCounter += Time.deltaTime;
            // The counter resets to zero, so partial-second overshoot is lost and beeps drift
            // slightly.
            if (m_SecondCounter >= 1f)
            {
                m_SecondCounter = 0f;
                m_BeepAudioSource.Play();
            }
            _countdownTimeToGo = _countdownTimeToGo - Time.deltaTime;

            // The progress event and the text update still run on the frame that stops the
            // countdown.
            if (_countdownTimeToGo <= 0)
            {
                this.StopCountdown();
            }

            if (OnCountDownProgress != null)
                OnCountDownProgress(this, EventArgs.Empty);

            // Adding 1 before truncating shows the ceiling, e.g. 2.3 seconds left shows "3" and
            // 0.4 shows "1".
            _uiText.text = string.Format("{0}", (int)(_countdownTimeToGo + 1));
        }
    }

    public void StartCountDown(float time)
    {
        _isRunning = true;
        _uiText.enabled = _isRunning;
        _countdownTime = time;
        if (OnCountDownBegin != null)
            OnCountDownBegin(this, EventArgs.Empty);
        _countdownTimeToGo = _countdownTime;
        _uiText.text = string.Format("{0}", (int)(_countdownTimeToGo + 1));
    }

    public void RestartCountDown()
    {
        this.ResetCountdown();
    }

    /// <summary>
    /// Only the remaining time is restored; running state, text visibility and the beep counter are
    /// left as they are.
    /// </summary>
    public void ResetCountdown()
    {
        _countdownTimeToGo = _countdownTime;
    }

    public void StopCountdown()
    {
        _isRunning = false;
        _uiText.enabled = _isRunning;

        if (OnCountDownEnd != null)
            OnCountDownEnd(this, EventArgs.Empty);
    }

    /// <summary>
    /// Unlike StopCountdown, this leaves the text visible and raises no end event.
    /// </summary>
    public void CancelCountdown()
    {
        _isRunning = false;
    }
}

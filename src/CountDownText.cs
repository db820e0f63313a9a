/*
 * Shows a countdown in a Text component and beeps each second while the GameSettings singleton
 * reports sound on. StartTimer begins a run. Update then adds up frame time, and each full second
 * it subtracts one second and raises the second-passed callback. At zero it also stops the timer
 * and raises the finished callback. Pausing freezes the accumulation, and the optional scale
 * animation follows a curve over progress through the current second.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text), typeof(AudioSource))]
public class CountDownText : MonoBehaviour
{
	#region Scale Animation

	[SerializeField]
    private bool m_AnimateScale;

	[SerializeField]
    private AnimationCurve m_ScaleAnimationCurve;

    #endregion

	[SerializeField]
	private bool m_HideTextWhenOff = true;

	private Text m_TextComponent;

	private bool m_IsRunning;
	public bool IsRunning { get { return m_IsRunning; } }

	private bool m_IsPaused;
	public bool IsPaused { get { return m_IsPaused; } }

	private float m_RemainingTime = 0f;

	private float m_TimeIncrement = 0f;


	public System.Action OnCountdownFinished;
	public System.Action OnCountdownSecondPassed;

	private AudioSource m_BeepAudioSource;

	#region Main Methods

	void Awake()
	{
		this.m_TextComponent = this.GetComponent<Text>();
		if (this.m_TextComponent == null)
		{
			Debug.LogError("Could not find Text component in this game object.");
		}

		this.m_BeepAudioSource = this.GetComponent<AudioSource>();
		if (this.m_BeepAudioSource == null)
		{
			Debug.Log("Could not find audio source component in this game object.");
		}

		this.m_IsPaused = false;
		this.m_IsRunning = false;

	}

	void Start()
	{
		if (this.m_HideTextWhenOff)
		{
			// When hiding is on, the text stays invisible until StartTimer runs.
			this.m_TextComponent.enabled = this.m_IsRunning;
		}
	}

	void Update()
	{
		if (this.m_IsRunning && ! this.m_IsPaused)
		{
			this.m_TimeIncrement += Time.deltaTime;
            if (this.m_TimeIncrement >= 1.0f)
            { 	
				// Overshoot is discarded, so a 1.3 s frame still subtracts only one second.
				this.m_TimeIncrement = 1.0f;
				this.m_RemainingTime -= this.m_TimeIncrement;
                if (this.m_RemainingTime <= 0f)
                {
					// The second-passed callback, beep and text update below still run on the
					// finishing tick, so the text ends showing 0.
					StopTimer();
                	if (this.OnCountdownFinished != null) OnCountdownFinished();
                }

				if (this.OnCountdownSecondPassed != null) OnCountdownSecondPassed();
                if(MonoSingleton<GameSettings>.Instance.IsSoundOn)
				{
					this.m_BeepAudioSource.Play();
				}

				this.m_TextComponent.text = this.m_RemainingTime.ToString();

                this.m_TimeIncrement = 0f;
            }

			if (this.m_AnimateScale)
			{
				// Halfway through a second the curve is sampled at 0.5; on the tick frame the
				// increment was just reset, so it is sampled at 0.
				float progressValue = Mathf.Clamp01(this.m_TimeIncrement / 1f);
				float scaleValue = this.m_ScaleAnimationCurve.Evaluate(progressValue);
				this.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
			}
		}
	}

	#endregion

	public void StartTimer(float totalTime)
	{
		this.m_RemainingTime = totalTime;

		this.m_TimeIncrement = 0f;
		this.m_IsRunning = true;
		this.m_IsPaused = false;
		if (this.m_HideTextWhenOff)
		{
			this.m_TextComponent.enabled = this.m_IsRunning;
		}

        this.m_TextComponent.text = this.m_RemainingTime.ToString();
        if (MonoSingleton<GameSettings>.Instance.IsSoundOn)
		{
			this.m_BeepAudioSource.Play();
		}
	}

	public void SkipSecond()
	{
		if (this.m_IsRunning && ! this.m_IsPaused)
		{
			// The next Update adds deltaTime on top of 1, which forces an immediate tick.
			this.m_TimeIncrement = 1f;
		}
	}

	public void TogglePauseTimer()
	{
		this.m_IsPaused = !this.m_IsPaused;
	}

	public void StopTimer()
	{
		this.m_IsRunning = false;
		this.m_RemainingTime = 0f;
		if (this.m_HideTextWhenOff)
		{
			this.m_TextComponent.enabled = this.m_IsRunning;
		}
	}
}

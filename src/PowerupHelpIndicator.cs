/*
 * A timed hint powerup: after UsePowerUp takes the player's rope, Update counts elapsed seconds up
 * to the duration from SetupPowerUp. While running, it sets the animator's IsOn flag whenever the
 * rope's accumulated angle lies strictly inside the configured range and clears it outside,
 * playing a sound each time it turns on. Progress is reported every frame as elapsed seconds, and
 * OnPowerupEnded is raised once the duration is reached.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PowerupHelpIndicator : MonoBehaviour, IPowerup
{
    [SerializeField]
    private GameObject m_helpSign;

    /// <summary>
    /// Both bounds are exclusive, e.g. with 90 and 270 an accumulated angle of 180 shows the sign
    /// but exactly 90 does not.
    /// </summary>
    [Range(0, 360f)]
    [SerializeField]
    private float m_minAccAngleShow;

    [SerializeField]
    [Range(0, 360)]
    private float m_maxAccAngleShow;

    private Rope m_ropeRef;
    private bool m_isPowerupActive;
    private Animator m_animComp;
    private int m_animHashIsOn;
    /// <summary>
    /// Tracks the shown state so the sound and animator change fire only on transitions, not on
    /// every frame the angle stays in range.
    /// </summary>
    private bool m_isOn;
    private float m_powerupTime;
    private float m_animTimeSpent;

    private AudioSource m_audioSource;

    /// <summary>
    /// Events
    /// </summary>
    public event EventHandler OnPowerupEnded;
    public event EventHandler<PowerupProgress> OnPowerupProgress;

    private void Awake()
    {
        m_isPowerupActive = false;

        m_animComp = GetComponent<Animator>();
        if (m_animComp == null)
        {
            Debug.LogError("Animator not found");
        }

        m_audioSource = GetComponent<AudioSource>();
        if(m_audioSource == null)
        {
            Debug.LogError("Audiosource not found");
        }

        m_animHashIsOn = Animator.StringToHash("IsOn");
        m_isOn = false;
    }

    private void Update()
    {
        if (m_isPowerupActive)
        {
            m_animTimeSpent += Time.deltaTime;

            RaisePowerupProgress(new PowerupProgress(m_animTimeSpent));

            // The duration check comes first, so on the ending frame the angle is not evaluated.
            if (m_animTimeSpent >= m_powerupTime)
            {
                m_isPowerupActive = false;
                RaisePowerupEnded();
            }
            else
            {
                if (m_ropeRef.AngleAccumulation > m_minAccAngleShow && m_ropeRef.AngleAccumulation < m_maxAccAngleShow)
                {
                    if (!m_isOn)
                    {
                        m_audioSource.Play();

                        m_isOn = true;
                        m_animComp.SetBool(m_animHashIsOn, m_isOn);
                    }
                }
                else
                {
                    if (m_isOn)
                    {
                        m_isOn = false;
                        m_animComp.SetBool(m_animHashIsOn, m_isOn);
                    }
                }
            }
        }
    }

    public void SetupPowerUp(PowerupData powerupInfo)
    {
        m_powerupTime = powerupInfo.ValueChange;
    }

    public virtual void RaisePowerupEnded()
    {
        if (OnPowerupEnded != null)
        {
            OnPowerupEnded(this, EventArgs.Empty);
        }
    }

    public void UsePowerUp(PlayerManager playerManager)
    {
        m_ropeRef = playerManager.RopeComponent;
        m_isPowerupActive = true;
        // Resetting the timer here makes a second use start counting from zero.
        m_isOn = false;
        m_animTimeSpent = 0.0f;
    }

    public void RaisePowerupProgress(PowerupProgress progress)
    {
        if (OnPowerupProgress != null)
        {
            OnPowerupProgress(this, progress);
        }
    }
}

/*
 * A timed powerup: UsePowerUp turns on its own animation and the player's floating animation,
 * disables the player's physics and collisions, lifts the player by a fixed offset and starts a
 * sound. Update then counts elapsed seconds and reports them as progress each frame. Once the
 * duration set by SetupPowerUp is reached, it switches both animations off, stops the sound and
 * raises OnPowerupEnded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator), typeof(AudioSource))]
public class PowerupAlien : MonoBehaviour, IPowerup
{
    [SerializeField]
    private float m_powerupTime;

    [SerializeField]
    private Vector3 m_playerOffset;

    /// <summary>
    /// Events
    /// </summary>
    public event EventHandler OnPowerupEnded;
    public event EventHandler<PowerupProgress> OnPowerupProgress;

    private bool m_isRunning;
    private Animator m_anim;
    private int m_animHashIsOn;

    /// <summary>
    /// Seconds elapsed since UsePowerUp; progress reports these raw seconds, not a 0 to 1 fraction.
    /// </summary>
    private float m_animTime;
    private AudioSource m_audioSource;

    private Animator m_playerAnimator;
    private int m_playerAnimHashIsFloating;
    
    private void Awake()
    {
        m_anim = GetComponent<Animator>();
        if (m_anim == null)
        {
            Debug.LogError("Animator not found.");
        }

        m_audioSource = GetComponent<AudioSource>();
        if(m_audioSource == null)
        {
            Debug.LogError("Audiosource not found");
        }

        m_animHashIsOn = Animator.StringToHash("IsOn");
        m_playerAnimHashIsFloating = Animator.StringToHash("IsFloating");
    }

    void Update()
    {
        if (m_isRunning)
        {
            m_animTime += Time.deltaTime;

            // Progress carries elapsed seconds, e.g. 1.5 after one and a half seconds of a
            // 5-second powerup, so listeners divide by the duration themselves if they need a
            // fraction.
            RaisePowerupProgress(new PowerupProgress(m_animTime));

            if (m_animTime >= m_powerupTime)
            {
                m_isRunning = false;

                m_anim.SetBool(m_animHashIsOn, m_isRunning);
                // m_playerAnimator is only set by UsePowerUp; m_isRunning being true guarantees
                // that call has happened.
                m_playerAnimator.SetBool(m_playerAnimHashIsFloating, m_isRunning);
                RaisePowerupEnded();
            }
        }
    }

    public void RaisePowerupEnded()
    {
        m_audioSource.Stop();

        if (OnPowerupEnded != null)
        {
            OnPowerupEnded(this, EventArgs.Empty);
        }
    }

    public void UsePowerUp(PlayerManager playerManager)
    {
        m_isRunning = true;

        m_animTime = 0.0f;

        m_anim.SetBool(m_animHashIsOn, m_isRunning);

        m_playerAnimator = playerManager.AnimatorComponent;
        m_playerAnimator.SetBool(m_playerAnimHashIsFloating, m_isRunning);

        playerManager.Inventory.DisablePhysicsAndCollisions();

        playerManager.transform.position += m_playerOffset;

        m_audioSource.Play();
    }

    public void SetupPowerUp(PowerupData powerupInfo)
    {
        m_powerupTime = powerupInfo.ValueChange;
    }

    public void RaisePowerupProgress(PowerupProgress progress)
    {
        if (OnPowerupProgress != null)
        {
            OnPowerupProgress(this, progress);
        }
    }
}

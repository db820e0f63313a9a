/*
 * A powerup whose lifetime is counted in balloons rather than seconds. UsePowerUp reactivates
 * every balloon, queues them in array order and makes the player float without physics. While the
 * powerup is active the object bobs, and each time a rope collider enters and then leaves its
 * trigger one balloon is hidden. When the queue empties, the player's floating animation is
 * cleared and OnPowerupEnded is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerupBalloons : MonoBehaviour, IPowerup
{
    [SerializeField]
    private GameObject[] m_balloons;

    /// <summary>
    /// Events
    /// </summary>
    public event EventHandler OnPowerupEnded;
    public event EventHandler<PowerupProgress> OnPowerupProgress;

    private Animator m_animComp;
    /// <summary>
    /// Set on entering a rope trigger and cleared on leaving, so each enter-then-exit pass across
    /// the rope pops at most one balloon.
    /// </summary>
    private bool m_isCollidingWithRope;
    private Queue<GameObject> m_balloonsQ;
    private bool m_isPowerupActive = false;

    private Animator m_playerAnimator;
    private int m_playerAnimHashIsFloating;

    private void Awake()
    {
        m_balloonsQ = new Queue<GameObject>();

        m_isPowerupActive = false;
        m_isCollidingWithRope = false;

        m_playerAnimHashIsFloating = Animator.StringToHash("IsFloating");
    }

    void Update()
    {
        if (m_isPowerupActive)
        {
            //Little floating effect until it pops
            float yValue = Mathf.Sin(Time.time * 2.0f) * 0.005f;

            Vector3 bPos = transform.position;
            bPos.y += yValue;
            transform.position = bPos;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!m_isCollidingWithRope && other.gameObject.tag == Tags.RopeComponent)
        {
            m_isCollidingWithRope = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (m_isCollidingWithRope && other.gameObject.tag == Tags.RopeComponent)
        {
            PopBalloon();
            m_isCollidingWithRope = false;
        }
    }

    private void PopBalloon()
    {
        if (m_balloonsQ.Count > 0)
        {
            var popedBalloon = m_balloonsQ.Dequeue();

            popedBalloon.SetActive(false);

            // Progress is the fraction of balloons left, e.g. with 4 balloons the first pop
            // reports 3/4 = 0.75 and the last reports 0.
            RaisePowerupProgress(new PowerupProgress((float)m_balloonsQ.Count / m_balloons.Length));

            if (m_balloonsQ.Count < 1)
            {
                m_isPowerupActive = false;

                m_playerAnimator.SetBool(m_playerAnimHashIsFloating, m_isPowerupActive);

                RaisePowerupEnded();
            }
        }
    }

    public void UsePowerUp(PlayerManager playerManager)
    {
        m_playerAnimator = playerManager.AnimatorComponent;

        // Clearing first lets the powerup be reused: balloons popped in an earlier run are shown
        // again and queued afresh.
        m_balloonsQ.Clear();

        for (int d = 0; d < m_balloons.Length; d++)
        {
            GameObject balloon = m_balloons[d];

            balloon.SetActive(true);

            m_balloonsQ.Enqueue(balloon);
        }

        m_isPowerupActive = true;

        m_playerAnimator.SetBool(m_playerAnimHashIsFloating, m_isPowerupActive);

        playerManager.Inventory.DisablePhysicsAndCollisions();
    }

    public void RaisePowerupEnded()
    {
        if (OnPowerupEnded != null)
        {
            OnPowerupEnded(this, EventArgs.Empty);
        }
    }

    public void SetupPowerUp(PowerupData powerupInfo)
    {
        return;
    }

    public void RaisePowerupProgress(PowerupProgress progress)
    {
        if (OnPowerupProgress != null)
        {
            OnPowerupProgress(this, progress);
        }
    }

}

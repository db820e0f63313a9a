/*
 * Runs the player's powerup lifecycle. UsePowerup checks the interaction, busy and cooldown flags
 * and the manager's current PowerupData, then instantiates its prefab and wires the IPowerup's end
 * and progress events. When the powerup ends, its instance is destroyed and a cooldown of
 * PowerupData.Cooldown seconds starts. A flag also makes the next full rope revolution re-enable
 * the player's collider and rigidbody physics. Setup must run with the PlayerManager first, since
 * UsePowerup and the physics methods dereference it.
 */
using UnityEngine;
using System;

public class PlayerInventory : MonoBehaviour {

    private bool m_isUsingPowerup;
    /// <summary>
    /// Set when a powerup ends and cleared on the next full rope revolution, which re-enables
    /// physics.
    /// </summary>
    private bool m_isSafeForLanding;
    private bool m_isCoolingDown;
    private GameObject m_currentPowerupGo;
    private PlayerManager m_playerManager;
    private PowerupData m_currentPowerupData;
    private IPowerup m_powerup;

    public bool IsUsingPowerup {
        get { return m_isUsingPowerup;}
    }

    public void Setup(PlayerManager playerManager){
        m_playerManager = playerManager;

        if (m_playerManager != null){
            m_playerManager.RopeComponent.FullRevolution += RopeRef_FullRevolution;
        }
    }

    void OnDestroy(){
        if (m_playerManager != null){
            m_playerManager.RopeComponent.FullRevolution -= RopeRef_FullRevolution;
        }
    }

    /// <summary>
    /// Asks the running powerup to raise its end; does nothing when no powerup is running.
    /// </summary>
    public void StopPowerup(){
        if (m_powerup != null){
            m_powerup.RaisePowerupEnded();
        }
    }

    public void EnablePhysicsAndCollisions(){
        m_playerManager.ColliderComponent.enabled = true;
        m_playerManager.RigidbodyComponent.isKinematic = false;
    }

    public void DisablePhysicsAndCollisions(){
        m_playerManager.ColliderComponent.enabled = false;
        m_playerManager.RigidbodyComponent.isKinematic = true;
    }

    public void UsePowerup(){
        if (m_playerManager.CanInteract == false){
            return;
        }

        // A new powerup cannot start while one is running or during the cooldown that follows it.
        if (m_isUsingPowerup || m_isCoolingDown){
            return;
        }

        if (m_playerManager.CurrentPowerup == null){
            return;
        }
            
        InstantiatePowerup(m_playerManager.CurrentPowerup);
    }

    private void InstantiatePowerup(PowerupData pUp){
        // creates the prefab of the powerup.
        m_currentPowerupData = pUp;
        m_currentPowerupGo = (GameObject) Instantiate(m_currentPowerupData.Prefab, Vector3.zero, Quaternion.identity);
        // attempt to find powerup component.
        IPowerup powerup = m_currentPowerupGo.GetComponentInChildren<IPowerup>();

        // tie events to detect when powerup has stopped or needs to provide updates.
        if (powerup != null){
            // Handlers are attached before UsePowerUp, so progress or an end raised while the
            // powerup starts is still caught.
            powerup.OnPowerupEnded += Powerup_OnPowerupEnded;
            powerup.OnPowerupProgress += Powerup_OnPowerupProgress;
            powerup.SetupPowerUp(m_currentPowerupData);
            powerup.UsePowerUp(m_playerManager);
            // Without an IPowerup component, the busy flag stays false and the instance is not
            // tracked in m_powerup.
            m_isUsingPowerup = true;
            m_powerup = powerup;
        }

        // attempt to find player helper interface and start its behaviour.
        IPlayerHelper helper = m_currentPowerupGo.GetComponentInChildren<IPlayerHelper>();
        if (helper != null){
            helper.UseHelper(this);
        }
    }

    void Powerup_OnPowerupProgress(object sender, PowerupProgress e)
    {
        // Scales progress by ten and truncates, so for example 0.57 becomes 5.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Powerup_Slider_Time_Update, (int) (e.Progress * 10));
    }

    void Powerup_OnPowerupEnded(object sender, EventArgs e)
    {
        m_isUsingPowerup = false;
        m_powerup = null;
        m_isSafeForLanding = true;
        // begin cooldown.
        m_isCoolingDown = true;
        // Invoke takes the method name as a string and a delay in seconds, so renaming
        // ResetCooldown breaks the reset without a compile error.
        Invoke("ResetCooldown", m_currentPowerupData.Cooldown);

        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Powerup_Slider_Time_Cooldown, m_currentPowerupData.Cooldown);

        // remove the instance.
        if (m_currentPowerupGo != null){
            GameObject.Destroy(m_currentPowerupGo);
        }
    }

    void RopeRef_FullRevolution(object sender, RevolutionsEventArg e)
    {
        // if safe, re-enable the physics of the player for respawning.
        if (m_isSafeForLanding){
            // Runs once per ended powerup; clearing the flag means later revolutions leave physics
            // alone.
            EnablePhysicsAndCollisions();
            m_isSafeForLanding = false;
        }
    }

    void ResetCooldown(){
        m_isCoolingDown = false;
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Powerup_Slider_Time_Cooldown_End);
    }
}

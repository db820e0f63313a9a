/*
 * Shakes the camera through the attached Screenshake whenever the Messenger sends a player-fall
 * message.
 */
using UnityEngine;

[RequireComponent(typeof(Screenshake))]
public class CameraController : MonoBehaviour {

    private Screenshake m_screenShake;

	// Use this for initialization
	void Awake () {
        m_screenShake = GetComponent<Screenshake>();
	}

    /// <summary>
    /// The listener is added here and removed in OnDisable, so the shake is only wired up while the
    /// component is enabled.
    /// </summary>
    void OnEnable()
    {
        MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Fall , CameraShake);
    }

    void OnDisable()
    {
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Fall, CameraShake);
    }

    public void CameraShake()
    {
        StartCoroutine(m_screenShake.Shake());
    }
}

using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Toggle))]
public class ToggleSoundFX : MonoBehaviour
{

    Toggle m_toggle;

    /// <summary>
    /// Awake and Start split the work so the toggle is read only once GameSettings can be used.
    /// </summary>
    void Awake()
    {
        m_toggle = GetComponent<Toggle>();

        if (m_toggle == null)
            Debug.LogError("Toggle not found");
    }
    void Start()
    {
        m_toggle.isOn = MonoSingleton<GameSettings>.Instance.IsSoundOn;
    }
    /// <summary>
    /// Wired to the toggle's change event; it copies the UI state into the setting.
    /// </summary>
    public void Toggle()
    {
        MonoSingleton<GameSettings>.Instance.IsSoundOn = m_toggle.isOn;
    }

}

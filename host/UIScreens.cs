using UnityEngine;

/// <summary>
/// Plays the UI animator controller's clips: shows the panel of the current UIState and the popups
/// whose flags are set, through their canvas groups.
/// </summary>
public class UIScreens : MonoBehaviour
{
    public static readonly string[] Popups = { "SettingsScreen", "CreditScreen", "ShopScreen", "LanguagesScreen", "CharCustomizationScreen" };

    Animator m_animator;
    CanvasGroup[] m_states;
    CanvasGroup[] m_popups;

    /// <summary>
    /// states are indexed by EnumUIStates, popups follow the order of Popups.
    /// </summary>
    public void Setup(Animator animator, CanvasGroup[] states, CanvasGroup[] popups)
    {
        m_animator = animator;
        m_states = states;
        m_popups = popups;
    }

    void Awake()
    {
        Update();
    }

    void Update()
    {
        int state = m_animator.GetInteger("UIState");
        for (int i = 0; i < m_states.Length; i++)
        {
            Show(m_states[i], i == state);
        }
        for (int i = 0; i < m_popups.Length; i++)
        {
            Show(m_popups[i], m_animator.GetBool(Popups[i]));
        }
    }

    static void Show(CanvasGroup group, bool show)
    {
        group.alpha = show ? 1f : 0f;
        group.interactable = show;
        group.blocksRaycasts = show;
    }
}

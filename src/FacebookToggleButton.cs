/*
 * A settings button that flips a persisted Facebook opt-in flag, shows it on its ToggleSprite, and
 * asks the scene's FacebookIntegration to log in or out to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookToggleButton : MonoBehaviour
{
    private ToggleSprite m_toggleSpriteComp;
    private bool isOn;

    private FacebookIntegration m_facebookIntegration;

    private void Awake()
    {
        m_toggleSpriteComp = GetComponent<ToggleSprite>();
        if (m_toggleSpriteComp == null)
        {
            Debug.LogError("There is no toggle sprite here.");
        }
    }

    void Start()
    {
        // A missing key counts as off, so Facebook stays disabled until the player turns it on;
        // any stored nonzero value counts as on.
        isOn = (PlayerPrefs.GetInt(PlayerPrefsKeys.Facebook_AllowFacebookIntegration, 0) == 0) ? false : true;
        m_toggleSpriteComp.Toggle(isOn);

        m_facebookIntegration = FindObjectOfType<FacebookIntegration>();
        if (m_facebookIntegration == null)
        {
            Debug.LogError("Could not *find* Facebook Integration");
        }
    }

    public void ToggleFacebookLogin()
    {
        isOn = !isOn;

        PlayerPrefs.SetInt(PlayerPrefsKeys.Facebook_AllowFacebookIntegration, (isOn) ? 1 : 0);

        m_toggleSpriteComp.Toggle(isOn);

        if (isOn)
        {
            // The login coroutine is started on this button, so Unity stops it if this object is
            // disabled or destroyed.
            StartCoroutine(m_facebookIntegration.FacebookLoginIfAvailable());
        }
        else
        {
            m_facebookIntegration.FacebookLogout();
        }
    }

}

/*
 * A settings button that flips the persisted Game Center login flag, shows it on its ToggleSprite,
 * and starts a sign-in through the scene's GameCenterIntegration when turned on; turning it off
 * only stores the flag.
 */
using UnityEngine;

public class GameCenterToggleButton : MonoBehaviour
{
    private ToggleSprite m_toggleSpriteComp;
    private bool isOn;

    private GameCenterIntegration m_gameCenterIntegration;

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
        // The default of 1 matches GameCenterIntegration, so with no stored key the button starts
        // in the on state.
        isOn = (PlayerPrefs.GetInt(PlayerPrefsKeys.GameCenter_AllowGameCenterLogin, 1) == 0) ? false : true;
        m_toggleSpriteComp.Toggle(isOn);

        m_gameCenterIntegration = FindObjectOfType<GameCenterIntegration>();
        if (m_gameCenterIntegration == null)
        {
            Debug.LogError("Could not *find* Game Center Integration");
        }
    }

    public void ToggleGameCenterLogin()
    {
        isOn = !isOn;

        int playerPrefSetting = (isOn) ? 1 : 0;
        PlayerPrefs.SetInt(PlayerPrefsKeys.GameCenter_AllowGameCenterLogin, playerPrefSetting);

        m_toggleSpriteComp.Toggle(isOn);

        if (isOn)
        {
            StartCoroutine(m_gameCenterIntegration.LoginToGameCenterIfAvailable());
        }
    }

}

/*
 * Drives a leaderboard panel that asks the player to connect to Facebook or, once logged in, to
 * invite friends. Each enable shows the message group only when the SDK is initialised and rewires
 * the single button to match the login state. Actions go through the scene's FacebookIntegration
 * and call UpdateUI again when they finish, so the panel follows the new state.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookLeaderboardPromotion : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_facebookMessageGroup;
    [SerializeField]
    private Text m_facebookText;
    [SerializeField]
    private Button m_facebookButton;
    [SerializeField]
    private Text m_facebookButtonText;

    private FacebookIntegration m_facebookIntegration;

    private void Start()
    {
        m_facebookIntegration = FindObjectOfType<FacebookIntegration>();
        if(m_facebookIntegration == null)
        {
            Debug.LogError("Facebook Integration not found.");
        }
    }

    public void CheckFacebookStatus()
    {
        m_facebookMessageGroup.SetActive(FB.IsInitialized);

        UpdateUI();
    }

    /// <summary>
    /// OnEnable runs before Start on the first enable. The button lambdas read
    /// m_facebookIntegration only when clicked, which is after Start has looked it up.
    /// </summary>
    private void OnEnable()
    {
        CheckFacebookStatus();
    }

    private void UpdateUI()
    {
        //Check if the player is logged in FB
        if (FB.IsLoggedIn)
        {
            m_facebookText.GetComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = "Fb.Invite.Message";
            m_facebookButtonText.GetComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = "Invite";
            m_facebookButtonText.text = "Invite";

            // Clearing listeners first keeps repeated UpdateUI calls from stacking click handlers.
            m_facebookButton.onClick.RemoveAllListeners();
            m_facebookButton.onClick.AddListener(() =>
                {
                    m_facebookIntegration.SendFriendInvites(() =>
                        {
                            MonoSingleton<GameSettings>.Instance.ReceiveCoinsBonusAdsInvites();
                            UpdateUI();
                        });
                });
        }
        else
        {
            m_facebookText.GetComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = "Fb.Connect.Message";
            m_facebookButtonText.GetComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = "Connect";

            m_facebookButton.onClick.RemoveAllListeners();
            m_facebookButton.onClick.AddListener(() =>
                {
                    // FacebookLogin calls UpdateUI after any login outcome, but not at all when
                    // the SDK is uninitialised.
                    m_facebookIntegration.FacebookLogin(UpdateUI);
                });
        }
    }
}
[System.Serializable]
public class FacebookPlayerData
{
    public string Id;
    public string Name;
    public string PictureURL;
}

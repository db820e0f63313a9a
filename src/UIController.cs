using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using SmartLocalization;

[RequireComponent(typeof(Animator))]
public class UIController : MonoBehaviour
{
        
    [SerializeField]
    private GameObject m_WheelSpinner;

    [Space(10)]
    [SerializeField]
    private Button m_gameOverWatchAdToContinueButton;
    [Space(10)]
    [SerializeField]
    private int m_gameOverWatchAdsRewardCoins = 100;

    [SerializeField]
    private Image m_screenshotImage;
    [SerializeField]
    private GameObject m_inGameCanvas;

    [SerializeField]
    private GameObject m_FXTextMessagePrefab;
    [SerializeField]
    private FacebookLeaderboardPromotion m_facebookPromotion;

    [SerializeField]
    private UILeaderboards m_uiLeaderboard;
    private Leaderboard m_leaderboard;

    UICustomizeCharacterController m_uiCustomizeCharacterController;

    [Space(10)]
    [SerializeField] private string _urlToWebsite = "http://www.game-studio.example";
    [Multiline]
    [SerializeField] 
    private string _shareMessage = "New score on #jumpyrope! {1}";

	[Header("Disable on Multiplayer")]
	[SerializeField]
	private GameObject[] m_disableOnMultiplayer;
    
	Animator _anim;

	private int _stateHashState;
	private int _stateHashPopupSettings;
	private int _stateHashPopupCredits;
    private int _stateHashPopupShop;
    private int _stateHashPopupLanguages;
    private int _stateHashPopupCharCustomization;

    private bool m_isCustomizingCharacter = false;
    public bool IsCustomizingCharacter
    {
        get { return m_isCustomizingCharacter; }
    }

    private int m_currentlyHighlightedCharacter;

    private bool _hasPlayedAdsThisGameover;

    private PlayerManager m_player;
    private EnumGameMode m_gameMode;
    private GameController m_gameController;


    #region Unity Methods

    void Awake()
	{
        Debug.Log("UIC: Awake");
		_anim = GetComponent<Animator>();

		_stateHashState = Animator.StringToHash("UIState");
		_stateHashPopupSettings = Animator.StringToHash("SettingsScreen");
		_stateHashPopupCredits = Animator.StringToHash("CreditScreen");
        _stateHashPopupShop = Animator.StringToHash("ShopScreen");
        _stateHashPopupLanguages = Animator.StringToHash("LanguagesScreen");
        _stateHashPopupCharCustomization = Animator.StringToHash("CharCustomizationScreen");

        _hasPlayedAdsThisGameover = false;

        m_WheelSpinner.SetActive(false);


        m_uiCustomizeCharacterController = GetComponentInChildren<UICustomizeCharacterController>();
	    if (m_uiCustomizeCharacterController == null)
	    {
	        Debug.LogError("There is no character controller on this game object");
        }
    }

#endregion

    public void InitializeLeaderboard(int arenaId)
    {
#if UNITY_SERVER_BUILD
        return;
#endif
        m_leaderboard = new Leaderboard(arenaId);
        m_leaderboard.OnScoresReceived += Leaderboard_OnScoresReceived;
        m_leaderboard.FetchOnlineLeaderboard();

        m_facebookPromotion.CheckFacebookStatus();

    }

    public void SendLeaderboardLocalScore(IScore score, Action callback)
    {
        m_leaderboard.AddLocalScore(score, () =>
        {
            if (callback != null)
                callback();

            PopulateLeaderboards(m_leaderboard.Scores);
        });
    }

	public void SendLeaderboardScore(IScore score, Action callback)
	{
	    if (m_leaderboard != null)
	    {
	        m_leaderboard.SubmitScore(score, () =>
	        {
	            Debug.Log("Score successfully sent to servers.");
	            if (callback != null)
	                callback();

	            PopulateLeaderboards(m_leaderboard.Scores);
	        });
	    }
        return;
	}

    private void Leaderboard_OnScoresReceived(object sender, EventArgs e)
    {
        PopulateLeaderboards(m_leaderboard.Scores);
    }

    public void PopulateLeaderboards(List<IScore> scores)
    {
        m_uiLeaderboard.GenerateLeaderboard(scores);
    }

    public void CleanLeaderboards()
    {
#if UNITY_SERVER_BUILD
        return;
#endif
        m_leaderboard.OnScoresReceived -= Leaderboard_OnScoresReceived;
    }
    

    /// <summary>
    /// Spawn text on screen to appear when a player does special actions
    /// </summary>
    public void FX_ShowText(Vector3 worldPosition, Vector3 offset, string message)
    {
        Vector3 spawnPos =  Camera.main.WorldToScreenPoint(worldPosition + offset);
        GameObject fxInstance = Instantiate(m_FXTextMessagePrefab);
        fxInstance.transform.SetParent(m_inGameCanvas.transform, false);
        fxInstance.transform.position = spawnPos;
        UIFloatingTextMessage floatingTxt = fxInstance.GetComponent<UIFloatingTextMessage>();
        if (floatingTxt)
        {
            floatingTxt.AnimateFloatingText(message);
        }

    }

    public void SetRawImageScreenshot(Texture2D tex)
    {
        m_screenshotImage.CrossFadeAlpha(0f,0f, true);
        m_screenshotImage.gameObject.SetActive(true);   
        m_screenshotImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(tex.width * 0.5f, tex.height * 0.5f));
        m_screenshotImage.CrossFadeAlpha(1f, 2f, true);

    }

    public void FinishedIntroAnimation()
    {
        Messenger.Instance.Broadcast(MessengerKeys.UI_Animation_Finished);
    }

    public void UISetup(GameController controller, EnumGameMode gameMode)
    {
        m_gameController = controller;
        m_gameMode = gameMode;
    }


    /// <summary>
    ///  Loads up the player-related information into the UI
    /// </summary>
    public void SetupPlayer(PlayerManager player)
    {
        m_player = player;
        m_uiCustomizeCharacterController.LoadUICustomizeCharacter(this, player);
    }

    /// <summary>
    /// The main interface method, switches the UI between states
    /// </summary>
    /// <param name="newState"></param>
	public void ChangeUIState(EnumUIStates newState)
	{
		_anim.SetInteger(_stateHashState, (int)newState);

	    if (newState == EnumUIStates.InGameScreen)
	    {
	        m_screenshotImage.gameObject.SetActive(false);

            _hasPlayedAdsThisGameover = false;
	        GameOverPrepareUI();
	    }

	}



    #region UI Action Buttons
    public void ShowLeaderboards()
    {
        m_leaderboard.FetchOnlineLeaderboard();
		ChangeUIState(EnumUIStates.EndGameShowLeaderboards);
	}

    public void ShowLanguages(bool show)
    {
        _anim.SetBool(_stateHashPopupLanguages, show);
    }

    public void ShowShop(bool show)
    {
        GameSettings.Instance.IsModalOpen = show;

        _anim.SetBool(_stateHashPopupShop, show);
    }

    public void ShowCharacterCustomization(bool show)
    {
        m_uiCustomizeCharacterController.SetupCustomization();

        _anim.SetBool(_stateHashPopupCharCustomization, show);
        m_gameController.CameraAnimator.SetBool(m_gameController.AnimHashCameraZoomOnPlayer, show);

        m_isCustomizingCharacter = show;
        
    }

    public void ShowCredits(bool show)
	{
		_anim.SetBool(_stateHashPopupCredits, show);
    }

	public void ShowSettings(bool show)
	{
		_anim.SetBool(_stateHashPopupSettings, show);
	    GameSettings.Instance.IsModalOpen = show;
    }

    #endregion

    #region In Game State
    public void GameOverPrepareUI()
    {
        if (Advertisement.IsReady() == false || _hasPlayedAdsThisGameover == true || m_gameMode != EnumGameMode.SinglePlayer)
        {
            m_gameOverWatchAdToContinueButton.gameObject.SetActive(false);
        }
        else
        {
            m_gameOverWatchAdToContinueButton.gameObject.SetActive(true);
        }
    }

    public void GameOverWatchAd()
    {
        if (Advertisement.IsReady())
        {
            string PlacementId = "rewardedVideo";
            ShowOptions options = new ShowOptions();
            
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    ReceiveBonusForWatchingVideoAds();
                    _hasPlayedAdsThisGameover = true;
                }
                
                GameOverPrepareUI();
            };
            Advertisement.Show(PlacementId, options);
            Analytics.CustomEvent("GameOver WatchAd");
        }
    }

    public void ShopWatchVideoAdd()
    {
        if (Advertisement.IsReady())
        {
            string PlacementId = "rewardedVideo";
            ShowOptions options = new ShowOptions();

            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    ReceiveBonusForWatchingVideoAds();
                }
            };
            Advertisement.Show(PlacementId, options);
            Analytics.CustomEvent("Shop WatchAd");
        }
        else
        {
            Debug.Log("Advertisement is not ready.");
        }
    }

    public void ReceiveBonusForWatchingVideoAds()
    {
        GameSettings.Instance.PlayerData.UpdateCoins(m_gameOverWatchAdsRewardCoins);
    }

    public void OpenURL(string url)
    {
        try
        {
            Application.OpenURL(url);
        }
        catch (UnityException uEx)
        {
            Debug.Log(uEx.Message);
        }
    }
    [Obsolete]
    public void ButtonClickHighScores()
    {
        NPBinding.GameServices.ShowLeaderboardUIWithGlobalID("World Ranking", eLeaderboardTimeScope.WEEK, (error) =>
        {
            Debug.Log("Game service error: " + error);
        });
    }

    public void ButtonBackToMainScreen()
    {
        GameScenesManager.Instance.LoadScene(ScenesNames.MainGame);

    }

    public void LoadCharacterSelectionScene()
    {
        GameScenesManager.Instance.LoadScene(ScenesNames.CharacterSelection);

    }

    public void LoadEnvironmentSelectionScene()
    {
        GameScenesManager.Instance.LoadScene(ScenesNames.WorldSelection);

    }


    public void SetupSinglePlayerUI ()
    {
        Debug.Log("Making Singleplayer UI");
    }

    public void SetupLocalMultiplayerUI ()
    {
        Debug.Log("Making local multiplayer ui");

        for (int i = 0; i < m_disableOnMultiplayer.Length; i++)
        {
			m_disableOnMultiplayer[i].SetActive(false);
        }
    }

    public void ShareToSocialNetworks()
    {
        var shareText = string.Empty;

        if (m_gameMode == EnumGameMode.SinglePlayer)
         shareText = string.Format(_shareMessage, m_player.GetPlayerData().Score, _urlToWebsite);
        else
            shareText = string.Empty;

        SocialShareSheet shareView = new SocialShareSheet();
        shareView.Text = shareText;
        if (m_screenshotImage.sprite != null)
        {
            shareView.AttachImage(m_screenshotImage.sprite.texture);
        }

        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(shareView, (result) =>
        {
            Debug.Log("Sharing done: " + result);
        });
    }

    #endregion

	void OnEnable()
	{
		Messenger.Instance.AddListener(MessengerKeys.Setup_SinglePlayer, SetupSinglePlayerUI);
		Messenger.Instance.AddListener(MessengerKeys.Setup_MultiPlayer, SetupLocalMultiplayerUI);
	}

	void OnDisable()
	{
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Setup_SinglePlayer, SetupSinglePlayerUI);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Setup_MultiPlayer, SetupLocalMultiplayerUI);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main game scene: services, cameras, the places for the arena and the actors, the whole UI
/// and the game controller with its states.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Opened by the WebsiteButton on the credits panel.
    /// </summary>
    const string kWebsite = "http://www.game-studio.example";

    static void MainGame()
    {
        #region Services
        // Created first so their Awake runs before the scripts that ask for them.
        Build.Go("Messenger", null, typeof(Messenger));
        // GameCenterIntegration shares the GameSettings object.
        Build.Go("GameSettings", null, typeof(GameSettings), typeof(GameCenterIntegration));
        GameObject facebookGo = Build.Go("FacebookIntegration", null, typeof(FacebookIntegration), typeof(FacebookInvite));
        FacebookIntegration facebook = facebookGo.GetComponent<FacebookIntegration>();
        FacebookInvite invite = facebookGo.GetComponent<FacebookInvite>();
        SoundController sound = Build.Add<SoundController>("SoundController", null);
        // These strings must match SoundController's field names exactly.
        Build.Set(sound, "_coinPickupSound", Build.Clips("coin"));
        Build.Set(sound, "_jumpSound", Build.Clips("jump"));
        Build.Set(sound, "_ropeSwooch", Build.Clips("swoosh"));
        Build.Set(sound, "_playerHitGround", Build.Clip("hitGround"));
        Build.Set(sound, "_pitchVariations", 0.1f);
        #endregion

        #region Cameras and Places
        // Same position as ScreenshotCamera below, so a screenshot frames what the player sees.
        GameObject cameraGo = MainCamera("Main Camera", new Vector3(0f, 2.5f, -9f)).gameObject;
        Animator cameraAnimator = cameraGo.AddComponent<Animator>();
        cameraGo.AddComponent<CameraController>();
        // Screenshake is not added here; it is read from what MainCamera built.
        Screenshake shake = cameraGo.GetComponent<Screenshake>();
        Build.Set(shake, "m_AnimationDuration", 0.3f);
        Build.Set(shake, "m_ShakeAmplitude", new Vector3(0.2f, 0.2f, 0f));
        Build.Set(shake, "m_AnimationCurveX", Build.Curve(1f, 0f));
        Build.Set(shake, "m_AnimationCurveY", Build.Curve(-1f, 0f));
        Build.Set(shake, "m_AnimationCurveZ", Build.Curve(0f, 0f));
        ScreenshotCamera screenshotCamera = Build.Go("ScreenshotCamera", null, new Vector3(0f, 2.5f, -9f), typeof(Camera), typeof(ScreenshotCamera)).GetComponent<ScreenshotCamera>();

        EventSystem();
        // Empty roots that GameController fills with the arena and the actors.
        Transform environment = Build.Go("Environment", null).transform;
        Transform players = Build.Go("Players", null).transform;
        #endregion

        #region UI
        GameObject uiGo = Build.Go("UI", null, typeof(Animator));
        Transform ui = uiGo.transform;
        UIController uiController = uiGo.AddComponent<UIController>();
        Animator uiAnimator = uiGo.GetComponent<Animator>();
        // The intro animation's last frame tells the game the main screen is ready.
        uiAnimator.AddEvent(1.5f, "FinishedIntroAnimation");

        GameObject inGameCanvas = Build.Go("InGameCanvas", ui);
        PlayerStats(ui);
        Build.Set(uiController, "m_WheelSpinner", Build.Go("WheelSpinner", ui));
        Build.Set(uiController, "m_inGameCanvas", inGameCanvas);
        // Needs Prefabs registered before this scene is built, which Start does before the first
        // load.
        Build.Set(uiController, "m_FXTextMessagePrefab", Prefabs.FloatingText);

        // Indexed by EnumUIStates. The five entries cover the five screens assigned below.
        CanvasGroup[] states = new CanvasGroup[5];

        // Main screen
        CanvasGroup main = states[(int)EnumUIStates.MainScreen] = Build.Panel("MainScreen", ui);
        Transform m = main.transform;
        Build.Localized("PlayText", m, "Play");
        Build.SoundButton("SettingsButton", m, "Settings", () => uiController.ShowSettings(true));
        Build.SoundButton("ShopButton", m, "Shop", () => uiController.ShowShop(true));
        Build.SoundButton("CharactersButton", m, null, uiController.LoadCharacterSelectionScene);
        Build.SoundButton("WorldsButton", m, null, uiController.LoadEnvironmentSelectionScene);
        Button customizeButton = Build.SoundButton("CustomizeButton", m, "Customize", () => uiController.ShowCharacterCustomization(true));
        // Its listener is added once GameController exists, further down.
        Button modeButton = Build.SoundButton("ModeButton", m, null, null);
#pragma warning disable 612
        // Warning 612 is for using a member marked Obsolete; it is silenced around this line only.
        Button highScoresButton = Build.SoundButton("HighScoresButton", m, "Leaderboard", uiController.ButtonClickHighScores);
#pragma warning restore 612
        Button freeCoins = Build.LocalizedButton("FreeCoinsButton", m, "Watch.Video", null);
        UIAdsWatchAd watchAd = freeCoins.gameObject.AddComponent<UIAdsWatchAd>();
        // The time-left text starts inactive.
        Build.Set(watchAd, "m_timeLeftText", Build.Inactive(Build.Text("FreeCoinsTimeLeft", freeCoins.transform, string.Empty).gameObject).GetComponent<Text>());
        freeCoins.onClick.AddListener(watchAd.WatchRewardedAd);
        // The hand cursors start inactive; IntroState receives them below.
        GameObject handCursor = Build.Inactive(Build.Go("HandCursor", m));
        GameObject handCursorSwipe = Build.Inactive(Build.Go("HandCursorSwipe", m));
        GameObject handCursorMultiplayer = Build.Inactive(Build.Go("HandCursorMultiplayer", m));
        Build.Set(uiController, "m_disableOnMultiplayer", new GameObject[] { customizeButton.gameObject, highScoresButton.gameObject });

        // In game
        Transform inGame = (states[(int)EnumUIStates.InGameScreen] = Build.Panel("InGameScreen", ui)).transform;
        UIPowerupSlider powerupSlider = Build.Add<UIPowerupSlider>("PowerupSlider", inGame);
        Build.Set(powerupSlider, "m_powerupTitle", Build.Text("PowerupTitle", powerupSlider.transform, string.Empty));
        Build.Set(powerupSlider, "m_slider", Build.Add<Slider>("PowerupTimeSlider", powerupSlider.transform));
        Build.Set(powerupSlider, "m_timerText", Build.Text("PowerupTimerText", powerupSlider.transform, string.Empty));
        Build.Set(powerupSlider, "m_imageFill", Build.Image("PowerupFill", powerupSlider.transform));
        Build.Set(powerupSlider, "m_normalColor", new Color32(80, 200, 120, 255));
        Build.Set(powerupSlider, "m_cooldownColor", new Color32(200, 80, 80, 255));
        // The slider starts inactive.
        powerupSlider.gameObject.SetActive(false);
        GameObject coinsChange = Build.Go("CoinsChangeText", inGameCanvas.transform, typeof(Text));
        Build.FloatSettings(coinsChange.AddComponent<UIFloatingText>());
        UIEffectsController effects = Build.Add<UIEffectsController>("EffectsController", inGameCanvas.transform);
        Build.Set(effects, "m_fxFloatingText", Prefabs.FloatingText);
        Build.Set(effects, "m_instantiateParent", inGameCanvas.transform);

        // Game over: continue
        Transform endOne = (states[(int)EnumUIStates.EndGameScreen] = Build.Panel("EndGameScreen", ui)).transform;
        Build.Localized("ContinueText", endOne, "Continue");
        // GameOverState gets the first Text found under this button. The Coins label is added
        // after it.
        Button continueCoins = Build.Button("ContinueCoinsButton", endOne, "50", null);
        Build.Localized("ContinueCoinsLabel", continueCoins.transform, "Coins");
        Button continueVideo = Build.LocalizedButton("ContinueVideoButton", endOne, "Watch.Video", null);

        // Game over: reward and share
        Transform endTwo = (states[(int)EnumUIStates.EndGameScreenStep2] = Build.Panel("EndGameScreenStep2", ui)).transform;
        Image screenshot = Build.Image("ScreenshotImage", endTwo);
        Build.Set(uiController, "m_screenshotImage", screenshot);
        Text coinsReward = Build.Text("CoinsRewardText", endTwo, string.Empty);
        Button collect = Build.Button("CollectButton", endTwo, null, null);
        Build.Set(uiController, "m_gameOverWatchAdToContinueButton", Build.LocalizedButton("GameOverWatchAdButton", endTwo, "Watch.Video", uiController.GameOverWatchAd));
        // ShareButton and HomeButton names repeat on the leaderboard panel. The host's click lists
        // the one not blocked by a canvas group first.
        Build.LocalizedButton("ShareButton", endTwo, "Share", uiController.ShareToSocialNetworks);
        Build.LocalizedButton("HomeButton", endTwo, "Back", uiController.ButtonBackToMainScreen);

        // Game over: leaderboard
        Transform board = (states[(int)EnumUIStates.EndGameShowLeaderboards] = Build.Panel("EndGameShowLeaderboards", ui)).transform;
        Build.Localized("LeaderboardTitle", board, "Leaderboard");
        UILeaderboards leaderboard = Build.Add<UILeaderboards>("Leaderboard", board);
        Build.Set(leaderboard, "m_container", Build.Go("LeaderboardItems", leaderboard.transform));
        Build.Set(leaderboard, "m_uiRankItemPrefab", Prefabs.LeaderboardItem);
        Build.Set(uiController, "m_uiLeaderboard", leaderboard);
        // One promotion is shared by UIController and GameplayState.
        FacebookLeaderboardPromotion promotion = FacebookPromotion(board);
        Build.Set(uiController, "m_facebookPromotion", promotion);
        Build.LocalizedButton("ShareButton", board, "Share", uiController.ShareToSocialNetworks);
        Build.LocalizedButton("HomeButton", board, "Back", uiController.ButtonBackToMainScreen);

        // One countdown is shared by GameplayState, LocalMultiplayerState and GameOverState.
        CountDownText countDown = Build.Go("CountDown", ui, typeof(Text), typeof(AudioSource)).AddComponent<CountDownText>();
        countDown.GetComponent<AudioSource>().clip = Build.Clip("beep");

        // Popups, in the order of UIScreens.Popups
        CanvasGroup[] popups = new CanvasGroup[]
        {
            Settings(ui, uiController, sound, facebook, invite),
            Credits(ui, uiController),
            Shop(ui, uiController),
            Languages(ui, uiController),
            Customization(ui, uiController)
        };
        // Built here, but handed only to IntroState.
        UIExitPanel exitPanel = ExitPanel(ui);
        PopupPanel();
        #endregion

        #region Game
        // All game states sit on the same object as GameController.
        GameObject gameGo = Build.Go("GameController", null, typeof(GameController), typeof(IntroState), typeof(GameplayState),
            typeof(LocalMultiplayerState), typeof(GameOverState), typeof(GameOverState2));
        GameController game = gameGo.GetComponent<GameController>();
        Build.Set(game, "_cameraAnimator", cameraAnimator);
        Build.Set(game, "m_uiController", uiController);
        Build.Set(game, "m_cameraScreenshot", screenshotCamera);
        Build.Set(game, "_playerTransform", players);
        Build.Set(game, "m_onePlayerActorPrefab", Prefabs.OnePlayerActor);
        Build.Set(game, "_environmentTransform", environment);
        Build.Set(game, "m_twoPlayerActorPrefab", Prefabs.TwoPlayerActor);
        // Wired here because GameController is created after the button.
        modeButton.onClick.AddListener(game.ToggleGameMode);

        IntroState intro = gameGo.GetComponent<IntroState>();
        Build.Set(intro, "m_exitPanel", exitPanel);
        Build.Set(intro, "m_handCursorElement", handCursor);
        Build.Set(intro, "m_handCursorSwipeElement", handCursorSwipe);
        Build.Set(intro, "m_handCursorElementMultiplayer", handCursorMultiplayer);

        GameplayState gameplay = gameGo.GetComponent<GameplayState>();
        Build.Set(gameplay, "m_confetisAt", new int[] { 5, 10, 25, 50, 100 });
        Build.Set(gameplay, "m_powerupSlider", powerupSlider);
        Build.Set(gameplay, "m_facebookLeadboardPromotion", promotion);
        Build.Set(gameplay, "m_countDown", countDown);
        Build.Set(gameGo.GetComponent<LocalMultiplayerState>(), "m_countDown", countDown);

        GameOverState gameOver = gameGo.GetComponent<GameOverState>();
        Build.Set(gameOver, "m_countDown", countDown);
        Build.Set(gameOver, "m_continuePayWithCoins", continueCoins);
        Build.Set(gameOver, "m_continuePayWithText", continueCoins.GetComponentInChildren<Text>());
        Build.Set(gameOver, "m_continuePayWithVideo", continueVideo);

        GameOverState2 gameOverEnd = gameGo.GetComponent<GameOverState2>();
        Build.Set(gameOverEnd, "m_collectButton", collect);
        Build.Set(gameOverEnd, "m_coinsText", coinsReward);
        #endregion

        // Setup runs last, once every screen and popup exists.
        uiGo.AddComponent<UIScreens>().Setup(uiAnimator, states, popups);
    }

    #region UI Parts
    static FacebookLeaderboardPromotion FacebookPromotion(Transform parent)
    {
        FacebookLeaderboardPromotion promotion = Build.Add<FacebookLeaderboardPromotion>("FacebookPromotion", parent);
        GameObject group = Build.Go("FacebookMessageGroup", promotion.transform);
        Text message = Build.Localized("FacebookMessageText", group.transform, "Fb.Connect.Message");
        Button button = Build.Button("FacebookPromotionButton", group.transform, null, null);
        Text label = Build.Localized("FacebookPromotionButtonText", button.transform, "Connect");
        Build.Set(promotion, "m_facebookMessageGroup", group);
        Build.Set(promotion, "m_facebookText", message);
        Build.Set(promotion, "m_facebookButton", button);
        Build.Set(promotion, "m_facebookButtonText", label);
        return promotion;
    }

    static CanvasGroup Settings(Transform ui, UIController uiController, SoundController sound, FacebookIntegration facebook, FacebookInvite invite)
    {
        CanvasGroup panel = Build.Panel("SettingsPanel", ui);
        Transform t = panel.transform;
        Build.Localized("SettingsTitle", t, "Settings");

        ToggleSprite soundButton = Build.SpriteToggle("SoundButton", t);
        soundButton.GetComponent<Button>().onClick.AddListener(sound.OnOff);
        // SoundController is given the sprite toggle as _soundButton, while the toggle's Button
        // switches the sound.
        Build.Set(sound, "_soundButton", soundButton);
        Build.Localized("SoundLabel", soundButton.transform, "Sound");

        Toggle soundToggle = Build.Add<Toggle>("SoundFXToggle", t);
        ToggleSoundFX soundFX = soundToggle.gameObject.AddComponent<ToggleSoundFX>();
        // The new value is ignored; soundFX.Toggle runs on every change.
        soundToggle.onValueChanged.AddListener(isOn => soundFX.Toggle());

        ToggleSprite facebookToggle = Build.SpriteToggle("FacebookToggle", t);
        FacebookToggleButton facebookButton = facebookToggle.gameObject.AddComponent<FacebookToggleButton>();
        facebookToggle.GetComponent<Button>().onClick.AddListener(facebookButton.ToggleFacebookLogin);

        ToggleSprite gameCenterToggle = Build.SpriteToggle("GameCenterToggle", t);
        GameCenterToggleButton gameCenterButton = gameCenterToggle.gameObject.AddComponent<GameCenterToggleButton>();
        gameCenterToggle.GetComponent<Button>().onClick.AddListener(gameCenterButton.ToggleGameCenterLogin);

        Build.LocalizedButton("InviteButton", t, "Invite", invite.InviteFriends);
        Build.Button("RequestCoinsButton", t, null, () => facebook.SendFriendRequest());
        Build.LocalizedButton("LanguagesButton", t, "Languages", () => uiController.ShowLanguages(true));
        Build.LocalizedButton("CreditsButton", t, "Credits", () => uiController.ShowCredits(true));
        Build.LocalizedButton("CloseSettingsButton", t, "Back", () => uiController.ShowSettings(false));
        return panel;
    }

    static CanvasGroup Credits(Transform ui, UIController uiController)
    {
        CanvasGroup panel = Build.Panel("CreditsPanel", ui);
        Build.Localized("CreditsTitle", panel.transform, "Credits");
        Build.Button("WebsiteButton", panel.transform, null, () => uiController.OpenURL(kWebsite));
        Build.LocalizedButton("CloseCreditsButton", panel.transform, "Back", () => uiController.ShowCredits(false));
        return panel;
    }

    /// <summary>
    /// The coin shop (store products) and the power-up shop (coins), with a video for coins.
    /// </summary>
    static CanvasGroup Shop(Transform ui, UIController uiController)
    {
        CanvasGroup panel = Build.Panel("ShopPanel", ui);
        Transform t = panel.transform;
        Build.Localized("ShopTitle", t, "Shop");

        ShopController coinShop = Build.Add<ShopController>("CoinShop", t);
        GameObject shopSpinner = Build.Inactive(Build.Go("ShopSpinner", t));
        Build.Text("ShopSpinnerText", shopSpinner.transform, "...");
        Build.Set(coinShop, "m_wheelSpinner", shopSpinner);
        Build.Set(coinShop, "m_uiPrefab", Prefabs.ShopItem);
        Build.Set(coinShop, "m_containerTarget", Build.Go("ShopItems", coinShop.transform));
        Build.LocalizedButton("RestoreButton", t, "Restore", coinShop.RestorePurchases);

        Build.Localized("PowerupsTitle", t, "Powerups");
        ShopPowerupController powerupShop = Build.Add<ShopPowerupController>("PowerupShop", t);
        Build.Set(powerupShop, "m_uiPrefab", Prefabs.PowerupShopItem);
        Build.Set(powerupShop, "m_destination", Build.Go("PowerupItems", powerupShop.transform).transform);

        Build.LocalizedButton("ShopVideoButton", t, "Watch.Video", uiController.ShopWatchVideoAdd);
        Build.LocalizedButton("CloseShopButton", t, "Back", () => uiController.ShowShop(false));
        return panel;
    }

    static CanvasGroup Languages(Transform ui, UIController uiController)
    {
        CanvasGroup panel = Build.Panel("LanguagesPanel", ui);
        Build.Localized("LanguagesTitle", panel.transform, "Languages");
        SmartLocalizationIntegration languages = panel.gameObject.AddComponent<SmartLocalizationIntegration>();
        Build.Set(languages, "m_languageGrid", Build.Go("LanguageGrid", panel.transform));
        Build.Set(languages, "m_buttonPrefab", Prefabs.LanguageButton);
        Build.LocalizedButton("CloseLanguagesButton", panel.transform, "Back", () => uiController.ShowLanguages(false));
        return panel;
    }

    /// <summary>
    /// Hair, hair colour, clothes, sex and skin pickers with the buy or select button.
    /// </summary>
    static CanvasGroup Customization(Transform ui, UIController uiController)
    {
        CanvasGroup panel = Build.Panel("CustomizePanel", ui);
        Transform t = panel.transform;
        UICustomizeCharacterController customize = panel.gameObject.AddComponent<UICustomizeCharacterController>();
        Build.Localized("CustomizeTitle", t, "Customize");
        Build.Set(customize, "m_buyButton", Build.Button("CustomizeBuyButton", t, string.Empty, null));
        Build.Button("NextHairButton", t, ">", customize.NextHair);
        Build.Button("PreviousHairButton", t, "<", customize.PreviousHair);
        Build.Button("NextHairColorButton", t, ">", customize.NextHairColor);
        Build.Button("PreviousHairColorButton", t, "<", customize.PreviousHairColor);
        Build.Button("NextClothesButton", t, ">", customize.NextClothes);
        Build.Button("PreviousClothesButton", t, "<", customize.PreviousClothes);
        // true selects male and false female; for skin below, true is light and false is dark.
        Build.Button("MaleButton", t, null, () => customize.SetSex(true));
        Build.Button("FemaleButton", t, null, () => customize.SetSex(false));
        Build.Button("LightSkinButton", t, null, () => customize.SetSkin(true));
        Build.Button("DarkSkinButton", t, null, () => customize.SetSkin(false));
        Build.LocalizedButton("CancelCustomizeButton", t, "Back", customize.CancelCustomization);
        return panel;
    }

    static UIExitPanel ExitPanel(Transform ui)
    {
        CanvasGroup panel = Build.Panel("ExitPanel", ui);
        UIExitPanel exit = panel.gameObject.AddComponent<UIExitPanel>();
        // The exit component gets its own panel's canvas group.
        Build.Set(exit, "m_canvasGroup", panel);
        Build.Localized("ExitText", panel.transform, "Exit.Message");
        Build.LocalizedButton("QuitButton", panel.transform, "Yes", exit.BtnQuit);
        Build.LocalizedButton("CancelButton", panel.transform, "No", exit.BtnCancel);
        return exit;
    }

    /// <summary>
    /// A canvas of its own: the popup is a singleton kept across scenes.
    /// </summary>
    static void PopupPanel()
    {
        // A null parent makes it a root object, apart from the UI.
        CanvasGroup panel = Build.Panel("PopupPanel", null);
        // Starts invisible and ignoring clicks. The host's click treats its button as blocked, and
        // Show skips its texts, until it is shown.
        panel.alpha = 0f;
        panel.interactable = false;
        panel.blocksRaycasts = false;
        UIPopupPanel popup = panel.gameObject.AddComponent<UIPopupPanel>();
        Transform t = panel.transform;
        Build.Set(popup, "m_title", Build.Text("PopupTitle", t, string.Empty));
        Build.Set(popup, "m_message", Build.Text("PopupMessage", t, string.Empty));
        Button button = Build.Button("PopupButton", t, string.Empty, null);
        Build.Set(popup, "m_buttonAction", button);
        Build.Set(popup, "m_buttonText", button.GetComponentInChildren<Text>());
    }
    #endregion
}

/*
 * Registers a builder method with EngineHost for each scene name and builds that scene in code:
 * cameras, an event system, a canvas, the stats texts and the scene's controller scripts.
 * Build.Set fills each controller's fields by name with the texts, buttons and cameras made
 * alongside it. The tools scene joins through the RegisterTools partial method, and "replay"
 * builds the main game and then swaps its one-player actor prefab for the playback actor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built as their files would hold them.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(ScenesNames.Loading, Loading);
        EngineHost.RegisterScene(ScenesNames.MainGame, MainGame);
        EngineHost.RegisterScene(ScenesNames.CharacterSelection, CharacterSelection);
        EngineHost.RegisterScene(ScenesNames.WorldSelection, WorldSelection);
        EngineHost.RegisterScene("replay", Replay);
        // With no implementing declaration this partial call does nothing; the tools part supplies
        // one, which registers the tools scene.
        RegisterTools();
    }

    /// <summary>
    /// The tools scene, written in host/Tools/.
    /// </summary>
    static partial void RegisterTools();

    static Camera MainCamera(string name, Vector3 position)
    {
        GameObject go = Build.Go(name, null, position, typeof(Camera));
        // The MainCamera tag is what Unity's Camera.main looks up.
        go.tag = "MainCamera";
        return go.GetComponent<Camera>();
    }

    static void EventSystem()
    {
        // Unity UI buttons receive no clicks without an EventSystem in the scene.
        Build.Go("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));
    }

    /// <summary>
    /// The coins, score and best texts, made before the scripts that broadcast them from Awake.
    /// </summary>
    static void PlayerStats(Transform parent)
    {
        UIPlayerStats stats = Build.Add<UIPlayerStats>("PlayerStats", parent);
        Build.Set(stats, "m_coinsText", Build.Text("CoinsText", stats.transform, string.Empty));
        Build.Set(stats, "m_scoreText", Build.Text("ScoreText", stats.transform, string.Empty));
        Build.Set(stats, "m_highscoreText", Build.Text("HighscoreText", stats.transform, string.Empty));
    }

    #region Loading
    static void Loading()
    {
        MainCamera("Main Camera", new Vector3(0f, 1f, -10f));
        GameObject go = Build.Go("Loading", null, typeof(LoadingIntro), typeof(MigrationScript));
        LoadingIntro intro = go.GetComponent<LoadingIntro>();
        // The scene holds only a camera plus the intro and migration scripts; the intro is set to
        // move on to the main game after a one-second wait.
        Build.Set(intro, "m_nextSceneName", ScenesNames.MainGame);
        Build.Set(intro, "m_waitTime", 1f);
    }
    #endregion

    #region Character Selection
    /// <summary>
    /// One carousel a player, each seen by its own camera; the second shows only for two players.
    /// </summary>
    static void CharacterSelection()
    {
        Camera cameraOne = MainCamera("PlayerOneCamera", new Vector3(0f, 1f, -5f));
        EventSystem();
        // Player two's camera sits 50 units along x, the same offset given to player two's
        // carousel, so the two carousels are seen by separate cameras.
        Camera cameraTwo = Build.Go("PlayerTwoCamera", null, new Vector3(50f, 1f, -5f), typeof(Camera)).GetComponent<Camera>();
        Transform canvas = Build.Go("Canvas", null).transform;
        PlayerStats(canvas);

        Text description;
        CharacterSelectionScroll scrollOne = CharacterCarousel("CharactersPlayerOne", Vector3.zero, canvas, string.Empty, out description);
        GameObject uiTwo = Build.Go("PlayerTwoUI", canvas);
        Text descriptionTwo;
        CharacterSelectionScroll scrollTwo = CharacterCarousel("CharactersPlayerTwo", new Vector3(50f, 0f, 0f), uiTwo.transform, "P2", out descriptionTwo);

        UICharacterSelectionController controller = Build.Add<UICharacterSelectionController>("CharacterSelection", null);
        Build.Set(controller, "m_playerOneCamera", cameraOne);
        // Each camera gets a full viewport for one player and a half for two: player one takes the
        // left half (x 0 to 0.5) and player two the right half (x 0.5 to 1).
        Build.Set(controller, "m_viewPortRectFullP1", new Rect(0f, 0f, 1f, 1f));
        Build.Set(controller, "m_viewPortRectPartialP1", new Rect(0f, 0f, 0.5f, 1f));
        Build.Set(controller, "m_playerTwoCamera", cameraTwo);
        Build.Set(controller, "m_viewPortRectFullP2", new Rect(0f, 0f, 1f, 1f));
        Build.Set(controller, "m_viewPortRectPartialP2", new Rect(0.5f, 0f, 0.5f, 1f));
        Build.Set(controller, "m_playerOneCharacterSelection", scrollOne);
        Build.Set(controller, "m_playerTwoCharacterSelectionUI", uiTwo);
        Build.Set(controller, "m_playerTwoCharacterSelection", scrollTwo);
        // Player one's description text is the one object listed for hiding in two-player mode.
        Build.Set(controller, "m_disableWhenMultiplayer", new GameObject[] { description.gameObject });
        // The select button's label is the localization manager's "Select" entry, and it gets no
        // click handler here.
        Build.Set(controller, "m_selectButton", Build.Button("SelectButton", canvas, SmartLocalization.LanguageManager.Instance.GetTextValue("Select"), null));
        Build.Set(controller, "m_backButton", Build.Button("BackButton", canvas, "<", controller.ButtonGoBack));
    }

    /// <summary>
    /// Builds one carousel with its texts and buttons under the given UI parent; the suffix ("" or
    /// "P2") keeps the two players' object names apart, and the description text also goes back
    /// through out so the caller can list it.
    /// </summary>
    static CharacterSelectionScroll CharacterCarousel(string name, Vector3 position, Transform ui, string suffix, out Text description)
    {
        description = Build.Text("CharacterDescription" + suffix, ui, string.Empty);
        CharacterSelectionScroll scroll = Build.Go(name, null, position, typeof(CharacterSelectionScroll)).GetComponent<CharacterSelectionScroll>();
        // Carousel items are spaced 3 units apart along x.
        Build.Set(scroll, "m_objectSpacing", new Vector3(3f, 0f, 0f));
        Build.Set(scroll, "m_characterName", Build.Text("CharacterName" + suffix, ui, string.Empty));
        Build.Set(scroll, "m_characterDescription", description);
        Build.Set(scroll, "m_previousButton", Build.Button("PreviousButton" + suffix, ui, "<", scroll.GoToPrevious));
        Build.Set(scroll, "m_nextButton", Build.Button("NextButton" + suffix, ui, ">", scroll.GoToNext));
        Build.Set(scroll, "m_paginationText", Build.Text("Pagination" + suffix, ui, string.Empty));
        return scroll;
    }
    #endregion

    #region World Selection
    /// <summary>
    /// Reuses the carousel fields for worlds: m_characterName and m_characterDescription receive
    /// the world texts, items are spaced 25 units apart, and the select button starts with an empty
    /// label and no handler.
    /// </summary>
    static void WorldSelection()
    {
        MainCamera("Main Camera", new Vector3(0f, 3f, -12f));
        EventSystem();
        Transform canvas = Build.Go("Canvas", null).transform;
        PlayerStats(canvas);

        EnvironmentSelectionScroll scroll = Build.Add<EnvironmentSelectionScroll>("WorldCarousel", null);
        Build.Set(scroll, "m_objectSpacing", new Vector3(25f, 0f, 0f));
        Build.Set(scroll, "m_characterName", Build.Text("WorldName", canvas, string.Empty));
        Build.Set(scroll, "m_characterDescription", Build.Text("WorldDescription", canvas, string.Empty));
        Build.Set(scroll, "m_selectButton", Build.Button("SelectButton", canvas, string.Empty, null));
        Build.Set(scroll, "m_previousButton", Build.Button("PreviousButton", canvas, "<", scroll.GoToPrevious));
        Build.Set(scroll, "m_nextButton", Build.Button("NextButton", canvas, ">", scroll.GoToNext));
        Build.Set(scroll, "m_backButton", Build.Button("BackButton", canvas, "<", scroll.ButtonGoBack));
        Build.Set(scroll, "m_paginationText", Build.Text("Pagination", canvas, string.Empty));
    }
    #endregion
}

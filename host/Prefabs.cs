/*
 * Builds in code, rather than loading from disk, the game objects that scenes and data files refer
 * to: characters, arenas, powerups, player actors and UI list items. Register is the single entry
 * point. It wraps each builder with EngineHost.MakeAsset, then either registers the result under a
 * resource path or stores it in a public static field, so those fields stay null until Register
 * has run. Every builder assembles child objects with the Build helpers and wires the components'
 * fields by name through Build.Set. The geometry constants tie the player's collider, the ground
 * and the rope's swing together.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs and art the scenes and data files reference. Art is blank.
/// </summary>
public static class Prefabs
{
    #region Resource Paths
    /// <summary>
    /// Each builder names its root after the last path segment, so "Characters/Character1" yields
    /// an object named "Character1".
    /// </summary>
    static readonly string[] kCharacters = { "Characters/Character1", "Characters/Character2", "Characters/Character3", "Characters/Character4" };
    static readonly string[] kArenas = { "Arenas/Arena1", "Arenas/Arena2", "Arenas/Arena3" };
    const string kAlien = "Powerups/Alien";
    const string kBalloons = "Powerups/Balloons";
    const string kHelpSign = "Powerups/HelpSign";
    #endregion

    #region Geometry
    /// <summary>
    /// The rope turns about the x axis around a pivot above the player; its segment passes under
    /// the player's feet at kRopeBottomAngle degrees of a revolution and over the head half a turn
    /// earlier.
    /// </summary>
    const float kRopePivotHeight = 1.6f;
    /// <summary>
    /// Distance from the pivot to the rope segment. With the pivot at 1.6, the segment hanging
    /// straight down would sit 0.1 above the ground top.
    /// </summary>
    const float kRopeRadius = 1.5f;
    /// <summary>
    /// Counting half a turn back from 300 puts the overhead pass at 120 degrees.
    /// </summary>
    const float kRopeBottomAngle = 300f;
    /// <summary>
    /// Width, height and depth of the player box. Colliders centred at half this height (0.8) have
    /// their base at the object's origin, which is where the ground's top face lies.
    /// </summary>
    static readonly Vector3 kPlayerSize = new Vector3(0.6f, 1.6f, 0.6f);
    #endregion

    /// <summary>
    /// Templates that Register fills; they read as null before Register runs.
    /// </summary>
    public static GameObject OnePlayerActor;
    public static GameObject TwoPlayerActor;
    public static GameObject PlaybackActor;
    public static GameObject FloatingText;
    public static UILeaderboardItem LeaderboardItem;
    public static GameObject ShopItem;
    public static GameObject PowerupShopItem;
    public static GameObject LanguageButton;

    /// <summary>
    /// Builds every template once. Callers must run this before loading any of the registered paths
    /// or reading the static fields below.
    /// </summary>
    public static void Register()
    {
        // A missing database loads as null, and Character then builds a bare model with no hair or
        // cloth children.
        CharacterCustomizationDatabase looks = (CharacterCustomizationDatabase)Resources.Load("CharacterCustomizationDatabase");
        for (int i = 0; i < kCharacters.Length; i++)
        {
            // Copying into a loop-local gives each lambda its own path. Capturing the shared i
            // would leave every factory seeing the final value, which is past the end of the
            // array.
            string path = kCharacters[i];
            EngineHost.RegisterResource(path, EngineHost.MakeAsset(() => Character(path, looks)));
        }
        for (int i = 0; i < kArenas.Length; i++)
        {
            string path = kArenas[i];
            EngineHost.RegisterResource(path, EngineHost.MakeAsset(() => Arena(path)));
        }
        EngineHost.RegisterResource(kAlien, EngineHost.MakeAsset(Alien));
        EngineHost.RegisterResource(kBalloons, EngineHost.MakeAsset(Balloons));
        EngineHost.RegisterResource(kHelpSign, EngineHost.MakeAsset(HelpSign));

        // Only the single-player actor records; the playback actor replays what it wrote.
        OnePlayerActor = EngineHost.MakeAsset(() => Actor("OnePlayerActor", null, EnumGameMode.SinglePlayer, true));
        TwoPlayerActor = EngineHost.MakeAsset(TwoPlayers);
        PlaybackActor = EngineHost.MakeAsset(() => Actor("PlaybackActor", null, EnumGameMode.PlayerPlayback, false));
        FloatingText = EngineHost.MakeAsset(FloatingTextMessage);
        LeaderboardItem = EngineHost.MakeAsset(RankItem);
        ShopItem = EngineHost.MakeAsset(CoinShopItem);
        PowerupShopItem = EngineHost.MakeAsset(PowerupItem);
        LanguageButton = EngineHost.MakeAsset(() => Build.Button("LanguageButton", null, string.Empty, null).gameObject);
    }

    #region Characters
    /// <summary>
    /// A model with one child per hair (Hair{id}, coloured through its renderer) and per outfit
    /// (Cloth{id}), as CharCustomization shows them.
    /// </summary>
    static GameObject Character(string path, CharacterCustomizationDatabase looks)
    {
        // Without a '/', LastIndexOf gives -1 and the whole string becomes the name.
        GameObject character = Build.Go(path.Substring(path.LastIndexOf('/') + 1), null, typeof(Animator));
        if (looks != null)
        {
            // One material is shared by every hair renderer, so changing its colour changes all
            // hair children at once.
            Material hairMaterial = new Material(Shader.Find("Standard"));
            foreach (CharacterCustomizationDatabase.CustomizationItem hair in looks.Hairs)
            {
                Build.Go("Hair" + hair.Id, character.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = hairMaterial;
            }
            foreach (CharacterCustomizationDatabase.ClothAndSkinItem cloth in looks.ClothesAndSkins)
            {
                Build.Go("Cloth" + cloth.Id, character.transform);
            }
        }
        return character;
    }
    #endregion

    #region Actors
    /// <summary>
    /// A jumping player: physics body standing on its feet, input, score, inventory, look, sounds and
    /// particles.
    /// </summary>
    static GameObject Actor(string name, Transform parent, EnumGameMode player, bool record)
    {
        // Builds one player. The mode picks between a live or replaying component, and record adds
        // a recorder that writes the file the playback actor reads.
        GameObject go = Build.Go(name, parent, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
        BoxCollider body = go.GetComponent<BoxCollider>();
        // The centre at 0.8 with height 1.6 puts the box's base at y 0, so the actor stands on the
        // ground's top face.
        body.center = new Vector3(0f, kPlayerSize.y / 2f, 0f);
        body.size = kPlayerSize;

        // PlayerPlayback is stored in a Player variable, so it derives from Player and takes the
        // same jump fields below.
        Player jumper = player == EnumGameMode.PlayerPlayback ? go.AddComponent<PlayerPlayback>() : go.AddComponent<Player>();
        // These strings must match the component's field names exactly, since Build.Set assigns by
        // name.
        Build.Set(jumper, "m_jumpVelocity", 5f);
        Build.Set(jumper, "m_jumpVelocityHold", 2f);
        Build.Set(jumper, "m_forceMode", ForceMode.VelocityChange);
        Build.Audio(go, "jump");
        if (player == EnumGameMode.PlayerPlayback)
        {
            // Replays the recording the one-player actor saved.
            Build.Set(jumper, "m_replayFilename", System.IO.Path.Combine(EngineHost.DataFolder, "replay.dat"));
            Build.Set(jumper, "m_playBackOnStart", true);
        }

        go.AddComponent<PlayerInventory>();
        if (record)
        {
            PlayerRecord recorder = go.AddComponent<PlayerRecord>();
            Build.Set(recorder, "m_replayFilename", System.IO.Path.Combine(EngineHost.DataFolder, "replay.dat"));
            Build.Set(recorder, "m_recordGameplay", true);
        }

        CharCustomization look = go.AddComponent<CharCustomization>();
        // The empty "Model" child is the root CharCustomization is given to work under.
        Build.Set(look, "m_modelRoot", Build.Go("Model", go.transform).transform);
        Build.Set(look, "m_player", player);

        PlayerParticles particles = go.AddComponent<PlayerParticles>();
        Build.Set(particles, "m_smokeJump", Build.Particles("SmokeJump", go.transform));
        Build.Set(particles, "m_coinSpring", Build.Particles("CoinSpring", go.transform));
        Build.Set(particles, "m_smokeFall", Build.Particles("SmokeFall", go.transform));
        // Confetti sits 2 units above the actor's feet, just over the 1.6 tall body.
        GameObject confetti = Build.Go("Confetti", go.transform, new Vector3(0f, 2f, 0f), typeof(ParticleSystem));
        ParticleSystemController confettiController = confetti.AddComponent<ParticleSystemController>();
        Build.Set(confettiController, "m_clips", Build.Clips("confetti"));
        Build.Set(particles, "m_confetisController", confettiController);

        // The manager gets the same mode as the look component.
        PlayerManager manager = go.AddComponent<PlayerManager>();
        Build.Set(manager, "m_gameMode", player);
        return go;
    }

    static GameObject TwoPlayers()
    {
        GameObject go = Build.Go("TwoPlayerActor", null);
        // The two players stand 2 units apart at x −1 and +1 under a shared root, and neither
        // records.
        Actor("PlayerOne", go.transform, EnumGameMode.PlayerOne, false).transform.localPosition = new Vector3(-1f, 0f, 0f);
        Actor("PlayerTwo", go.transform, EnumGameMode.PlayerTwo, false).transform.localPosition = new Vector3(1f, 0f, 0f);
        return go;
    }
    #endregion

    #region Arenas
    /// <summary>
    /// Ground and the turning rope with its mechanism and speed sign.
    /// </summary>
    static GameObject Arena(string path)
    {
        GameObject arena = Build.Go(path.Substring(path.LastIndexOf('/') + 1), null);

        GameObject ground = Build.Go("Ground", arena.transform, typeof(BoxCollider));
        ground.tag = Tags.Ground;
        BoxCollider groundBox = ground.GetComponent<BoxCollider>();
        // The centre at −0.5 with a height of 1 puts the top face at y 0, on a 200 by 200 floor.
        groundBox.center = new Vector3(0f, -0.5f, 0f);
        groundBox.size = new Vector3(200f, 1f, 200f);

        GameObject mechanism = Build.Go("RopeMechanism", arena.transform, typeof(Animator), typeof(AudioSource));
        RopeMechanismController controller = mechanism.AddComponent<RopeMechanismController>();
        // The speed sign sits 4 units above the mechanism, and its arrows start hidden.
        GameObject sign = Build.Go("SpeedSign", mechanism.transform, new Vector3(0f, 4f, 0f), typeof(Animator));
        Build.Set(controller, "m_ropeAnimator", mechanism.GetComponent<Animator>());
        Build.Set(controller, "m_signAnimator", sign.GetComponent<Animator>());
        Build.Set(controller, "m_arrowUp", Build.Inactive(Build.Go("ArrowUp", sign.transform)));
        Build.Set(controller, "m_arrowDown", Build.Inactive(Build.Go("ArrowDown", sign.transform)));
        Build.Set(controller, "m_speedUpClip", Build.Clip("speedUp"));
        Build.Set(controller, "m_speedDownClip", Build.Clip("speedDown"));

        // The rope pivot sits at kRopePivotHeight; the segment hangs from it.
        GameObject ropeGo = Build.Go("Rope", arena.transform, new Vector3(0f, kRopePivotHeight, 0f));
        Build.Audio(ropeGo, "swoosh");
        Rope rope = ropeGo.AddComponent<Rope>();
        Build.Set(rope, "m_ropeMechanismController", controller);
        Build.Set(rope, "m_accelerationCurve", Build.Curve(1f, 1f));
        Build.Set(rope, "m_audioSourceSwoosh", ropeGo.GetComponent<AudioSource>());
        // The rope turns about its own x axis, the same axis used for the segment offset below.
        Build.Set(rope, "_rotationAxis", Vector3.right);
        Build.Set(rope, "_space", Space.Self);
        RopeConfig config = new RopeConfig();
        config.StartSpeed = 150f;
        config.SpeedIncrease = 20f;
        config.SpeedDecrease = 10f;
        config.SpeedChangeFrequency = 3;
        // A three-step pattern: up, up, down.
        config.SpeedPattern = new EnumRopeSpeedPattern[] { EnumRopeSpeedPattern.SpeedUp, EnumRopeSpeedPattern.SpeedUp, EnumRopeSpeedPattern.SpeedDown };
        Build.Set(rope, "m_config", config);

        // At rest the segment hangs behind the player's legs; turning it kRopeBottomAngle degrees
        // about x brings it under the feet.
        Vector3 offset = Quaternion.AngleAxis(-kRopeBottomAngle, Vector3.right) * (Vector3.down * kRopeRadius);
        GameObject segment = Build.Go("RopeSegment", ropeGo.transform, offset, typeof(BoxCollider));
        segment.tag = Tags.RopeComponent;
        // The segment is 4 units long along x, wider than the 0.6 player, and 0.15 thick.
        segment.GetComponent<BoxCollider>().size = new Vector3(4f, 0.15f, 0.15f);
        return arena;
    }
    #endregion

    #region Powerups
    static GameObject Alien()
    {
        GameObject go = Build.Go("Alien", null, typeof(Animator), typeof(AudioSource));
        PowerupAlien alien = go.AddComponent<PowerupAlien>();
        // The alien is placed 1.2 above the player's origin.
        Build.Set(alien, "m_playerOffset", new Vector3(0f, 1.2f, 0f));
        go.GetComponent<AudioSource>().clip = Build.Clip("beam");
        return go;
    }

    /// <summary>
    /// Balloons round the player's place; the rope passing through their trigger pops one.
    /// </summary>
    static GameObject Balloons()
    {
        GameObject go = Build.Go("Balloons", null, typeof(Rigidbody), typeof(BoxCollider));
        // Kinematic keeps physics from moving the balloons, while the body still lets the trigger
        // report contacts.
        go.GetComponent<Rigidbody>().isKinematic = true;
        BoxCollider trigger = go.GetComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0f, kPlayerSize.y / 2f, 0f);
        // The 1 by 1.6 box, centred at 0.8, covers the player's height from the feet up.
        trigger.size = new Vector3(1f, kPlayerSize.y, 1f);
        GameObject[] balloons = new GameObject[3];
        for (int i = 0; i < balloons.Length; i++)
        {
            // Balloons 1, 2 and 3 sit at x −1, 0 and 1, 2.5 up, and start inactive.
            balloons[i] = Build.Inactive(Build.Go("Balloon" + (i + 1), go.transform, new Vector3(i - 1f, 2.5f, 0f)));
        }
        Build.Set(go.AddComponent<PowerupBalloons>(), "m_balloons", balloons);
        return go;
    }

    /// <summary>
    /// A sign that shows while the rope nears the perfect-jump window.
    /// </summary>
    static GameObject HelpSign()
    {
        GameObject go = Build.Go("HelpSign", null, typeof(Animator), typeof(AudioSource));
        go.GetComponent<AudioSource>().clip = Build.Clip("help");
        PowerupHelpIndicator help = go.AddComponent<PowerupHelpIndicator>();
        Build.Set(help, "m_helpSign", Build.Go("Sign", go.transform, new Vector3(0f, 3f, 0f)));
        // The show window runs from 240 to 275, ending below the 300 used as kRopeBottomAngle.
        Build.Set(help, "m_minAccAngleShow", 240f);
        Build.Set(help, "m_maxAccAngleShow", 275f);
        return go;
    }
    #endregion

    #region UI Items
    static GameObject FloatingTextMessage()
    {
        GameObject go = Build.Go("FloatingText", null, typeof(Text));
        UIFloatingTextMessage message = go.AddComponent<UIFloatingTextMessage>();
        Build.FloatSettings(message);
        // Each floating message removes itself once its animation finishes.
        Build.Set(message, "m_destroyOnAnimationEnd", true);
        return go;
    }

    static UILeaderboardItem RankItem()
    {
        UILeaderboardItem item = Build.Add<UILeaderboardItem>("LeaderboardItem", null);
        Transform t = item.transform;
        // The player's row is highlighted by its own art.
        Image background = Build.Image("RankBackground", t);
        // Sprite.Create takes a normalized pivot, so (1, 1) is the top-right corner of the 2 by 2
        // texture.
        background.sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(1, 1));
        Build.Set(item, "m_imageBackground", background);
        Build.Set(item, "m_rankPhoto", Build.Image("RankPhoto", t));
        Build.Set(item, "m_rankNumber", Build.Text("RankNumber", t, string.Empty));
        Build.Set(item, "m_rankName", Build.Text("RankName", t, string.Empty));
        Build.Set(item, "m_rankScore", Build.Text("RankScore", t, string.Empty));
        return item;
    }

    static GameObject CoinShopItem()
    {
        UIShopItem item = Build.Add<UIShopItem>("ShopItem", null);
        Transform t = item.transform;
        Build.Set(item, "m_title", Build.Text("ShopItemTitle", t, string.Empty));
        Build.Set(item, "m_description", Build.Text("ShopItemDescription", t, string.Empty));
        Button button = Build.Button("ShopItemButton", t, string.Empty, null);
        Build.Set(item, "m_button", button);
        // The label is the first Text found under the button object.
        Build.Set(item, "m_buttonText", button.GetComponentInChildren<Text>());
        return item.gameObject;
    }

    static GameObject PowerupItem()
    {
        GameObject go = Build.Go("PowerupItem", null);
        Transform t = go.transform;
        Text name = Build.Text("PowerupName", t, string.Empty);
        Text description = Build.Text("PowerupDescription", t, string.Empty);
        ToggleSprite sprite = Build.SpriteToggle("PowerupButton", t);
        // The price label is parented to the toggle, so it moves and hides with the button.
        Text price = Build.Text("PowerupButtonLabel", sprite.transform, string.Empty);
        Text timer = Build.Text("PowerupTimer", t, string.Empty);
        UIShopPowerup item = go.AddComponent<UIShopPowerup>();
        Build.Set(item, "m_name", name);
        Build.Set(item, "m_description", description);
        // The Button is looked up on the toggle's object; GetComponent returns null if
        // SpriteToggle added none.
        Build.Set(item, "m_uiPowerupButton", sprite.GetComponent<Button>());
        Build.Set(item, "m_buttonText", price);
        Build.Set(item, "m_buttonSprite", sprite);
        Build.Set(item, "m_timerText", timer);
        return go;
    }
    #endregion
}

/*
 * Builds the scene registered as "tools": a tilted orthographic camera with screenshot and pixel
 * components, capture and serialization helpers, an arena tester with a hidden actor and a score
 * trigger, cube groups for the mesh tools, an alien ship with its beam and preys, and several
 * effect and text animation objects. Placeholder meshes come from MeshObject, which gives every
 * object its own generated cube, or a quad by name. Component fields are set by name through
 * Build.Set, and ScreenshotMaker's nested types are reached through reflection.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tools scene: the editor tools and effect components that no game scene holds, with blank
/// placeholder meshes and materials.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// This scene name is used both to register the builder and by ShowTools to check whether this
    /// scene is current.
    /// </summary>
    public const string Tools = "tools";

    static partial void RegisterTools()
    {
        EngineHost.RegisterScene(Tools, ToolsScene);
    }

    static void ToolsScene()
    {
        // One material is shared by most meshes; AOCube and LightBeam take their own copy through
        // new Material(blank), so changing either of them leaves the rest unchanged.
        Material blank = new Material(Shader.Find("Standard"));
        blank.name = "Blank";

        #region Camera and Captures
        // The camera stands 6 units up and 10 back, is tilted 30 degrees about x, and renders
        // orthographically.
        GameObject cameraGo = Build.Go("Camera", null, new Vector3(0f, 6f, -10f), typeof(Camera));
        cameraGo.tag = "MainCamera";
        cameraGo.transform.eulerAngles = new Vector3(30f, 0f, 0f);
        cameraGo.GetComponent<Camera>().orthographic = true;
        cameraGo.AddComponent<PixelBoy>();
        ScreenshotMaker maker = cameraGo.AddComponent<ScreenshotMaker>();
        // P is the capture key, and iOS is the platform value given for capture.
        Build.Set(maker, "m_key", KeyCode.P);
        Build.Set(maker, "m_takeForPlatforms", Platform("iOS"));
        // Each row follows ScreenshotSizes' field order (name prefix, width, height, portrait,
        // landscape, platform); for example, the phone row is 750 x 1334 with both orientations,
        // for iOS.
        Build.Set(maker, "m_screenshotInfo", ScreenshotSizes(new object[] { "Phone", 750, 1334, true, true, Platform("iOS") },
            new object[] { "Tablet", 768, 1024, true, false, Platform("iOS") }, new object[] { "AndroidPhone", 1080, 1920, true, false, Platform("Android") }));
        EventSystem();

        GameObject captureGo = Build.Go("Capture", null, typeof(ScreenCapture));
        // The runner is pointed at the ScreenCapture on its own object.
        captureGo.AddComponent<ScreenCaptureRunner>().m_capture = captureGo.GetComponent<ScreenCapture>();

        DemoSerialization demo = Build.Add<DemoSerialization>("DemoSerialization", null);
        // Serialization writes to data.bin in the persistent data folder.
        Build.Set(demo, "_fileName", Path.Combine(Application.persistentDataPath, "data.bin"));
        #endregion

        #region Arena Tester
        // The tester's own rope and ground; the arena it loads goes under the tester.
        GameObject rig = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Arenas/Arena1"));
        rig.name = "TesterRig";
        GameObject actor = (GameObject)UnityEngine.Object.Instantiate(Prefabs.OnePlayerActor);
        actor.name = "TesterActor";
        // The tester's actor is an instance of the one-player prefab, disabled at once; ShowTools
        // reports it as inactive until something activates it.
        actor.SetActive(false);
        ArenasTester tester = Build.Add<ArenasTester>("ArenasTester", null);
        tester.m_gameData = Resources.Load("GameData") as GameData;
        tester.m_actorPrefab = actor;
        tester.m_playerManager = actor.GetComponent<PlayerManager>();
        tester.m_player = actor.GetComponent<Player>();
        // The rope comes from the instantiated arena rig's children; GetComponentInChildren
        // returns null when the rig has none.
        tester.m_rope = rig.GetComponentInChildren<Rope>();

        // Above the player, where the rope's segment passes over the head.
        GameObject scoreGo = Build.Go("ScoreBox", null, new Vector3(1.5f, 3.1f, 0f), typeof(Rigidbody), typeof(BoxCollider));
        // A kinematic rigidbody lets the trigger register contacts while gravity leaves the box in
        // place.
        scoreGo.GetComponent<Rigidbody>().isKinematic = true;
        BoxCollider scoreTrigger = scoreGo.GetComponent<BoxCollider>();
        scoreTrigger.isTrigger = true;
        scoreTrigger.size = new Vector3(0.5f, 0.5f, 0.5f);
        // The trigger is a half-unit cube at (1.5, 3.1, 0); its HitScoreBox handler only writes a
        // log line.
        scoreGo.AddComponent<ScoreBox>().HitScoreBox += (sender, e) => Debug.Log("ScoreBox: the rope passed");
        #endregion

        #region Mesh Tools
        GameObject combine = Build.Go("MeshCombine", null, new Vector3(20f, 0f, 0f));
        MeshObject("CombineCube1", combine.transform, new Vector3(-1f, 0f, 0f), blank, null);
        MeshObject("CombineCube2", combine.transform, new Vector3(1f, 0f, 0f), blank, null);
        MeshCombine combiner = combine.AddComponent<MeshCombine>();
        // Both flags are set by name; ShowTools appends ", static" to the line of any mesh whose
        // object is static.
        Build.Set(combiner, "m_combineOnAwake", true);
        Build.Set(combiner, "m_setChildrenAsStatic", true);

        // Bake test layout: the cube is centred at x 30, so its +x face is at 30.5, and the
        // 0.5-thick wall centred at x 31 spans 30.75 to 31.25.
        MeshObject("BakeCube", null, new Vector3(30f, 0f, 0f), blank, null);
        // A wall beside the cube's right face occludes its vertices there.
        Build.Go("BakeWall", null, new Vector3(31f, 0f, 0f), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(0.5f, 3f, 3f);
        // A group whose child, offset from it, stands on the wall's other side.
        MeshObject("BakeChild", Build.Go("BakeGroup", null, new Vector3(32f, 5f, 0f)).transform, new Vector3(0f, -5f, 0f), blank, null);
        // CopyCube and ColoredCube get the same vertex colour with alpha 0.5; only CopyCube also
        // gets a MeshCollider.
        MeshObject("CopyCube", null, new Vector3(34f, 0f, 0f), blank, new Color(0.2f, 0.4f, 0.6f, 0.5f)).AddComponent<MeshCollider>();
        MeshObject("ColoredCube", null, new Vector3(38f, 0f, 0f), blank, new Color(0.2f, 0.4f, 0.6f, 0.5f));
        GameObject mergeGroup = Build.Go("MergeGroup", null, new Vector3(42f, 0f, 0f));
        // The two merge cubes sit 2 units apart on z under one group.
        MeshObject("MergeCube1", mergeGroup.transform, new Vector3(0f, 0f, -1f), blank, null);
        MeshObject("MergeCube2", mergeGroup.transform, new Vector3(0f, 0f, 1f), blank, null);
        MeshObject("AOCube", null, new Vector3(46f, 0f, 0f), new Material(blank), null);
        #endregion

        #region Alien Prototype
        GameObject ship = Build.Go("AlienShip", null, new Vector3(0f, 6f, 30f));
        // The beam hangs 3 units below the ship in its own material copy, with alpha 0 so it
        // starts fully transparent.
        GameObject beam = MeshObject("LightBeam", ship.transform, new Vector3(0f, -3f, 0f), new Material(blank), null);
        beam.GetComponent<MeshRenderer>().sharedMaterial.color = new Color(1f, 1f, 0.6f, 0f);
        LightBeam light = ship.AddComponent<LightBeam>();
        Build.Set(light, "m_LightBeamMeshRenderer", beam.GetComponent<MeshRenderer>());
        Build.Set(light, "m_AnimationDuration", 0.5f);
        // The on curve runs from 0 to 1 and the off curve from 1 to 0, with an animation duration
        // of 0.5.
        Build.Set(light, "m_LightBeamAnimationOn", Build.Curve(0f, 1f));
        Build.Set(light, "m_LightBeamAnimationOff", Build.Curve(1f, 0f));
        AlienAbduct abduct = ship.AddComponent<AlienAbduct>();
        Build.Set(abduct, "m_ShipSpeed", 5f);
        Build.Set(abduct, "m_DistanceRadius", 0.2f);
        GameObject[] preys = new GameObject[2];
        for (int i = 0; i < preys.Length; i++)
        {
            // The preys stand at x = i * 6 - 3, which gives -3 and 3, at the ship's z of 30.
            preys[i] = Build.Go("Prey" + (i + 1), null, new Vector3(i * 6f - 3f, 0f, 30f), typeof(Animator), typeof(AlienPrey));
        }
        Build.Set(abduct, "m_PreysGameObjects", preys);
        AlienWobble wobble = ship.AddComponent<AlienWobble>();
        Build.Set(wobble, "m_PitchForce", 10f);
        // Each axis gets its own Wave curve; pitch and roll loop it and yaw ping-pongs it, with
        // forces 10, 5 and 8.
        Build.Set(wobble, "m_PitchWobble", Wave());
        Build.Set(wobble, "m_PitchWrapMode", WrapMode.Loop);
        Build.Set(wobble, "m_YawForce", 5f);
        Build.Set(wobble, "m_YawWobble", Wave());
        Build.Set(wobble, "m_YawWrapMode", WrapMode.PingPong);
        Build.Set(wobble, "m_RollForce", 8f);
        Build.Set(wobble, "m_RollWobble", Wave());
        Build.Set(wobble, "m_RollWrapMode", WrapMode.Loop);
        #endregion

        #region Effects
        // The floating crate is also a mesh object, but because it carries a MonoBehaviour,
        // ShowTools lists it as an Object line rather than a Mesh line.
        FloatableAnimation floating = MeshObject("FloatingCrate", null, new Vector3(-6f, 2f, 10f), blank, null).AddComponent<FloatableAnimation>();
        Build.Set(floating, "_direction", Vector3.up);
        Build.Set(floating, "_amplitude", 1f);
        Build.Set(floating, "_frequency", 0.5f);
        Build.Set(floating, "m_RotationAmmount", 0.5f);

        // The name "FullScreenQuad" is what makes MeshObject give this object a quad instead of a
        // cube; m_distanceToCamera is set to 100.
        Build.Set(MeshObject("FullScreenQuad", null, Vector3.zero, blank, null).AddComponent<FullScreenQuad>(), "m_distanceToCamera", 100f);

        GameObject gradient = MeshObject("GradientMesh", null, new Vector3(6f, 0f, 10f), blank, null);
        // The gradient component sits on a mesh that uses the shared Blank material, and ShowTools
        // reads _MinPos and _MaxPos back from that material.
        gradient.AddComponent<LinearGradientDiffuseBoundsShaderUtil>();
        GlobalWorldGradientReferences world = Build.Add<GlobalWorldGradientReferences>("WorldGradient", null);
        world.m_min = Build.Go("WorldMin", world.transform, new Vector3(0f, -1f, 0f)).transform;
        // The world gradient's ends are placed at y -1 and y 10 under the WorldGradient object.
        world.m_max = Build.Go("WorldMax", world.transform, new Vector3(0f, 10f, 0f)).transform;

        TouchParticleEffect touch = Build.Add<TouchParticleEffect>("TouchParticles", null);
        // The burst's particle system is a child of the touch effect, which is the parent
        // ShowTools checks before listing it.
        Build.Set(touch, "m_particleSystem", Build.Particles("TouchBurst", touch.transform));

        GameObject fireworks = Build.Go("Fireworks", null, new Vector3(0f, 8f, 10f), typeof(ParticleSystem), typeof(AudioSource));
        // The fireworks run once for one second; the controller's fields are set to destroy the
        // object when it finishes and to use the "firework" clips.
        Build.Set(fireworks.GetComponent<ParticleSystem>(), "m_Duration", 1f);
        Build.Set(fireworks.GetComponent<ParticleSystem>(), "m_Looping", false);
        ParticleSystemController fireworksController = fireworks.AddComponent<ParticleSystemController>();
        Build.Set(fireworksController, "m_destroyOnFinished", true);
        Build.Set(fireworksController, "m_clips", Build.Clips("firework"));

        Transform canvas = Build.Go("Canvas", null).transform;
        GameObject floatText = Build.Go("FloatText", canvas, typeof(Text));
        Build.FloatSettings(floatText.AddComponent<UIFloatingTextMessage>());
        Text bounceText = Build.Text("BounceText", canvas, "Bounce!");
        BounceTextPlayer bounce = bounceText.gameObject.AddComponent<BounceTextPlayer>();
        // The bounce curve rises from 0 to 1 at time 0.5 and falls back to 0 at time 1, with a
        // duration of 1 and an amplitude of 0.5; BounceTextPlayer.Play starts it.
        bounce.m_curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        bounce.m_duration = 1f;
        bounce.m_amplitude = 0.5f;
        Countdown countdown = Build.Go("Countdown", canvas, typeof(Text), typeof(AudioSource)).AddComponent<Countdown>();
        countdown.GetComponent<AudioSource>().clip = Build.Clip("beep");
        // The countdown's AudioSource gets the "beep" clip, and its end event only writes a log
        // line.
        countdown.OnCountDownEnd += (sender, e) => Debug.Log("Countdown: ended");

        ObjectSelectionScroll ring = Build.Go("CharacterRing", null, new Vector3(0f, 0f, 60f)).AddComponent<ObjectSelectionScroll>();
        Build.Set(ring, "m_loadCharacters", true);
        // The ring's fields are set to load characters and to use a distance of 5 from the centre,
        // at (0, 0, 60).
        Build.Set(ring, "m_distanceFromCenter", 5f);
        #endregion
    }

    #region Placeholder Art
    /// <summary>
    /// An object with its own blank cube mesh (normals, uvs, bounds; vertex colours when given).
    /// </summary>
    static GameObject MeshObject(string name, Transform parent, Vector3 position, Material material, Color? color)
    {
        GameObject go = Build.Go(name, parent, position, typeof(MeshFilter), typeof(MeshRenderer));
        // Every call builds a new mesh, so vertex colours stay on that one object; only the name
        // FullScreenQuad gets the quad, and every other name gets a cube.
        Mesh mesh = name == "FullScreenQuad" ? Quad() : Cube();
        if (color.HasValue)
        {
            // The colour array needs one entry per vertex, so it is sized by vertexCount: 24 for a
            // cube, 4 for the quad.
            Color[] colors = new Color[mesh.vertexCount];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = color.Value;
            }
            mesh.colors = colors;
        }
        go.GetComponent<MeshFilter>().sharedMesh = mesh;
        go.GetComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>
    /// Builds a unit cube centred on the origin face by face: 6 faces × 4 corners = 24 vertices, so
    /// each face keeps its own normals and uvs, and 6 faces × 2 triangles × 3 = 36 indices.
    /// </summary>
    static Mesh Cube()
    {
        Vector3[] vertices = new Vector3[24];
        Vector2[] uv = new Vector2[24];
        int[] triangles = new int[36];
        Vector3[] normals = { Vector3.up, -Vector3.up, -Vector3.right, Vector3.right, Vector3.forward, -Vector3.forward };
        for (int face = 0; face < 6; face++)
        {
            Vector3 n = normals[face];
            // The top and bottom faces span right and v, and the four sides span up and v, where v
            // = n × u is perpendicular to both; for example, the top face has n = up, u = right
            // and v = (0, 0, -1).
            Vector3 u = face < 2 ? Vector3.right : Vector3.up;
            Vector3 v = Vector3.Cross(n, u);
            for (int corner = 0; corner < 4; corner++)
            {
                // Corners 0 to 3 take (a, b) as (-,-), (+,-), (+,+), (-,+), going round the
                // square; corner 2 of the top face lands at (0.5, 0.5, -0.5) with uv (1, 1).
                float a = corner == 1 || corner == 2 ? 0.5f : -0.5f;
                float b = corner >= 2 ? 0.5f : -0.5f;
                vertices[face * 4 + corner] = n * 0.5f + u * a + v * b;
                uv[face * 4 + corner] = new Vector2(a + 0.5f, b + 0.5f);
            }
            // Each face gets two triangles, 0-1-2 and 0-2-3, offset by face * 4 into the vertex
            // array.
            int[] quad = { 0, 1, 2, 0, 2, 3 };
            for (int i = 0; i < 6; i++)
            {
                triangles[face * 6 + i] = face * 4 + quad[i];
            }
        }
        return Finish("Cube", vertices, uv, triangles);
    }

    static Mesh Quad()
    {
        // A unit quad in the xy plane at z 0, with uvs matching its corners.
        Vector3[] vertices = { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) };
        Vector2[] uv = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
        return Finish("Quad", vertices, uv, new int[] { 0, 1, 2, 0, 2, 3 });
    }

    static Mesh Finish(string name, Vector3[] vertices, Vector2[] uv, int[] triangles)
    {
        Mesh mesh = new Mesh();
        mesh.name = name;
        // Vertices are assigned before triangles because Unity rejects triangle indices past the
        // current vertex count; normals and bounds are then computed from the finished geometry.
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    static AnimationCurve Wave()
    {
        // Keys at times 0, 1 and 2 with values -1, 1 and -1 make one full swing.
        return new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 1f), new Keyframe(2f, -1f));
    }

    /// <summary>
    /// ScreenshotMaker's sizes: name prefix, width, height, portrait, landscape, platform.
    /// </summary>
    static Array ScreenshotSizes(params object[][] sizes)
    {
        // ScreenshotInfo is a non-public nested type, so it is found by name; GetField without
        // flags finds only public instance fields, so each listed name has to be a public field.
        Type info = typeof(ScreenshotMaker).GetNestedType("ScreenshotInfo", System.Reflection.BindingFlags.NonPublic);
        Array array = Array.CreateInstance(info, sizes.Length);
        string[] fields = { "NamePrefix", "Width", "Height", "Portrait", "Landscape", "Platform" };
        for (int i = 0; i < sizes.Length; i++)
        {
            // Fields are set on the boxed instance before it is stored in the array, so this works
            // whether the type is a class or a struct; each value must already have the field's
            // type, such as int for width, bool for portrait and the parsed enum for platform.
            object item = Activator.CreateInstance(info);
            for (int f = 0; f < fields.Length; f++)
            {
                info.GetField(fields[f]).SetValue(item, sizes[i][f]);
            }
            array.SetValue(item, i);
        }
        return array;
    }

    static object Platform(string name)
    {
        // Parses the name against the non-public PlatformScreens enum; Enum.Parse throws for a
        // name the enum does not have.
        return Enum.Parse(typeof(ScreenshotMaker).GetNestedType("PlatformScreens", System.Reflection.BindingFlags.NonPublic), name);
    }
    #endregion
}

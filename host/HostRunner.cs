using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: starts the game and runs frames on commands, one a line.
/// </summary>
public static class HostRunner
{
    /// <summary>
    /// Turns seconds into frames for wait and hold: "wait 0.5" runs 15 frames and "hold 100 200 1"
    /// runs 30.
    /// </summary>
    const float kFramesPerSecond = 30f;
    /// <summary>
    /// Requests the game sends to this address are mapped through EngineHost.UrlMap to the local
    /// leaderboard server.
    /// </summary>
    const string kLeaderboardApiUrl = "https://leaderboard-api.example";
    /// <summary>
    /// A swipe from 0 0 to 100 0 sends four Moved touches 25 apart. With Began and Ended, that is
    /// six frames.
    /// </summary>
    const int kSwipeMoves = 4;

    /// <summary>
    /// Kept across restarts, so the leaderboard server is started only once per process.
    /// </summary>
    static string s_serverUrl;
    static bool s_started;

    #region Start
    public static void Run(TextReader commands, string dataFolder, int width, int height)
    {
        Start(dataFolder, width, height);
        string line;
        // Quit is checked before each read, so lines after a quit are left unread.
        while (!EngineHost.QuitRequested && (line = commands.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Points the engine at the data folder and screen, starts the leaderboard server stand-in,
    /// registers the prefabs and scenes and loads the first scene.
    /// </summary>
    public static void Start(string dataFolder, int width, int height)
    {
        // A second Start in the same process resets the engine before anything else.
        if (s_started)
        {
            Restart();
        }
        s_started = true;

        // The folder may already exist; CreateDirectory then leaves it as it is.
        Directory.CreateDirectory(dataFolder);
        EngineHost.DataFolder = dataFolder;
        EngineHost.ScreenWidth = width;
        EngineHost.ScreenHeight = height;

        if (s_serverUrl == null)
        {
            s_serverUrl = LeaderboardServer.LeaderboardServerHost.Start(0);
        }
        // Set on every start, after any reset, with the address kept from the first start.
        EngineHost.UrlMap[kLeaderboardApiUrl] = s_serverUrl;

        // Prefabs and scenes are registered before the first scene loads.
        Prefabs.Register();
        Scenes.Register();
        EngineHost.LoadScene(ScenesNames.Loading);
    }

    /// <summary>
    /// A second run in one process starts as a fresh process would: no objects, no singletons.
    /// </summary>
    static void Restart()
    {
        EngineHost.Reset();
        // Otherwise an "orient" command from an earlier run would carry over.
        EngineHost.Orientation = DeviceOrientation.Portrait;
        foreach (Type type in typeof(GameSettings).Assembly.GetTypes())
        {
            // Only direct subclasses of MonoSingleton<T> match. Each closed generic type has its
            // own static fields, so each one is cleared separately.
            Type singleton = type.BaseType;
            if (singleton != null && singleton.IsGenericType && singleton.GetGenericTypeDefinition() == typeof(MonoSingleton<>))
            {
                // m_Instance is private and m_isInitialized is public. Both must exist on
                // MonoSingleton<T>; otherwise GetField returns null and this line throws.
                singleton.GetField("m_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                singleton.GetField("m_isInitialized").SetValue(null, false);
            }
        }
    }
    #endregion

    #region Commands
    /// <summary>
    /// Runs one command line; returns false once the game has quit.
    /// </summary>
    public static bool Execute(string line)
    {
        string text = line.Trim();
        // Blank lines and lines starting with # are skipped with no echo and no frame.
        if (text.Length == 0 || text.StartsWith("#"))
        {
            return !EngineHost.QuitRequested;
        }

        // Echoed before running, so any error or output appears under its own command.
        Console.WriteLine("> " + text);
        // A null separator list splits on any whitespace. With empty entries removed, args[0]
        // always exists because the trimmed text is non-empty.
        string[] args = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (args[0])
            {
                case "scene":
                    MonoSingleton<GameScenesManager>.Instance.LoadScene(args[1]);
                    Frames(1);
                    break;
                case "wait":
                    // Never fewer than one frame, so "wait 0" still runs one.
                    Frames(Math.Max(1, (int)Math.Round(Number(args[1]) * kFramesPerSecond)));
                    break;
                case "tap":
                    // A tap is a hold of zero seconds: Began in one frame and Ended in the next.
                    Hold(Point(args, 1), 0f);
                    break;
                case "hold":
                    Hold(Point(args, 1), Number(args[3]));
                    break;
                case "swipe":
                    // swipe FROMX FROMY TOX TOY.
                    Swipe(Point(args, 1), Point(args, 3));
                    break;
                case "key":
                    // Keys named together are pressed in one frame (a modifier and its key).
                    for (int k = 1; k < Math.Max(2, args.Length); k++)
                    {
                        // With no key named, the loop still reads args[1], so "key" alone reports
                        // missing arguments.
                        EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[k], true));
                    }
                    Frames(1);
                    break;
                case "orient":
                    // DeviceOrientation names match case-insensitively.
                    EngineHost.Orientation = (DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), args[1], true);
                    Frames(1);
                    break;
                case "click":
                    Click(args);
                    break;
                case "call":
                    // Everything after COMPONENT.METHOD is rejoined with single spaces. With
                    // nothing there, the argument is null.
                    Call(args[1], args[2], args.Length > 3 ? string.Join(" ", args, 3, args.Length - 3) : null);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Error("unknown command: " + args[0]);
                    break;
            }
        }
        catch (IndexOutOfRangeException)
        {
            // Reached when args[n] runs past the given arguments.
            Error("missing arguments: " + text);
        }
        catch (FormatException)
        {
            // Comes from float.Parse, bool.Parse or a number conversion of an argument.
            Error("bad arguments: " + text);
        }
        catch (ArgumentException e)
        {
            // Covers Enum.Parse with an unknown name. It also covers a click index of 0 or less,
            // because ArgumentOutOfRangeException derives from ArgumentException.
            Error("bad arguments: " + text + " (" + e.Message + ")");
        }
        catch (Exception e)
        {
            // Anything else prints in full, such as a TargetInvocationException from a reflected
            // call. The command loop carries on either way.
            Console.WriteLine("Error: " + e);
        }
        return !EngineHost.QuitRequested;
    }

    static void Error(string message)
    {
        Console.WriteLine("Error: " + message);
    }

    static float Number(string text)
    {
        // Invariant culture, so "0.5" parses the same under every machine locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static Vector2 Point(string[] args, int first)
    {
        return new Vector2(Number(args[first]), Number(args[first + 1]));
    }

    static void Frames(int count)
    {
        // Stops early once the game asks to quit, even in the middle of a wait.
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Frame();
        }
    }
    #endregion

    #region Touches
    /// <summary>
    /// Each touch is queued alone and consumed by one frame. All touches use finger 0.
    /// </summary>
    static void Finger(Vector2 position, Vector2 delta, TouchPhase phase)
    {
        Touch touch = new Touch();
        touch.fingerId = 0;
        touch.position = position;
        touch.deltaPosition = delta;
        touch.phase = phase;
        EngineHost.Touches.Add(touch);
        Frames(1);
    }

    /// <summary>
    /// Began in one frame, Stationary frames for the rest of the time, Ended in the last.
    /// </summary>
    static void Hold(Vector2 position, float seconds)
    {
        // At least two frames, so Began and Ended never share one. "hold 100 200 1" gives Began,
        // 28 Stationary and Ended.
        int frames = Math.Max(2, (int)Math.Round(seconds * kFramesPerSecond));
        Finger(position, Vector2.zero, TouchPhase.Began);
        for (int i = 2; i < frames; i++)
        {
            Finger(position, Vector2.zero, TouchPhase.Stationary);
        }
        Finger(position, Vector2.zero, TouchPhase.Ended);
    }

    static void Swipe(Vector2 from, Vector2 to)
    {
        Vector2 step = (to - from) / kSwipeMoves;
        Finger(from, Vector2.zero, TouchPhase.Began);
        for (int i = 1; i <= kSwipeMoves; i++)
        {
            // The last Moved lands on the end point, so Ended repeats that point with zero delta.
            Finger(from + step * i, step, TouchPhase.Moved);
        }
        Finger(to, Vector2.zero, TouchPhase.Ended);
    }
    #endregion

    #region Click
    /// <summary>
    /// Clicks the active button or toggle named NAME (or labelled NAME), the N-th one when an index
    /// follows, else a GUI button with that label.
    /// </summary>
    static void Click(string[] args)
    {
        // A trailing integer counts as a 1-based index only when a name precedes it. "click
        // ShopButton 2" picks the second match, while "click 50" looks for a control named 50.
        int index = 1;
        int last = args.Length - 1;
        if (last > 1 && int.TryParse(args[last], out index))
        {
            last--;
        }
        else
        {
            // TryParse leaves 0 on failure, so the default index is set again.
            index = 1;
        }
        // Joins args[1] through args[last]: "click Watch Video 2" names "Watch Video".
        string name = string.Join(" ", args, 1, last);

        // Labels are searched only when no object has that name.
        List<Selectable> found = FindClickable(name, false);
        if (found.Count == 0)
        {
            found = FindClickable(name, true);
        }

        EngineHost.PointerOverUI = true;
        if (found.Count >= index)
        {
            Selectable target = found[index - 1];
            // Clickable matches are listed first, so this is reached only when the index goes past
            // them.
            if (!target.interactable || Blocked(target.transform))
            {
                EngineHost.PointerOverUI = false;
                Error(name + " cannot be clicked now");
                return;
            }
            // The finger lands on the control in one frame and lifts in the next, where the click fires.
            Vector2 onControl = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Finger(onControl, Vector2.zero, TouchPhase.Began);
            Touch lift = new Touch();
            lift.position = onControl;
            lift.phase = TouchPhase.Ended;
            // This lift is consumed by the Frames(1) below, after the handler has run.
            EngineHost.Touches.Add(lift);
            // Set again before the lift frame, since the Began frame ran in between.
            EngineHost.PointerOverUI = true;
            Toggle toggle = target as Toggle;
            if (toggle != null)
            {
                // Changing isOn raises onValueChanged, as a real click on the toggle does.
                toggle.isOn = !toggle.isOn;
            }
            else
            {
                ((Button)target).onClick.Invoke();
            }
        }
        else if (HasOnGUI())
        {
            // An OnGUI script can read this label during the next frame; it is cleared afterwards.
            EngineHost.ClickedLabel = name;
        }
        else
        {
            EngineHost.PointerOverUI = false;
            Error("nothing to click named " + name);
            return;
        }

        // One frame for the lift or the GUI click, then both flags are cleared.
        Frames(1);
        EngineHost.PointerOverUI = false;
        EngineHost.ClickedLabel = null;
    }

    /// <summary>
    /// Active enabled buttons and toggles by object name (or by their label's text); the ones that
    /// can take the click come first.
    /// </summary>
    static List<Selectable> FindClickable(string name, bool byLabel)
    {
        List<Selectable> open = new List<Selectable>();
        List<Selectable> blocked = new List<Selectable>();
        foreach (GameObject go in EngineHost.AllSceneObjects())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            // A Button takes precedence over a Toggle on the same object.
            Selectable selectable = go.GetComponent<Button>();
            if (selectable == null)
            {
                selectable = go.GetComponent<Toggle>();
            }
            if (selectable == null || !selectable.enabled)
            {
                continue;
            }
            if (byLabel)
            {
                // The first Text on the object or below it must equal the name exactly.
                Text label = go.GetComponentInChildren<Text>();
                if (label == null || label.text != name)
                {
                    continue;
                }
            }
            else if (go.name != name)
            {
                continue;
            }
            if (selectable.interactable && !Blocked(go.transform))
            {
                open.Add(selectable);
            }
            else
            {
                blocked.Add(selectable);
            }
        }
        // Blocked matches go last, so index 1 reaches a clickable one whenever one exists.
        open.AddRange(blocked);
        return open;
    }

    /// <summary>
    /// A canvas group above that hides the object or stops its clicks, as the UI's raycasts see it.
    /// </summary>
    static bool Blocked(Transform t)
    {
        // Starts at the object itself, then checks every parent.
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts))
            {
                return true;
            }
        }
        return false;
    }

    static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            // Zero alpha anywhere up the chain hides the object from Show.
            if (group != null && group.alpha <= 0f)
            {
                return true;
            }
        }
        return false;
    }

    static bool HasOnGUI()
    {
        foreach (GameObject go in EngineHost.AllSceneObjects())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                // Any enabled script on an active object that declares OnGUI, at any visibility,
                // counts.
                if (script.enabled && script.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region Call
    /// <summary>
    /// Invokes COMPONENT.METHOD on the object named OBJECT, as an editor menu or animation event
    /// would; a returned IEnumerator runs as a coroutine. A method taking several arguments gets
    /// them space-separated; a static tool of a class (MeshTools.MergeMeshes) gets the object first.
    /// </summary>
    static void Call(string objectName, string member, string arg)
    {
        // The split is at the last dot, so "Ns.Type.Method" keeps "Ns.Type". No dot, or only a
        // leading dot, is rejected.
        int dot = member.LastIndexOf('.');
        if (dot <= 0)
        {
            Error("call needs COMPONENT.METHOD: " + member);
            return;
        }
        string typeName = member.Substring(0, dot);
        string methodName = member.Substring(dot + 1);

        // A static class of the game's (FBShare) is called as a tool would; OBJECT names the class.
        Type staticClass = typeof(GameSettings).Assembly.GetType(typeName);
        if (staticClass != null && staticClass.IsAbstract && staticClass.IsSealed)
        {
            // The argument stays whole here and is never split. OBJECT is not looked up on this
            // path.
            MethodInfo function = FindMethod(staticClass, methodName, arg == null ? 0 : 1);
            if (function == null)
            {
                Error(typeName + " has no method " + methodName);
                return;
            }
            ParameterInfo[] inputs = function.GetParameters();
            object[] given = new object[inputs.Length];
            for (int i = 0; i < inputs.Length; i++)
            {
                // Parameters after the first take their declared defaults.
                given[i] = i == 0 && arg != null ? Convert(arg, inputs[i].ParameterType) : inputs[i].DefaultValue;
            }
            function.Invoke(null, given);
            Frames(1);
            return;
        }

        GameObject go = FindObject(objectName);
        if (go == null)
        {
            Error("no object named " + objectName);
            return;
        }
        Component component = null;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Matches the component's own type or any base type, by short or full name; the first
            // component that matches wins.
            if (IsType(c.GetType(), typeName))
            {
                component = c;
                break;
            }
        }
        // An editor menu's static tool (MeshTools, AmbientOcclusion) takes the object as its selection.
        Type type = component != null ? component.GetType() : FindType(typeName);
        if (type == null)
        {
            Error(objectName + " has no " + typeName);
            return;
        }

        // The argument is tried whole first, then split on spaces. "call Hud SetTitle Game Over"
        // passes one string if a one-argument SetTitle exists, and two otherwise.
        int argCount = arg == null ? 0 : 1;
        string[] argList = arg == null ? new string[0] : new string[] { arg };
        MethodInfo method = FindMethod(type, methodName, argCount);
        if (method == null && arg != null)
        {
            argList = arg.Split(' ');
            argCount = argList.Length;
            method = FindMethod(type, methodName, argCount);
        }
        if (method == null)
        {
            Error(typeName + " has no method " + methodName + " taking " + argCount + " argument(s)");
            return;
        }

        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        int first = Selection(method);
        if (first == 1)
        {
            // A GameObject[] first parameter gets a one-element array.
            values[0] = parameters[0].ParameterType == typeof(GameObject) ? (object)go : new GameObject[] { go };
        }
        for (int i = first; i < parameters.Length; i++)
        {
            // Trailing parameters without an argument take their declared defaults.
            values[i] = i - first < argCount ? Convert(argList[i - first], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }

        object result = method.Invoke(method.IsStatic ? null : component, values);
        IEnumerator routine = result as IEnumerator;
        MonoBehaviour behaviour = component as MonoBehaviour;
        // Only a component that is a MonoBehaviour can run the returned routine. A routine
        // returned by a static tool is not started.
        if (routine != null && behaviour != null)
        {
            behaviour.StartCoroutine(routine);
        }
        Frames(1);
    }

    /// <summary>
    /// The first active object with the name wins, otherwise the first inactive one.
    /// </summary>
    static GameObject FindObject(string name)
    {
        GameObject inactive = null;
        foreach (GameObject go in EngineHost.AllSceneObjects())
        {
            if (go.name == name)
            {
                if (go.activeInHierarchy)
                {
                    return go;
                }
                if (inactive == null)
                {
                    inactive = go;
                }
            }
        }
        return inactive;
    }

    static bool IsType(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            if (type.Name == name || type.FullName == name)
            {
                return true;
            }
        }
        return false;
    }

    static MethodInfo FindMethod(Type type, string name, int argCount)
    {
        // Walks from the type to its bases, so a derived declaration is found before a base one.
        // The first method whose argument range fits wins.
        for (; type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name != name)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                // The selection parameter is not counted. A static Merge(GameObject[] sel, bool a,
                // int b = 0) takes 1 or 2 arguments.
                int required = -Selection(method);
                foreach (ParameterInfo p in parameters)
                {
                    if (!p.IsOptional)
                    {
                        required++;
                    }
                }
                if (argCount >= required && argCount <= parameters.Length - Selection(method))
                {
                    return method;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 1 when the method is static and takes the selected object (or objects) first, else 0.
    /// </summary>
    static int Selection(MethodInfo method)
    {
        ParameterInfo[] parameters = method.GetParameters();
        return method.IsStatic && parameters.Length > 0 && (parameters[0].ParameterType == typeof(GameObject) || parameters[0].ParameterType == typeof(GameObject[])) ? 1 : 0;
    }

    static Type FindType(string name)
    {
        foreach (Type type in typeof(GameSettings).Assembly.GetTypes())
        {
            if (type.Name == name || type.FullName == name)
            {
                return type;
            }
        }
        return null;
    }

    static object Convert(string arg, Type type)
    {
        if (type == typeof(string))
        {
            return arg;
        }
        if (type.IsEnum)
        {
            // Enum names match case-insensitively.
            return Enum.Parse(type, arg, true);
        }
        if (type == typeof(bool))
        {
            return bool.Parse(arg);
        }
        // Other types go through ChangeType with invariant culture, so "2.5" converts to 2.5 on
        // every machine.
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }
    #endregion

    #region Show
    /// <summary>
    /// Prints the visible texts, the UI state, the game state and the saved progress.
    /// </summary>
    static void Show()
    {
        Scenes.ShowTools();
        foreach (GameObject go in EngineHost.AllSceneObjects())
        {
            Text text = go.GetComponent<Text>();
            // A text prints only when it is active and enabled, its renderer alpha is above zero,
            // and no zero-alpha canvas group sits above it.
            if (text != null && go.activeInHierarchy && text.enabled && text.canvasRenderer.GetAlpha() > 0f && !Hidden(go.transform))
            {
                // A floating message also gives where it floats on the screen.
                string at = go.GetComponent<UIFloatingTextMessage>() == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, " at {0:0} {1:0}", go.transform.position.x, go.transform.position.y);
                // Newlines become spaces so each text stays on one output line.
                Console.WriteLine("Text " + go.name + ": " + (text.text ?? string.Empty).Replace("\n", " ") + at);
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null && go.activeInHierarchy && !Hidden(go.transform))
            {
                Console.WriteLine("Slider " + go.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            ShowPowerup(go);
            // Pictures the game put in (a screenshot, a downloaded photo), not the blank art.
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null && image.sprite != Build.BlankSprite() && go.activeInHierarchy && image.enabled && image.canvasRenderer.GetAlpha() > 0f && !Hidden(go.transform))
            {
                Console.WriteLine("Image " + go.name + ": " + image.sprite.texture.width + "x" + image.sprite.texture.height);
            }
        }

        UIController ui = UnityEngine.Object.FindObjectOfType<UIController>();
        if (ui != null)
        {
            Animator animator = ui.GetComponent<Animator>();
            // The animator's UIState integer is printed by its EnumUIStates name.
            string line = "UI state: " + (EnumUIStates)animator.GetInteger("UIState");
            foreach (string popup in UIScreens.Popups)
            {
                if (animator.GetBool(popup))
                {
                    line += ", " + popup;
                }
            }
            Console.WriteLine(line);
        }

        GameController game = UnityEngine.Object.FindObjectOfType<GameController>();
        if (game != null)
        {
            string state = "none";
            foreach (MonoBehaviour script in game.GetComponents<MonoBehaviour>())
            {
                FieldInfo active = script.GetType().GetField("IsActive");
                // IsActive must be a public bool field. If several scripts have it set, the last
                // one wins.
                if (active != null && (bool)active.GetValue(script))
                {
                    state = script.GetType().Name;
                }
            }
            Console.WriteLine("Game: " + game.GameMode + ", " + state);
        }

        GameSettings settings = UnityEngine.Object.FindObjectOfType<GameSettings>();
        if (settings != null)
        {
            PlayerData data = settings.PlayerData;
            // The two-player best comes from PlayerPrefs and is 0 when never saved.
            Console.WriteLine(string.Format("Coins: {0}, Score: {1}, Best: {2}, Best two players: {3}",
                data.Coins, data.Score, data.Highscore, PlayerPrefs.GetInt(PlayerPrefsKeys.LocalMultiplayerHighscore, 0)));
        }

        foreach (PlayerManager player in UnityEngine.Object.FindObjectsOfType<PlayerManager>())
        {
            // Adding 0f turns a rounded -0 into 0, so a height of -0.04 prints as 0.0 rather than
            // -0.0.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Player {0}: {1}, height {2:0.0}", player.name.Replace("(Clone)", string.Empty), Look(player.transform), (float)Math.Round(player.transform.position.y, 1) + 0f));
        }
        if (game != null && game.CurrentWorld != null && game.RopeController != null)
        {
            Console.WriteLine("Arena: " + game.CurrentWorld.Id + ", rope speed " + game.RopeController.CurrentSpeed);
        }
        foreach (Rotator rotator in UnityEngine.Object.FindObjectsOfType<Rotator>())
        {
            // eulerAngles.y lies between 0 and 360.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Turning {0}: {1:0} degrees", rotator.name.Replace("(Clone)", string.Empty), rotator.transform.eulerAngles.y));
        }
    }

    /// <summary>
    /// The character model under the actor's Model root and its parts that show.
    /// </summary>
    static string Look(Transform actor)
    {
        Transform model = actor.Find("Model");
        if (model == null || model.childCount == 0)
        {
            return "no model";
        }
        // The last child under Model is taken as the character in use.
        Transform character = model.GetChild(model.childCount - 1);
        string look = character.name.Replace("(Clone)", string.Empty);
        foreach (Transform part in character)
        {
            if (part.gameObject.activeSelf)
            {
                look += " " + part.name;
            }
        }
        return look;
    }

    /// <summary>
    /// A player's height and physics while it plays with a power-up, and a power-up in use: its
    /// sign on or off (animator IsOn), or how many of its parts (balloons) are still up.
    /// </summary>
    static void ShowPowerup(GameObject go)
    {
        PlayerManager player = go.GetComponent<PlayerManager>();
        if (player != null && go.activeInHierarchy && player.CanInteract && player.CurrentPowerup != null)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Player {0}: height {1:0.00}, physics {2}",
                go.name, go.transform.position.y, go.GetComponent<Rigidbody>().isKinematic ? "off" : "on"));
        }
        IPowerup powerup = go.GetComponent<IPowerup>();
        if (powerup != null && go.activeInHierarchy)
        {
            Animator animator = go.GetComponent<Animator>();
            int up = 0;
            foreach (Transform child in go.transform)
            {
                // Counts the active children, such as balloons still up.
                up += child.gameObject.activeSelf ? 1 : 0;
            }
            // An Animator takes precedence: its IsOn bool is shown when present, the count
            // otherwise.
            Console.WriteLine("Powerup " + go.name + ": " + (animator != null ? (animator.GetBool("IsOn") ? "on" : "off") : up + " up"));
        }
    }
    #endregion
}

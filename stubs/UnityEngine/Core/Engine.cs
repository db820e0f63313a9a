// Stand-in for the Unity engine (UnityEngine): object registry, message dispatch and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Component> s_components = new List<Component>();
        internal static int s_defer;
        internal static bool s_asset;
        internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static string s_currentScene;
        internal static string s_pendingScene;
        internal static List<Scheduled> s_invokes = new List<Scheduled>();
        internal static List<Scheduled> s_animEvents = new List<Scheduled>();
        private static List<Coroutine> s_coroutines = new List<Coroutine>();
        private static List<Scheduled> s_destroyQueue = new List<Scheduled>();
        private static Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static Dictionary<Type, PropertyInfo> s_keepWaiting = new Dictionary<Type, PropertyInfo>();
        private static float s_fixedAccumulator;
        private const float kEpsilon = 1e-4f;

        internal class Scheduled
        {
            public Object owner;
            public string method;
            public float time;

            public Scheduled(Object owner, string method, float time)
            {
                this.owner = owner;
                this.method = method;
                this.time = time;
            }
        }

        #region Registry and messages
        internal static void Register(GameObject go)
        {
            go.m_inScene = !s_asset;
            if (go.m_inScene)
            {
                s_objects.Add(go);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_animEvents.Clear();
            s_destroyQueue.Clear();
            s_scenes.Clear();
            s_currentScene = null;
            s_pendingScene = null;
            s_fixedAccumulator = 0f;
            Time.Reset();
        }

        private static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_messages.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_messages[type] = byName;
            }
            string key = withArg ? name + "/1" : name;
            MethodInfo found;
            if (!byName.TryGetValue(key, out found))
            {
                found = (withArg ? Lookup(type, name, 1) : null) ?? Lookup(type, name, 0);
                byName[key] = found;
            }
            return found;
        }

        private static MethodInfo Lookup(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static bool Send(Object target, string name, object arg = null)
        {
            MethodInfo m = FindMessage(target.GetType(), name, arg != null);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void SendToAll(string name, object arg = null)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_destroyed && c.m_awoken && c.m_gameObject.activeInHierarchy)
                {
                    Send(c, name, arg);
                }
            }
        }

        private static void Broadcast(string name)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c.m_enabledSent && c.m_started && !c.m_destroyed)
                {
                    Send(c, name);
                }
            }
        }
        #endregion

        #region Activation
        internal static void Wake(Component c)
        {
            GameObject go = c.m_gameObject;
            if (s_defer > 0 || go == null || !go.m_inScene || c.m_destroyed || c is Transform)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !c.m_awoken)
            {
                c.m_awoken = true;
                Send(c, "Awake");
                if (c.m_destroyed)
                {
                    return;
                }
                active = go.activeInHierarchy;
            }
            bool enable = active && c.IsEnabledFlag;
            if (enable != c.m_enabledSent)
            {
                c.m_enabledSent = enable;
                Send(c, enable ? "OnEnable" : "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(c);
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (s_defer > 0 || !go.m_inScene)
            {
                return;
            }
            List<GameObject> all = new List<GameObject>();
            Gather(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    Wake(c);
                }
            }
        }

        private static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_transform.m_children)
            {
                Gather(child.m_gameObject, all);
            }
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new Scheduled(obj, null, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                Transform parent = go.m_transform.m_parent;
                if (parent != null)
                {
                    parent.m_children.Remove(go.m_transform);
                    go.m_transform.m_parent = null;
                }
                List<GameObject> all = new List<GameObject>();
                Gather(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        Disable(c);
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        if (c.m_awoken)
                        {
                            Send(c, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in all)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components)
                    {
                        c.m_destroyed = true;
                    }
                }
                s_objects.RemoveAll(g => g.m_destroyed);
                s_components.RemoveAll(c => c.m_destroyed);
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                Disable(comp);
                if (comp.m_awoken)
                {
                    Send(comp, "OnDestroy");
                }
                comp.m_destroyed = true;
                comp.m_gameObject.m_components.Remove(comp);
                s_components.Remove(comp);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c.m_enabledSent)
            {
                c.m_enabledSent = false;
                Send(c, "OnDisable");
            }
            StopCoroutines(c);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == (object)owner)
                {
                    co.m_done = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.m_done)
            {
                co.m_done = true;
                return;
            }
            object y = co.m_routine.Current;
            co.m_frame = Time.frameCount;
            co.m_mode = 0;
            co.m_waitOn = null;
            if (y is WaitForSeconds)
            {
                co.m_mode = 1;
                co.m_until = Time.time + ((WaitForSeconds)y).m_seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.m_mode = 2;
            }
            else if (y is Coroutine)
            {
                co.m_mode = 3;
                co.m_waitOn = y;
            }
            else if (y is IEnumerator)
            {
                Coroutine nested = co.m_owner.StartCoroutine((IEnumerator)y);
                if (nested != null)
                {
                    co.m_mode = 3;
                    co.m_waitOn = nested;
                }
            }
            else if (y != null && KeepWaiting(y.GetType()) != null)
            {
                co.m_mode = 4;
                co.m_waitOn = y;
            }
        }

        private static PropertyInfo KeepWaiting(Type type)
        {
            PropertyInfo p;
            if (!s_keepWaiting.TryGetValue(type, out p))
            {
                p = type.GetProperty("keepWaiting", BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.PropertyType != typeof(bool))
                {
                    p = null;
                }
                s_keepWaiting[type] = p;
            }
            return p;
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_mode)
            {
                case 0:
                    return co.m_frame < Time.frameCount;
                case 1:
                    return co.m_frame < Time.frameCount && Time.time + kEpsilon >= co.m_until;
                case 3:
                    return ((Coroutine)co.m_waitOn).m_done;
                case 4:
                    return !(bool)KeepWaiting(co.m_waitOn.GetType()).GetValue(co.m_waitOn, null);
            }
            return false;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                }
                else if (endOfFrame ? co.m_mode == 2 : (co.m_mode != 2 && Ready(co)))
                {
                    Step(co);
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }
        #endregion

        #region Frame
        private static void RunScheduled(List<Scheduled> list, bool animationEvent)
        {
            foreach (Scheduled s in list.ToArray())
            {
                if (s.time > Time.time + kEpsilon || !list.Contains(s))
                {
                    continue;
                }
                list.Remove(s);
                if (!s.owner)
                {
                    continue;
                }
                if (animationEvent)
                {
                    ((Component)s.owner).SendMessage(s.method);
                }
                else if (!Send(s.owner, s.method))
                {
                    Debug.LogError("Trying to Invoke method: " + s.owner.GetType().Name + "." + s.method + " couldn't be called.");
                }
            }
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (Component c in s_components.ToArray())
                {
                    if (c.m_enabledSent && !c.m_started && !c.m_destroyed)
                    {
                        c.m_started = true;
                        any = true;
                        Send(c, "Start");
                    }
                }
                if (!any)
                {
                    break;
                }
            }
            s_fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (s_fixedAccumulator + kEpsilon >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // The physics step runs before FixedUpdate here, whereas Unity calls FixedUpdate
                // first and simulates physics afterwards.
                Physics.Step(Time.fixedDeltaTime);
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            Broadcast("Update");
            Broadcast("LateUpdate");
            // Coroutines that yielded null or WaitForSeconds resume here, after LateUpdate; Unity
            // resumes them after Update and before LateUpdate.
            RunCoroutines(false);
            RunScheduled(s_invokes, false);
            RunScheduled(s_animEvents, true);
            // OnGUI is sent once per frame in this stub, unlike Unity, which calls it for every
            // GUI event, including layout and repaint passes.
            Broadcast("OnGUI");
            foreach (Scheduled s in s_destroyQueue.ToArray())
            {
                if (s.time <= Time.time + kEpsilon)
                {
                    s_destroyQueue.Remove(s);
                    DestroyNow(s.owner);
                }
            }
            RunCoroutines(true);
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadScene(scene);
            }
            Input.EndFrame();
        }

        internal static void LoadScene(string name)
        {
            Action build;
            if (!s_scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            s_currentScene = name;
            s_defer++;
            try
            {
                build();
            }
            finally
            {
                s_defer--;
            }
            foreach (Component c in s_components.ToArray())
            {
                Wake(c);
            }
            SceneManagement.SceneManager.RaiseLoaded(name);
        }
        #endregion
    }
}

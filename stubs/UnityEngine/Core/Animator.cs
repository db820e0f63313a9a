// Stand-in for the Unity engine (UnityEngine): Animator keeping its parameters, with timed events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        internal class TimedEvent
        {
            public float seconds;
            public string method;
        }

        [NonSerialized] private Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        private List<TimedEvent> m_events = new List<TimedEvent>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char ch in name)
            {
                hash = (hash ^ ch) * 16777619;
            }
            return (int)hash;
        }

        #region Parameters
        /// <summary>
        /// A parameter that was never set gives the type's default here with no message, while
        /// Unity logs a warning that the parameter does not exist.
        /// </summary>
        private T Get<T>(int id)
        {
            object value;
            return m_parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T);
        }

        public void SetBool(int id, bool value) { m_parameters[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetInteger(int id, int value) { m_parameters[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public int GetInteger(int id) { return Get<int>(id); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public void SetFloat(int id, float value) { m_parameters[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public float GetFloat(int id) { return Get<float>(id); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        /// <summary>
        /// A trigger set here stays true until ResetTrigger is called, since no state machine
        /// consumes it; Unity resets a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(int id) { m_parameters[id] = true; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_parameters[id] = false; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        #endregion

        #region Events
        public void AddEvent(float seconds, string methodName)
        {
            TimedEvent e = new TimedEvent();
            e.seconds = seconds;
            e.method = methodName;
            m_events.Add(e);
            if (m_enabledSent)
            {
                Schedule(e);
            }
        }

        private void Schedule(TimedEvent e)
        {
            Engine.s_animEvents.Add(new Engine.Scheduled(this, e.method, Time.time + e.seconds));
        }

        private void OnEnable()
        {
            foreach (TimedEvent e in m_events)
            {
                Schedule(e);
            }
        }

        private void OnDisable()
        {
            Engine.s_animEvents.RemoveAll(s => (object)s.owner == this);
        }
        #endregion
    }
}

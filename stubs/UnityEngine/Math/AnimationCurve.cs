// Stand-in for the Unity engine (UnityEngine): keyframed curves with wrap modes.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>
    /// Unity's Keyframe(time, value) sets both tangents to 0, which gives flat slopes at each key.
    /// The two-argument constructor here sets them to NaN instead, so curves built that way
    /// interpolate differently from Unity.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        // Without tangents the key's slopes are NaN, which Evaluate reads as "linear to the neighbour".
        public Keyframe(float time, float value) : this(time, value, float.NaN, float.NaN)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;
        [SerializeField] private WrapMode m_PreWrapMode = WrapMode.ClampForever;
        [SerializeField] private WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        #region Keys
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                List<Keyframe> list = new List<Keyframe>(value ?? new Keyframe[0]);
                list.Sort(delegate(Keyframe a, Keyframe b) { return a.time.CompareTo(b.time); });
                m_Keys = list.ToArray();
            }
        }

        public int length { get { return m_Keys.Length; } }

        /// <summary>
        /// Unity's AddKey(time, value) computes smooth tangents for the new key. Here the key gets
        /// the NaN tangents of the two-argument Keyframe constructor.
        /// </summary>
        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        // Returns the new key's index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Length && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Length && m_Keys[index].time == key.time)
            {
                return -1;
            }
            List<Keyframe> list = new List<Keyframe>(m_Keys);
            list.Insert(index, key);
            m_Keys = list.ToArray();
            return index;
        }
        #endregion

        public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
        public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

        #region Evaluation
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0)
            {
                return 0f;
            }
            float start = m_Keys[0].time;
            float span = m_Keys[n - 1].time - start;
            if (n == 1 || span <= 0f)
            {
                return m_Keys[0].value;
            }
            if (time > start + span)
            {
                time = Wrap(m_PostWrapMode, time, start, span);
            }
            else if (time < start)
            {
                time = Wrap(m_PreWrapMode, time, start, span);
            }
            int i = 0;
            while (i < n - 2 && time > m_Keys[i + 1].time)
            {
                i++;
            }
            return Interpolate(m_Keys[i], m_Keys[i + 1], time);
        }

        private static float Wrap(WrapMode mode, float time, float start, float span)
        {
            if (mode == WrapMode.Loop)
            {
                return start + Mathf.Repeat(time - start, span);
            }
            if (mode == WrapMode.PingPong)
            {
                return start + Mathf.PingPong(time - start, span);
            }
            return Mathf.Clamp(time, start, start + span);
        }

        // Cubic Hermite between two keys; a missing (NaN) tangent takes the segment's slope, an infinite one steps.
        private static float Interpolate(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            float slope = (k1.value - k0.value) / dt;
            float m0 = float.IsNaN(k0.outTangent) ? slope : k0.outTangent;
            float m1 = float.IsNaN(k1.inTangent) ? slope : k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return time < k1.time ? k0.value : k1.value;
            }
            float s = Mathf.Clamp01((time - k0.time) / dt);
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 * dt
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1 * dt;
        }
        #endregion
    }
}

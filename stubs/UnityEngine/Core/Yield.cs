// Stand-in for the Unity engine (UnityEngine): coroutine handles and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
        public virtual bool keepWaiting { get { return false; } }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator and declares keepWaiting abstract.
    /// Here keepWaiting is inherited and returns false unless it is overridden.
    /// </summary>
    public abstract class CustomYieldInstruction : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal int m_mode;
        internal int m_frame;
        internal float m_until;
        internal object m_waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// Counts down to a wall-clock end time rather than summing frame deltas, so time passes even while
/// the app is closed; the caller must pump UpdateTimer each frame.
/// </summary>
public class Timer
{
    private DateTime m_startTime;
    private DateTime m_endTime;
    private Action m_callback;

    private bool m_isRunning;
    private float m_oneSecond;

    /// <summary>
    /// Serialised form of the end time; pairing it with DateTime.FromBinary lets a saved timer be
    /// rebuilt.
    /// </summary>
    public long EndTimeBinary { get { return m_endTime.ToBinary(); } }

    public event EventHandler OnTimerStart;
    public event EventHandler<TimerTimeSpanArgs> OnSecondPassed;
    public event EventHandler OnTimerStop;

    protected virtual void RaiseOnTimerStart()
    {
        if (OnTimerStart != null)
            OnTimerStart(this, EventArgs.Empty);
    }

    protected virtual void RaiseSecondPassed(TimeSpan time)
    {
        if (OnSecondPassed != null)
            OnSecondPassed(this, new TimerTimeSpanArgs(time));
    }

    protected virtual void RaiseTimerStop()
    {
        if (OnTimerStop != null)
            OnTimerStop(this, EventArgs.Empty);
    }

    public Timer() { }

    /// <summary>
    /// The end time is the start plus whole minutes, e.g. a start of 10:00 and 30 minutes ends at
    /// 10:30.
    /// </summary>
    public Timer(DateTime startTime, int durationMinutes, Action callback = null)
    {
        m_startTime = startTime;
        m_endTime = startTime.AddMinutes(durationMinutes);
        this.StartTimer(callback);
    }

    public bool IsRunning { get { return m_isRunning; } }

    private void StartTimer(Action callback = null)
    {
        // A null callback keeps any callback set by an earlier start, so restarting without one
        // still fires the old callback.
        if (callback != null)
        {
            m_callback = callback;
        }

        m_isRunning = true;
        m_oneSecond = 0f;
        
        RaiseOnTimerStart();
    }

    public void StartTimer(int duration, Action callback = null)
    {
        m_startTime = DateTime.Now;
        m_endTime = m_startTime.AddMinutes(duration);
        this.StartTimer(callback);
    }

    /// <summary>
    /// Restores a timer from a saved start, so one started in an earlier session ends at the same
    /// moment.
    /// </summary>
    public void StartTimer(long fromBinaryStart, int duration, Action callback = null)
    {
        m_startTime = DateTime.FromBinary(fromBinaryStart);
        m_endTime = m_startTime.AddMinutes(duration);
        this.StartTimer(callback);
    }

    public void UpdateTimer(float deltaTime)
    {
        if (m_isRunning == true)
        {
            m_oneSecond += deltaTime;

            if (m_oneSecond >= 1f)
            {
                // The leftover fraction is dropped rather than carried over, so ticks drift
                // slightly later than once per real second.
                m_oneSecond = 0f;

                TimeSpan timedifference = m_endTime.Subtract(DateTime.Now);

                // Checked only once per accumulated second, so the stop can come up to about a
                // second after the end time.
                if (timedifference.TotalSeconds <= 0)
                {
                    this.StopTimer();
                }
                else
                {
                    RaiseSecondPassed(timedifference);
                }
            }
        }
    }

    /// <summary>
    /// Listeners get OnTimerStop before the callback runs.
    /// </summary>
    public void StopTimer()
    {
        m_isRunning = false;
        RaiseTimerStop();

        //timer ending functions can be done here
        if (m_callback != null)
        {
            m_callback();
        }
    }

    
}

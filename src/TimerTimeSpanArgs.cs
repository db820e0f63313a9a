/*
 * Event data that carries a single TimeSpan to event handlers.
 */
using System;

public class TimerTimeSpanArgs : EventArgs
{
    public TimeSpan time;

    public TimerTimeSpanArgs(TimeSpan timeSpan)
    {
        time = timeSpan;
    }
}

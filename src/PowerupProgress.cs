/*
 * Event payload holding one progress value; its scale varies by powerup.
 */
using System;

public class PowerupProgress : EventArgs
{
    public float Progress;

    public PowerupProgress(float progress)
    {
        Progress = progress;
    }
}

using UnityEngine;

/// <summary>
/// The main game with a playback actor in place of the player: a round started with a tap
/// replays the jumps the last recorded round saved, at their times and with their holds.
/// </summary>
public static partial class Scenes
{
    static void Replay()
    {
        MainGame();
        Build.Set(Object.FindObjectOfType<GameController>(), "m_onePlayerActorPrefab", Prefabs.PlaybackActor);
    }
}

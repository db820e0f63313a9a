/*
 * Holds the string keys used as event names with Messenger, grouped by prefixes such as Player,
 * Multiplayer, UI and Powerup.
 */
using UnityEngine;

/// <summary>
/// These are static fields rather than const, so their values can be reassigned at runtime and are
/// not inlined into callers.
/// </summary>
public static class MessengerKeys 
{
    /// <summary>
    /// Messenger matches keys by exact string, so two fields with the same value would share one
    /// event; every value here is distinct.
    /// </summary>
    public static string Setup_SinglePlayer = "Setup.SinglePlayer";
    public static string Setup_MultiPlayer = "Setup.MultiPlayer";

    public static string Player_Jump = "Player.Jump";
    public static string Player_Fall = "Player.Fall";
    public static string Player_FallsDown = "Player.FallDown";
    public static string Player_Update_Coin = "Player.UpdateCoin";
    public static string Player_Update_Skill = "Player.UpdateSkill";
    public static string Player_Update_Score = "Player.UpdateScore";
    public static string Player_Update_Highscore = "Player.UpdateHighscore";
    public static string Player_PerfectJump = "Player.PerfectJump";

    //Particle System
    public static string Player_PS_Confetis = "Player.PS.Confetis";
    public static string Player_PS_SmokePuff = "Player.PS.SmokePuff";
    public static string Player_Anim_Coin = "Player.Anim.UpdateCoin";
    public static string Player_Anim_CoinsSpring = "Player.Anim.CoinSpring";


    public static string Multiplayer_Update_Score = "Multiplayer.UpdateScore";
    public static string Multiplayer_Update_Highscore = "Multiplayer.UpdateHighscore";

    public static string UI_Animation_Finished = "UI.Animation.Finished";

    //Powerups related
    public static string Powerup_Slider_Time_Update = "Powerup.Slider.Time.Update";
    public static string Powerup_Slider_Time_Cooldown = "Powerup.Slider.Time.Cooldown";
    public static string Powerup_Slider_Time_Cooldown_End = "Powerup.Slider.Time.CooldownEnd";
    public static string Powerup_Slider_Time_Disable = "Powerup.Slider.Timer.Disable";


}

/// <summary>
/// Names of the PlayerPrefs keys for settings, game mode, scores, the local two-player cache and
/// login choices. TimeLock_EndTime ends with a dot because UITimeLockButton appends the button's
/// object name to it, giving one key per button.
/// </summary>
public static class PlayerPrefsKeys
{
	public const string LastGameMode = "Game.LastGameMode";
	public const string PayToContinue_KeepScore = "Game.PayToContinue.KeepScore";
	public const string LocalMultiplayerHighscore = "Game.LocalMultiplayer.Highscore";
	public const string LGameCache_PlayerOneCharId = "LocalGameCache.PlayerOneCharId";
	public const string LGameCache_PlayerTwoCharId = "LocalGameCache.PlayerTwoCharId";
	public const string Settings_SoundOn = "Settings.SoundOn";
	public const string Language = "Settings.Language";
	public const string Facebook_AllowFacebookIntegration = "Facebook.AllowFacebookIntegration";
	public const string GameCenter_AllowGameCenterLogin = "GameCenter.AllowGameCenterLogin";
	public const string TimeLock_EndTime = "TimeLock.EndTime.";
}

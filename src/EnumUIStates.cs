/// <summary>
/// Sent to the UI animator as the UIState integer.
/// </summary>
public enum EnumUIStates
{
	MainScreen = 0,
	InGameScreen,
	EndGameScreen,
	EndGameScreenStep2,
	EndGameShowLeaderboards
}

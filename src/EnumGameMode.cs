/// <summary>
/// SinglePlayer must stay 0: Player treats 0 as the full-screen player.
/// </summary>
public enum EnumGameMode
{
	SinglePlayer = 0,
	LocalMultiplayer,
	PlayerOne,
	PlayerTwo,
	PlayerPlayback
}

/// <summary>
/// Character sex, kept on clothes-and-skin entries and the player's look.
/// </summary>
public enum SexType
{
	Female,
	Male
}

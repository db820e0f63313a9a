/// <summary>
/// Skin tone, kept on clothes-and-skin entries and the player's look.
/// </summary>
public enum SkinType
{
	White,
	Dark
}

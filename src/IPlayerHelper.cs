/// <summary>
/// A helper that acts on a player's inventory when used.
/// </summary>
public interface IPlayerHelper
{
	void UseHelper(PlayerInventory inventory);
}

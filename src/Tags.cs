/// <summary>
/// Tag names as set on the scene objects.
/// </summary>
public static class Tags
{
	public const string RopeComponent = "RopeComponent";
	public const string Ground = "Ground";
}

using System.Linq;
using Facebook.Unity;

public static class FBLogin
{
	/// <summary>
	/// True while the logged-in token holds the publish permission.
	/// </summary>
	public static bool HasPublishActions
	{
		get
		{
			return FB.IsLoggedIn && AccessToken.CurrentAccessToken != null &&
				AccessToken.CurrentAccessToken.Permissions != null &&
				AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
		}
	}
}

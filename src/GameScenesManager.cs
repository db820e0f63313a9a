using UnityEngine;
using System.Collections;

public static class ScenesNames
{
	// Default Scenes
	public static string MainGame = "mainGame";
	public static string Loading = "loading";

    public static string CharacterSelection = "characterSelection";
	public static string WorldSelection = "worldSelection";
}

/// <summary>
/// Class to manage the scenes loading and call  other scene events!
/// </summary>
public sealed class GameScenesManager : MonoSingleton<GameScenesManager>
{
	#region Inherited Methods
	public override void Init()
	{
		base.Init();
		Debug.Log("Game Scenes Manager initialized");
	}
	#endregion

	#region Editor Properties
	///Inspector Properties
	[SerializeField]
	string m_LoadingSceneName = ScenesNames.Loading;

	[SerializeField]
	float m_MinDurationTime = 1.0f;
	#endregion

	#region Scene Load Method
	/// <summary>
	/// Loads the scene by instanting it directly.
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void LoadScene( string sceneName )
	{
		// Clean up the messenger in between scenes.
		MonoSingleton<Messenger>.Instance.Cleanup();

		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}

	public void LoadSceneDelay( string sceneName, float delay )
	{
		StartCoroutine( LoadSceneAsync(sceneName, delay) );
	}

	/// <summary>
	/// Despite its name, this waits the delay and then loads the scene synchronously.
	/// </summary>
	public IEnumerator LoadSceneAsync(string sceneName, float delay)
	{
		// Clean up the messenger in between scenes.
		MonoSingleton<Messenger>.Instance.Cleanup();

		yield return new WaitForSeconds(delay);

		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}
	#endregion
}

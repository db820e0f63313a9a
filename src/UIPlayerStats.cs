using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player stats: coins, score and best score, each text optional. The player's numbers
/// come with the PlayerData, the local two-player score and best as plain numbers.
/// </summary>
public class UIPlayerStats : MonoBehaviour
{
	[SerializeField]
	private Text m_coinsText;
	[SerializeField]
	private Text m_scoreText;
	[SerializeField]
	private Text m_highscoreText;

	/// <summary>
	/// Listens from Awake, so the broadcasts that other scripts send from their own Awake reach it.
	/// </summary>
	private void Awake()
	{
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Update_Coin, UpdateCoins);
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Update_Score, UpdateScore);
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Update_Highscore, UpdateHighscore);
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Multiplayer_Update_Score, UpdateMultiplayerScore);
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Multiplayer_Update_Highscore, UpdateMultiplayerHighscore);
	}

	private void OnDestroy()
	{
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Update_Coin, UpdateCoins);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Update_Score, UpdateScore);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Update_Highscore, UpdateHighscore);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Multiplayer_Update_Score, UpdateMultiplayerScore);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Multiplayer_Update_Highscore, UpdateMultiplayerHighscore);
	}

	private void UpdateCoins(PlayerData data)
	{
		SetText(m_coinsText, data.Coins);
	}

	private void UpdateScore(PlayerData data)
	{
		SetText(m_scoreText, data.Score);
	}

	private void UpdateMultiplayerScore(int score)
	{
		SetText(m_scoreText, score);
	}

	private void UpdateHighscore(PlayerData data)
	{
		SetText(m_highscoreText, data.Highscore);
	}

	private void UpdateMultiplayerHighscore(int highscore)
	{
		SetText(m_highscoreText, highscore);
	}

	private void SetText(Text text, int value)
	{
		if (text != null)
		{
			text.text = value.ToString();
		}
	}
}

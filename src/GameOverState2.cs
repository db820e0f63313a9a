/*
 * Second game-over stage: in single-player, Enter takes the reward from the current world's score
 * table, scales it by the world multiplier and shows it. The collect button credits those coins
 * once and then opens the leaderboards.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverState2 : State<GameController>
{
    [SerializeField] 
    private Button m_collectButton;
    [SerializeField] 
    private Text m_coinsText;

    public bool IsActive;

    private GameController m_owner;

    private WorldReward m_reward;

	public bool m_collectedReward = false;

	public override void Enter(GameController arg)
	{
	    IsActive = true;
        Debug.Log("Entered GameOverState2!");
		m_owner = arg;
	    // Clearing first keeps repeated Enter calls from adding the handler twice.
	    m_collectButton.onClick.RemoveAllListeners();
		m_collectButton.onClick.AddListener(CollectCoinsAndShowLeaderboard);
				// Reset so that each game over can collect once.
				m_collectedReward = false;

        if (m_owner.PlayerManager.Length == 1)
        {
	        m_reward = m_owner.CurrentWorld.GetReward(GameSettings.Instance.Data.ScoreTable, arg.PlayerManager[0].GetPlayerData().Score);
	        string txtCoins = SmartLocalization.LanguageManager.Instance.GetTextValue("Coins");
            // Example: 12 reward coins with multiplier 1.5 shows "+ 18"; the int cast truncates
            // any fraction.
            m_coinsText.text = string.Format("+ {0} {1}", (int)(m_reward.Coins * m_owner.CurrentWorld.m_scoreMultiplier), txtCoins);
        }
    }

	public void CollectCoinsAndShowLeaderboard()
	{
		// Multiplayer sessions get no reward, and the flag blocks repeat clicks.
		if (m_owner.PlayerManager.Length == 1 && !m_collectedReward)
		{
			m_owner.PlayerManager[0].GetPlayerData().UpdateCoins((int)(m_reward.Coins * m_owner.CurrentWorld.m_scoreMultiplier));
			m_owner.UI.ShowLeaderboards();
			m_collectedReward = true;
		}
	}



	public override void Execute(GameController arg)
	{
    }

	public override void Exit(GameController arg)
	{
	    Debug.Log("Exited GameOverState2!");
	    IsActive = false;
	}
}

/*
 * World entry that adds a score multiplier, an unlock price and rope settings, and maps a score to
 * a coin and trophy reward.
 */
using System;
using UnityEngine;


[Serializable]
public class WorldData : UnlockableData
{
    public float m_scoreMultiplier;

    [SerializeField]
    private int m_priceToUnlock;

    [SerializeField, Header("Rope Config")]
    private RopeConfig m_ropeConfiguration;

    
    public int PriceToUnlock
    {
        get { return m_priceToUnlock; }
    }

    public RopeConfig RopeConfiguration { get { return m_ropeConfiguration; } }

    public WorldReward GetReward(ScoreTable[] scoreTableTops, int score)
    {
        int index = 0;
        // Takes the highest tier whose ScoreTop is at most the score, else tier 0; tops 0, 100,
        // 500 with score 250 pick tier 1.
        for (int i = scoreTableTops.Length-1; i >= 0; i--)
        {
            if (scoreTableTops[i].ScoreTop <= score)
            {
                index = i;
				break;
            }
			if (scoreTableTops[i].ScoreTop > score)
			{
				continue;
			}
        }

	    return CalculateWorldReward(scoreTableTops[index]);
    }

    private WorldReward CalculateWorldReward(ScoreTable table)
    {
        // Level 2 and MinCoins 10 give 6 coins and 3 trophies.
        return new WorldReward()
        {
	        Coins = Mathf.CeilToInt(table.Level * table.MinCoins * 0.3f),
            Trophies = Mathf.CeilToInt(table.Level * table.MinCoins * 0.15f)
        };
    }
}

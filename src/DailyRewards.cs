using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for controlling the daily rewards
/// </summary>
public class DailyRewards
{
	private DateTime m_LastSession;
	private int		 m_DaysInRow;
	private int		 m_TimeWindowInHours;
	private int		 m_TimeWindowInHourUpperBound;

	private Dictionary<int, int> m_DailyReward;

	public DailyRewards(DateTime date, int days)
	{
		m_TimeWindowInHours = 24;
		m_TimeWindowInHourUpperBound = 48;
		m_LastSession = date;
		m_DaysInRow = days;

		// Coins per streak day, keyed by days in a row from 0 to 7.
		m_DailyReward = new Dictionary<int, int>() {	{0, 0},
														{1, 10},
														{2, 50},
														{3, 100},
														{4, 150},
														{5, 200},
														{6, 250},
														{7, 500} };
	}

	/// <summary>
	/// Check if player has reward. Player has a daily reward if last login was more than
	/// 24 hours ago (and no more than 48 hours)
	/// </summary>
	/// <returns>
	/// Returns 1 if have a reward, 0 if last login was less than the 24 hours, -1 if last 
	/// login was more than 48 hours ago.
	/// </returns>
	public int HasReward()
	{
		// Truncated to whole hours, so 24.9 hours counts as 24 and gives no reward yet; rewards
		// start above 24 and end at 48.
		int hoursSinceLastLogin = (int)(DateTime.Now - m_LastSession).TotalHours;

		if (hoursSinceLastLogin > m_TimeWindowInHourUpperBound) return -1;
		
		//Time window between 24 and 48 hours
		if (hoursSinceLastLogin > m_TimeWindowInHours) return 1;

		return 0;
	}

	/// <summary>
	/// Get the prize the player received on win streak.
	/// </summary>
	/// <returns></returns>
	public int GetRewardAmount()
	{
		//Cap
		if (m_DaysInRow > 7) m_DaysInRow = 7;

		if(m_DailyReward.ContainsKey(m_DaysInRow))
			return m_DailyReward[m_DaysInRow];

		// Negative day counts are not in the table and give 0.
		return 0;
	}
}

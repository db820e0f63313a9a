/*
 * Coins and trophies given as a reward.
 */
using System;

[Serializable]
public class WorldReward
{
	public int Coins;
	public int Trophies;
}

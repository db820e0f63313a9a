using System;

/// <summary>
/// One reward step: from ScoreTop jumps on, Level and MinCoins set the coins and trophies.
/// </summary>
[Serializable]
public class ScoreTable
{
	public int ScoreTop;
	public int Level;
	public int MinCoins;
}

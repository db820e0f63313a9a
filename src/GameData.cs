using System;
using UnityEngine;

/// <summary>
/// Asset holding static game content; lookups below index into these arrays.
/// </summary>
public class GameData : ScriptableObject
{
    /// <summary>
    /// The name of the file to save from PersistentDataPath
    /// </summary>
    public string GameDataFilename;
    /// <summary>
    /// Array with all the collectable characters and information about those characters.
    /// </summary>
    [Header("Characters")]
    public CharacterData[] Chars;
    /// <summary>
    /// All of the game worlds available and their contents.
    /// </summary>
    [Header("Arenas")]
    public WorldData[] Arenas;
    [Header("Score Table")]
    public ScoreTable[] ScoreTable;
    [Header("Store IAP Info")]
    public IAPShopInfo[] ShopOptions;
	[Header("Upgrades")]
	public PowerupData[] PowerupsData;

    /// <summary>
    /// Base coin value used for perfect jumps; the ad reward amount is kept alongside it.
    /// </summary>
    [Header("Global Settings")]
    public int CoinsPerfectBase = 2;
    public int WatchAdvertisementCoinReward = 100;


    /// <summary>
    /// Linear search by Id, not by array position; the first entry with a matching Id wins.
    /// </summary>
    public PowerupData GetPowerup(int id)
    {
	    int index = -1;
        for (int i = 0; i < PowerupsData.Length; i++)
	    {
		    if (PowerupsData[i].Id == id)
		    {
			    index = i;
				break;
		    }
	    }
		return PowerupsData[index];
    }

}

/*
 * Keeps both local players' character ids, loading them from PlayerPrefs on construction and
 * writing them back only when SaveData is called.
 */
using UnityEngine;

public class LocalGameCache
{
    public int PlayerOneCharacterId;
    public int PlayerTwoCharacterId;

    public LocalGameCache()
    {
        LoadData();
    }

    public void LoadData()
    {
        // Missing keys default to character id 0.
        PlayerOneCharacterId = PlayerPrefs.GetInt(PlayerPrefsKeys.LGameCache_PlayerOneCharId, 0);
        PlayerTwoCharacterId = PlayerPrefs.GetInt(PlayerPrefsKeys.LGameCache_PlayerTwoCharId, 0);
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.LGameCache_PlayerOneCharId, PlayerOneCharacterId);
        PlayerPrefs.SetInt(PlayerPrefsKeys.LGameCache_PlayerTwoCharId, PlayerTwoCharacterId);
    }
}

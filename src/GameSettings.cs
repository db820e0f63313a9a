/*
 * Global settings singleton that holds shared data and player state. On Init it restores the sound
 * flag from PlayerPrefs, loads the game data and character customization assets from Resources
 * when the inspector fields are empty, makes sure a GameCenterIntegration component exists, and
 * creates the friends list and the local cache. Player data lives in a binary file, named by the
 * game data, under the persistent data path; it is cached lazily through PlayerData and written
 * back on quit. Friend lists that arrive as nested dictionaries are flattened into
 * FacebookPlayerData entries, and their pictures are queued in the image cache.
 */
using CalveZo.Serialization;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that sets up some global behaviours. Use it carefully.
/// </summary>
public class GameSettings : MonoSingleton<GameSettings>
{
	#region Properties
	public GameData Data
	{
		get { return m_gameData; }
	}

	public CharacterCustomizationDatabase CharacterCustomization
	{
		get { return m_charCustomization; }
	}

	public LocalGameCache LocalCache
	{
		get { return m_localCache; }
	}

	public PlayerData PlayerData
	{
		get 
		{
			// Loaded on first access only. Later reads return the same cached object, which
			// SavePlayerData and ReceiveCoinsBonusAdsInvites work on.
			if (m_playerData == null)
			{
				m_playerData = LoadPlayerData();
			}
			return m_playerData;
		}
	}

	public bool IsModalOpen
	{
		get;
		set;
	}

	public bool IsSoundOn
	{
		get;
		set;
	}
	#endregion

	#region Properties Editor
	[SerializeField]
	GameData m_gameData;

	[SerializeField]
	CharacterCustomizationDatabase m_charCustomization;
	#endregion

	#region Variables
	LocalGameCache m_localCache;
	#endregion

	#region Player Data Variables
	PlayerData m_playerData;
	GameCenterIntegration m_gameCenterIntegration;
	#endregion

	#region Inherited Methods
	public override void Init()
	{
		base.Init();

		Debug.Log("Global Settings initialized");
	
		IsModalOpen = false;
		IsSoundOn = false;

        // Sound defaults to on when no preference is stored, and any stored value other than 1
        // leaves it off.
        int soundInt = PlayerPrefs.GetInt(PlayerPrefsKeys.Settings_SoundOn, 1);
        if (soundInt == 1)
        {
            IsSoundOn = true;
        }

		// Resources.Load is only a fallback when the inspector field is empty, and a failed load
		// is only logged. LoadPlayerData and both SavePlayerData methods need m_gameData to build
		// the file path.
		if (m_gameData == null)
        {
            m_gameData = Resources.Load("GameData") as GameData;
            if (m_gameData == null)
            {
                Debug.LogError("Error loading gamedata asset");
            }
        }

		if (m_charCustomization == null)
		{
			m_charCustomization = Resources.Load("CharacterCustomizationDatabase") as CharacterCustomizationDatabase;
			if (m_charCustomization == null)
			{
				Debug.LogError("Error loading character customization database");
			}
		}

        // Get a reference to the game center integration class.
        m_gameCenterIntegration = GetComponent<GameCenterIntegration>();
        if (m_gameCenterIntegration == null)
        {
            Debug.Log("There was no game center integration component here. Creating one..");
            m_gameCenterIntegration = (GameCenterIntegration)gameObject.AddComponent(typeof(GameCenterIntegration));
            if (m_gameCenterIntegration == null)
            {
                Debug.LogError("Are you kidding me?.... -.-");
            }
        }

        SmartLocalization.LanguageManager.SetDontDestroyOnLoad();

        // A new list is created on each Init. CacheFacebookFriends only appends to it, so passing
        // the same data twice doubles the entries.
        m_playerDataFacebookFriends = new List<FacebookPlayerData>();
		m_localCache = new LocalGameCache();
	}
	#endregion

	private void OnApplicationQuit()
	{
		// Saves only if PlayerData was accessed during the session, because SavePlayerData skips a
		// null cache.
		SavePlayerData();
	}

	#region Database Private Management
    public void CacheFacebookFriends(List<object> data)
    {
		for (int i = 0; i < data.Count; i++)
        {
            var friendsDict = (Dictionary<string, object>)data[i];
			
			// Or else is something went wrong.
			if (friendsDict.ContainsKey("name") && friendsDict.ContainsKey("picture") && friendsDict.ContainsKey("id"))
			{
				var id = (string)friendsDict["id"];
	            var name = (string)friendsDict["name"];
	            
	            // Stays empty when the picture has no data or url entry, and in that case no
	            // download is queued.
	            var picUrl = string.Empty;
	            var picture = (Dictionary<string, object>) friendsDict["picture"];
	            if (picture.ContainsKey("data"))
	            {
		            var pictureData = (Dictionary<string, object>)picture["data"];
		            if (pictureData.ContainsKey("url"))
		            {
			            picUrl = (string)pictureData["url"];
			            
			            Debug.Log("Downloading picture...");
			            MonoSingleton<ImageCache>.Instance.CacheImage(picUrl);
		            }
	            }

	            m_playerDataFacebookFriends.Add(new FacebookPlayerData()
	            {
					Id = id,
					PictureURL = picUrl,
					Name = name
	            });
			}
        }
    	
		for (int i = 0; i < m_playerDataFacebookFriends.Count; i++)
		{
			Debug.Log(string.Format("Friend {0}, id: {1}, name: {2}, picUrl: {3}", i,  m_playerDataFacebookFriends[i].Id , m_playerDataFacebookFriends[i].Name, m_playerDataFacebookFriends[i].PictureURL));
		}
    }
	#endregion

	#region Database Management
    public List<FacebookPlayerData> m_playerDataFacebookFriends;
    public FacebookPlayerData m_playerDataFacebook;
    
    public PlayerData LoadPlayerData()
    {
        var playerData = new PlayerData();

        string path = System.IO.Path.Combine(Application.persistentDataPath, m_gameData.GameDataFilename);
        // The method returns whatever playerData holds when LoadFromFile returns. On a failed
        // load, a fresh default PlayerData is written to the path, so the next load finds a file.
        EasySerializer.Instance.LoadFromFile(path, 
            (bool result, object data) =>
            {
                if (result)
                {
                    playerData = (PlayerData)data;
                }
                else
                {
                    SavePlayerData(playerData);
                }
            }, 
            EnumEasyFormat.Binary);

        return playerData;
     }

    public void SavePlayerData()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, m_gameData.GameDataFilename);
        if (m_playerData != null)
        {
			EasySerializer.Instance.SaveToFile(path, m_playerData, EnumEasyFormat.Binary);
            Debug.Log("Player Data Saved");
        }
    }
    
	// Save the given player data
	void SavePlayerData( PlayerData playerData)
	{
        string path = System.IO.Path.Combine(Application.persistentDataPath, m_gameData.GameDataFilename);
        if (playerData != null)
		{
			EasySerializer.Instance.SaveToFile(path, playerData, EnumEasyFormat.Binary);
            Debug.Log("Player Data Saved");
        }
	}
    
    public void ReceiveCoinsBonusAdsInvites()
    {
        // The reward is added only to cached data; if PlayerData was never read, nothing is
        // applied.
        if (m_playerData != null)
        {
            m_playerData.UpdateCoins(m_gameData.WatchAdvertisementCoinReward);
        }
    }
    
    #endregion
}

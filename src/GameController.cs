/*
 * Runs one play session of the main game scene. On wake it sets a 30 fps target and takes its five
 * state components from this same GameObject. On start it restores the last game mode from
 * PlayerPrefs, builds the saved arena, spawns the actor prefab for that mode and hands control to
 * the intro state, which the state machine then ticks every frame. The public methods for a new
 * game, continuing and game over always switch the state machine and the UI screen together.
 * Player actors are spawned one frame late in coroutines, so the player managers and the rope stay
 * unset until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	#region Properties
	public EnumGameMode GameMode
	{
		get { return m_gameMode; }
	}

	public Animator CameraAnimator
	{
		get { return _cameraAnimator; }
	}

	public int AnimHashCameraZoomOnPlayer
	{
		get { return m_animHashCameraZoomOnPlayer; }
	}

	public UIController UI
	{
		get { return m_uiController; }
	}

	public ScreenshotCamera CameraScreenshot
	{
		get { return m_cameraScreenshot; }
	}

	public StateMachine<GameController> StateMachine
	{
		get { return _stateMachine; }
	}

	public Rope RopeController
	{
		get { return m_ropeController; }
	}

	public PlayerManager[] PlayerManager
	{
		get { return m_playerManager; }
	}

	public WorldData CurrentWorld
	{
		get { return m_currentWorld; }
	}
	#endregion

	#region Editor Properties
	[SerializeField]
	EnumGameMode m_gameMode;

	[Header("Game Camera")]
	[SerializeField]
	Animator _cameraAnimator;
	int m_animHashCameraZoomOnPlayer;

	[SerializeField]
	UIController m_uiController;

	[Space(10)]
	[SerializeField]
	ScreenshotCamera m_cameraScreenshot;

	[SerializeField]
	[Header("Environment Setup")]
	Transform _playerTransform;

	[SerializeField]
	GameObject m_onePlayerActorPrefab;

	[SerializeField]
	Transform _environmentTransform;

	[SerializeField]
	GameObject m_twoPlayerActorPrefab;
	#endregion

	#region Dynamic States Instances
	State<GameController> m_introState;
	State<GameController> m_singlePlayerGameState;
	State<GameController> m_localMultiplayerGameState;
	State<GameController> m_gameOverState;
	State<GameController> m_gameOverState2;
	#endregion

	#region Dynamic Instance Variables
	StateMachine<GameController> _stateMachine;
	Rope m_ropeController;
	PlayerManager[] m_playerManager;
	WorldData m_currentWorld;
	#endregion

	#region Varible Private necessary for empty state stuff
	int _hashCameraIsFocusing;
	#endregion

	#region Unity Lifetime
	void Awake()
	{
		Debug.Log("Awake Main Game!");

		// Hashed once here, and other code reads it through AnimHashCameraZoomOnPlayer.
		m_animHashCameraZoomOnPlayer = Animator.StringToHash("ZoomOnPlayer");
	
		// Must run in Awake, before Start uses _stateMachine and the state fields that this call
		// fills in.
		GameInitializations();
	}

	void Start()
	{
        _hashCameraIsFocusing = Animator.StringToHash("IsFocusing");
		// Falls back to single player when no mode has been saved. ToggleGameMode writes this key
		// before reloading the scene, which is how a toggled mode survives the reload.
		m_gameMode = (EnumGameMode)PlayerPrefs.GetInt(PlayerPrefsKeys.LastGameMode, (int)EnumGameMode.SinglePlayer);
		m_uiController.UISetup(this, m_gameMode);

        LoadEnvironment();
        LoadGameMode();
		
		// The intro state is entered after loading has only been started: the actor coroutines
		// finish at the end of this frame.
		_stateMachine.InitializeWith(m_introState);
	}

	void Update()
	{
   		_stateMachine.Update();
	}
	#endregion

	#region Methods
	/// <summary>
	/// The camera focus flag is set even when the mode matches neither branch, and in that case the
	/// state and the UI stay as they are.
	/// </summary>
	public void PlayNewGame()
    {
        if (m_gameMode == EnumGameMode.SinglePlayer)
        {
            m_uiController.ChangeUIState(EnumUIStates.InGameScreen);
            _stateMachine.ChangeState(m_singlePlayerGameState);
        }
        else if (m_gameMode == EnumGameMode.LocalMultiplayer)
        {
            m_uiController.ChangeUIState(EnumUIStates.InGameScreen);
            _stateMachine.ChangeState(m_localMultiplayerGameState);
        }
        
        
        _cameraAnimator.SetBool(_hashCameraIsFocusing, true);
    }

    public void ContinueGame()
    {
        // Only a single-player session with exactly one loaded player can continue. The current
        // score is stored under PayToContinue_KeepScore before the gameplay state is re-entered;
        // for example, a score of 340 is saved as 340.
        if (m_gameMode == EnumGameMode.SinglePlayer && m_playerManager.Length == 1)
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.PayToContinue_KeepScore, m_playerManager[0].GetPlayerData().Score);
            m_uiController.ChangeUIState(EnumUIStates.InGameScreen);
            
            _stateMachine.ChangeState(m_singlePlayerGameState);
            _cameraAnimator.SetBool(_hashCameraIsFocusing, true);
        }
    }

    /// <summary>
    /// The camera always stops focusing first. With continueOption true the first end screen opens
    /// with m_gameOverState, and with false it skips straight to the second screen through
    /// GameOverEndScreen.
    /// </summary>
    public void GameOver(bool continueOption)
	{
        _cameraAnimator.SetBool(_hashCameraIsFocusing, false);

		// Game Over, checks if can open the the 1st endgame stuff.. 
		if (continueOption)
		{
            _stateMachine.ChangeState(m_gameOverState);
			m_uiController.ChangeUIState(EnumUIStates.EndGameScreen);
		}
		else
		{
            GameOverEndScreen();
		}
	}

    public void GameOverEndScreen()
    {
        // Game Over, Opens the the 2nd endgame stuff.. 
        _stateMachine.ChangeState(m_gameOverState2);
        m_uiController.ChangeUIState(EnumUIStates.EndGameScreenStep2);
    }

    /// <summary>
    /// Flips between the two playable modes, saves the result and reloads the main scene, so Start
    /// in the new scene picks the mode up. Any value other than SinglePlayer becomes SinglePlayer.
    /// </summary>
    public void ToggleGameMode()
    {
        if (m_gameMode == EnumGameMode.SinglePlayer)
            m_gameMode = EnumGameMode.LocalMultiplayer;
        else 
            m_gameMode = EnumGameMode.SinglePlayer;

		PlayerPrefs.SetInt(PlayerPrefsKeys.LastGameMode, (int)m_gameMode);

		MonoSingleton<GameScenesManager>.Instance.LoadScene(ScenesNames.MainGame);
    }
	
    /// <summary>
    /// Unlike ToggleGameMode, this neither saves the mode nor reloads the scene; it swaps the
    /// actors in place. Values other than the two playable modes are ignored.
    /// </summary>
    public void ChangeGameMode(EnumGameMode gameMode)
    {
        if (gameMode == EnumGameMode.SinglePlayer || gameMode == EnumGameMode.LocalMultiplayer)
        {
            m_gameMode = gameMode;
            LoadGameMode();
        }
    }
	#endregion

	#region Private Not Important Methods
	void GameInitializations()
	{
		Application.targetFrameRate = 30;
		_stateMachine = new StateMachine<GameController>(this);
		
		// It doesn't reinstantiate the component, it returns me the one that is on this game object.
		m_introState = GetComponent<IntroState>();
		// A missing state component is only logged, which leaves its field null for later
		// ChangeState calls.
		if (m_introState == null )
		{
			Debug.LogError("No Intro State found.");
		}

		// It doesn't reinstantiate the component, it returns me the one that is on this game object.
		m_singlePlayerGameState = GetComponent<GameplayState>();
		if (m_singlePlayerGameState == null )
		{
			Debug.LogError("No Gameplay State found");
		}

		// It doesn't reinstantiate the component, it returns me the one that is on this game object.
		m_localMultiplayerGameState = GetComponent<LocalMultiplayerState>();
		if (m_localMultiplayerGameState == null )
		{
			Debug.LogError("No Local Multiplayer State found");
		}
		
		// It doesn't reinstantiate the component, it returns me the one that is on this game object.
		m_gameOverState = GetComponent<GameOverState>();
		if (m_gameOverState == null)
		{
			Debug.LogError("No game over state found.");
		}
		
		m_gameOverState2 = GetComponent<GameOverState2>();
		if (m_gameOverState2 == null)
		{
			Debug.LogError("No game over state 2 found.");
		}
	}

    void ClearPreviousActors()
    {
        // Children are collected first and then destroyed. Destroy takes effect only at the end of
        // the frame, so the old actors still exist until then.
        List<Transform> objectsToRemove = new List<Transform>();
        for(int i = 0; i < _playerTransform.transform.childCount; i++)
        {
            objectsToRemove.Add(_playerTransform.transform.GetChild(i));
        }

        for (int i = 0; i < objectsToRemove.Count; i++)
        {
            Destroy(objectsToRemove[i].gameObject);
        }
        objectsToRemove.Clear();
    }
    
    void LoadGameMode()
    {
        // Runs from Start and from every ChangeGameMode call, so the old actors under
        // _playerTransform are always removed before a new set is spawned.
        ClearPreviousActors();

        if (m_gameMode == EnumGameMode.SinglePlayer)
        {
            StartCoroutine(LoadPlayer());
            MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Setup_SinglePlayer);
        }
        else if (m_gameMode == EnumGameMode.LocalMultiplayer)
        {
            StartCoroutine(LoadTwoPlayerMode());
            MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Setup_MultiPlayer);
        }
    }

    public System.Collections.IEnumerator LoadPlayer()
	{
        // Waiting for the end of the frame lets the deferred Destroy of the previous actors
        // complete, so FindObjectsOfType below finds only the newly spawned managers.
        yield return new WaitForEndOfFrame();
		GameObject actors = (GameObject)Instantiate(m_onePlayerActorPrefab, _playerTransform.position, _playerTransform.rotation);
		// Passing true keeps the world pose the prefab was spawned with.
		actors.transform.SetParent(_playerTransform, true);

		LoadRope();

		// Searches the whole scene, not only the spawned prefab.
		m_playerManager = FindObjectsOfType<PlayerManager>();

		if(m_playerManager == null)
		{
			Debug.LogError("Cannot find any game object with PlayerManager Class");
		}

		// A character is loaded and wired to the UI only when exactly one manager is found; with
		// zero or several, none is set up here.
		if (m_playerManager.Length == 1)
        {
			m_playerManager[0].LoadCharacter();
			m_uiController.SetupPlayer(m_playerManager[0]);
        }

		Debug.Log("Finished loading player");
	}

    public System.Collections.IEnumerator LoadTwoPlayerMode()
	{
        yield return new WaitForEndOfFrame();
        GameObject actors = (GameObject)Instantiate(m_twoPlayerActorPrefab, _playerTransform.position, _playerTransform.rotation);
        actors.transform.SetParent(_playerTransform, true);

        LoadRope();
        m_playerManager = FindObjectsOfType<PlayerManager>();

        // Every manager found gets its character loaded, and this mode does no UI player setup.
        for (int i = 0; i < m_playerManager.Length; i++)
        {
            m_playerManager[i].LoadCharacter();
        }

        Debug.Log("Finished loading two player mode");
	}
	
	void LoadRope()
	{
		// Both modes call this after spawning the actor prefab, so the rope is searched for across
		// the whole scene once the actors exist.
		m_ropeController = FindObjectOfType<Rope>();
		if(m_ropeController == null)
		{
			Debug.LogError("Cannot find any game object with Rope class");
		}
		
		Debug.Log("Finished loading rope");
	}


	void LoadEnvironment()
	{
        GameObject environment = null;

        // Picks the first arena whose Id equals the saved CurrentEnvironmentId. The id is read
        // from file through LoadPlayerData, not through the cached PlayerData property. With no
        // match, m_currentWorld keeps its earlier value and nothing is spawned.
        var arenas = MonoSingleton<GameSettings>.Instance.Data.Arenas;
        for (int i = 0; i < arenas.Length; i++)
        {
            if (arenas[i].Id == MonoSingleton<GameSettings>.Instance.LoadPlayerData().CurrentEnvironmentId)
            {
                m_currentWorld = arenas[i];
                environment = arenas[i].Prefab;
                break;
            }
        }
        
		if (environment == null)
		{
			Debug.LogError("There should be at least one environment. Something when to shitland.");
			Debug.LogError("There are no environments to load.");
		}
		else
		{
			GameObject envInstance = (GameObject)Instantiate(environment, Vector3.zero, Quaternion.identity);
			// Passing false keeps the prefab's local pose, so the arena sits at the origin of
			// _environmentTransform rather than at world zero.
			envInstance.transform.SetParent(_environmentTransform, false);
		}
		
		Debug.Log("Finished loading environments");
	}

    #endregion
}

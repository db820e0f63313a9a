/*
 * Runs the main-screen state of the GameController. It waits for the UI intro-animation message,
 * which sets m_isReady. It also waits while no modal is open and no character is being customized.
 * Once all three hold, each Execute checks device orientation: portrait selects single-player
 * (after reloading the player), and landscape selects local multiplayer. In that same state, a
 * first touch that begins outside UI starts a new game, and Escape opens the exit panel. Enter and
 * Exit show and hide the hand-cursor hints that match the current game mode.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.EssentialKit;
using UnityEngine.EventSystems;

public class IntroState : State<GameController>
{
	public bool IsActive = false;
	
	/// <summary>
	/// The last orientation that was acted on; Enter resets it to Portrait.
	/// </summary>
	[SerializeField]
	private DeviceOrientation m_currentOrientation;

	[Header("Exit")]
	[SerializeField]
	private UIExitPanel m_exitPanel;
	private GameController m_owner;

    private float m_initialTouchTime;
    private float m_touchTime = 0.1f;

    private bool m_isReady;

    [Header("UI Elements")]
    [SerializeField]
    private GameObject m_handCursorElement;
    [SerializeField]
    private GameObject m_handCursorSwipeElement;


    [SerializeField]
    private GameObject m_handCursorElementMultiplayer;
    
    void Start()
    {
        Debug.Log("Introstate start method. setting current orientation screen");
    }

	/// <summary>
	/// OnEnable and OnDisable pair the listener, so the message only reaches this component while
	/// it is enabled.
	/// </summary>
	void OnEnable()
	{
		MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.UI_Animation_Finished, OnUIFinishedIntroAnimation);
	}

	void OnDisable()
	{
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.UI_Animation_Finished, OnUIFinishedIntroAnimation);
	}
	
    public void OnUIFinishedIntroAnimation()
    {
        m_isReady = true;
    }

	public override void Enter(GameController arg)
	{
		IsActive = true;

		m_owner = arg;
		// Because of this reset, the first landscape reading after entering switches to local
		// multiplayer.
		m_currentOrientation = DeviceOrientation.Portrait;

		Debug.Log ("Entered IntroState");
		arg.UI.ChangeUIState(EnumUIStates.MainScreen);
		
		//Singlet player
        if(arg.GameMode == EnumGameMode.SinglePlayer)
        {
            m_handCursorElement.SetActive(true);
            m_handCursorSwipeElement.SetActive(true);
        }
		else if (arg.GameMode == EnumGameMode.LocalMultiplayer)
        {
            m_handCursorElementMultiplayer.SetActive(true); 
        }
	}

	/// <summary>
	/// Acts only when the reported orientation differs from the stored one, and ignores turns
	/// within the same axis.
	/// </summary>
	public void CheckForScreenOrientationChanges()
	{
		//Detect the orientation of the device (landscape or portrait) and take action in case it has been changed
		if(Input.deviceOrientation != m_currentOrientation)
		{
			switch (Input.deviceOrientation)
			{
				// Flat or unknown readings leave both the mode and the stored orientation
				// unchanged.
				case DeviceOrientation.Unknown:
				case DeviceOrientation.FaceUp:
				case DeviceOrientation.FaceDown:
					break;
				case DeviceOrientation.LandscapeLeft:
				// From Portrait, turning to LandscapeLeft stores it and switches to multiplayer;
				// from LandscapeRight, nothing changes, and LandscapeRight stays stored.
				if (m_currentOrientation != DeviceOrientation.LandscapeRight)
				{
					m_currentOrientation = Input.deviceOrientation;
					m_owner.ChangeGameMode (EnumGameMode.LocalMultiplayer);
				}
					break;
				case DeviceOrientation.LandscapeRight:
					if (m_currentOrientation != DeviceOrientation.LandscapeLeft)
					{
						m_currentOrientation = Input.deviceOrientation;
						m_owner.ChangeGameMode (EnumGameMode.LocalMultiplayer);
					}
					break;
				// Turning portrait upside down keeps the mode; coming from landscape reloads the
				// player and switches to single-player.
				case DeviceOrientation.Portrait:
					// Flipping portrait upside down keeps the mode; only coming from landscape
					// reloads the player and switches to single-player.
					if (m_currentOrientation != DeviceOrientation.PortraitUpsideDown)
					{
						m_currentOrientation = Input.deviceOrientation;
                        // LoadPlayer is called before ChangeGameMode when returning to
                        // single-player.
                        m_owner.LoadPlayer();
                        m_owner.ChangeGameMode (EnumGameMode.SinglePlayer);
					}
					break;
				case DeviceOrientation.PortraitUpsideDown:
					if (m_currentOrientation != DeviceOrientation.Portrait)
					{
						m_currentOrientation = Input.deviceOrientation;
                        m_owner.LoadPlayer();
                        m_owner.ChangeGameMode (EnumGameMode.SinglePlayer);
					}
					break;
				default:
					break;
			}
		}
	}

	public override void Execute(GameController arg)
	{
        // Every input check below waits until the intro animation has finished, no modal is open
        // and no character is being customized.
        if (m_isReady && !GameSettings.Instance.IsModalOpen && !m_owner.UI.IsCustomizingCharacter)
        {
            CheckForScreenOrientationChanges();

            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                // Only the first touch counts, only in its Began phase, and only when EventSystem
                // reports it is not over a UI object.
                if (touch.phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject(touch.fingerId) == false)
			    {
                    arg.PlayNewGame();
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape) == true)
            {
                m_exitPanel.ShowExitPanel();
            }
        }
        
    }

	/// <summary>
	/// The hand cursors hidden are those for the mode arg holds at exit.
	/// </summary>
	public override void Exit(GameController arg)
	{
		m_owner = null;

		//Singlet player
        if (arg.GameMode == EnumGameMode.SinglePlayer)
        {
            m_handCursorElement.SetActive(false);
            m_handCursorSwipeElement.SetActive(false);
        }
		else if (arg.GameMode == EnumGameMode.LocalMultiplayer)
        {
            m_handCursorElementMultiplayer.SetActive(false); 
        }

        Debug.Log ("Exiting IntroState State");
		IsActive = false;
	}
}

/*
 * Runs shared-device local multiplayer as a GameController state. Enter turns on multi-touch,
 * configures the rope and subscribes to its revolutions, then sets up and enables every player
 * manager. It also starts a 3-second countdown and broadcasts a zero score and the saved
 * highscore. Execute ends the round as soon as any player is dead: it stops the rope, requests one
 * screenshot and, after _timeToChangeScreen seconds, goes to the end screen with no continue. Each
 * full revolution while all players are alive adds one to the shared score and saves any new
 * highscore.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalMultiplayerState : State<GameController>
{
    public bool IsActive = false;

    [SerializeField] 
    private PlayerManager[] m_playerManager;

    private GameController _owner;

    [SerializeField]
    private float _timeToChangeScreen = 1;

    [SerializeField]
    private float _timeDead;

    [SerializeField]
    private bool _tookScreenshot;

	[SerializeField]
	private Rope m_ropeController;

	/// <summary>
	/// The shared score for the round; Enter resets it.
	/// </summary>
	int m_score = 0;
	/// <summary>
	/// Loaded in Enter and written back to PlayerPrefs each time it is beaten.
	/// </summary>
	int m_highscore = 0;

	Dictionary<EnumGameMode, int> m_playerFingerIds;
	[SerializeField]
	private CountDownText m_countDown;

	public override void Enter(GameController arg)
	{
        IsActive = true;
        Input.multiTouchEnabled = true;
		Debug.Log ("Entered Gameplay State");



        _owner = arg;

		m_ropeController = arg.RopeController;
		m_ropeController.ConfigureRope(arg.CurrentWorld.RopeConfiguration);
		m_ropeController.FullRevolution += HandleFullRevolution;

		m_playerManager = arg.PlayerManager;
		for (int i = 0; i < m_playerManager.Length; i++)
		{
			m_playerManager[i].RepositionPlayer();
			m_playerManager[i].SetupPlayer(m_ropeController);
			m_playerManager[i].EnablePlayer();
		}
		
        _timeDead = 0;
        _tookScreenshot = false;
		m_countDown.gameObject.SetActive(true);
		m_countDown.OnCountdownFinished = StartGame;
		m_countDown.StartTimer(3);



		m_score = 0;
		// The highscore is 0 when nothing has been saved yet.
		m_highscore = PlayerPrefs.GetInt(PlayerPrefsKeys.LocalMultiplayerHighscore, 0);
		MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Multiplayer_Update_Score, m_score);
		MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Multiplayer_Update_Highscore, m_highscore);

		/* Analytics:
		 * 3. Gameplay  Session (Rope and gameplay mecanics), players will enter on this state after configuring the character.
		 */
		Dictionary<string, object> parameters = new Dictionary<string, object> ()
		{
			{ "GameMode", arg.GameMode }
		};
		UnityEngine.Analytics.Analytics.CustomEvent("Enter Local Multiplayer Session", parameters);
	}

    public override void Execute(GameController arg)
    {
        //Do the gameplay stuff and wait for game over

		bool alive = true;
        // The loop stops at the first dead player; one death ends the round for everyone.
        for (int i = 0; i < m_playerManager.Length; i++)
        {
            if(!m_playerManager[i].IsAlive ())
            {
				alive = false;
                break;
            }
        }

		if(!alive)
		{
			//Provide enough time to see the gameover animation
			_timeDead += Time.deltaTime;

			if(m_ropeController.CurrentSpeed != 0)
			{
				m_ropeController.DisableRope();

			}

            //Take a Screenshot of the camera
            if (!_tookScreenshot)
            {
                _tookScreenshot = !_tookScreenshot;
                // true is passed where the single-player state passes enoughScore.
                StartCoroutine(arg.CameraScreenshot.TakeScreenshot((Texture2D tex) => {
                    if (tex != null)
                        arg.UI.SetRawImageScreenshot(tex);
                }, true, 0.4f));
            }

			// Unlike single-player, this always goes to GameOverEndScreen once the delay has
			// passed.
			if(_timeDead > _timeToChangeScreen)
			{
				arg.UI.GameOverPrepareUI();
				//Let the mainManager know that the gameplay is done
				arg.GameOverEndScreen();
			}
		}
    }

    public override void Exit(GameController arg)
    {
        m_ropeController.ResetRope();
        m_ropeController.FullRevolution -= HandleFullRevolution;

        for (int i = 0; i < m_playerManager.Length; i++)
        {
			m_playerManager[i].DisablePlayer();
        }

        IsActive = false;
    }

	public void StartGame()
	{
		// The rope is reset before it is enabled, so it starts from its initial state when the
		// countdown ends.
		m_ropeController.ResetRope ();
		m_ropeController.EnableRope ();
	}

	void HandleFullRevolution (object sender, RevolutionsEventArg e)
	{
		// Uses the same all-alive rule as Execute, so no point is scored on the revolution in
		// which someone has died.
		bool alive = true;
		for (int i = 0; i < m_playerManager.Length; i++)
		{
			if(!m_playerManager[i].IsAlive ())
			{
				alive = false;
				break;
			}
		}

		if(alive)
		{
			m_score++;
			
			// E.g. with a highscore of 4, reaching 5 saves and broadcasts 5, while a score of 3
			// leaves the highscore alone.
			if(m_score > m_highscore)
			{
				m_highscore = m_score;
				PlayerPrefs.SetInt(PlayerPrefsKeys.LocalMultiplayerHighscore, m_highscore);
				MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Multiplayer_Update_Highscore, m_highscore);
			}
			MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Multiplayer_Update_Score, m_score);
		}
	}
}
